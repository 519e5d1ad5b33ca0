namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum PulseType
    {
        Continouos,
        Continues,
        Continuous,
        Mpd,
        MultiPulse,
        None,
        NotInitializated,
        Pd,
        Pulse,
        SinglePulse,
        SingleSidePulse,
        Warble,
    }
}
