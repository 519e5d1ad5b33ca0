/*
 * Measurement that calibrates output channels: it picks one of ChannelCount channels and sets its
 * level, offset, gain and THD.
 */
namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    /// <summary>Calibrates the attenuator of one output channel.</summary>
    public interface IOutputCalibration : IMeasurement
    {
        int ChannelCount { get; }
        int Channel { get; set; }
        int Level { get; set; }
        short Offset { get; set; }
        float Gain { get; set; }
        short Thd { get; set; }
    }
}
