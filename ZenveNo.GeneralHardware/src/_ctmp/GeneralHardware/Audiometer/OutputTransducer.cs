namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum OutputTransducer
    {
        None,
    }
}
