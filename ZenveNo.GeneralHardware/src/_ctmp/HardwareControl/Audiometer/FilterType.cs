namespace ZenveNo.HardwareControl.Audiometer
{
    public enum FilterType
    {
        None,
    }
}
