namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Transducer on a measuring or reference input.</summary>
    public enum InputTransducer
    {
        None = 0,
    }
}
