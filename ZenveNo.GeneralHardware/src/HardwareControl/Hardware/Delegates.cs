namespace ZenveNo.HardwareControl.Hardware
{
    public delegate void RequestSoundDelegate(byte[] buffer);
}
