namespace HardwareTypes
{
    /// <summary>
    /// Which Magnum device an AudiometerDevice drives: the USB device or the simulation.
    /// </summary>
    internal enum MagnumType
    {
        RealHardware,
        Simulated
    }
}
