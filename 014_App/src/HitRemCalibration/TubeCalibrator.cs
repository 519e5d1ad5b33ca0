#region File Description
//-----------------------------------------------------------------------------
// TubeCalibration.cs
//
// This file contains the Tube Calibration class. This class implements the
// ITubeCalibration interface, and it implements the capability to measure the
// HearingTubeCalibration and to load that calibration into the hardware.
//-----------------------------------------------------------------------------
#endregion

#region Using Directives

using System;
using System.Linq;
using App.Measurement;
using HitRemMeasurement;
using ZenveNo.CommonTools.MathTools;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware.HitRem.Calibration;
using ZenveNo.FilterTools;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HitRemCore;
using MathNet.Numerics.Transformations;
using SampleSequencing;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;
using OutputTransducer = ZenveNo.GeneralHardware.HitRem.OutputTransducer;

#endregion

namespace HitRemCalibration
{
    /// <summary>
    /// This class implements the Common ITubeCalibration interface, and implements
    /// the capability to process the HearingTubeCalibration and load that
    /// calibration into the hardware.
    /// </summary>
    sealed class TubeCalibrator
        : HitRemMeasurementBase, ITubeCalibration
    {
        /// <summary>
        /// FFT length for the averaged raw-sample buffers; calBuffEar and calBuffDrum are this
        /// long, and binWidth is the sample rate divided by it.
        /// </summary>
        private const int FftSize = 4096;
        /// <summary>
        /// Only the first half of the FFT bins is kept as power values, one per bin from 0 up to
        /// half the sample rate.
        /// </summary>
        private const int HalfFft = 2048;
        private const int NumFrequencies = 201;

        /// <summary>
        /// These are indices into OctaveTable. f01Index and f02Index bound the range the curve is
        /// written over, and the entries from f01Index to fMaxIndex also get a narrowband filter
        /// each.
        /// </summary>
        private readonly int f01Index;
        private readonly int f02Index;
        private readonly int fMaxIndex;

        private readonly IRawSampleMeasurement rawMeasurement;
        private readonly HitRemSettings localSettings;

        private readonly AudioSource audioSource;

        /// <summary>
        /// Hz per FFT bin. For example, at a 48000 Hz sample rate it is 48000/4096 ≈ 11.72, which
        /// makes upperBinLimit (int)(10000/11.72)+1 = 854.
        /// </summary>
        private readonly double binWidth;
        private readonly int upperBinLimit;
        private readonly double referenceLevel;
        /// <summary>
        /// This buffer is reused by every read of CalibrationCurve, so callers receive the same
        /// array each time and a later read overwrites earlier results.
        /// </summary>
        private readonly double[] negatedCurve;
        private bool localDataExists;

        /// <summary>
        /// calibrationCurveInProgress is rebuilt during a run. hardwareCalibrationCurve is the
        /// completed or loaded curve that Save and CalibrationCurve read.
        /// </summary>
        private ZenveNo.GeneralHardware.HitRem.CorrectionCurve 
            calibrationCurveInProgress,
            hardwareCalibrationCurve;
        private readonly bool isHardwareCalibration;
        /// <summary>
        /// Set when a run finishes successfully and cleared by Reload; Save does nothing while it
        /// is false.
        /// </summary>
        private bool unsaved;
        private readonly double[] calBuffEar, calBuffDrum;
        /// <summary>
        /// Shared by all instances because it is static.
        /// </summary>
        private static readonly RealFourierTransformation fourierTransform = new RealFourierTransformation();
        private readonly Interpolation logFrequencyInterpolation;
        private readonly IWaveFileControl waveFileControl;

        /// <summary>
        /// Target count of the running average, taken from RepeatCount in SetDefaults.
        /// numAvTCalDone counts callbacks up to that cap and is reset in SetupMeasurement.
        /// </summary>
        int numAvTCal;
        int numAvTCalDone;

        /// <summary>
        /// High pass filters for ear
        /// </summary>
        private readonly IFilter[] filtersEar;
        /// <summary>
        /// High pass filters for drum
        /// </summary>
        private readonly IFilter[] filtersDrum;
        /// <summary>
        /// Per-filter mean-square outputs averaged over callbacks, indexed by octave-table index
        /// minus f01Index.
        /// </summary>
        private readonly double[] countPerVoltEar;
        private readonly double[] countPerVoltDrum;
        private readonly Transition freqTransition;

        /// <summary>
        /// Constructor for hardware calibration
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="hb"></param>
        internal TubeCalibrator(MainHitRemLogic parent, bool hb, bool loadFromPersist)
            : this(parent, hb)
        {
            // The two-argument constructor has already reloaded from parent.LocalSettings.
            // Clearing the reference afterwards keeps the curve loaded there, but makes later
            // Reload, Save, DeleteLocalData and OnEndMeasurement skip the local settings.
            if (!loadFromPersist)
            {
                localSettings = null;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent"></param>
        public TubeCalibrator(MainHitRemLogic parent, bool hb)
            : base(parent)
        {
            f01Index = OctaveTable.FindClosestIndex(100, 24);
            f02Index = OctaveTable.FindClosestIndex(10000, 24);
            fMaxIndex = OctaveTable.FindClosestIndex(300, 24);
            negatedCurve = new double[NumFrequencies];
            calBuffEar = new double[FftSize];
            calBuffDrum = new double[FftSize];
            logFrequencyInterpolation = new Interpolation(HalfFft, 3);
            isHardwareCalibration = hb;

            // Order matters here: rawMeasurement must exist before SetDefaults, which configures
            // it, and SetDefaults must choose MeasuringInputChoice before Reload looks up the
            // curve for that input.
            localSettings = parent.LocalSettings;
            MeasurementDevice =
                rawMeasurement
                    = MeasurementControl.CreateMeasurement<IRawSampleMeasurement>();
            rawMeasurement.NewRawMeasurement = CompleteMeasurement;

            referenceLevel = MeasurementControl.GeneralReferenceLevel;

            this.waveFileControl = parent.GetHardware().GetControlInterface<IWaveFileControl>();

            SetDefaults();
            Reload();
            CheckMeasuringTransducer();
            Trigger = new MeasurementSequence(parent, this);
            audioSource = parent.GetAudioSource();
            binWidth = rawMeasurement.SampleRate / (double)FftSize;

            // Gives each FFT bin an x position of log10 of its frequency, so the bin ratios can
            // later be read at any octave-table frequency on a log scale.
            for (int i = 0; i < HalfFft; i++)
            {
                logFrequencyInterpolation.SetValue(
                    i, Math.Log10(i * binWidth), 0);
            }

            // Highest bin index the smoothing window in CorrectHPFParseval may reach; see the
            // binWidth example.
            upperBinLimit = (int)(10000.0 / binWidth) + 1;

            int rangeLowIndex = OctaveTable.FindClosestIndex(200, 24);
            // One narrowband filter per octave-table entry from f01Index through fMaxIndex, for
            // both ear and drum.
            int filterCount = fMaxIndex - f01Index + 1;

            filtersEar = new IFilter[filterCount];
            filtersDrum = new IFilter[filterCount];
            countPerVoltEar = new double[filterCount];
            countPerVoltDrum = new double[filterCount];
            for (int i = 0; i < filtersEar.Length; i++)
            {
                int freq = OctaveTable[i + f01Index];
                filtersEar[i] = NarrowbandMeasurementFilters.CreateFilter(freq);
                filtersDrum[i] = NarrowbandMeasurementFilters.CreateFilter(freq);
            }

            // Used in CompleteMeasurement to combine the filter-based and FFT-based values by
            // table index, built with the range rangeLowIndex to fMaxIndex.
            freqTransition = new Transition(rangeLowIndex, fMaxIndex);
        }

        /// <summary>
        /// <see cref="IMeasurement.MeasuringTransducer"/>
        /// </summary>
        public override InputTransducer MeasuringTransducer
        {
            set
            {
                base.MeasuringTransducer = value;
                // After the base setter runs, the stored curves are reloaded so they match the
                // newly chosen transducer.
                Reload();
            }
        }

        /// <summary>
        /// <see cref="ITubeCalibration.CalibrationCurve"/>
        /// </summary>
        public double[] CalibrationCurve
        {
            get
            {
                if (hardwareCalibrationCurve == null)
                {
                    return null;
                }

                // The stored curve holds the negated value of each reported correction, so
                // negating it again returns the same values sent with NewMeasurement.
                for (int i = 0; i < NumFrequencies; ++i)
                {
                    negatedCurve[i] = -hardwareCalibrationCurve[i];
                }

                return negatedCurve;
            }
        }

        private void CheckMeasuringTransducer()
        {
        }

        #region ITubeCalibration Members

        /// <summary>
        /// <see cref="ITubeCalibration.Frequencies"/>
        /// </summary>
        int[] ITubeCalibration.Frequencies
        {
            get { return OctaveTable.FrequencyArray; }
        }

        /// <summary>
        /// <see cref="ITubeCalibration.IsLocalData"/>
        /// </summary>
        public bool IsLocalData
        {
            get { return localDataExists; }
        }

        /// <summary>
        /// <see cref="ITubeCalibration.DeleteLocalData"/>
        /// </summary>
        public void DeleteLocalData()
        {
            if (localSettings != null)
            {
                // Clears the stored local curve for the current measuring input and persists that
                // removal. Reload then falls back to the hardware calibration when this instance
                // is a hardware calibrator.
                localSettings.SetCurve(
                    MeasuringInputChoice,
                    null);
                localSettings.SaveCurve(
                    MeasuringInputChoice);
            }
            Reload();
        }

        /// <summary>
        /// <see cref="ITubeCalibration.DeleteHardwareData"/>
        /// </summary>
        public void DeleteHardwareData()
        {
            // Reload afterwards refills the curve from local settings if a local curve still
            // exists; without local settings the curve stays null.
            hardwareCalibrationCurve = null;
            CalibrationData.SetCalibration(MeasuringInputChoice, null);
            Reload();
        }

        /// <summary>
        /// <see cref="ITubeCalibration.Reload"/>
        /// </summary>
        public void Reload()
        {
            // Without local settings, the current curves and the unsaved flag are left as they
            // are.
            if (localSettings == null)
            {
                return;
            }

            localSettings.Reload();

            // Any partly built curve from an earlier run is discarded here.
            calibrationCurveInProgress = new CorrectionCurve(0.0, true);

            hardwareCalibrationCurve = localSettings.GetCurve(
                MeasuringInputChoice);
            // A local curve takes precedence. The hardware calibration is read only when there is
            // no local curve and this instance was built for hardware calibration.
            localDataExists = hardwareCalibrationCurve != null;

            if (hardwareCalibrationCurve == null && isHardwareCalibration)
            {
                hardwareCalibrationCurve = CalibrationData.GetCalibrationCurve(
                        MeasuringInputChoice);
            }

            unsaved = false;
        }

        /// <summary>
        /// <see cref="ITubeCalibration.Save"/>
        /// </summary>
        public void Save()
        {
            if (!unsaved)
            {
                return;
            }

            if (isHardwareCalibration)
            {
                // A clone is handed over so that later runs, which replace
                // hardwareCalibrationCurve, do not change what was stored.
                CalibrationData.SetCalibration(
                    MeasuringInputChoice,
                    hardwareCalibrationCurve == null ? null : hardwareCalibrationCurve.Clone());
            }

            if (localSettings != null)
            {
                localSettings.SaveCurve(
                    MeasuringInputChoice);
            }
        }

        /// <summary>
        /// <see cref="ITubeCalibration.NewMeasurement"/>
        /// </summary>
        public event FrequencyMeasurementDelegate NewMeasurement;

        #endregion
        #region HitRemMeasurementBase Overrides
        /// <summary>
        /// <see cref="HitRemMeasurementBase.GetInterfaceType"/>
        /// </summary>
        public override Type GetInterfaceType
        {
            get { return typeof(ITubeCalibration); }
        }
        
        /// <summary>
        /// See <see cref="HitRemMeasurementBase"/> for information.
        /// </summary>
        public override void Start()
        {
            // The trigger is prepared at InputDb, and its correction becomes the reference value;
            // output linearization is turned off for the run.
            Trigger.Prepare(null, false, InputDb);
            ReferenceValue = Trigger.CalculateCorrection(audioSource);
            rawMeasurement.ReferenceControl.OutputLinearization = null;

            audioSource.Reset();
            // All per-run state (the curve in progress, the filter states and both sets of
            // averages) is cleared before base.Start, so a new run does not mix in data from the
            // previous one.
            for (int i = 0; i < NumFrequencies; i++)
            {
                calibrationCurveInProgress[i] = 0;
            }

            for (int i = 0; i < filtersEar.Length; i++)
            {
                filtersEar[i].Reset();
                filtersDrum[i].Reset();
            }

            Array.Clear(calBuffEar, 0, calBuffEar.Length);
            Array.Clear(calBuffDrum, 0, calBuffDrum.Length);
            Array.Clear(countPerVoltEar, 0, countPerVoltEar.Length);
            Array.Clear(countPerVoltDrum, 0, countPerVoltDrum.Length);

            base.Start();
        }

        /// <summary>
        /// Gets the measurement type
        /// </summary>
        internal override MeasurementType MeasurementType
        {
            get { return MeasurementType.HearingTubeCalibration; }
        }

        /// <summary>
        /// <see cref="HitRemMeasurementBase.OnEndMeasurement"/>
        /// </summary>
        internal override void OnEndMeasurement(int errorCode)
        {
            if (errorCode == 0)
            {
                // Cloned so that the next run, which writes into calibrationCurveInProgress, does
                // not alter the finished curve. It is only marked unsaved here and reaches storage
                // when Save is called.
                hardwareCalibrationCurve = calibrationCurveInProgress.Clone();

                if (localSettings != null)
                {
                    localSettings.SetCurve(
                        MeasuringInputChoice,
                        hardwareCalibrationCurve);
                    localDataExists = true;
                }

                unsaved = true;
            }
            else if (localSettings != null)
            {
                // On failure the local settings are reloaded, discarding changes made in memory.
                localSettings.Reload();
            }

            base.OnEndMeasurement(errorCode);
        }

        /// <summary>
        /// <see cref="HitRemMeasurementBase.SetDefaults"/>
        /// </summary>
        protected override void SetDefaults()
        {
            base.SetDefaults();

            ReferenceInputChoice = InputTransducer.DRTip;
            MeasuringInputChoice = InputTransducer.EarCanal;
            OutputSelection = OutputTransducer.EarPhoneInsert;
            SignalKind = SignalType.PinkNoisePower;
            ReferenceKind = ReferenceMethod.Ear;
            InputDb = 70.0;
            FrequencyHz = 1000;
            // RepeatCount sets how many callbacks the running average spans before it becomes
            // exponential; see CompleteMeasurement.
            RepeatCount = 64;
            numAvTCal = RepeatCount;
            rawMeasurement.ReferenceControl.ReferenceTolerance = 5.0;
            rawMeasurement.AverageCount = 1;
            rawMeasurement.AverageTime = 50;
            rawMeasurement.AverageCycles = 5;
            rawMeasurement.ReadOutTime = 40;
            rawMeasurement.SettleTime = 100;
            rawMeasurement.SettleCycles = 5;
            rawMeasurement.PreconditionTime = 50;
        }

        /// <summary>
        /// <see cref="HitRemMeasurementBase.SetupMeasurement"/>
        /// </summary>
        protected override void SetupMeasurement()
        {
            base.SetupMeasurement();
            // Restarts the averaging count so the first callback of a run gets weight 1 and
            // replaces the buffers.
            numAvTCalDone = 0;
            ConfigureSweepPlayback(waveFileControl, audioSource);
        }

        /// <summary>
        /// <see cref="HitRemMeasurementBase.FindCalibration"/>
        /// </summary>
        protected override CorrectionCurve FindCalibration(InputTransducer transducer)
        {
            // Only the reference input keeps its stored calibration. Every other transducer,
            // including the one being calibrated, is measured against a flat curve built from 0.0,
            // so its old correction does not enter the result.
            if (transducer == ReferenceInputChoice)
            {
                return base.FindCalibration(transducer);
            }

            return new CorrectionCurve(0.0, true);
        }
        #endregion //HitRemMeasurementBase Overrides

        /// <summary>
        /// <see cref="IRawSampleMeasurement.NewRawMeasurement"/>
        /// </summary>
        void CompleteMeasurement(double[] earRawData, double[] drumRawData)
        {
            // Weight a is 1/n for the nth callback up to numAvTCal, giving a true mean (callback
            // 1: a = 1, callback 2: a = 0.5). After the cap, a stays at 1/numAvTCal, e.g. 1/64, so
            // older data decays exponentially.
            if (numAvTCalDone < numAvTCal)
            {
                ++numAvTCalDone;
            }

            double a = 1.0 / numAvTCalDone;

            // Narrowband powers come from the filtered raw blocks, while the raw samples
            // themselves are averaged and then transformed, so the FFT sees the averaged waveform
            // rather than averaged spectra.
            double[] drumVolts = CalibrateFirstMeasurement(drumRawData, filtersDrum);
            double[] earVolts = CalibrateFirstMeasurement(earRawData, filtersEar);

            UpdateAverage(drumVolts, countPerVoltDrum, a);
            UpdateAverage(earVolts, countPerVoltEar, a);
            UpdateAverage(earRawData, calBuffEar, a);
            UpdateAverage(drumRawData, calBuffDrum, a);

            double[] avgCalBuffEar = CalibrateLastMeasurement(calBuffEar);
            double[] avgCalBuffDrum = CalibrateLastMeasurement(calBuffDrum);

            // Per-bin drum-to-ear ratio in dB, smoothed, then loaded as the y values of the
            // log-frequency interpolation.
            double[] tempRatio = CalculateTempRatio(avgCalBuffEar, avgCalBuffDrum);
            logFrequencyInterpolation.SetValues(tempRatio);

            // The curve and events are produced on every fourth callback. Once numAvTCalDone sits
            // at a cap divisible by four, such as 64, this happens on every callback.
            if (numAvTCalDone % 4 != 0)
            {
                return;
            }

            for (int i = f01Index; i <= f02Index; i++)
            {
                double f = OctaveTable[i];
                // Nearest FFT bin to f; for example, 1000 Hz at 11.72 Hz per bin gives 85.33,
                // rounded to 85.
                int ii = Convert.ToInt32(f / binWidth);
                double x = Math.Log10(f);
                double y = logFrequencyInterpolation[x];
                double correction = 0.0;

                // Up to fMaxIndex the narrowband ratio 10·log10(drum/ear) is available. Above it,
                // correction stays 0.0 and only the interpolated FFT value y is passed to the
                // transition.
                if (i <= fMaxIndex)
                {
                    int ib = i - f01Index; // index into the low and high filters
                    correction = 10.0
                                 * Math.Log10(countPerVoltDrum[ib]
                                              / countPerVoltEar[ib]);
                }

                double cValue = freqTransition.CalculateValue(i, correction, y);
                calibrationCurveInProgress[i] = -cValue;
                // Level of the ear signal in the nearest bin, offset by the general reference
                // level.
                double dValue = referenceLevel + 10 * Math.Log10(avgCalBuffEar[ii]);
#pragma warning disable 612,618
                if (NewMeasurement != null)
                {
                    NewMeasurement(Convert.ToInt32(f), dValue, cValue);
                }
#pragma warning restore 612,618
            }
        }

        private double[] CalibrateFirstMeasurement(double[] data, IFilter[] filters)
        {
            double[] result = new double[filters.Length];
            for (int i = 0; i < filters.Length; i++)
            {
                IFilter cFilter = filters[i];
                // Each filter gets its own copy so it sees the unfiltered block. The filter's
                // state is not reset here and carries over between callbacks until Start.
                double[] rawData = (double[])data.Clone();
                cFilter.MultipleSamples(rawData);
                // Mean square of the filtered block, i.e. the power within that filter's band.
                result[i] = rawData.Sum(ii => ii * ii) / rawData.Length;
            }

            return result;
        }

        private void UpdateAverage(
            double[] raw1,
            double[] buff,
            double a)
        {
            // raw1 must be no longer than buff. With a = 1 the buffer is simply replaced by raw1.
            for (int i = 0; i < raw1.Length; i++)
            {
                buff[i] = (buff[i] * (1.0 - a)
                           + raw1[i] * a);
            }
        }

        private double[] CalibrateLastMeasurement(double[] data)
        {
            double[] powerBins = new double[HalfFft];
            double[] realBin;
            double[] imagBin;
            // Assumes data holds FftSize samples. Only the first HalfFft bins are converted to
            // power, as squared magnitude divided by FftSize.
            fourierTransform.TransformForward(data, out realBin, out imagBin);

            for (int i = 0; i < powerBins.Length; i++)
            {
                double reBin = realBin[i];
                double imBin = imagBin[i];
                powerBins[i] = ((reBin * reBin)
                                + (imBin * imBin))
                               / FftSize;
            }

            return powerBins;
        }

        private double[] CalculateTempRatio(
            double[] e,
            double[] r)
        {
            double[] tempRatio = new double[e.Length];
            for (int i = 0; i < e.Length; i++)
            {
                // Called with ear as e and drum as r, so each entry is drum power over ear power,
                // matching the sign of the narrowband correction.
                tempRatio[i] = r[i] / e[i];
            }

            // Smoothing is done on the linear ratios, before the dB conversion.
            tempRatio = CorrectHPFParseval(tempRatio);
            for (int i = 0; i < tempRatio.Length; i++)
            {
                tempRatio[i] = 10 * Math.Log10(tempRatio[i]);
            }

            return tempRatio;
        }

        private double[] CorrectHPFParseval(double[] tempRatio)
        {
            // The window edges for bin i lie at about i·23/24 and i·24/23, so the window keeps a
            // constant relative width and grows with frequency.
            const double RATIO = 23.0 / 24.0;

            int N = tempRatio.Length;

            double[] returnArray = new double[N];

            for (int i = 0; i < N; i++)
            {
                returnArray[i] = tempRatio[i];

                double sum = 1.0;

                // Example for i = 10: ini = round(9.58)-1 = 9 and inf = round(10.43)+1 = 11. That
                // span is under 8, so ini becomes 5 and inf becomes 13. For i = 100 the span
                // 95..105 is kept as is.
                int ini = (int)Math.Round(i * RATIO) - 1;

                int inf = (int)Math.Round(i / RATIO) + 1;
                if (inf - ini < 8)
                {
                    ini = ini - 4;
                    inf = ini + 8;
                }

                if (ini < 0)
                {
                    ini = 0;
                }

                if (inf > upperBinLimit)
                {
                    inf = upperBinLimit;
                }

                // Triangular weights: for i = 10 and ini = 5, the lower bins 5..9 get 0, 0.2, 0.4,
                // 0.6 and 0.8. The loop does not run when ini is not below i, so i-ini is never
                // zero here.
                for (int j = ini; j < i; j++)
                {
                    double delta = i - j;
                    delta = delta / (i - ini);
                    delta = 1.0 - delta;
                    returnArray[i] = returnArray[i] + delta * tempRatio[j];

                    sum = sum + delta;
                }

                // Upper bins get weight 1-(j-i)/(inf-i): for i = 10 and inf = 13 that is 0, 1/3
                // and 2/3. With the centre weight of 1, the total for i = 10 is 1 + 2 + 1 = 4.
                for (int j = inf; j > i; j--)
                {
                    double delta = j - i;
                    delta = delta / (inf - i);
                    delta = 1 - delta;
                    returnArray[i] = returnArray[i] + delta * tempRatio[j];
                    sum = sum + delta;
                }

                // Dividing by the weight total turns the sum into a weighted average of the
                // neighbouring ratios.
                returnArray[i] = returnArray[i] / sum;
            }

            return returnArray;
        }
    }
}
