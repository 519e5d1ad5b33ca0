/*
 * Builds the measurement objects for a connected device and acts as the shared context each one is
 * constructed with. Through this instance a measurement reaches the hardware control, measurement
 * logic, wrapped local settings, linearization checker and manager, signal source and RMS meter.
 * CreateMeasurement<T> maps a requested interface type to one concrete class, and
 * CalibrationMeasurements lists the classes that count as calibrations. Connect reloads the local
 * settings. Disconnect stops the active measurement if it implements IHitRemBase and is still
 * running. The signal source and RMS meter are created on first use and then kept, so every later
 * caller shares the same objects.
 */
using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware.HitRem.Calibration;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.HitRem;
using SampleSequencing;

namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// The HitRem logic of a connected device: creates the hardware HitRem measurements on the
    /// device's hardware control and holds what they share (calibration, settings, reference
    /// store, linearizations, RMS meter).
    /// </summary>
    public class MainHitRemLogic : IMainHitRemLogic
    {
        /// <summary>Input transducers that are measured through another transducer's input.</summary>
        internal static readonly Dictionary<InputTransducer, InputTransducer> InputMapping =
            new Dictionary<InputTransducer, InputTransducer>();

        private readonly IHardwareControl hardwareControl;
        private readonly IMeasurementLogic measurementLogic;
        private readonly HitRemSettings localSettings;
        private readonly LinearizationChecker linearizationChecker;
        private readonly LinearizationManager linearizationManager;
        private AudioSource audioSource;
        private IRmsMeter rmsMeter;

        public MainHitRemLogic(IHardwareControl hardwareControl, IMeasurementLogic measurementLogic, ILocalSettings localSettings)
        {
            this.hardwareControl = hardwareControl;
            this.measurementLogic = measurementLogic;
            // The raw settings are wrapped once here, so Connect's Reload and every measurement
            // reading LocalSettings work on this same wrapper.
            this.localSettings = new HitRemSettings(localSettings);
            linearizationChecker = new LinearizationChecker();
            // Passing this from the constructor hands out a partly set up object:
            // measurementLogic, localSettings and linearizationChecker are already assigned, but
            // Calibration and HardwareSettings are still unset.
            linearizationManager = new LinearizationManager(this);
        }

        public CalibrationBase Calibration { get; set; }

        public IHardwareSettings HardwareSettings { get; set; }

        /// <summary>
        /// Read only when CreateMeasurement builds a tube calibrator, so a change affects only
        /// calibrators created after it.
        /// </summary>
        public bool UseHardwareTubeCalibration { get; set; }

        internal IMeasurementLogic MeasurementLogic
        {
            get { return measurementLogic; }
        }

        internal HitRemSettings LocalSettings
        {
            get { return localSettings; }
        }

        /// <summary>The RMS meter of the device, created on first use.</summary>
        internal IRmsMeter RmsMeter
        {
            get
            {
                // Built on the first read and returned unchanged after that;
                // GetInterface<IRmsMeter> also goes through this property, so both paths give the
                // same meter.
                if (rmsMeter == null)
                    rmsMeter = new RmsMeterAdapters.RmsMeterControl(this);
                return rmsMeter;
            }
        }

        internal IHardwareControl GetHardware()
        {
            return hardwareControl;
        }

        internal LinearizationChecker GetLinearizationChecker()
        {
            return linearizationChecker;
        }

        internal LinearizationManager GetLinearizationManager()
        {
            return linearizationManager;
        }

        /// <summary>The signal source used by the curve measurements, created on first use.</summary>
        internal AudioSource GetAudioSource()
        {
            if (audioSource == null)
                audioSource = new SweepSignals.SweepSignalSource();
            return audioSource;
        }

        /// <summary>The bin spacing in Hz of the linearization curves.</summary>
        internal double GetFrequencyIncrement()
        {
            // Asked of the hardware control on every call rather than cached, so it follows
            // whatever the measurement control reports at that moment.
            return hardwareControl.GetControlInterface<IMeasurementControl>().LinearizationFrequencyStep;
        }

        /// <summary>
        /// The classes of the calibrations: the hardware control counts an active measurement of
        /// these classes as a calibration.
        /// </summary>
        public IEnumerable<Type> CalibrationMeasurements()
        {
            // The iterator runs lazily, yielding four types in this order only as the caller
            // enumerates.
            yield return typeof(global::HitRemCalibration.TubeCalibrator);
            yield return typeof(global::HitRemCore.CouplerCalibrationMeasurement);
            yield return typeof(global::BatterySimulatorCalibration.BatterySimulatorCalibrator);
            yield return typeof(global::PreRecordedSweep.PreRecordedSweepMeasurement);
        }

        /// <summary>Reads the local correction curves again once the device is connected.</summary>
        public void Connect()
        {
            localSettings.Reload();
        }

        /// <summary>A HitRem measurement still running is stopped.</summary>
        public void Disconnect()
        {
            // Only the measurement currently active in the shared measurement logic is checked;
            // one that does not implement IHitRemBase, or has already stopped, is left alone.
            var running = measurementLogic.ActiveMeasurement;
            if (running is IHitRemBase && running.Running)
                running.Stop();
        }

        public T CreateMeasurement<T>()
        {
            // Matching uses exact type equality, so asking for a derived interface or a concrete
            // class matches no branch.
            var type = typeof(T);
            // Stays null when no branch matches.
            object measurement = null;
            if (type == typeof(GeneralHardware.HitRem.IRmsMeasurement))
                measurement = new global::Measurement.Rms.RmsMeasurement(this);
            else if (type == typeof(GeneralHardware.HitRem.ISingleFrequencyMeasurement))
                measurement = new global::Measurement.SingleFrequency.SingleFrequencyMeasurement(this);
            else if (type == typeof(GeneralHardware.HitRem.ITripleFrequencyMeasurement))
                measurement = new global::App.HitRem.TripleFrequency.TripleFrequencyMeasurement(this);
            else if (type == typeof(GeneralHardware.HitRem.IFftMeasurement))
                measurement = new global::FftMeasurementDevice.HitRemFftMeasurement(this);
            else if (type == typeof(GeneralHardware.HitRem.IFftMultiInputsMeasurement))
                measurement = new global::App.Measurements.FftMultiInput.FftMultiInputsMeasurement(this);
            else if (type == typeof(GeneralHardware.HitRem.IInputOutputMeasurement))
                measurement = new global::App.Measurements.SimpleInputOutput.InputOutputMeasurement(this);
            else if (type == typeof(ISweepMeasurement))
                measurement = new global::SweepMeasurements.SweepMeasurement2(this);
            else if (type == typeof(GeneralHardware.HitRem.IAttackReleaseMeasurement))
                measurement = new global::App.AttackRelease.AttackReleaseMeasurement(this);
            else if (type == typeof(IHarmonicDistortionMeasurement))
                measurement = new global::HitRem.HarmonicDistortion.HarmonicDistortionMeasurement(this);
            else if (type == typeof(IEqInputNoiseMeasurement))
                measurement = new global::HitRem.EqInputNoise.EqInputNoiseMeasurement(this);
            else if (type == typeof(IEqInputNoiseSweptMeasurement))
                measurement = new global::App.SweepMeasurement.EqInputNoiseSweepMeasurement(this);
            else if (type == typeof(IDelayMeasurement))
                measurement = new global::DelayMeasurement.HitRemDelayMeasurement(this);
            else if (type == typeof(ITubeCalibration))
                measurement = new global::HitRemCalibration.TubeCalibrator(this, UseHardwareTubeCalibration);
            else if (type == typeof(ICouplerCalibration))
                measurement = new global::HitRemCore.CouplerCalibrationMeasurement(this);
            else if (type == typeof(IBatterySimulatorCalibration))
                measurement = new global::BatterySimulatorCalibration.BatterySimulatorCalibrator(this);
            else if (type == typeof(IPreRecordedDataCalibration))
                measurement = new global::PreRecordedSweep.PreRecordedSweepMeasurement(this);
            // For an unmatched reference type T this returns null; for a value type T, casting the
            // null throws. If the built class does not implement T, the cast throws
            // InvalidCastException.
            return (T)measurement;
        }

        public T GetInterface<T>()
        {
            // Only IRmsMeter is served; any other T gives default(T), which is null for
            // interfaces.
            if (typeof(T) == typeof(IRmsMeter))
                return (T)RmsMeter;
            return default(T);
        }
    }
}
