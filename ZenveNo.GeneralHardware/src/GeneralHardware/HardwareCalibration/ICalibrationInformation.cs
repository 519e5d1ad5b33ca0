using System;

namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    /// <summary>When the device was calibrated and whom to ask.</summary>
    public interface ICalibrationInformation
    {
        DateTime NextCalibrationDate { get; set; }
        string CalibrationContact { get; set; }
    }
}
