using ZenveNo.HardwareControl.Hardware;

namespace SignalStreaming
{
    /// <summary>
    /// A block of samples of the given signal was read for playing.
    /// </summary>
    public delegate void DataReadDelegate(SignalType signalType, double[] samples);

    /// <summary>
    /// Samples had to be clamped; level is the largest magnitude found.
    /// </summary>
    public delegate void ClippingDelegate(double level);
}
