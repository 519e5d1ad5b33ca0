/*
 * Extension methods that convert the masking enums into one another, into command ids, resource
 * texts and colour names, and give one-line tests for single enum members. The pairs
 * GetOverrideType/GetMaskingHelperType and GetConductionTypes/GetMaskingTransducer are not exact
 * inverses, because several inputs collapse onto one output. Every switch ends in a default
 * branch, so none of these methods throws on an unlisted value; each returns a neutral member, a
 * fixed name or an empty string instead. The last region tests doubles and ints against
 * Int32.MinValue and NaN.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using ZALNERO.AUD.AUDCommon.Properties;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.CommonTools;

namespace ZALNERO.AUD.AUDCommon
{
    public static class InterauralEnumsExtensions
    {

        public static MaskingChannel2Type GetMaskingChannel2Type(this PresentationState P)
        {
            // Each presentation state maps to the matching channel 2 type. Any other state gives
            // NotAvalible, and for that value every test in the MaskingChannel2Type region returns
            // false.
            switch (P)
            {
                case PresentationState.Manual:
                    return MaskingChannel2Type.Manual;
                case PresentationState.Reverse:
                    return MaskingChannel2Type.Reverse;
                case PresentationState.Simultanious:
                    return MaskingChannel2Type.Simultaneous;
                case PresentationState.Alternate:
                    return MaskingChannel2Type.Alternated;
                default:
                    return MaskingChannel2Type.NotAvalible;
            }
        }

        #region Color

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetStatusText(this MaskingStatusColor M)
        {
            // Only the two amber states and Purple have a message, which is read from the
            // assembly's resources. Green, Yellow, Gray, Transparent and any other value give an
            // empty string, so an empty result means no message applies.
            switch (M)
            {
                case MaskingStatusColor.Amber:
                    return Resources.TextTooLittleMasking;
                case MaskingStatusColor.AmberHigh:
                    return Resources.TextTooMuchMasking;
                case MaskingStatusColor.Purple:
                    return Resources.TextMaskingNotPossible;
                default:
                    return "";
            }
        }


        #endregion


        #region CommandIds
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CommandIds GetCommandId(this MaskingHelperType M)
        {
            // Only the three helper modes have a command. Any other value returns
            // CommandIds.Undefined.
            switch (M)
            {
                case MaskingHelperType.Automatic:
                    return CommandIds.MaskingHelpAuto;
                case MaskingHelperType.Help:
                    return CommandIds.MaskingHelpOn;
                case MaskingHelperType.Off:
                    return CommandIds.MaskingHelpOff;
                default:
                    return CommandIds.Undefined;
            }
        }
        #endregion

        #region OverrideType

        public static MaskingOverrideType GetOverrideType(this MaskingHelperType M)
        {
            // Any value outside Help, Automatic and Off gives Na, which is the one override type
            // with no helper mode of its own.
            switch (M)
            {
                case MaskingHelperType.Help:
                    return MaskingOverrideType.Help;
                case MaskingHelperType.Automatic:
                    return MaskingOverrideType.Auto;
                case MaskingHelperType.Off:
                    return MaskingOverrideType.Off;
                default:
                    return MaskingOverrideType.Na;
            }
        }

        public static MaskingHelperType GetMaskingHelperType(this MaskingOverrideType M)
        {
            // Na, Off and any unlisted value all become Off, so a round trip loses Na: Na gives
            // Off here, and Off.GetOverrideType() then gives Off, not Na.
            switch (M)
            {
                case MaskingOverrideType.Na:
                case MaskingOverrideType.Off:
                    return MaskingHelperType.Off;
                case MaskingOverrideType.Help:
                    return MaskingHelperType.Help;
                case MaskingOverrideType.Auto:
                    return MaskingHelperType.Automatic;
                default:
                    return MaskingHelperType.Off;
            }
        }
        #endregion

        #region TransducerType
        public static ConductionTypes GetConductionTypes(this MaskingTransducer M)
        {
            // Both insert variants collapse to ConductionTypes.Masking, so the exact transducer
            // cannot be recovered from the result.
            switch (M)
            {
                case MaskingTransducer.Inserts:
                case MaskingTransducer.InsertMasking:
                    return ConductionTypes.Masking;
                case MaskingTransducer.TDH:
                    return ConductionTypes.Air;
                case MaskingTransducer.Bone:
                    return ConductionTypes.Bone;
                case MaskingTransducer.FF:
                    return ConductionTypes.FreeField;
                default:
                    return ConductionTypes.Undefined;
            }
        }

        public static MaskingTransducer GetMaskingTransducer(this ConductionTypes C)
        {
            // Masking always maps back to Inserts, so InsertMasking goes to Masking and comes back
            // as Inserts. Any unlisted conduction type, including Undefined, gives Other.
            switch (C)
            {
                case ConductionTypes.Air:
                    return MaskingTransducer.TDH;
                //AC can also be outputted on the ER 3A insert, not possible to know
                case ConductionTypes.Bone:
                    return MaskingTransducer.Bone;
                case ConductionTypes.FreeField:
                    return MaskingTransducer.FF;
                case ConductionTypes.Masking:
                    return MaskingTransducer.Inserts;
                default:
                    return MaskingTransducer.Other;
            }
        }

        #endregion

        #region ColorString
        public static string GetColorName(this MaskingStatusColor C)
        {
            // The name differs from the enum member in several cases. Purple gives "Red", and
            // Yellow, Transparent and Gray report as "Green". Only values outside the listed ones
            // reach "Violet".
            switch (C)
            {
                case MaskingStatusColor.Green:
                case MaskingStatusColor.Yellow:
                case MaskingStatusColor.Transparent:
                case MaskingStatusColor.Gray:
                    return "Green";
                case MaskingStatusColor.Amber:
                case MaskingStatusColor.AmberHigh:
                    return "Amber";
                case MaskingStatusColor.Purple:
                    return "Red";
                default:
                    return "Violet";
            }
        }
        #endregion

        #region MaskingResult

        public static bool IsNo(this MaskingResult M)
        {
            // Each test in this and the following regions is a single equality check against one
            // member. No other member counts as a match.
            return (M == MaskingResult.No);
        }

        public static bool IsYes(this MaskingResult M)
        {
            return (M == MaskingResult.Yes);
        }

        public static bool IsMaybe(this MaskingResult M)
        {
            return (M == MaskingResult.Maybe);
        }
        #endregion

        #region MaskingTransducer

        public static bool IsInserts(this MaskingTransducer M)
        {
            // InsertMasking is a separate member, so this is false for it, even though
            // GetConductionTypes treats both insert variants alike. IsInsertMasking covers that
            // case.
            return (M == MaskingTransducer.Inserts);
        }

        public static bool IsTDH(this MaskingTransducer M)
        {
            return (M == MaskingTransducer.TDH);
        }

        public static bool IsBone(this MaskingTransducer M)
        {
            return (M == MaskingTransducer.Bone);
        }

        public static bool IsFF(this MaskingTransducer M)
        {
            return (M == MaskingTransducer.FF);
        }

        public static bool IsInsertMasking(this MaskingTransducer M)
        {
            return M == MaskingTransducer.InsertMasking;
        }
        #endregion

        #region MaskingChannelInput
        public static bool IsTone(this MaskingChannelInput M)
        {
            // WarbleTone does not count as a tone here, so IsTone and IsWarbleTone are never both
            // true.
            return (M == MaskingChannelInput.Tone);
        }

        public static bool IsWarbleTone(this MaskingChannelInput M)
        {
            return (M == MaskingChannelInput.WarbleTone);
        }

        public static bool IsNB(this MaskingChannelInput M)
        {
            return (M == MaskingChannelInput.NB);
        }
        #endregion

        #region MaskingChannelEar

        public static bool IsLeft(this MaskingChannelEar M)
        {
            return (M == MaskingChannelEar.Left);
        }

        public static bool IsRight(this MaskingChannelEar M)
        {
            return (M == MaskingChannelEar.Right);
        }
        #endregion

        #region MaskingChannel2Type

        public static bool IsManual(this MaskingChannel2Type M)
        {
            return M == MaskingChannel2Type.Manual;
        }

        public static bool IsReverse(this MaskingChannel2Type M)
        {
            return M == MaskingChannel2Type.Reverse;
        }

        public static bool IsAlternated(this MaskingChannel2Type M)
        {
            return M == MaskingChannel2Type.Alternated;
        }

        public static bool IsSimultaneous(this MaskingChannel2Type M)
        {
            return M == MaskingChannel2Type.Simultaneous;
        }
        #endregion

        #region MaskingHelperType

        public static bool IsHelp(this MaskingHelperType M)
        {
            // There is no IsOff, so Off and any other mode give false from both IsHelp and
            // IsAutomatic.
            return M == MaskingHelperType.Help;
        }

        public static bool IsAutomatic(this MaskingHelperType M)
        {
            return M == MaskingHelperType.Automatic;
        }
        #endregion

        #region IntMin

        public static bool IsNotIntMin(this double D)
        {
            // Int32.MinValue (-2147483648) is exactly representable as a double, so this exact
            // comparison matches a value stored from that int, but not a value that is merely near
            // it. NaN equals nothing, so IsNotIntMin returns true for NaN.
            return D != Int32.MinValue;
        }

        public static bool IsIntMin(this double D)
        {
            return D == Int32.MinValue;
        }

        public static bool IsIntMin(this double D, double addValue)
        {
            // The sum is computed as a double because addValue is a double, so it cannot overflow
            // int. With addValue 5 the target is -2147483643, and with 0.5 it is -2147483647.5.
            return D == Int32.MinValue + addValue;
        }

        public static bool IsIntMin(this int D)
        {
            return D == Int32.MinValue;
        }

        public static bool IsNotIntMin(this int D)
        {
            return D != Int32.MinValue;
        }

        public static bool IsNaN(this double D)
        {
            // Double.IsNaN is needed because NaN compares unequal to itself, so D == double.NaN
            // would be false for every D.
            return Double.IsNaN(D);
        }
        public static bool NotNaN(this double D)
        {
            return !Double.IsNaN(D);
        }
        #endregion

    }
}
