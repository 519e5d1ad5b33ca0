/*
 * Wraps a hardware FFT measurement control as an application measurement. The constructor creates
 * the control, hooks its corrected and raw result callbacks, applies defaults, and fixes an octave
 * frequency range from the octave table. Start builds the correction table, picks the curve handed
 * to the trigger sequence, takes the reference value from the wave source, and only then hands off
 * to the base start. Each hardware result runs through the octave corrector and goes to
 * subscribers at full resolution. When octave events have subscribers, the result is also smoothed
 * and interpolated at the stored octave frequencies.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace FftMeasurementDevice
{
    using ZenveNo.GeneralHardware.HitRem;
    using ZenveNo.HitRemCore;
    using ZenveNo.CommonTools.MathTools;
    using Audio.Hrtf;
    using App.Measurement;
    using Correction;
    using HitRemMeasurement;

    /// <summary>
    /// A Fft measurement.
    /// </summary>
    internal class HitRemFftMeasurement : HitRemMeasurementBase, IFftMeasurement
    {
        #region implementation
        // controls
        private ZenveNo.HardwareControl.HitRem.IFftMeasurement fftMeasurement;

        /// <summary>
        /// The playback source whose FilePath is the wave file name. It is read for the crest
        /// factor and the trigger reference, rewound in Start, and passed to sweep playback during
        /// setup.
        /// </summary>
        private HrtfSource waveFormControl;

        // hardware interfaces
        private ZenveNo.HardwareControl.Hardware.IWaveFileControl waveFileControl;

        // linearization
        private bool linearization;
        /// <summary>
        /// Passed to Trigger.Prepare together with the linearization flag. SetDefaults sets it to
        /// 70.0, with linearization switched on.
        /// </summary>
        private double linearizationLevel;

        // fft stuff
        private readonly OctaveCorrection fftMeasurementCorrector;
        /// <summary>
        /// Stays null until a caller sets OutputCorrection. When set, Start prefers it over the
        /// curve built for the built-in receiver.
        /// </summary>
        private CorrectionCurve customOutputCorrection;

        // fft events
        private FftMeasurementDelegate newMeasurement, newRawMeasurement, newOctaveMeasurement, newRawOctaveMeasurement;

        // octave
        private readonly double[] octaveFrequencies;
        #endregion

        #region construction

        /// <summary>
        /// The hardware control and the corrector are assigned before SetDefaults runs, because
        /// SetDefaults writes to both through fftMeasurement and CorrectionMethod.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HitRemFftMeasurement(MainHitRemLogic logic)
            :
            base(logic)
        {
            waveFormControl = new HrtfSource();
            fftMeasurementCorrector = new OctaveCorrection();
            this.MeasurementDevice = fftMeasurement = MeasurementControl.CreateMeasurement<ZenveNo.HardwareControl.HitRem.IFftMeasurement>();

            // for events
            this.fftMeasurement.NewMeasurement = new ZenveNo.GeneralHardware.HitRem.FftMeasurementDelegate(OnNewMeasurement);
            // Only the two full-resolution hardware callbacks are hooked. The octave events are
            // fed from inside these handlers.
            this.fftMeasurement.NewRawMeasurement = new ZenveNo.GeneralHardware.HitRem.FftMeasurementDelegate(OnNewRawMeasurement);
 
            // hardware used 
            this.waveFileControl = logic.GetHardware().GetControlInterface<ZenveNo.HardwareControl.Hardware.IWaveFileControl>();

            SetDefaults();

            // the default wave file should be right!
            string file = @"SignalGeneration\PinkNoise.wav";
            // If the pink noise file is not present, WaveFileName keeps whatever path the new
            // HrtfSource holds.
            if (File.Exists(file))
            {
                WaveFileName = file;
            }

            Trigger = new MeasurementSequence(logic, this);

            // octave frequencies
            int minIndex = OctaveTable.FindClosestIndex(100, 24);
            // The range runs from the table index closest to 100 Hz to the one closest to 10000
            // Hz, both ends included. For example, indices 12 and 92 would give an 81-entry array
            // copied from position 12.
            int maxIndex = OctaveTable.FindClosestIndex(10000, 24);
            octaveFrequencies = new double[maxIndex - minIndex + 1];
            Array.Copy(OctaveTable.FrequencyArray, minIndex, octaveFrequencies, 0, octaveFrequencies.Length);
        }

        #endregion
        
        #region properties

        /// <summary>
        /// Comes straight from the hardware control and is used as the bin spacing when
        /// ToOctaveResolution interpolates.
        /// </summary>
        public double FrequencyStep
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return fftMeasurement.FrequencyStep; }
        }

        public int AverageCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return fftMeasurement.AverageCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { fftMeasurement.AverageCount = value; }
        }

        public int SingleMeasurementTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.fftMeasurement.SingleMeasurementTime; }
        }

        public bool Linearization
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return linearization; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { linearization = value; }
        }

        public double LinearizationLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return linearizationLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { linearizationLevel = value; }
        }

        public string WaveFileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return waveFormControl.FilePath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { waveFormControl.FilePath = value; }
        }

        /// <summary>
        /// Recomputed on every read from the current wave source, so it follows changes to
        /// WaveFileName.
        /// </summary>
        public double CrestFactor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CalculateGainDb(waveFormControl); }
        }

        public IAuxiliarySignal AuxiliarySignal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SecondaryChannelInstance; }
        }

        public FftCorrectionMethod CorrectionMethod
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.fftMeasurementCorrector.GetCorrectionMethod(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.fftMeasurementCorrector.SetCorrectionMethod(value); }
        }

        public CorrectionCurve OutputCorrection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.customOutputCorrection; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.customOutputCorrection = value; }
        }

        /// <summary>
        /// Returns the stored array itself, so writing into it changes the frequencies used for
        /// every later octave result.
        /// </summary>
        public double[] OctaveFrequencies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.octaveFrequencies; }
        }

        /// <summary>
        /// Subscribers are combined into the private field that the hardware handlers check, which
        /// lets them skip work when nobody listens.
        /// </summary>
        public event FftMeasurementDelegate NewMeasurement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { newMeasurement = (FftMeasurementDelegate)Delegate.Combine(newMeasurement, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { newMeasurement = (FftMeasurementDelegate)Delegate.Remove(newMeasurement, value); }
        }

        public event FftMeasurementDelegate NewRawMeasurement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { newRawMeasurement = (FftMeasurementDelegate)Delegate.Combine(newRawMeasurement, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { newRawMeasurement = (FftMeasurementDelegate)Delegate.Remove(newRawMeasurement, value); }
        }

        public event FftMeasurementDelegate NewOctaveMeasurement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { this.newOctaveMeasurement = (FftMeasurementDelegate)Delegate.Combine(this.newOctaveMeasurement, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { this.newOctaveMeasurement = (FftMeasurementDelegate)Delegate.Remove(this.newOctaveMeasurement, value); }
        }

        public event FftMeasurementDelegate NewRawOctaveMeasurement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { this.newRawOctaveMeasurement = (FftMeasurementDelegate)Delegate.Combine(this.newRawOctaveMeasurement, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { this.newRawOctaveMeasurement = (FftMeasurementDelegate)Delegate.Remove(this.newRawOctaveMeasurement, value); }
        }

        #endregion

        #region methods

        /// <summary>
        /// The correction table is rebuilt from the control's current PointCount on every start, so
        /// a changed point count is picked up here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start()
        {
            fftMeasurementCorrector.BuildCorrectionTable(fftMeasurement.PointCount);

            // check if correction curve is needed for header output
            // the correction curve provided has priority over the other type


            CorrectionCurve correctionForHeader;
            // The receiver curve is built only for either built-in receiver output with
            // linearization off and no custom curve. In every other case the custom curve is
            // passed, even when it is null. For example, a built-in receiver with linearization on
            // and no custom curve gives null.
            if (((this.OutputSelection == OutputTransducer.BuiltInReceiverContinuous)
                || (this.OutputSelection == OutputTransducer.BuiltInReceiverInterrupted))
                && (!linearization)
                && (customOutputCorrection == null))
            {
                correctionForHeader = BuildCorrectionCurve();
            }
            else
            {
                correctionForHeader = customOutputCorrection;
            }

            Trigger.Prepare(correctionForHeader, linearization, linearizationLevel);
            
            // Runs after Prepare, so the trigger already holds the chosen curve and linearization
            // settings when it evaluates the wave source.
            ReferenceValue = Trigger.CalculateCorrection(waveFormControl);

            this.fftMeasurement.ReferenceControl.OutputLinearization = null;
            waveFormControl.Reset();

            // base has to be run after the control setups
            base.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetupMeasurement()
        {

            // Base setup runs first, then the window is chosen, then wave playback is configured
            // on the hardware.
            base.SetupMeasurement();
            SpecificSetup();
            ConfigureSweepPlayback(waveFileControl, waveFormControl); 
        }

        internal override MeasurementType MeasurementType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return MeasurementType.Fft; }
        }

        public override Type GetInterfaceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return typeof(IFftMeasurement); }
        }

        /// <summary>
        /// Adds nothing to the base check, so this measurement supports exactly the features the
        /// base reports.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetFeatureSupported(string featureName)
        {
            return base.GetFeatureSupported(featureName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDefaults()
        {
            base.SetDefaults();

            // Pink noise at 1000 Hz with 50 repeats and 50 averages. The averaging timings go
            // straight to the hardware control.
            this.RepeatCount = 50;
            this.SignalKind = SignalType.PortablePinkNoise;
            CorrectionMethod = FftCorrectionMethod.UseDetailedCorrection;

            this.FrequencyHz = 1000;
            fftMeasurement.AverageCount = 50;

            fftMeasurement.AverageTime = 100;
            fftMeasurement.AverageCycles = 5;
            fftMeasurement.ReadOutTime = 40;

            this.linearizationLevel = 70.0;
            this.linearization = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ZenveNo.HardwareControl.HitRem.FftWindow SelectFftWindow()
        {
            // A sine gets a rectangular window. Every other signal kind, including the default
            // pink noise, gets Hanning.
            if (SignalKind == SignalType.Sine) return ZenveNo.HardwareControl.HitRem.FftWindow.Rectangular;

            return ZenveNo.HardwareControl.HitRem.FftWindow.Hanning;
        }

        #endregion

        internal override ZenveNo.HardwareControl.HitRem.IMeasurement ControlMeasurement => fftMeasurement;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void SpecificSetup()
        {
            // The window follows SignalKind as it is at setup time, so a signal change takes
            // effect at the next setup.
            fftMeasurement.FftWindow = SelectFftWindow();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnBatteryCurrent(int seconds, double current)
        {
            // Battery readings are passed on only while MeasurementDevice still refers to this FFT
            // control.
            if (this.MeasurementDevice != this.fftMeasurement) return;
            base.OnBatteryCurrent(seconds, current);
        }

        // for session file
        internal override string FileNameId => WaveFileName;

        #region checked

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void HandleSpectrum(double[] linearization)
        {
        }
        #endregion

        #region event handlers
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNewMeasurement(double[] measured, double[] phase)
        {
            // Returns before correcting when neither the full-resolution nor the octave event has
            // subscribers.
            if ((newMeasurement == null) && (newOctaveMeasurement == null)) return;
            // ApplyCorrection returns nothing, so the same magnitude and phase arrays go to
            // subscribers and to octave conversion.
            fftMeasurementCorrector.ApplyCorrection(measured);
            fftMeasurementCorrector.ApplyCorrection(phase);
            // Full-resolution subscribers run before the octave conversion, so anything they write
            // into the arrays is seen by the octave result.
            if (newMeasurement != null) newMeasurement(measured, phase);

            if (newOctaveMeasurement != null)
            {
                double[] octaveMeasurement = ToOctaveResolution(measured);
                double[] octavePhase = ToOctaveResolution(phase);
                newOctaveMeasurement(octaveMeasurement, octavePhase);
            }
                
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNewRawMeasurement(double[] measured, double[] phase)
        {
            // Mirrors the corrected path with its own pair of events and applies the same
            // corrector to the raw arrays.
            if ((newRawMeasurement == null) && (newRawOctaveMeasurement == null)) return;

            fftMeasurementCorrector.ApplyCorrection(measured);
            fftMeasurementCorrector.ApplyCorrection(phase);

            if (newRawMeasurement != null) newRawMeasurement(measured, phase);

            if (newRawOctaveMeasurement != null)
            {
                double[] octaveMeasurement = ToOctaveResolution(measured);
                double[] octavePhase = ToOctaveResolution(phase);
                newRawOctaveMeasurement(octaveMeasurement, octavePhase);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double[] ToOctaveResolution(double[] values)
        {
            // Octave smoothing at full resolution comes first. The smoothed curve is then read by
            // frequency, using FrequencyStep as the spacing between bins.
            double[] smoothedFullResolution = Smoothing.SmoothFftOctave(values);
            var interp = new Interpolation(this.FrequencyStep, smoothedFullResolution, 1);
            // The output length always equals the octave frequency count, whatever the length of
            // the input spectrum.
            var octaveValues = new double[octaveFrequencies.Length];
            for (int i = 0; i < octaveFrequencies.Length; i++)
            {
                double f = octaveFrequencies[i];
                octaveValues[i] = interp[f];
            }

            return octaveValues;
        }

        #endregion
    }
}
