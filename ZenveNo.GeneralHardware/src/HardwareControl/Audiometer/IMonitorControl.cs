namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IMonitorControl
    {
        double Level { get; set; }
        bool this[int index] { get; set; }
        void SetHardwareCalibration(short frequency, double level, short correction);
        event LevelChangedDelegate LevelChanged;
    }
}
