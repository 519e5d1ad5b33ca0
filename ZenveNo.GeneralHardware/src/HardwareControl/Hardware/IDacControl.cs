namespace ZenveNo.HardwareControl.Hardware
{
    /// <summary>The DAC of the Thor hardware.</summary>
    public interface IDacControl
    {
        short DacOffset { set; }
    }
}
