namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Transducer driven by a HitRem measurement.</summary>
    public enum OutputTransducer
    {
        None = 0,
    }
}
