namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum SpeechMeasurementTypes
    {
        Undefined = -1,
        MCL_BUL,
        MCL_UCL_BUL,
        None,
        RawSpeech,
        SD_SpeechTable_Tone,
        SD_WRS_Tone,
        SRT,
        SRT_WRS_Tone,
        SRT_WRS_WaveFile,
        TMLU,
        WR1,
        WR2,
        uniqueMeasurement,
    }
}
