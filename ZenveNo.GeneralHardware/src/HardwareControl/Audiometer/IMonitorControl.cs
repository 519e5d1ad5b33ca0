/*
 * Monitor control with an on switch, a level, per-index flags, hardware calibration entries and a
 * level-change event.
 */
namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IMonitorControl
    {
        bool On { get; set; }
        double Level { get; set; }
        bool this[int index] { get; set; }
        void SetHardwareCalibration(short frequency, double level, short correction);
        event LevelChangedDelegate LevelChanged;
    }
}
