using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HitRemCore
{
    /// <summary>The HitRem part of a device adapter: creates the HitRem measurements.</summary>
    public interface IMainHitRemLogic
    {
        CalibrationBase Calibration { get; set; }
        IHardwareSettings HardwareSettings { get; set; }
        bool UseHardwareTubeCalibration { get; set; }
        IEnumerable<Type> CalibrationMeasurements();
        void Connect();
        void Disconnect();
        T CreateMeasurement<T>();
        T GetInterface<T>();
    }
}
