using System;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.HardwareControl;
using App.Calibration.Attenuator;

namespace AudiometerHardwareAdapter
{
    /// <summary>
    /// Creates the hardware calibration measurements of the device, handing them the measurement
    /// logic and hardware control it holds.
    /// </summary>
    internal class MeasurementRouter
    {
        private readonly IMeasurementLogic measurementLogic;
        private readonly IHardwareControl hardwareControl;
        private readonly IHardwareCalibration hardwareCalibration;

        public MeasurementRouter(IMeasurementLogic measurementLogic, IHardwareControl hardwareControl, IHardwareCalibration hardwareCalibration)
        {
            this.measurementLogic = measurementLogic;
            this.hardwareControl = hardwareControl;
            this.hardwareCalibration = hardwareCalibration;
        }

        /// <summary>
        /// The measurement for the requested interface, or default(T) for one the device has not.
        /// </summary>
        public T CreateMeasurement<T>()
        {
            if (typeof(T) == typeof(IAttenuatorTest))
                return (T)(object)new AttenuatorCalibrationTest(measurementLogic, hardwareControl);
            return default(T);
        }
    }
}
