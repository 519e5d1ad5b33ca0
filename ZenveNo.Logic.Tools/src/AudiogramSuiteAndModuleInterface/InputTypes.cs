namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum InputTypes
    {
        /// <summary>
        /// Undefined is -1, so default(InputTypes) is None.
        /// </summary>
        Undefined = -1,
        None,
        Tone,
        /// <summary>Warble tone.</summary>
        WAVE,
        NB,
        WN,
        SN,
        CD,
        MIC,
        WaveFile,
        TENNoise,
        PEDNoise,
        HeadPhones,
    }
}
