namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum InputTypes
    {
        Undefined = -1,
        CD,
        CD1,
        HeadPhones,
        MIC,
        Mic1,
        NB,
        NarrowBand,
        None,
        NotInitializated,
        PED,
        PEDNoise,
        SN,
        SingleSource,
        SpeechNoise,
        StaticMicrophone,
        TEN,
        TENNoise,
        Tone,
        WAVE,
        WN,
        Warble,
        WarbleTone,
        Wave,
        WaveFile,
        Wavefile,
        WhiteNoise,
    }
}
