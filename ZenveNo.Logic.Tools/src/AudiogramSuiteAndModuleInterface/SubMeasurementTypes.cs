namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum SubMeasurementTypes
    {
        Undefined = -1,
        BekketYlllekviss,
        HL,
        HLM,
        HLMShort,
        MCL,
        Manual,
        None,
        NotAvailable,
        NotInitializated,
        RT,
        Tinnitus,
        UCL,
    }
}
