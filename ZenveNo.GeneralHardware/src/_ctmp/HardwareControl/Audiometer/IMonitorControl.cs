namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IMonitorControl
    {
        double Level { get; set; }
        void SetHardwareCalibration(short frequency, double level, short correction);
        event LevelChangedDelegate LevelChanged;
    }
}
