/*
 * Measures the delay between two channels of sampled data, vt and cf, which the raw sample device
 * delivers together. It reports that delay per frequency, in milliseconds or in related units. For
 * each pair of buffers, OnNewMeasurement turns each buffer into a 2048-bin level and phase
 * spectrum. It then finds a coarse time delay from the envelope peak and phase of a single DFT
 * line at the reference frequency. That delay seeds the unwrapping of the per-bin phase difference
 * into one delay per frequency. Results go out through four events whose arguments include the
 * instance's reused buffers, and PerformExactAnalysis gives a separate sliding-FFT estimate from
 * the most recently stored buffers.
 */
namespace DelayMeasurement
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using App.Measurement;
    using Audio.Hrtf;
    using HitRemMeasurement;
    using ZenveNo.GeneralHardware.HitRem;
    using ZenveNo.HardwareControl.HitRem;
    using ZenveNo.HardwareControl.Hardware;
    using ZenveNo.HitRemCore;
    using MathNet.Numerics;
    using MathNet.Numerics.Transformations;
    using MathNet.SignalProcessing.Windowing;
    using SampleSequencing;
    using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;

    #endregion

    /// <summary>
    /// Per-measurement state lives in instance buffers that each new measurement overwrites. The
    /// transform object, the window object and the window cache are static and shared by all
    /// instances.
    /// </summary>
    internal class HitRemDelayMeasurement : HitRemMeasurementBase, IDelayMeasurement
    {
        #region Private Fields

        /// <summary>
        /// Supplies the paired sample buffers; the constructor also assigns it to the base
        /// MeasurementDevice property.
        /// </summary>
        private IRawSampleMeasurement rawMeasurement;

        /// <summary>
        /// File-based source that replaces defaultSource once WaveFileName is set to a non-null
        /// path.
        /// </summary>
        private HrtfSource hrtfSource = new HrtfSource();

        private IWaveFileControl waveFileControl;

        /// <summary>
        /// Selects what CalculateDelays returns: Phase returns the wrapped phase differences in
        /// radians, Unit returns each delay in periods of its bin, and any other value, such as the
        /// default TimeLinear, returns milliseconds.
        /// </summary>
        private DelayMeasureType measureType = DelayMeasureType.TimeLinear;

        /// <summary>
        /// Shared by every instance; it computes both the full spectra and the windowed 1024-point
        /// transforms used by PerformExactAnalysis.
        /// </summary>
        private static readonly RealFourierTransformation fourierTransformation = new RealFourierTransformation();

        /// <summary>
        /// Level and phase per bin of the latest vt buffer. Each measurement rewrites it in place,
        /// and it is handed directly to NewFftMeasurement handlers.
        /// </summary>
        private SpectrumBuffer vtSpectrum = new SpectrumBuffer();

        private SpectrumBuffer cfSpectrum = new SpectrumBuffer();

        /// <summary>
        /// Latest buffers from the device, all zeros until the first OnNewMeasurement. That method
        /// replaces these references with the device's arrays, and PerformExactAnalysis reads them
        /// afterwards.
        /// </summary>
        private double[] vtSamples = new double[4096];

        private double[] cfSamples = new double[4096];

        private SpectrumBuffer differenceSpectrum = new SpectrumBuffer();

        /// <summary>
        /// Wrapped vt-minus-cf phase per bin, in radians; in Phase mode this same array is passed
        /// to NewMeasurement handlers.
        /// </summary>
        private double[] phaseDifference = new double[2048];

        private double[] delayBuffer = new double[2048];

        private readonly int sampleRate;
        /// <summary>
        /// Frequency of bin 32 in a 4096-point transform, for example 32 * 48000 / 4096 = 375 Hz.
        /// CalculateDelays starts its unwrapping at bin 32, so the coarse delay measured at this
        /// frequency serves as the seed.
        /// </summary>
        private readonly double referenceFrequency;

        private static readonly BlackmanHarrisWindow blackmanHarrisWindow = new BlackmanHarrisWindow();
        /// <summary>
        /// Window arrays keyed by length. GetWindow fills it under a lock because filling it also
        /// changes the shared window object's Width.
        /// </summary>
        private static readonly Dictionary<int, double[]> windowCache = new Dictionary<int, double[]>();

        private readonly AudioSource defaultSource;

        /// <summary>
        /// Source used by Start and SetupMeasurement; it is always either defaultSource or
        /// hrtfSource.
        /// </summary>
        private AudioSource activeSource;

        private bool prepareFlag;

        private DelayMeasurementDelegate newMeasurement;

        private FftMeasurementDelegate newFftMeasurement;

        private DelayTimeMeasurementDelegate newTimeMeasurement;

        private DelayTimeMeasurementDelegate newRawTimeMeasurement;

        /// <summary>
        /// Chooses which argument of NewRawTimeMeasurement carries the next trace. FindPeak flips
        /// it on every call, while FindSignalPosition flips it only when it raises the event.
        /// </summary>
        private bool firstChannelNext = true;
        #endregion

        #region Constructors and Destructors

        public HitRemDelayMeasurement(MainHitRemLogic mainLogic)
            : base(mainLogic)
        {
            // The device handlers and rawMeasurement must be assigned before SetDefaults runs,
            // because SetDefaults writes the device's averaging and timing settings.
            MeasurementDevice = rawMeasurement =
                         MeasurementControl.CreateMeasurement<IRawSampleMeasurement>();
            rawMeasurement.NewMeasurement = OnNewMeasurement;
            rawMeasurement.NewRawMeasurement = OnNewRawMeasurement;
            waveFileControl =
                mainLogic.GetHardware().GetControlInterface<IWaveFileControl>();
            sampleRate = rawMeasurement.SampleRate;
            referenceFrequency = 32.0 * sampleRate / 4096.0;
            Trigger = new
                                     MeasurementSequence(mainLogic,
                                                         this);
            activeSource =
                                            defaultSource =
                                                         mainLogic.
                                                             GetAudioSource();
            SetDefaults();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only HostDriver is accepted: the getter always returns it, and setting any other type
        /// throws NotSupportedException.
        /// </summary>
        SignalType IHitRemBase.SignalType
        {
            get
            {
                return SignalType.HostDriver;
            }
            set
            {
                if (value != SignalType.HostDriver)
                {
                    throw new NotSupportedException("Signal must be Host Driver for time delay measurements");
                }

            }
        }

        /// <summary>
        /// Gets or sets the delay measure type.
        /// </summary>
        public DelayMeasureType MeasureType
        {
            get
            {
                return measureType;
            }

            set
            {
                measureType = value;
            }
        }

        /// <summary>
        /// Gets the Frequency Step. Unit: Hz.
        /// </summary>
        public double FrequencyStep
        {
            get
            {
                // Four FFT bins per step, because CalculateDelays keeps every fourth bin; at 48000
                // Hz with 4096 points this gives 48000 / 4096 * 4 = 46.875 Hz.
                return (rawMeasurement.SampleRate / (double)rawMeasurement.PointCount) * 4;
            }
        }

        /// <summary>
        /// Integer division truncates and the added 1 rounds up; at 48000 Hz, 8192000 / 48000 =
        /// 170, so the result is 171 ms.
        /// </summary>
        public int SingleMeasurementTime
        {
            get
            {
                // 8192 samples at the sample rate, in ms
                return (8192000 / sampleRate) + 1;
            }
        }

        public int AverageCount
        {
            get
            {
                return rawMeasurement.AverageCount;
            }

            set
            {
                rawMeasurement.AverageCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the WaveFileName
        /// </summary>
        public string WaveFileName
        {
            get
            {
                return hrtfSource.FilePath;
            }

            // Null switches back to defaultSource. Any other value becomes the HrtfSource path and
            // makes that source active, which Start and SetupMeasurement then use.
            set
            {
                if (value == null)
                {
                    activeSource = defaultSource;
                    return;
                }

                hrtfSource.FilePath = value;
                activeSource = this.hrtfSource;
            }
        }

        /// <summary>
        /// For each of 512 bins, estimates the vt-to-cf delay in ms by comparing where that bin's
        /// power peaks along a sliding 1024-point window in each channel. The phase at those two
        /// peaks refines the estimate. It works on the buffers stored by the last OnNewMeasurement.
        /// </summary>
        public double[] PerformExactAnalysis()
        {
            // With a shift of 1 sample, the loop computes 4096 windowed transforms per channel,
            // one per start offset, and each keeps 512 complex bins.
            int lShift = 1;
            int lSize = 4096 / lShift;
            Complex[][] lFft0 = new Complex[lSize][];
            Complex[][] lFft1 = new Complex[lSize][];

            for (int i = 0; i < lSize; i++)
            {

                int lOffset = lShift * i;
                lFft0[i] = CalculateCprSingleLineExact(this.vtSamples, lOffset, 1024);
                lFft1[i] = CalculateCprSingleLineExact(this.cfSamples, lOffset, 1024);

            }

            // Calculate delays
            double[] lDel = new double[512];
            for (int i = 0; i < 512; i++) // Frequency index
            {
                Complex lFftMax0;
                double  lPeakPos0 = this.FindPeak(lFft0, i, out lFftMax0);

                Complex lFftMax1;
                double  lPeakPos1 = this.FindPeak(lFft1, i, out lFftMax1);

                // Phase difference expressed in cycles, between -1 and 1 when Argument lies in
                // (-π, π].
                double lPhaseDiff = (lFftMax1.Argument - lFftMax0.Argument) / (2 * Math.PI);

                double del = lShift * (lPeakPos1 - lPeakPos0) + lPhaseDiff;

                int lN = this.vtSamples.Length;
                // Wraps the delay into ±N/2 samples of a circular buffer; with N = 4096, a delay
                // of 3000 becomes 3000 - 4096 = -1096.
                if (del > lN / 2)
                {
                    del -= lN;
                }
                else if (del < -lN / 2)
                {
                    del += lN;
                }

                // Converts samples to milliseconds: 96 samples at 48000 Hz give 1e3 * 96 / 48000 =
                // 2 ms.
                lDel[i] = 1e3 * del / sampleRate;

            }
            return lDel;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Subscribing swaps in the combined delegate with CompareExchange and retries if another
        /// thread changed the field in between, so concurrent adds and removes do not lose a
        /// handler. Handlers receive the per-frequency result of CalculateDelays.
        /// </summary>
        public event DelayMeasurementDelegate NewMeasurement
        {
            add
            {
                DelayMeasurementDelegate lEventHandler;
                DelayMeasurementDelegate lComparand;

                do
                {
                    lEventHandler = this.newMeasurement;
                    lComparand = lEventHandler;
                    DelayMeasurementDelegate lValueToSet = (DelayMeasurementDelegate)Delegate.Combine(lComparand, value);
                    lEventHandler = System.Threading.Interlocked.CompareExchange(ref this.newMeasurement, lValueToSet, lComparand);
                }
                while (lEventHandler != lComparand);
            }
            remove
            {
                DelayMeasurementDelegate lEventHandler;
                DelayMeasurementDelegate lComparand;

                do
                {
                    lEventHandler = this.newMeasurement;
                    lComparand = lEventHandler;
                    lEventHandler = System.Threading.Interlocked.CompareExchange(ref this.newMeasurement, (DelayMeasurementDelegate)Delegate.Remove(lComparand, value), lComparand);
                }
                while (lEventHandler != lComparand);
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription; handlers receive the vt and cf level spectra, which
        /// are reused buffers.
        /// </summary>
        public event FftMeasurementDelegate NewFftMeasurement
        {
            add
            {
                FftMeasurementDelegate lEventHandler;
                FftMeasurementDelegate lComparand;

                do
                {
                    lEventHandler = this.newFftMeasurement;
                    lComparand = lEventHandler;
                    FftMeasurementDelegate lValueToSet = (FftMeasurementDelegate)Delegate.Combine(lComparand, value);
                    lEventHandler = System.Threading.Interlocked.CompareExchange(ref this.newFftMeasurement, lValueToSet, lComparand);
                }
                while (lEventHandler != lComparand);
            }
            remove
            {
                FftMeasurementDelegate lEventHandler;
                FftMeasurementDelegate lComparand;

                do
                {
                    lEventHandler = this.newFftMeasurement;
                    lComparand = lEventHandler;
                    lEventHandler = System.Threading.Interlocked.CompareExchange(ref this.newFftMeasurement, (FftMeasurementDelegate)Delegate.Remove(lComparand, value), lComparand);
                }
                while (lEventHandler != lComparand);
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription; handlers receive copies of the vt and cf buffers,
        /// each scaled to a peak magnitude of 1.
        /// </summary>
        public event DelayTimeMeasurementDelegate NewTimeMeasurement
        {
            add
            {
                DelayTimeMeasurementDelegate lEventHandler;
                DelayTimeMeasurementDelegate lComparand;

                do
                {
                    lEventHandler = this.newTimeMeasurement;
                    lComparand = lEventHandler;
                    DelayTimeMeasurementDelegate lValueToSet = (DelayTimeMeasurementDelegate)Delegate.Combine(lComparand, value);
                    lEventHandler = System.Threading.Interlocked.CompareExchange(ref this.newTimeMeasurement, lValueToSet, lComparand);
                }
                while (lEventHandler != lComparand);
            }
            remove
            {
                DelayTimeMeasurementDelegate lEventHandler;
                DelayTimeMeasurementDelegate lComparand;

                do
                {
                    lEventHandler = this.newTimeMeasurement;
                    lComparand = lEventHandler;
                    lEventHandler = System.Threading.Interlocked.CompareExchange(ref this.newTimeMeasurement, (DelayTimeMeasurementDelegate)Delegate.Remove(lComparand, value), lComparand);
                }
                while (lEventHandler != lComparand);
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription; handlers receive one normalized envelope or power
        /// trace per call, with the other argument null.
        /// </summary>
        public event DelayTimeMeasurementDelegate NewRawTimeMeasurement
        {
            add
            {
                DelayTimeMeasurementDelegate lEventHandler;
                DelayTimeMeasurementDelegate lComparand;

                do
                {
                    lEventHandler = this.newRawTimeMeasurement;
                    lComparand = lEventHandler;
                    DelayTimeMeasurementDelegate lValueToSet = (DelayTimeMeasurementDelegate)Delegate.Combine(lComparand, value);
                    lEventHandler = System.Threading.Interlocked.CompareExchange(ref this.newRawTimeMeasurement, lValueToSet, lComparand);
                }
                while (lEventHandler != lComparand);
            }
            remove
            {
                DelayTimeMeasurementDelegate lEventHandler;
                DelayTimeMeasurementDelegate lComparand;

                do
                {
                    lEventHandler = this.newRawTimeMeasurement;
                    lComparand = lEventHandler;
                    lEventHandler = System.Threading.Interlocked.CompareExchange(ref this.newRawTimeMeasurement, (DelayTimeMeasurementDelegate)Delegate.Remove(lComparand, value), lComparand);
                }
                while (lEventHandler != lComparand);
            }
        }

        #endregion

        #region Public Methods

        public override void Start()
        {
            // The trigger is prepared before CalculateCorrection, and the correction is taken from
            // activeSource, so WaveFileName must be set before Start for a file source to be used.
            Trigger.Prepare(null, prepareFlag, InputDb);
            ReferenceValue = Trigger.CalculateCorrection(activeSource);
            rawMeasurement.ReferenceControl.OutputLinearization = null;
            activeSource.Reset();
            base.Start();
        }

        #endregion

        #region Methods

        protected override void SetupMeasurement()
        {
            base.SetupMeasurement();
            SpecificSetup();
            // Playback is configured from activeSource after the base setup and the SpecificSetup
            // hook, and the monitor unit is started last.
            ConfigureSweepPlayback(waveFileControl, activeSource);
            MonitorUnit.Start();
        }

        internal override MeasurementType MeasurementType
        {
            get
            {
                return MeasurementType.TimeDelay;
            }
        }

        public override Type GetInterfaceType
        {
            get
            {
                return typeof(IDelayMeasurement);
            }
        }

        public override bool GetFeatureSupported(string feature)
        {
            return base.GetFeatureSupported(feature);
        }

        protected override void SetDefaults()
        {
            // Runs from the constructor; the WaveFileName = null assignment below resets the
            // active source to the default source.
            base.SetDefaults();

            RepeatCount = 5;
            SignalKind = SignalType.NotinLIst;
            WaveFileName = null;
            ReferenceKind = ReferenceMethod.External;
            InputDb = 60;
            FrequencyHz = 1000;

            rawMeasurement.AverageCount = 5;
            rawMeasurement.AverageTime = 50;
            rawMeasurement.AverageCycles = 5;
            rawMeasurement.ReadOutTime = 40;
            rawMeasurement.SettleTime = 100;
            rawMeasurement.SettleCycles = 5;
            rawMeasurement.PreconditionTime = 50;
        }

        /// <summary>
        /// Empty hook called by SetupMeasurement.
        /// </summary>
        internal override void SpecificSetup()
        {
        }

        protected override void OnBatteryCurrent(int c, double a)
        {
            base.OnBatteryCurrent(c, a);
        }

        /// <summary>
        /// Device callback for each vt/cf pair. It stores both buffers, rebuilds both spectra, and,
        /// unless more data is queued, computes the per-frequency delays and raises the FFT and
        /// delay events.
        /// </summary>
        private void OnNewMeasurement(double[] vt, double[] cf)
        {
            vtSamples = vt;
            cfSamples = cf;

            CalculateSpectrum(vt, vtSpectrum);
            CalculateSpectrum(cf, cfSpectrum);

            // The delay analysis and these two events run only for a buffer with nothing queued
            // behind it.
            if (!this.rawMeasurement.QueueContainsData)
            {
                Stopwatch watcher = new Stopwatch();
                watcher.Start();

                // Coarse delay in ms at the reference frequency, used as the starting point for
                // unwrapping the phase differences.
                double lDenom = this.CalculateDelay(vt, cf, this.referenceFrequency);

                Subtract(this.vtSpectrum.phases, this.cfSpectrum.phases, this.phaseDifference);
                double[] lResult =
                    this.CalculateDelays(this.cfSpectrum.magnitudes,
                                     this.phaseDifference,
                                     lDenom);

                // Handlers receive the spectrum buffers themselves, which the next measurement
                // overwrites in place, so they must copy anything they keep.
                if (this.newFftMeasurement != null)
                {
                    this.newFftMeasurement(this.vtSpectrum.magnitudes, this.cfSpectrum.magnitudes);
                }

                if (this.newMeasurement != null)
                {
                    this.newMeasurement(lResult);
                }
                watcher.Stop();
            }

            if (this.newTimeMeasurement != null)
            {
                // Fires for every buffer, including those skipped by the queue check.
                this.newTimeMeasurement(this.Normalize(vt), this.Normalize(cf));
            }

        }

        /// <summary>
        /// Scans every start offset for the strongest power at bin aIndex and returns the centre of
        /// that block, outputting the complex value there. For one bin only, it also raises a
        /// normalized power trace along the offsets.
        /// </summary>
        private double FindPeak(Complex[][] lFft, int aIndex, out Complex fftMax)
        {
            fftMax = 0;
            double lMaxPow = double.MinValue;
            double lMaxPos = 0.0;

            double[] lpow = new double[4096];
            for (int i = 0; i < lFft.Length; i++)
            {
                Complex lCurFft = lFft[i][aIndex];

                double lP = lCurFft.ModulusSquared;
                if (lP > lMaxPow)
                {
                    lMaxPow = lP;
                    fftMax = lCurFft;
                    lMaxPos = i;
                }
                // Stores each power at the centre of its 1024-point block, (i + 512) % 4096,
                // matching the centre offset added to lMaxPos.
                uint lLocation = (uint)(i + lFft[i].Length / 2) % (uint)lpow.Length;

                lpow[lLocation] = lP;
            }
            // Returns the block centre rather than its start: a peak at offset 100 gives 612.
            lMaxPos += lFft[0].Length / 2;

            // Bin index of 1 kHz in a 1024-point transform, rounded by Convert.ToInt32; at 48000
            // Hz, 1024000 / 48000 = 21.33 rounds to 21.
            int lLim = Convert.ToInt32(1e3 * 1024.0 / this.sampleRate);
            if (this.newRawTimeMeasurement != null && aIndex == lLim)
            {
                lpow = this.Normalize(lpow);

                if (this.firstChannelNext)
                {
                    this.newRawTimeMeasurement(lpow, null);
                }
                else
                {
                    this.newRawTimeMeasurement(null, lpow);
                }
            }
            // Flipped on every call, so the paired calls for the two channels in
            // PerformExactAnalysis alternate between the first and second argument.
            this.firstChannelNext = !this.firstChannelNext;
            return lMaxPos;
        }

        /// <summary>
        /// Returns the cf-minus-vt delay in ms from the signal positions found at aTargetFrequency
        /// in each buffer.
        /// </summary>
        double CalculateDelay(double[] vt,
                           double[] cf,
                           double aTargetFrequency)
        {
            double lMaxVt = FindSignalPosition(vt, aTargetFrequency);
            double lMaxCf = FindSignalPosition(cf, aTargetFrequency);
            double lDelay = lMaxCf - lMaxVt;

            // Differences beyond half a 4096-sample buffer are taken the short way round: cf at
            // 4000 and vt at 100 give 3900, which becomes -196 samples, about -4.08 ms at 48000
            // Hz.
            if (lDelay > 2048)
            {
                lDelay -= 4096;
            }
            else if (lDelay < -2048)
            {
                lDelay += 4096;
            }

            lDelay = 1e3 * lDelay / this.sampleRate;
            return lDelay;
        }

        /// <summary>
        /// Locates a tone in a circular buffer to sub-sample precision. A coarse scan and then a
        /// fine scan find the offset with the strongest windowed DFT line. The phase of that line
        /// then adds a fraction of one period.
        /// </summary>
        private double FindSignalPosition(double[] samples, double frequency)
        {
            uint lLength = (uint)samples.Length;

            double lPeriod = this.sampleRate / frequency;

            // Coarse pass: computes a 1024-sample DFT line every 256 samples, wrapping past the
            // end; the envelope holds each block's modulus across its step.
            uint lBlockSize = 1024;
            uint lStep = lBlockSize / 4;

            if (lBlockSize > lLength)
            {
                lBlockSize = lLength;
            }

            double lMaxModulus = Double.MinValue;
            Complex lMaxValue = 0.0;
            uint lMaxPos = 0;

            double[] lEnvelope = new double[samples.Length];

            for (uint lPos = 0; lPos < lLength; lPos += lStep)
            {
                uint lOffset = lPos % lLength;
                Complex lValue = this.CalculateSingleLine(samples,
                                             (int)lOffset,
                                             (int)lBlockSize,
                                             frequency,
                                             true,
                                             0);
                double lModulus = lValue.Modulus;
                if (lModulus > lMaxModulus)
                {
                    lMaxModulus = lModulus;
                    lMaxValue = lValue;
                    lMaxPos = lOffset;
                }
                for (uint j = lPos; j < lPos + lStep; j++)
                {
                    lEnvelope[j % lLength] = lModulus;
                }
            }
            // Second step
            lMaxModulus = double.MinValue;
            // Fine pass tests every offset within ±1024 samples of the coarse peak. lFrom is
            // unsigned, so a peak below 1024 wraps it, and the int cast turns it back into a
            // negative value. For a 4096-sample buffer, (uint)i % lLength then lands at the buffer
            // end, because 2^32 is a multiple of 4096.
            uint lFrom = lMaxPos - 4 * lStep;
            int lTo = (int)lMaxPos + 4 * (int)lStep;

            for (int i = (int)lFrom; i <= lTo; i++)
            {
                uint lOffset = (uint)i % lLength;
                Complex lValue = this.CalculateSingleLine(samples,
                                              (int)lOffset,
                                              (int)lBlockSize,
                                              frequency,
                                              true,
                                              0);
                double lModulus = lValue.Modulus;
                if (lModulus > lMaxModulus)
                {
                    lMaxModulus = lModulus;
                    lMaxValue = lValue;
                    lMaxPos = lOffset;
                }

                lEnvelope[lOffset] = lModulus;
            }

            lEnvelope = this.Normalize(lEnvelope);

            // The strongest line's phase, shifted into [0, 2π), becomes a sub-period offset. At
            // 48000 Hz and 375 Hz the period is 128 samples, so a phase of π/2 adds 32 samples to
            // lMaxPos.
            double lPosition = lMaxValue.Argument;

            for (; lPosition < 0.0; lPosition += 2.0 * Math.PI)
            {
                ;
            }

            lPosition = lPeriod * lPosition / (2.0 * Math.PI) + lMaxPos;

            // The envelope is raised for every frequency except exactly 1000 Hz; the reference
            // frequency equals 1000 Hz only at a 128000 Hz sample rate.
            if ((newRawTimeMeasurement != null) && (frequency != 1000.0))
            {
                if (firstChannelNext)
                {
                    newRawTimeMeasurement(lEnvelope, null);
                }
                else
                {
                    newRawTimeMeasurement(null, lEnvelope); 
                }
                firstChannelNext = !firstChannelNext;
            }
            return lPosition;
        }

        /// <summary>
        /// Returns one windowed DFT line at aFrequency over aPoints samples starting at aOffset,
        /// wrapping past the end of aSample. aOffset must be below the buffer length, and aPoints
        /// no larger than that length.
        /// </summary>
        private Complex CalculateSingleLine(double[] aSample,
                                   int aOffset,
                                   int aPoints,
                                   double aFrequency,
                                   bool windowEnabled,
                                   int removeDc)
        {
            int lTotal = aOffset + aPoints;
            double[] lArray = new double[aPoints];
            // Wrapped copy: with 4096 samples, offset 3840 and 1024 points, t = 256 samples come
            // from the end and 768 from the start.
            if (lTotal >= aSample.Length)
            {
                int t = aSample.Length - aOffset;
                Array.Copy(aSample, aOffset, lArray, 0, t);
                Array.Copy(aSample, 0, lArray, t, aPoints - t);
            }
            else
            {
                Array.Copy(aSample, aOffset, lArray, 0, aPoints);
            }

            double[] lWnd = GetWindow(aPoints);

            if (removeDc != 0)
            {
                this.NormalizeLocal(lArray, removeDc);
            }

            if (blackmanHarrisWindow != null)
            {
                for (int i = aPoints - 1; i >= 0; i--)
                {
                    lArray[i] *= lWnd[i];
                }
            }

            // Per-sample rotation e^(-jω), with ω = 2π f / sampleRate.
            Complex lOmega = -Complex.I * (aFrequency * Math.PI * 2 / this.sampleRate);
            Complex lExp = lOmega.Exponential();

            double re = 0;
            double im = 0;
            double expRe = lExp.Real;
            double expIm = lExp.Imag;
            // Horner evaluation from the last sample down gives Σ x[i]·e^(-jωi) without computing
            // a complex power for each sample.
            for (int i = aPoints - 1; i >= 0; i--)
            {
                // sumPair = exp * sumPair + arr[i]
                double nRe = expRe * re - expIm * im + lArray[i];
                im = expRe * im + expIm * re;
                re = nRe;
            }

            return new Complex(re, im);
        }

        private void OnNewRawMeasurement(double[] vt, double[] cf)
        {
        }

        private double CalculateRms(double[] data, int offset, int coherent)
        {
            double lSum = 0.0;
            if (coherent + offset > data.Length)
            {
                int lOffset = offset;
                int lRemaining = coherent;
                while (lRemaining > 0)
                {
                    if (lOffset == data.Length)
                    {
                        lOffset = 0;
                    }

                    double lCurVal = data[lOffset];

                    lSum += lCurVal * lCurVal;

                    lRemaining--;
                    lOffset++;
                }
            }
            else
            {
                for (int i = offset; i < coherent + offset; i++)
                {
                    double lCurVal = data[i];

                    lSum += lCurVal * lCurVal;
                }
            }
            return Math.Sqrt(lSum / coherent);
        }

        /// <summary>
        /// Returns a copy scaled so the largest magnitude is 1. An all-zero input divides 0 by 0
        /// and gives NaN in every element; an empty input gives an empty array.
        /// </summary>
        private double[] Normalize(double[] data)
        {
            double[] lRes = new double[data.Length];
            double lMax = Double.MinValue;
            foreach (double lVal in data)
            {
                lMax = Math.Max(lMax, Math.Abs(lVal));
            }

            for (int i = 0; i < data.Length; i++)
            {
                lRes[i] = data[i] / lMax;
            }
            return lRes;
        }

        /// <summary>
        /// Returns a copy in which each sample is divided by the largest magnitude among samples i
        /// - width/2 through i + width/2, wrapping around both ends.
        /// </summary>
        private double[] NormalizeLocal(double[] array, int width)
        {
            uint lN = (uint)array.Length;
            double[] lRes = new double[lN];
            for (int i = 0; i < lN; i++)
            {
                int lStart = i - width / 2;
                int lEnd = i + width / 2;
                double lMax = Double.MinValue;
                for (int j = lStart; j <= lEnd; j++)
                {
                    uint lIdx = (uint)j % lN;
                    lMax = Math.Max(lMax, Math.Abs(array[lIdx]));
                }

                lRes[i] = array[i] / lMax;
            }

            return lRes;
        }

        /// <summary>
        /// Turns the wrapped per-bin phase differences into delays by unwrapping from the reference
        /// bin outward, with startDelay in ms as the seed.
        /// </summary>
        private double[] CalculateDelays(double[] magnitudes,
                                    double[] phases,
                                    double startDelay)
        {
            if (this.measureType == DelayMeasureType.Phase)
            {
                return phases;
            }

            // One output per four bins, so 2048 phases give 512 delays, and entry k comes from bin
            // 4k. Entry 0 is never written and stays 0.
            double[] lCal = new double[phases.Length / 4];

            double lLastVal = startDelay;

            // Unwrapping walks up from bin 32, the reference-frequency bin, and then down from bin
            // 31 to 1. Both walks are seeded with startDelay, so each bin's delay is pulled toward
            // the previous bin in that walk.
            for (int i = 32; i < phases.Length; i++)
            {
                double lDelay = UnwrapDelay(phases[i], i, ref lLastVal);
                if (i % 4 == 0)
                {
                    lCal[i / 4] = lDelay;
                }
            }

            lLastVal = startDelay;

            for (int i = 31; i >= 1; i--)
            {
                double lDelay = UnwrapDelay(phases[i], i, ref lLastVal);
                if (i % 4 == 0)
                {
                    lCal[i / 4] = lDelay;
                }
            }

            return lCal;
        }

        /// <summary>
        /// Converts phase phi at bin n into a delay in ms within one period of that bin. It then
        /// moves the delay by whole periods to the value nearest lastRes, and updates lastRes.
        /// </summary>
        private double UnwrapDelay(double phi,
                                   int n,
                                   ref double lastRes)
        {
            if (phi < 0)
            {
                phi += 2 * Math.PI;
            }
            double l2Pf = this.GetPeriod(n);
            double res = l2Pf * phi / (2.0 * Math.PI);
            // Counts whole periods between this bin's raw delay and the previous result, rounded
            // by Convert.ToInt32. At 48000 Hz, bin 32 has a 2.667 ms period; a phase of π gives
            // 1.333 ms, and with lastRes 6.0 the quotient -1.75 rounds to -2, so res becomes 6.667
            // ms.
            int lDelta = Convert.ToInt32((res - lastRes) / l2Pf);

            if (Math.Abs(lDelta) >= 1)
            {
                res -= lDelta * l2Pf;
            }

            // lastRes keeps the value in ms before any Unit conversion, so the next bin is
            // unwrapped against milliseconds.
            lastRes = res;

            if (this.measureType == DelayMeasureType.Unit)
            {
                res /= l2Pf;
            }

            return res;
        }

        /// <summary>
        /// Period in ms of bin n of a 4096-point transform; n = 0 gives infinity.
        /// </summary>
        private double GetPeriod(int n)
        {
            return 1e3 * (4096.0 / n) / this.rawMeasurement.SampleRate;
        }

        /// <summary>
        /// Writes level and phase for the first 2048 bins of the forward transform into the
        /// buffer's own arrays, overwriting them in place.
        /// </summary>
        private void CalculateSpectrum(double[] samples,
                                 SpectrumBuffer spectrum)
        {
            double[] re = spectrum.magnitudes;
            double[] im = spectrum.phases;
            double[] mRe;
            double[] mIm;
            fourierTransformation.TransformForward(samples, out mRe, out mIm);
            for (int i = 0; i < re.Length; i++)
            {
                double curRe = mRe[i];
                double curIm = mIm[i];
                double power = CalculateLevel(curRe, curIm);

                re[i] = power;
                im[i] = CalculatePhase(curRe, curIm);
            }
        }

        /// <summary>
        /// Windowed transform of points samples starting at offset. It keeps the lower half of the
        /// bins as complex values, using the window array from the shared cache.
        /// </summary>
        private static Complex[] CalculateCprSingleLineExact(double[] aOff,
                                                             int offset,
                                                             int points)
        {
            double[] lTom;
            double[] lRe;
            Complex[] lRes = new Complex[points / 2];
            double[] lWnd = GetWindow(points);
            fourierTransformation.TransformForward(aOff,
                                        offset,
                                        points,
                                        lWnd,
                                        out lTom,
                                        out lRe);
            for (int i = 0; i < lTom.Length / 2; i++)
            {
                lRes[i].Real = lTom[i];
                lRes[i].Imag = lRe[i];
            }
            return lRes;
        }

        private static double CalculateLevel(double re, double im)
        {
            // Scales power by 1/4096 and converts it to decibels with a fixed offset; a zero bin
            // gives negative infinity.
            double lPow = (re * re + im * im) / 4096;
            double loghr = 10 * Math.Log10(lPow) + 124;
            return loghr;
        }

        /// <summary>
        /// Computes a1 - a2 element by element over the length of a1, then wraps the result; a2 and
        /// aRes must be at least that long.
        /// </summary>
        private static void Subtract(double[] a1,
                                       double[] a2,
                                       double[] aRes)
        {
            for (int i = 0; i < a1.Length; i++)
            {
                aRes[i] = a1[i] - a2[i];
            }

            WrapPhases(aRes);
        }

        /// <summary>
        /// Folds each value into [-π, π] by whole turns: 4 rad becomes 4 - 2π ≈ -2.283 rad.
        /// </summary>
        private static void WrapPhases(double[] aRes)
        {
            for (int i = 0; i < aRes.Length; i++)
            {
                double lCur = aRes[i];
                while (lCur < -Math.PI)
                {
                    lCur += 2 * Math.PI;
                }

                while (lCur > Math.PI)
                {
                    lCur -= 2 * Math.PI;
                }

                aRes[i] = lCur;
            }
        }

        private static double CalculatePhase(double re, double im)
        {
            return Math.Atan2(im, re);
        }

        /// <summary>
        /// Returns the Blackman-Harris window of the given length, creating and caching it on first
        /// use. The lock covers both the cache and the shared window object, whose Width is set
        /// before copying. Callers share the returned array, so it must not be modified.
        /// </summary>
        private static double[] GetWindow(int lPointsCount)
        {
            double[] lResult;

            var lWnd = windowCache;

            lock (lWnd)
            {
                if (!windowCache.TryGetValue(lPointsCount,
                                            out  lResult))
                {
                    blackmanHarrisWindow.Width = lPointsCount;
                    lResult = blackmanHarrisWindow.CopyToArray();
                    windowCache.Add(lPointsCount,
                                   lResult);
                }
            }

            return lResult;
        }
        #endregion

        /// <summary>
        /// Per-channel spectrum of 2048 bins: magnitudes holds the CalculateLevel value and phases
        /// holds the atan2 phase in radians.
        /// </summary>
        private class SpectrumBuffer
        {
            public double[] magnitudes;
            public double[] phases;

            public SpectrumBuffer()
            {
                this.magnitudes = new double[2048];
                this.phases = new double[2048];
            }
        }
    }
}
