namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum PulseType
    {
        /// <summary>
        /// Undefined is -1, so default(PulseType) is Continuous.
        /// </summary>
        Undefined = -1,
        Continuous,
        SinglePulse,
        MultiPulse,
        Warble,
        SingleSidePulse,
    }
}
