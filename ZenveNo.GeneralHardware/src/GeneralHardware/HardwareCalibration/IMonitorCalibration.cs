/*
 * Empty interface for monitor calibration that declares no members.
 */
namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface IMonitorCalibration
    {
    }
}
