namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Stimulus of a HitRem measurement.</summary>
    public enum SignalType
    {
        None = 0,
    }
}
