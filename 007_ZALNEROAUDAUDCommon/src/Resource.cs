/*
 * Gives fixed English display texts as read-only static properties; every getter returns a
 * literal, so nothing is looked up or cached and no culture changes the result. Each tooltip
 * property returns exactly the same literal as the plain property for its test, for example
 * textTooltipToneScreen and textTone both give "Tone", so the two have to be edited together if
 * their wording should stay matched.
 */
namespace ZALNERO.AUD.AUDCommon
{
    /// <summary>
    /// Display texts shared by the AUD parts.
    /// </summary>
    public static class Resource
    {
        /// <summary>
        /// Like every member here it is a property getter, not a constant, so it cannot be used in
        /// attribute arguments or as a switch case label.
        /// </summary>
        public static string NotAvailable
        {
            get { return "N/A"; }
        }

        /// <summary>
        /// Gives the same two letters as the name of the OutputChannel.FF member.
        /// </summary>
        public static string OutputChannel_FF
        {
            get { return "FF"; }
        }

        public static string textBekesy
        {
            get { return "Bekesy"; }
        }

        public static string textBone
        {
            get { return "Bone"; }
        }

        public static string textBoth
        {
            get { return "Both"; }
        }

        public static string textCD
        {
            get { return "CD"; }
        }

        /// <summary>
        /// This and textDidNotTest are two separate outcome texts that differ only in their verb.
        /// </summary>
        public static string textCouldNotTest
        {
            get { return "Could not test"; }
        }

        public static string textCurrentSession
        {
            get { return "Current session"; }
        }

        public static string textDidNotTest
        {
            get { return "Did not test"; }
        }

        public static string textExtendedRange
        {
            get { return "Extended range"; }
        }

        /// <summary>
        /// Step label paired with textOneDB and textTwoDB; each writes the number, a space, then
        /// dB.
        /// </summary>
        public static string textFiveDB
        {
            get { return "5 dB"; }
        }

        /// <summary>
        /// Plain form of the heard answers; the center, left and right forms below add a second
        /// word.
        /// </summary>
        public static string textHeard
        {
            get { return "Heard"; }
        }

        public static string textHeardCenter
        {
            get { return "Heard center"; }
        }

        public static string textHeardLeft
        {
            get { return "Heard left"; }
        }

        public static string textHeardRight
        {
            get { return "Heard right"; }
        }

        public static string textHLS
        {
            get { return "HLS"; }
        }

        /// <summary>
        /// Hyphenated, while the matching TestTypesForSettings member is written as
        /// HughsonWestlake.
        /// </summary>
        public static string textHughsonWestlake
        {
            get { return "Hughson-Westlake"; }
        }

        public static string textInsertCmd
        {
            get { return "Insert"; }
        }

        public static string textKnaster
        {
            get { return "Knaster"; }
        }

        /// <summary>
        /// One of two result labels, with textQuickSinScore, each formed from the test name plus a
        /// noun.
        /// </summary>
        public static string textKnasterGainResult
        {
            get { return "Knaster gain result"; }
        }

        public static string textLeft
        {
            get { return "Left"; }
        }

        public static string textMHA
        {
            get { return "MHA"; }
        }

        public static string textMic
        {
            get { return "Mic"; }
        }

        public static string textMLD
        {
            get { return "MLD"; }
        }

        public static string textNB
        {
            get { return "NB"; }
        }

        public static string textNoReaction
        {
            get { return "No reaction"; }
        }

        public static string textNotHeard
        {
            get { return "Not heard"; }
        }

        public static string textOneDB
        {
            get { return "1 dB"; }
        }

        public static string textPED
        {
            get { return "PED"; }
        }

        public static string textPhone
        {
            get { return "Phone"; }
        }

        public static string textQuickSin
        {
            get { return "QuickSIN"; }
        }

        public static string textQuickSinScore
        {
            get { return "QuickSIN score"; }
        }

        public static string textRight
        {
            get { return "Right"; }
        }

        public static string textSISI
        {
            get { return "SISI"; }
        }

        public static string textSN
        {
            get { return "SN"; }
        }

        public static string textSNR
        {
            get { return "SNR"; }
        }

        public static string textSpeech
        {
            get { return "Speech"; }
        }

        public static string textSPL
        {
            get { return "SPL"; }
        }

        /// <summary>
        /// Upper-case TEN followed by lower-case noise, while the matching InputChannel member is
        /// TEN_Noise.
        /// </summary>
        public static string textTENNoise
        {
            get { return "TEN noise"; }
        }

        public static string textTone
        {
            get { return "Tone"; }
        }

        public static string textToneDecay
        {
            get { return "Tone decay"; }
        }

        /// <summary>
        /// First of the tooltip texts; each gives the same literal as the plain property of its
        /// test, here textBekesy.
        /// </summary>
        public static string textTooltipBekesyScreen
        {
            get { return "Bekesy"; }
        }

        /// <summary>
        /// Same literal as textExtendedRange, but a separate property.
        /// </summary>
        public static string textTooltipExtendedRange
        {
            get { return "Extended range"; }
        }

        /// <summary>
        /// Same literal as textHLS.
        /// </summary>
        public static string textTooltipHLSScreen
        {
            get { return "HLS"; }
        }

        /// <summary>
        /// Same literal as textHughsonWestlake, including the hyphen.
        /// </summary>
        public static string textTooltipHughsonWestlakeScreen
        {
            get { return "Hughson-Westlake"; }
        }

        public static string textTooltipKnasterScreen
        {
            get { return "Knaster"; }
        }

        public static string textTooltipMHAScreen
        {
            get { return "MHA"; }
        }

        public static string textTooltipMLDScreen
        {
            get { return "MLD"; }
        }

        /// <summary>
        /// Same literal as textQuickSin, with the upper-case SIN.
        /// </summary>
        public static string textTooltipQuickSinScreen
        {
            get { return "QuickSIN"; }
        }

        public static string textTooltipSISIScreen
        {
            get { return "SISI"; }
        }

        public static string textTooltipSpeechScreen
        {
            get { return "Speech"; }
        }

        public static string textTooltipToneDecayScreen
        {
            get { return "Tone decay"; }
        }

        /// <summary>
        /// Same literal as textTone.
        /// </summary>
        public static string textTooltipToneScreen
        {
            get { return "Tone"; }
        }

        /// <summary>
        /// Same literal as textWeber.
        /// </summary>
        public static string textTooltipWeberScreen
        {
            get { return "Weber"; }
        }

        public static string textTwoDB
        {
            get { return "2 dB"; }
        }

        /// <summary>
        /// Returns Warble; code has to use the property name textWable to get it.
        /// </summary>
        public static string textWable
        {
            get { return "Warble"; }
        }

        /// <summary>
        /// Two words with a space, while the matching InputChannel member is Wavefile.
        /// </summary>
        public static string textWaveFile
        {
            get { return "Wave file"; }
        }

        public static string textWeber
        {
            get { return "Weber"; }
        }

        public static string textWN
        {
            get { return "WN"; }
        }
    }
}
