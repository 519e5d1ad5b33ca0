namespace ZenveNo.HardwareControl.Hardware
{
    public interface IWaveFileControl
    {
    }
}
