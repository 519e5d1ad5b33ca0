/*
 * Constant names for the elements of the AUD data, covering tone points, thresholds and their
 * status, masking, transducer, ear side and Weber entries. It also holds one culture name, so
 * readers and writers share the same spellings.
 */
namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Element names and fixed texts of the AUD data.
    /// </summary>
    public static class AUDCST
    {
        public const string Amplitude = "Amplitude";

        public const string Comment = "Comment";

        public const string CorrectlyMasked = "CorrectlyMasked";

        public const string EarSide = "EarSide";

        public const string InputType = "InputType";

        public const string Intensity = "Intensity";

        public const string MaskedThresholdIntensityMasked = "MaskedThresholdIntensityMasked";

        public const string MaskedThresholdStatus = "MaskedThresholdStatus";

        public const string MaskingConduction = "MaskingConduction";

        public const string Other = "Other";

        public const string Threshold = "Threshold";

        public const string ThresholdStatus = "ThresholdStatus";

        public const string TonePoint = "TonePoint";

        public const string Transducer = "Transducer";

        public const string UnmaskedThresholdIntensity = "UnmaskedThresholdIntensity";

        public const string UnmaskedThresholdStatus = "UnmaskedThresholdStatus";

        public const string Weber = "Weber";

        /// <summary>
        /// Unlike the other members, this is a culture name in language-region form rather than an
        /// element name.
        /// </summary>
        public const string EnglishLangauge = "en-US";
    }
}
