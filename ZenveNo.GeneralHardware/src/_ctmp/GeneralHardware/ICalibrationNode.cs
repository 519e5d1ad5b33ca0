namespace ZenveNo.GeneralHardware
{
    public interface ICalibrationNode
    {
    }
}
