namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IAudiometerKeyboard
    {
    }
}
