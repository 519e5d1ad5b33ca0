namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Element names shared with the general audiogram data.
    /// </summary>
    public static class GeneralCST
    {
        public const string Amplitude = "Amplitude";

        public const string InputType = "InputType";

        public const string Intensity = "Intensity";

        public const string MaskedThresholdIntensity = "MaskedThresholdIntensity";
    }
}
