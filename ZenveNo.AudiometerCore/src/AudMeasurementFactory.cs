using System;
using System.Collections.Generic;
using ZenveNo.AudiometerCore.Calibration;
using ZenveNo.CommonTools;
using ZenveNo.CommonTools.InterfaceTools;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.HardwareControl;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// Creates the audiometer measurements of a device and publishes the calibration interfaces
    /// they work with.
    /// </summary>
    public class AudMeasurementFactory
    {
        private readonly IMeasurementLogic measurementLogic;
        private readonly IHardwareControl hardwareControl;
        private readonly ICalibrationReader calibrationReader;
        private readonly AudiometerStandard standard;

        public AudMeasurementFactory(IMeasurementLogic measurementLogic, IHardwareControl hardwareControl, InterfaceProvider interfaceProvider,
            ICalibrationReader calibrationReader, ICalibrationValues calibrationValues, IAudiometerStandard standard, ICustomStandard customStandard,
            IHardwareCalibration hardwareCalibration, CalibrationFeatures features, FeatureTable featureTable)
        {
            this.measurementLogic = measurementLogic;
            this.hardwareControl = hardwareControl;
            this.calibrationReader = calibrationReader;
            this.standard = (AudiometerStandard)standard;
            interfaceProvider.SetInterface<ICalibrationReader>(calibrationReader);
            interfaceProvider.SetInterface<ICalibrationValues>(calibrationValues);
            interfaceProvider.SetInterface<ICustomStandard>(customStandard);
        }

        /// <summary>
        /// A new audiometer for IAudiometer; the factory has no other measurement.
        /// </summary>
        public T CreateMeasurement<T>()
        {
            if (typeof(T) == typeof(IAudiometer))
                return (T)(object)new Audiometer(measurementLogic, hardwareControl, calibrationReader, standard);
            return default(T);
        }

        /// <summary>
        /// The measurements that may run while the device is calibrated: the factory has none.
        /// </summary>
        public IEnumerable<Type> CalibrationMeasurements()
        {
            return new Type[0];
        }
    }
}
