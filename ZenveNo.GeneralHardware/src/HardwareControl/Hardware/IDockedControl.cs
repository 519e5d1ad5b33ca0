namespace ZenveNo.HardwareControl.Hardware
{
    /// <summary>The docking station of the hardware.</summary>
    public interface IDockedControl
    {
        void Connect();
    }
}
