namespace ZenveNo.GeneralHardware
{
    public enum HardwareId
    {
        Unknown,
        Thor,
        Magnum,
    }
}
