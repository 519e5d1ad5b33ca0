/*
 * Sets up a hardware FFT measurement that plays a calibration wave-file signal through the
 * configured output transducer and measures it on the reference transducer. The constructor gets
 * the device, wave-file control and linearization checker from the main logic.
 * ConfigureMeasurement then does one of two things. If automatic linearization is enabled and the
 * checker creates one, it ends the device measurement with result 0 and stops. Otherwise it sets
 * timing, reference routing, optional output linearization and the wave-file generator, and wraps
 * the device's result handler so spectra still reach the handler that was installed before.
 */
using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;
using SignalSynthesis;
using HitRemMeasurement;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HardwareControl.Hardware;

namespace Measurement.Fft
{
    internal class FftMeasurement : LinearizedMeasurementBase
    {
        private CalibrationSignalSource signalSource;
        private ZenveNo.HardwareControl.HitRem.IFftMeasurement fftMeasurement;
        private IWaveFileControl waveFileControl;
        private LinearizedMeasurementBase linearizationMeasurement;
        private LinearizationChecker linearizationChecker;
        /// <summary>
        /// Holds a single linearization point with the default value 0, passed unchanged to the
        /// automatic-linearization attempt.
        /// </summary>
        private static readonly IEnumerable<int> LinearizationPoints = new int[1];

        /// <summary>
        /// Handler saved from the device before the wrapper was installed; null if the device had
        /// none.
        /// </summary>
        private FftMeasurementDelegate forwardedNewMeasurement;

        public override MeasurementFlags Type
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return MeasurementFlags.Fft;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FftMeasurement(HitRemMeasurementBase parent, ZenveNo.HitRemCore.MainHitRemLogic hitRemLogic, IMeasurementControl measurementControl, LinearizedMeasurementBase linearization)
            : base(parent, hitRemLogic)
        {
            // One signal source feeds the reference level, the wave-file gain and the sound
            // writer, so all three describe the same WaveFile calibration signal.
            signalSource = new CalibrationSignalSource(CalibrationSignalSource.SignalKind.Technical);
            fftMeasurement = measurementControl.CreateMeasurement<ZenveNo.HardwareControl.HitRem.IFftMeasurement>();
            waveFileControl = hitRemLogic.GetHardware().GetControlInterface<IWaveFileControl>();
            linearizationMeasurement = linearization;
            linearizationChecker = hitRemLogic.GetLinearizationChecker();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ConfigureMeasurement()
        {
            if (MainLogic.GetLinearizationManager().AutomaticLinearization)
            {
                ZenveNo.GeneralHardware.HitRem.InputTransducer refenceTransducer = Settings.RefenceTransducer;
                ZenveNo.GeneralHardware.HitRem.OutputTransducer outputTransducer = Settings.OutputTransducer;
                // On success the device is ended at once with result 0 and none of the settings
                // below are applied; if the checker declines, the normal setup follows.
                if (linearizationChecker.TryCreateAutomaticLinearization(refenceTransducer, outputTransducer, ZenveNo.GeneralHardware.HitRem.SignalType.WaveFile, LinearizationPoints, Settings.FileNameId))
                {
                    // EndMeasurement is a delegate that may be unset, so it is invoked only when
                    // assigned.
                    if (((IMeasurement)fftMeasurement).EndMeasurement != null)
                    {
                        ((IMeasurement)fftMeasurement).EndMeasurement(0);
                    }
                    return;
                }
            }
            ((IMeasurement)fftMeasurement).SettleTime = 200;
            ((IMeasurement)fftMeasurement).SettleCycles = 10;
            ((IMeasurement)fftMeasurement).AverageTime = 50;
            ((IMeasurement)fftMeasurement).AverageCycles = 10;
            ((IMeasurement)fftMeasurement).Continuous = false;
            ((IMeasurement)fftMeasurement).PreconditionTime = 0;
            ((IMeasurement)fftMeasurement).MeasurementCount = 5;
            ((IMeasurement)fftMeasurement).ReadOutTime = 40;
            // The reference uses its own level, the signal RMS from ReferenceLevel, takes input
            // from the reference transducer and drives the output transducer with the wave-file
            // signal.
            IReferenceControl referenceControl = ((IMeasurement)fftMeasurement).ReferenceControl;
            referenceControl.ReferenceMethod = ReferenceMethod.Own;
            referenceControl.ReferenceLevel = ReferenceLevel();
            ((IMeasureInputControl)referenceControl).Input.Input = HitRemMeasurementBase.ToMicrophoneInput(Settings.RefenceTransducer);
            referenceControl.Output.Output = HitRemMeasurementBase.ToHardwareOutput(Settings.OutputTransducer);
            referenceControl.Output.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.WaveFile;
            // Without a linearization measurement, OutputLinearization on the reference control is
            // left at whatever value it already had.
            if (linearizationMeasurement != null)
            {
                referenceControl.OutputLinearization = linearizationMeasurement.GetLinearization().ScaleValues;
            }
            waveFileControl.Gain = signalSource.GetCalibrationFactor(ZenveNo.GeneralHardware.HitRem.SignalType.WaveFile);
            waveFileControl.RequestSound = signalSource.CreateSoundWriter();
            // The existing handler is saved before being replaced, so results still reach it
            // through OnNewFftMeasurement. When configuring again, the wrapper itself is not
            // saved, so the previously saved handler is kept.
            FftMeasurementDelegate wrapper = new FftMeasurementDelegate(OnNewFftMeasurement);
            // C# delegate equality compares target and method, so a freshly created wrapper equals
            // one installed by an earlier call, which lets this test detect reconfiguration.
            if (fftMeasurement.NewMeasurement != wrapper)
            {
                forwardedNewMeasurement = fftMeasurement.NewMeasurement;
            }
            fftMeasurement.NewMeasurement = wrapper;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public override double ReferenceLevel()
        {
            // Returns the RMS level of the WaveFile calibration signal; ConfigureMeasurement uses
            // it as the reference level.
            return signalSource.GetRmsLevel(ZenveNo.GeneralHardware.HitRem.SignalType.WaveFile);
        }

        public override IMeasurement ControlMeasurement
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Exposes the hardware FFT device created in the constructor.
                return fftMeasurement;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnNewFftMeasurement(double[] frequencies, double[] levels)
        {
            // If the device had no handler before configuration, incoming spectra are dropped
            // here.
            if (forwardedNewMeasurement != null)
            {
                forwardedNewMeasurement(frequencies, levels);
            }
        }
    }
}
