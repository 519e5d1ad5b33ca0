/*
 * Converts a KnasterNormalHearingLevel to its decibel number by reading the value from a switch,
 * not from the enum's underlying integer.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public static class KnasterNormalHearingLevelExtensions
    {
        /// <summary>
        /// Return the Intensity Level as a int.
        /// </summary>
        /// <param name="levels">KnasterNormalHearingLevel.</param>
        /// <returns>the Level as a int</returns>
        public static int AsInt(this KnasterNormalHearingLevel levels)   
        {
            switch (levels)
            {
                case KnasterNormalHearingLevel.Fifty_dB:
                    return 50;
                case KnasterNormalHearingLevel.FiftyFive_dB:
                    return 55;
                case KnasterNormalHearingLevel.Sixty_dB:
                    return 60;
                case KnasterNormalHearingLevel.SixtyFive_dB:
                    return 65;
                case KnasterNormalHearingLevel.Seventy_dB:
                    return 70;
                case KnasterNormalHearingLevel.SeventyFive_dB:
                    return 75;
                case KnasterNormalHearingLevel.Eighty_dB:
                    return 80;
                // Any value other than the seven listed ones gives int.MinValue, which cannot be
                // mistaken for a real level, since those run from 50 to 80 in steps of 5.
                default:
                    return int.MinValue;
            }
        }
    }
}
