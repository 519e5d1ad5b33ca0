/*
 * Holds Windows message identifiers and prebuilt keystroke parameter values. It also holds a pair
 * of extension methods that convert between MHALevels and MHADampning in both directions.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public static class SystemConstants
    {
        public const int WmKeydown = 0x100;
        public const int WmKeyup = 0x0101;
        public const int WmChar = 0x0102;
        public const int WmSyskeydown = 0x0104;
        public const int WmSyskeyup = 0x0105;
        public const int WmLbuttondown = 0x0201;
        public const int WmMousemove = 0x0200;
        /// <summary>
        /// Equals 0x1FFFFFF, a mask covering bits 0 through 24, the same span the key values below
        /// occupy.
        /// </summary>
        public const int ProcesskeyMask = 33554431;

        /// <summary>
        /// Each value packs a number shifted into bits 16 and up plus 1 in the low bits, e.g.
        /// lControlKey is 29 × 65536 + 1 = 1900545; rControlKey also sets bit 24.
        /// </summary>
        public static ulong lControlKey = (ulong)((29 << 16) + 1);
        public static ulong lShiftKey = (ulong)((42 << 16) + 1);
        public static ulong rControlKey = (ulong)((29 << 16) + (1 << 24) + 1);
        public static ulong rShiftKey = (ulong)((54 << 16) + 1);
        public static ulong alt = (ulong)((56 << 16) + 1);
        public static ulong d0 = (ulong)((11 << 16) + 1);
        public static ulong space = (ulong)((57 << 16) + 1);

        /// <summary>
        /// Maps each named level to its damping step, and an unlisted level gives None. This and
        /// GetMHALevels are inverses on the five named pairs, so anything unknown ends up as Lin
        /// after a round trip.
        /// </summary>
        public static MHADampning GetMHADampning(this MHALevels M)
        {
            switch (M)
            {
                case MHALevels.Lin:
                    return MHADampning.None;
                case MHALevels.Minus6:
                    return MHADampning.Six;
                case MHALevels.Minus12:
                    return MHADampning.Twelve;
                case MHALevels.Minus18:
                    return MHADampning.Eighteen;
                case MHALevels.MinusHFE:
                    return MHADampning.Twentyfour;
                default:
                    return MHADampning.None;
            }
        }

        public static MHALevels GetMHALevels(this MHADampning M)
        {
            switch (M)
            {
                case MHADampning.None:
                    return MHALevels.Lin;
                case MHADampning.Six:
                    return MHALevels.Minus6;
                case MHADampning.Twelve:
                    return MHALevels.Minus12;
                case MHADampning.Eighteen:
                    return MHALevels.Minus18;
                case MHADampning.Twentyfour:
                    return MHALevels.MinusHFE;
                default:
                    return MHALevels.Lin;
            }
        }
    }
}
