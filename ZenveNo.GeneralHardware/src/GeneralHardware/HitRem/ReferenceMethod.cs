namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>How the reference level of a measurement is set.</summary>
    public enum ReferenceMethod
    {
        None = 0,
    }
}
