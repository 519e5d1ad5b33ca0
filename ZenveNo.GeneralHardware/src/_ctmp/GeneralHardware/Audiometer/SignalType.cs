namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum SignalType
    {
        None,
    }
}
