namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum ToneSwitchMode
    {
        Normal,
    }
}
