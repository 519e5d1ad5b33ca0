namespace ZenveNo.GeneralHardware.HitRem.Calibration
{
    public interface ICouplerCalibration
    {
    }
}
