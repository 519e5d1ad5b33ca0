/*
 * Maps a requested calibration interface type to a new tool built from the measurement logic and
 * hardware objects given at construction. Any type it does not recognise gives default(T).
 */
using System;
using ZenveNo.XmlTools;
using App.Calibration.Output;
using App.Calibration.Talkback;
using Calibration.AttenuatorTests;

namespace CalibrationProviders
{
    class CalibrationProvider
    {
        private readonly ZenveNo.GeneralHardware.IMeasurementLogic measurementLogic;
        private readonly ZenveNo.HardwareControl.IHardwareControl hardwareControl;
        private readonly ZenveNo.GeneralHardware.HardwareCalibration.IHardwareCalibration hardwareCalibration;

        /// <summary>
        /// constructor, sets everything up
        /// </summary>
        public CalibrationProvider(ZenveNo.GeneralHardware.IMeasurementLogic measurementLogic, ZenveNo.HardwareControl.IHardwareControl hardwareControl, ZenveNo.GeneralHardware.HardwareCalibration.IHardwareCalibration hardwareCalibration)
        {
            this.measurementLogic = measurementLogic;
            this.hardwareControl = hardwareControl;
            this.hardwareCalibration = hardwareCalibration;
        }

        /// <summary>
        /// Creates the requested calibration tool and returns it.
        /// </summary>
        public T CreateCalibration<T>()
        {
            Type retType = typeof(T);

            if (retType == typeof(ZenveNo.GeneralHardware.HardwareCalibration.IOutputCalibration)) {
                return (T)(new OutputCalibration(measurementLogic, hardwareControl, hardwareCalibration) as object);
            }

            if (retType == typeof(ZenveNo.GeneralHardware.HardwareCalibration.ITalkBackCalibration)) {
                return (T)(new TalkBackCalibration(measurementLogic, hardwareControl, hardwareCalibration) as object);
            }

            if (retType == typeof(ZenveNo.GeneralHardware.HardwareCalibration.IAttenuatorTest)) {
                // The attenuator test is the only tool built without the hardware calibration.
                return (T)(new AttenuatorTestMeasurement(measurementLogic, hardwareControl) as object);
            }

            return default(T);
        }
    }
}
