/*
 * Constant element names for saving QuickSIN tracks, sentences, SNR and scores, including aided
 * and total scores, plus one culture name.
 */
namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Element names of the saved QuickSIN data.
    /// </summary>
    public static class XmlElementNames
    {
        public const string QuickSinSNR = "QuickSinSNR";

        public const string QuickSinScore = "QuickSinScore";

        public const string QuickSinScoreAided = "QuickSinScoreAided";

        public const string QuickSinTotalScore = "QuickSinTotalScore";

        public const string QuickSinTrack = "QuickSinTrack";

        public const string QuickSinTrackName = "QuickSinTrackName";

        public const string QuicksinSentence = "QuicksinSentence";

        /// <summary>
        /// This is a culture name, not an element name, and it has the same value as
        /// AUDCST.EnglishLangauge.
        /// </summary>
        public const string EnglishCulture = "en-US";
    }
}
