namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Battery type simulated by the battery simulator.</summary>
    public enum Battery
    {
        Default = 0,
    }
}
