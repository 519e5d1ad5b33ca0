namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum SpeechMeasurementTypes
    {
        /// <summary>
        /// Undefined is -1, so default(SpeechMeasurementTypes) is None.
        /// </summary>
        Undefined = -1,
        None,
        SRT,
        WR1,
        WR2,
        SRT_WRS_Tone,
        SD_WRS_Tone,
        SD_SpeechTable_Tone,
        SRT_WRS_WaveFile,
        RawSpeech,
        MCL_BUL,
        MCL_UCL_BUL,
        TMLU,
        uniqueMeasurement,
    }
}
