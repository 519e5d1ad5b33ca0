namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum FilterType
    {
        Undefined,
    }
}
