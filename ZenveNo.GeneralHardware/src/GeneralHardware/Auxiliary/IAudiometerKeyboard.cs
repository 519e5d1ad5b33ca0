namespace ZenveNo.GeneralHardware.Auxiliary
{
    /// <summary>The keyboard on the audiometer.</summary>
    public interface IAudiometerKeyboard
    {
        event KeyDelegate KeyDown;
        event KeyDelegate KeyUp;
    }
}
