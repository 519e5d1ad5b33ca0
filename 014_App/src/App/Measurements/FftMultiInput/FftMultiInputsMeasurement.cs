/*
 * Runs a multi-channel FFT spectrum measurement. It wraps a hardware FFT measurement object,
 * assigns an input to each transducer in a list, and forwards each batch of spectra to subscribers
 * after octave correction. The constructor creates the hardware measurement, hooks its two
 * callbacks, loads defaults and builds the trigger sequence. Start prepares the correction table,
 * the output correction curve and the reference level from the HRTF source, then hands over to the
 * base class. AssignInputs fills the input array that SetupMeasurement then wires into each
 * measure-input control by position.
 */
using ZenveNo.GeneralHardware.HitRem;
using HitRemMeasurement;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Audio.Hrtf;
using Correction;

namespace App.Measurements.FftMultiInput {
    using ZenveNo.HitRemCore;
    using ZenveNo.GeneralHardware;
    using ZenveNo.HardwareControl.Hardware;
    using App.Measurement;
    using RmsMeterAdapters;
    using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;
    using OutputTransducer = ZenveNo.GeneralHardware.HitRem.OutputTransducer;
    internal class FftMultiInputsMeasurement : HitRemMeasurementBase, IFftMultiInputsMeasurement {
        private ZenveNo.HardwareControl.HitRem.IFftMultiInputsMeasurement measurement;
        /// <summary>
        /// Order matters here. Index 0 must match the reference input, and index 1 becomes the
        /// measuring channel (see AssignInputs and SetupMeasurement). SetDefaults replaces this
        /// list with a fixed-size array, so adding to it afterwards throws NotSupportedException
        /// unless a new list is assigned through the setter.
        /// </summary>
        private IList<InputTransducer> measuringTransducers = null;
        public IList<InputTransducer> MeasuringTransducers {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return measuringTransducers; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { measuringTransducers = value; }
        }
        public double FrequencyStep {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return measurement.FrequencyStep; }
        }
        public int AverageCount {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return measurement.AverageCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { measurement.AverageCount = value; }
        }
        public int SingleMeasurementTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return measurement.SingleMeasurementTime; }
        }
        private HrtfSource hrtfSource;
        private bool linearization = false;
        public bool Linearization {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return linearization; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { linearization = value; }
        }
        private double linearizationLevel = 0;
        public double LinearizationLevel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return linearizationLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { linearizationLevel = value; }
        }
        private IWaveFileControl waveFileControl;
        public string WaveFileName {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hrtfSource.FilePath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { hrtfSource.FilePath = value; }
        }
        /// <summary>
        /// Recomputed by the base class on each read, from the current HRTF source.
        /// </summary>
        public double CrestFactor {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CalculateGainDb(hrtfSource); }
        }
        private readonly OctaveCorrection octaveCorrection;
        public FftCorrectionMethod CorrectionMethod {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return octaveCorrection.GetCorrectionMethod(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { octaveCorrection.SetCorrectionMethod(value); }
        }
        private CorrectionCurve outputCorrection;
        public CorrectionCurve OutputCorrection {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return outputCorrection; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { outputCorrection = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FftMultiInputsMeasurement(MainHitRemLogic logic) : base(logic) {
            measuringTransducers = new List<InputTransducer>();
            hrtfSource = new HrtfSource();
            octaveCorrection = new OctaveCorrection();
            // The hardware measurement must exist before SetDefaults runs, because SetDefaults
            // writes AverageCount and timing values to it. The same object is also stored as the
            // base's MeasurementDevice.
            this.MeasurementDevice = this.measurement = MeasurementControl.CreateMeasurement<ZenveNo.HardwareControl.HitRem.IFftMultiInputsMeasurement>();
            this.measurement.NewMeasurement = OnNewMeasurement;
            this.measurement.NewRawMeasurement = OnNewRawMeasurement;
            this.waveFileControl = logic.GetHardware().GetControlInterface<IWaveFileControl>();
            // SetDefaults replaces the empty list created above with the four default transducers.
            // Trigger is created only afterwards, so SetDefaults must not use it.
            SetDefaults();
            Trigger = new MeasurementSequence(logic, this);
        }
        #region Measurements
        private IInput[] inputs;
        private FftMultiInputsMeasurementDelegate newMeasurement;
        public event FftMultiInputsMeasurementDelegate NewMeasurement {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { FftMultiInputsMeasurementDelegate current = newMeasurement; FftMultiInputsMeasurementDelegate previous; do { previous = current; FftMultiInputsMeasurementDelegate combined = (FftMultiInputsMeasurementDelegate)Delegate.Combine(previous, value); current = System.Threading.Interlocked.CompareExchange(ref newMeasurement, combined, previous); } while ((object)current != (object)previous); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { FftMultiInputsMeasurementDelegate current = newMeasurement; FftMultiInputsMeasurementDelegate previous; do { previous = current; FftMultiInputsMeasurementDelegate combined = (FftMultiInputsMeasurementDelegate)Delegate.Remove(previous, value); current = System.Threading.Interlocked.CompareExchange(ref newMeasurement, combined, previous); } while ((object)current != (object)previous); }
        }
        private FftMultiInputsMeasurementDelegate newRawMeasurement;
        public event FftMultiInputsMeasurementDelegate NewRawMeasurement {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { FftMultiInputsMeasurementDelegate current = newRawMeasurement; FftMultiInputsMeasurementDelegate previous; do { previous = current; FftMultiInputsMeasurementDelegate combined = (FftMultiInputsMeasurementDelegate)Delegate.Combine(previous, value); current = System.Threading.Interlocked.CompareExchange(ref newRawMeasurement, combined, previous); } while ((object)current != (object)previous); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { FftMultiInputsMeasurementDelegate current = newRawMeasurement; FftMultiInputsMeasurementDelegate previous; do { previous = current; FftMultiInputsMeasurementDelegate combined = (FftMultiInputsMeasurementDelegate)Delegate.Remove(previous, value); current = System.Threading.Interlocked.CompareExchange(ref newRawMeasurement, combined, previous); } while ((object)current != (object)previous); }
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start() {
            // Rebuilt on every start so its size follows the hardware's current point count. The
            // spectrum callbacks below apply this table to each spectrum.
            octaveCorrection.BuildCorrectionTable(measurement.PointCount);
            CorrectionCurve correction;
            // A curve is built only for headphone outputs, and only when linearization is off and
            // no explicit curve was supplied. Otherwise the supplied curve is used, which may be
            // null.
            if ((OutputSelection == OutputTransducer.BinauralHeadphone || OutputSelection == OutputTransducer.UniauralHeadphone) && !linearization && outputCorrection == null) {
                correction = BuildCorrectionCurve();
            } else {
                correction = outputCorrection;
            }
            Trigger.Prepare(correction, linearization, linearizationLevel);
            // Runs after Prepare has received the correction and linearization settings. The
            // result is kept as ReferenceValue and later passed to SetReferenceLevel for wave-file
            // and chirp signals.
            ReferenceValue = Trigger.CalculateCorrection(hrtfSource);
            ((ZenveNo.HardwareControl.HitRem.IMeasurement)measurement).ReferenceControl.OutputLinearization = null;
            hrtfSource.Reset();
            // Calibration is looked up here for each configured transducer; SetupMeasurement later
            // applies it per measure-input control.
            foreach (InputTransducer transducer in measuringTransducers) {
                FindCalibration(transducer);
            }
            base.Start();
        }
        internal override MeasurementType MeasurementType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return MeasurementType.HitRem_FftMultiInputs; }
        }
        public override Type GetInterfaceType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return typeof(IFftMultiInputsMeasurement); }
        }
        public override IMonitor Monitor {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDefaults() {
            base.SetDefaults();
            this.RepeatCount = 50;
            this.SignalKind = SignalType.Noise;
            FrequencyHz = 1000;
            this.measurement.AverageCount = 50;
            ((ZenveNo.HardwareControl.HitRem.IMeasurement)this.measurement).ReadOutTime = 60;
            ((ZenveNo.HardwareControl.HitRem.IMeasurement)this.measurement).AverageTime = 100;
            ((ZenveNo.HardwareControl.HitRem.IMeasurement)this.measurement).AverageCycles = 5;
            ((ZenveNo.HardwareControl.HitRem.IMeasurement)this.measurement).ReadOutTime = 40;
            this.ReferenceKind = ReferenceMethod.FluctuatingLinearization;
            // The first two entries come from the current reference and measuring choices,
            // matching the positions AssignInputs expects. Linearization defaults to off, with a
            // level of 70 ready if it is enabled.
            measuringTransducers = new InputTransducer[] { this.ReferenceInputChoice, this.MeasuringInputChoice, InputTransducer.Head1, InputTransducer.Head2 };
            linearization = false;
            linearizationLevel = 70;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetupMeasurement() {
            // When the reference transducer is defined, it must sit at index 0, because
            // AssignInputs makes inputs[0] the reference channel. Otherwise an ArgumentException
            // is thrown before any hardware is configured.
            if (ReferenceInputChoice != ZenveNo.GeneralHardware.HitRem.InputTransducer.Undefined && ReferenceInputChoice != measuringTransducers[0]) {
                throw new ArgumentException(ResourceText.StringTable.GVby3HcRis(1288));
            }
            ApplySettingsTo(this.MeasurementDevice);
            ConfigureReference(this.MeasurementDevice, this.ReferenceKind);
            Trigger.ApplyLinearization(MeasurementDevice);
            // Sine sweeps use a rectangular window; every other signal kind uses a flat window.
            measurement.FftWindow = SignalKind == SignalType.SineSweep ? ZenveNo.HardwareControl.HitRem.FftWindow.Rectangular : ZenveNo.HardwareControl.HitRem.FftWindow.Flat;
            // Only wave-file and chirp stimuli need the reference level set and sweep playback
            // configured from the HRTF source.
            if (SignalKind == SignalType.WaveFile || SignalKind == SignalType.Chirp) {
                Trigger.SetReferenceLevel(ReferenceValue);
                ConfigureSweepPlayback(this.waveFileControl, hrtfSource);
            }
            // Relies on the inputs array from AssignInputs. If the transducer list grew after that
            // call, inputs[i] is out of range. Each control gets its input, the transducer's
            // calibration and the shared maximum level.
            for (int i = 0; i < measuringTransducers.Count; i++) {
                measurement.MeasureInputControls[i].Input = inputs[i];
                InputTransducer transducer = measuringTransducers[i];
                ApplyCalibration(transducer, measurement.MeasureInputControls[i], null);
                measurement.MeasureInputControls[i].SetMaxLevel(MeasuringMaxLevels);
            }
            if (RmsEnabled) {
                // Maps each RMS-meter transducer to the hardware channel of the matching measuring
                // input. For example, with transducers [reference, measuring, Head1, Head2] and an
                // RMS meter on Head1, IndexOf gives 2, so channelIndexes[0] becomes
                // inputs[2].Index. A transducer the measurement does not use throws
                // OutOfHardwareResourcesException, and no channels are set.
                int[] channelIndexes = new int[MainLogic.RmsMeter.MeasuringTransducers.Count];
                var rmsMeter = (RmsMeterControl)MainLogic.RmsMeter;
                int position = 0;
                foreach (ZenveNo.GeneralHardware.HitRem.InputTransducer transducer in MainLogic.RmsMeter.MeasuringTransducers) {
                    int index = measuringTransducers.IndexOf(transducer);
                    if (index != -1) {
                        channelIndexes[position] = inputs[index].Index;
                    } else {
                        throw new OutOfHardwareResourcesException(ResourceText.StringTable.GVby3HcRis(1432));
                    }
                    position++;
                }
                rmsMeter.SetMeasuredChannels(channelIndexes);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void AssignInputs() {
            // Converts each transducer to a microphone input and lets the measurement control pick
            // hardware channels. assigned[i] is the InputControl index chosen for transducer i.
            int count = measuringTransducers.Count;
            inputs = new IInput[count];
            MicrophoneInput[] microphoneInputs = new MicrophoneInput[count];
            for (int i = 0; i < count; i++) {
                microphoneInputs[i] = ToMicrophoneInput(measuringTransducers[i]);
            }
            int[] assigned = this.MeasurementControl.AssignInputs(microphoneInputs);
            for (int i = 0; i < count; i++) {
                IInput input = InputControl[assigned[i]];
                inputs[i] = input;
                input.Input = microphoneInputs[i];
            }
            // Positions 0 and 1 become the reference and measuring channels, so at least two
            // transducers are required; with fewer, this throws IndexOutOfRangeException.
            ReferenceInputChannel = inputs[0];
            MeasuringInputChannel = inputs[1];
        }
        internal override string FileNameId {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return WaveFileName; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNewMeasurement(double[][] values) {
            // Correction runs only when someone is subscribed. Each spectrum is passed to
            // ApplyCorrection, and the same array set then goes to the handlers.
            if (newMeasurement != null) {
                foreach (double[] spectrum in values)
                    octaveCorrection.ApplyCorrection(spectrum);
                newMeasurement(values);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNewRawMeasurement(double[][] values) {
            // Raw spectra go through the same octave correction as NewMeasurement before the event
            // is raised.
            if (newRawMeasurement != null) {
                foreach (double[] spectrum in values)
                    octaveCorrection.ApplyCorrection(spectrum);
                newRawMeasurement(values);
            }
        }
    }
}
