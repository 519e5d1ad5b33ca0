/*
 * Parameterless callbacks for connection loss, reload, external save and calibration load failure,
 * plus measurement end with an error code.
 */
namespace ZenveNo.GeneralHardware
{
    public delegate void ConnectionLostDelegate();

    public delegate void EndMeasurementDelegate(int errorCode);

    public delegate void ReloadedDelegate();

    public delegate void ExternalDataSaveDelegate();

    public delegate void CalibrationLoadFailed();
}
