namespace ZenveNo.GeneralHardware
{
    /// <summary>Product ids of the hardware; the Thor adapter hands out its ids 25 and 26 as numbers.</summary>
    public enum HardwareId
    {
        Unknown = 0,
        Magnum = 24,
    }
}
