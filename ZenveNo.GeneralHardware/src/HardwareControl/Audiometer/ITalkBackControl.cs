/*
 * Talk-back sound control with a level, an on switch, a support flag and calibration entries.
 */
namespace ZenveNo.HardwareControl.Audiometer
{
    public interface ITalkBackControl
    {
        double Level { get; set; }
        bool SoundOn { get; set; }
        bool Supported { get; }
        void SetHardwareCalibration(short index, double calibrationLevel, short value);
    }
}
