/*
 * Supplies what the code needs for each TestTypesForSettings option: the shared TestType it stands
 * for, the command id that selects it, its label, its tooltip and its icons. Every method is a
 * switch over the same set of values. A member added to the enum without a case in each method
 * falls through to that method's default: Undefined, an empty string or null. ExtendedRange
 * differs from the others because it has a command, text and icons but maps to TestType.Undefined,
 * so it cannot be told apart from Undefined through GetTestType. GetSmallImage mirrors GetImage's
 * unchecked branch, so the two must be edited together.
 */
using System.Diagnostics.CodeAnalysis;
using ZALNERO.AUD.AUDCommon.Properties;
using System.Drawing;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class TestTypesForSettingsExtensitions
    {
        /// <summary>
        /// Maps an option to the TestType from the referenced interface library. Most names match,
        /// but HLS gives HighLevelSpeech, MHA gives MinimumHearingAidStrength and toneDecay gives
        /// SixMinuteTest.
        /// </summary>
        public static TestType GetTestType(this TestTypesForSettings T)
        {
            switch (T)
            {
                // ExtendedRange falls through to the same result as Undefined because it has no
                // TestType of its own.
                case TestTypesForSettings.ExtendedRange:
                case TestTypesForSettings.Undefined:
                    return TestType.Undefined;
                case TestTypesForSettings.Tone:
                    return TestType.Tone;
                case TestTypesForSettings.Speech:
                    return TestType.Speech;
                case TestTypesForSettings.MLD:
                    return TestType.MLD;
                case TestTypesForSettings.Weber:
                    return TestType.Weber;
                case TestTypesForSettings.SISI:
                    return TestType.SISI;
                case TestTypesForSettings.HLS:
                    return TestType.HighLevelSpeech;
                case TestTypesForSettings.MHA:
                    return TestType.MinimumHearingAidStrength;
                case TestTypesForSettings.Knaster:
                    return TestType.Knaster;
                case TestTypesForSettings.QuickSIN:
                    return TestType.QuickSIN;
                // toneDecay maps to SixMinuteTest, not to a TestType of the same name, so a search
                // for the name alone will miss this pairing.
                case TestTypesForSettings.toneDecay:
                    return TestType.SixMinuteTest;
                case TestTypesForSettings.HughsonWestlake:
                    return TestType.HughsonWestlake;
                case TestTypesForSettings.Bekesy:
                    return TestType.Bekesy;
                // Values without a case also give Undefined instead of throwing, so callers must
                // check for Undefined before using the result.
                default:
                    return TestType.Undefined;
            }
        }

        /// <summary>
        /// Returns the command id that selects this option. Unlike GetTestType, ExtendedRange gets
        /// its own command here, TogelExtendedRange, while Undefined falls through to the default.
        /// </summary>
        public static CommandIds GetCommandId(this TestTypesForSettings T)
        {
            switch (T)
            {
                case TestTypesForSettings.ExtendedRange:
                    return CommandIds.TogelExtendedRange;
                case TestTypesForSettings.Tone:
                    return CommandIds.SwitchToToneTest;
                case TestTypesForSettings.Speech:
                    return CommandIds.SwitchToSpeechTest;
                case TestTypesForSettings.MLD:
                    return CommandIds.SwitchToMldTest;
                case TestTypesForSettings.Weber:
                    return CommandIds.SwitchToWeberTest;
                case TestTypesForSettings.SISI:
                    return CommandIds.SwitchToSisiTest;
                case TestTypesForSettings.HLS:
                    return CommandIds.SwitchToHlsTest;
                case TestTypesForSettings.MHA:
                    return CommandIds.SwitchToMhaTest;
                case TestTypesForSettings.Knaster:
                    return CommandIds.SwitchToKnasterTest;
                case TestTypesForSettings.QuickSIN:
                    return CommandIds.SwitchToQuickSinTest;
                case TestTypesForSettings.toneDecay:
                    return CommandIds.SwitchToToneDecayTest;
                case TestTypesForSettings.HughsonWestlake:
                    return CommandIds.SwitchToHughsonWestlakeTest;
                case TestTypesForSettings.Bekesy:
                    return CommandIds.SwitchToBekesyTest;
                // Undefined and any value without a case both give CommandIds.Undefined.
                default:
                    return CommandIds.Undefined;
            }
        }

        /// <summary>
        /// Returns the option's label from the Resource strings. Undefined is told apart from
        /// unlisted values by a fixed text that does not come from the resources.
        /// </summary>
        public static string GetText(this TestTypesForSettings T)
        {
            switch (T)
            {
                case TestTypesForSettings.ExtendedRange:
                    return Resource.textExtendedRange;
                case TestTypesForSettings.Tone:
                    return Resource.textTone;
                case TestTypesForSettings.Speech:
                    return Resource.textSpeech;
                case TestTypesForSettings.MLD:
                    return Resource.textMLD;
                case TestTypesForSettings.Weber:
                    return Resource.textWeber;
                case TestTypesForSettings.SISI:
                    return Resource.textSISI;
                case TestTypesForSettings.HLS:
                    return Resource.textHLS;
                case TestTypesForSettings.MHA:
                    return Resource.textMHA;
                case TestTypesForSettings.Knaster:
                    return Resource.textKnaster;
                case TestTypesForSettings.QuickSIN:
                    return Resource.textQuickSin;
                case TestTypesForSettings.toneDecay:
                    return Resource.textToneDecay;
                case TestTypesForSettings.HughsonWestlake:
                    return Resource.textHughsonWestlake;
                case TestTypesForSettings.Bekesy:
                    return Resource.textBekesy;
                // Undefined returns the fixed text "NotDefined", which does not come from
                // Resource, while values with no case return an empty string.
                case TestTypesForSettings.Undefined:
                    return "NotDefined";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns the tooltip text for each option from Resource. It follows GetText case for
        /// case, including the "NotDefined" text for Undefined and the empty string for unlisted
        /// values.
        /// </summary>
        public static string GetToolTip(this TestTypesForSettings T)
        {
            switch (T)
            {
                case TestTypesForSettings.ExtendedRange:
                    return Resource.textTooltipExtendedRange;
                case TestTypesForSettings.Tone:
                    return Resource.textTooltipToneScreen;
                case TestTypesForSettings.Speech:
                    return Resource.textTooltipSpeechScreen;
                case TestTypesForSettings.MLD:
                    return Resource.textTooltipMLDScreen;
                case TestTypesForSettings.Weber:
                    return Resource.textTooltipWeberScreen;
                case TestTypesForSettings.SISI:
                    return Resource.textTooltipSISIScreen;
                case TestTypesForSettings.HLS:
                    return Resource.textTooltipHLSScreen;
                case TestTypesForSettings.MHA:
                    return Resource.textTooltipMHAScreen;
                case TestTypesForSettings.Knaster:
                    return Resource.textTooltipKnasterScreen;
                case TestTypesForSettings.QuickSIN:
                    return Resource.textTooltipQuickSinScreen;
                case TestTypesForSettings.toneDecay:
                    return Resource.textTooltipToneDecayScreen;
                case TestTypesForSettings.HughsonWestlake:
                    return Resource.textTooltipHughsonWestlakeScreen;
                case TestTypesForSettings.Bekesy:
                    return Resource.textTooltipBekesyScreen;
                case TestTypesForSettings.Undefined:
                    return "NotDefined";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns the icon for an option: the checked image when Checked is true and the unchecked
        /// one otherwise. For example, SISI with Checked true gives SISI_orange_24x24, and with
        /// false gives SISI_green_24x24.
        /// </summary>
        public static Image GetImage(this TestTypesForSettings T, bool Checked)
        {
            switch (T)
            {
                // ExtendedRange, Speech and Weber use a _chk resource for the checked state, and
                // Tone uses Note_chk_32x32. The other options switch between an _orange and a
                // _green resource.
                case TestTypesForSettings.ExtendedRange:
                    if (Checked)
                        return Resources._20db_chk_33x33;
                    return Resources._20db_33x33;

                case TestTypesForSettings.Tone:
                    if (Checked)
                        return Resources.Note_chk_32x32;
                    return Resources.Note_32x32;
                // The unchecked Speech resource is spelled Speach_33x33 while the checked one is
                // Speech_chk_33x33, so both spellings must be kept when resources are renamed.
                case TestTypesForSettings.Speech:
                    if (Checked)
                        return Resources.Speech_chk_33x33;
                    return Resources.Speach_33x33;
                // The MLD option uses resources named MDL_orange_24x24 and MDL_green_24x24.
                case TestTypesForSettings.MLD:
                    if (Checked)
                        return Resources.MDL_orange_24x24;
                    return Resources.MDL_green_24x24;
                case TestTypesForSettings.Weber:
                    if (Checked)
                        return Resources.Weber_chk_33x33;
                    return Resources.Weber_green_33x33;
                case TestTypesForSettings.SISI:
                    if (Checked)
                        return Resources.SISI_orange_24x24;
                    return Resources.SISI_green_24x24;
                case TestTypesForSettings.HLS:
                    if (Checked)
                        return Resources.HLS_orange_24x24;
                    return Resources.HLS_green_24x24;
                case TestTypesForSettings.MHA:
                    if (Checked)
                        return Resources.MHA_orange_24x24;
                    return Resources.MHA_green_24x24;
                case TestTypesForSettings.Knaster:
                    if (Checked)
                        return Resources.Knaster_orange_24x24;
                    return Resources.Knaster_green_24x24;
                case TestTypesForSettings.QuickSIN:
                    if (Checked)
                        return Resources.QSIN_orange_24x24;
                    return Resources.QSIN_green_24x24;
                case TestTypesForSettings.toneDecay:
                    if (Checked)
                        return Resources.ToneDecay_orange_33x33;
                    return Resources.ToneDecay_green_33x33;
                case TestTypesForSettings.HughsonWestlake:
                    if (Checked)
                        return Resources.HW_orange_24x24;
                    return Resources.HW_green_24x24;
                case TestTypesForSettings.Bekesy:
                    if (Checked)
                        return Resources.bekesy_orange_24x24;
                    return Resources.bekesy_green_24x24;
                // Undefined and any value without a case return null, so callers must handle a
                // missing image before drawing it.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the same image that GetImage returns with Checked false, for every option. For
        /// example, Bekesy gives bekesy_green_24x24 here and from GetImage(false), so changing one
        /// icon means changing it in both methods.
        /// </summary>
        public static Image GetSmallImage(this TestTypesForSettings T)
        {
            switch (T)
            {
                case TestTypesForSettings.ExtendedRange:
                    return Resources._20db_33x33;

                case TestTypesForSettings.Tone:
                    return Resources.Note_32x32;
                case TestTypesForSettings.Speech:
                    return Resources.Speach_33x33;
                case TestTypesForSettings.MLD:
                    return Resources.MDL_green_24x24;
                case TestTypesForSettings.Weber:
                    return Resources.Weber_green_33x33;
                case TestTypesForSettings.SISI:
                    return Resources.SISI_green_24x24;
                case TestTypesForSettings.HLS:
                    return Resources.HLS_green_24x24;
                case TestTypesForSettings.MHA:
                    return Resources.MHA_green_24x24;
                case TestTypesForSettings.Knaster:
                    return Resources.Knaster_green_24x24;
                case TestTypesForSettings.QuickSIN:
                    return Resources.QSIN_green_24x24;
                case TestTypesForSettings.toneDecay:
                    return Resources.ToneDecay_green_33x33;
                case TestTypesForSettings.HughsonWestlake:
                    return Resources.HW_green_24x24;
                case TestTypesForSettings.Bekesy:
                    return Resources.bekesy_green_24x24;
                // Undefined and values without a case give null here too, just as in GetImage.
                default:
                    return null;
            }
        }
    }
}
