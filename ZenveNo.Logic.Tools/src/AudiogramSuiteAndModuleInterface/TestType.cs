namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum TestType
    {
        /// <summary>
        /// Undefined is -1, so default(TestType) is Tone. Members are numbered by position, so
        /// inserting one shifts every value after it.
        /// </summary>
        Undefined = -1,
        Tone,
        Speech,
        Weber,
        MLD,
        SISI,
        HighLevelSpeech,
        MinimumHearingAidStrength,
        Knaster,
        QuickSIN,
        HoertechOldenburger,
        ToneDecay,
        Tinnitus,
        Bekesy,
        HughsonWestlake,
        SixMinuteTest,
        BadEarDetectorBone,
        Diagnostic,
        AudSOAE,
        TEN,
        STG,
        CELL,
    }
}
