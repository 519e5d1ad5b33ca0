/*
 * Stands in for the device-backed logic when no hardware is attached. It hands out simulated
 * measurement classes for the same interfaces and is passed to each one as its context. It keeps
 * only the measurement logic and one RMS meter made together with the instance; there are no local
 * settings, linearization or signal source, and Connect does nothing. CreateMeasurement<T> also
 * serves intermodulated distortion, but has no attack-release, coupler or battery simulator
 * calibration. Disconnect stops the active measurement when it implements IHitRemBase and is still
 * running.
 */
using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware.HitRem.Calibration;

namespace ZenveNo.HitRemCore.Simulation
{
    /// <summary>
    /// The HitRem logic of a simulated device: creates the simulated measurements, which make up
    /// their results without hardware.
    /// </summary>
    public class MainHitRemLogic : IMainHitRemLogic
    {
        private readonly IMeasurementLogic measurementLogic;
        /// <summary>
        /// Created eagerly with the instance and returned to every GetInterface&lt;IRmsMeter&gt;
        /// call, so all callers share one meter.
        /// </summary>
        private readonly IRmsMeter rmsMeter = new global::Measurements.RmsMeter.RmsMeter2();

        public MainHitRemLogic(IMeasurementLogic measurementLogic)
        {
            this.measurementLogic = measurementLogic;
        }

        public CalibrationBase Calibration { get; set; }

        public IHardwareSettings HardwareSettings { get; set; }

        public bool UseHardwareTubeCalibration { get; set; }

        internal IMeasurementLogic MeasurementLogic
        {
            get { return measurementLogic; }
        }

        /// <summary>
        /// The classes of the calibrations: the hardware control counts an active measurement of
        /// these classes as a calibration.
        /// </summary>
        public IEnumerable<Type> CalibrationMeasurements()
        {
            // Two types only, matching the two calibration kinds that CreateMeasurement can build
            // here.
            yield return typeof(global::Measurements.Calibration.TubeCalibration);
            yield return typeof(global::HitRemCalibration2.PreRecordedDataCalibration);
        }

        /// <summary>
        /// A simulated device has nothing to reload, so connecting has no effect.
        /// </summary>
        public void Connect()
        {
        }

        /// <summary>A simulated measurement still running is stopped.</summary>
        public void Disconnect()
        {
            var running = measurementLogic.ActiveMeasurement;
            if (running is IHitRemBase && running.Running)
                running.Stop();
        }

        public T CreateMeasurement<T>()
        {
            // Exact type match, as in the device version; an unknown T leaves measurement null.
            var type = typeof(T);
            object measurement = null;
            if (type == typeof(IRmsMeasurement))
                measurement = new global::Measurements.Rms.RmsMeasurement(this);
            else if (type == typeof(ITripleFrequencyMeasurement))
                measurement = new global::RmsMeasurements.RmsMeasurement(this);
            else if (type == typeof(ISingleFrequencyMeasurement))
                measurement = new global::Measurements.SingleFrequency.SingleFrequencyMeasurement(this);
            else if (type == typeof(IFftMeasurement))
                measurement = new global::FftMeasurements2.FftMeasurement(this);
            else if (type == typeof(IFftMultiInputsMeasurement))
                measurement = new global::MultiInputMeasurements.MultiInputFftMeasurement(this);
            else if (type == typeof(IInputOutputMeasurement))
                measurement = new global::InputOutputMeasurements.InputOutputMeasurement(this);
            else if (type == typeof(ISweepMeasurement))
                measurement = new global::Measurements.Sweep.SweepMeasurement2(this);
            else if (type == typeof(IHarmonicDistortionMeasurement))
                measurement = new global::Measurements.HarmonicDistortion.HarmonicDistortionMeasurement(this);
            else if (type == typeof(IIntermodulatedDistortionMeasurement))
                measurement = new global::IntermodulationMeasurements.IntermodulationMeasurement(this);
            else if (type == typeof(IEqInputNoiseMeasurement))
                measurement = new global::Measurements.InputNoise.InputNoiseMeasurement(this);
            else if (type == typeof(IEqInputNoiseSweptMeasurement))
                measurement = new global::EqInputNoiseSweeps.EqInputNoiseSweepMeasurement(this);
            else if (type == typeof(IDelayMeasurement))
                measurement = new global::DelayMeasurements.DelayMeasurement2(this);
            else if (type == typeof(ITubeCalibration))
                measurement = new global::Measurements.Calibration.TubeCalibration(this);
            else if (type == typeof(IPreRecordedDataCalibration))
                measurement = new global::HitRemCalibration2.PreRecordedDataCalibration(this);
            // For an unmatched reference type T this returns null; for a value type T, casting the
            // null throws.
            return (T)measurement;
        }

        public T GetInterface<T>()
        {
            // Only IRmsMeter is served; any other T gives default(T).
            if (typeof(T) == typeof(IRmsMeter))
                return (T)rmsMeter;
            return default(T);
        }
    }
}
