namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum SubMeasurementTypes
    {
        /// <summary>
        /// Undefined is -1, so default(SubMeasurementTypes) is None.
        /// </summary>
        Undefined = -1,
        None,
        NotAvailable,
        HL,
        MCL,
        UCL,
        RT,
        HLM,
        HLMShort,
        BekketYlllekviss,
        Manual,
        Tinnitus,
    }
}
