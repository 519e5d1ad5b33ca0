namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum ExtendedRangeMode
    {
        None,
    }
}
