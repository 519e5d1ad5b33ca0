/*
 * Runs an attack/release measurement: a tone burst alternating between two levels is played, and
 * the measuring and reference microphone signals are captured block by block at 44.1 kHz.
 * DoAnalysis drives the sequence in this order: DoTriggerResult waits for a settled start level,
 * DetectStimulus finds where the level falls, WaitForSampleNum skips ahead, and MeasureCycle runs
 * once per burst cycle. While a cycle runs, AddMeasurePoints samples the captured blocks at fixed
 * intervals into running means and per-cycle lists. AnalyseAttackReleaseData turns those lists
 * into time/level points for the NewMeasurement delegate. All steps share the fields holding the
 * latest block and the cycle position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware;
using ZALNERO.Magnum.Hardware;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.GeneralHardware.HitRem;
using HitRemMeasurements;
using App.Measurement.Filtering;
using App.Hardware.SignalControl;
using InputDevices;
using ToneBursts;
using ExponentialAverage;
using MeasurementControls;
using IAttackReleaseMeasurement = ZenveNo.HardwareControl.HitRem.IAttackReleaseMeasurement;
using IMeasurement = ZenveNo.HardwareControl.HitRem.IMeasurement;

namespace AttackReleaseMeasurement {

    /// <summary>
    /// Each capture loop waits on the same handle pair and returns early when StopSignal fires,
    /// when IsRunning is false, or when CheckMeasuredLevels reports a problem.
    /// </summary>
    internal class AttackReleaseAnalyzer : MeasurementBase, IAttackReleaseMeasurement, IMeasurement  {

        /// <summary>
        /// Averaged levels of the measuring microphone per measure point.
        /// </summary>
        private readonly double[] fTAvg;
        /// <summary>
        /// Working buffer, cleared for each new measurement.
        /// </summary>
        private readonly double[] fCAvg;
        /// <summary>
        /// Averaged levels of the reference microphone per measure point.
        /// </summary>
        private readonly double[] iNAvg;

        private readonly double[] HaPFilter;
        /// <summary>
        /// Working buffer, cleared for each new measurement.
        /// </summary>
        private readonly double[] responseBuffer;

        /// <summary>
        /// Per-cycle lists, matched by index with measuredLevels and pointTimes; AddMeasurePoints
        /// adds to them and DoAnalysis empties them before each cycle.
        /// </summary>
        private readonly List<double> referenceLevels;

        private readonly List<double> measuredLevels;

        /// <summary>
        /// Point times in ms, measured from cycleStart.
        /// </summary>
        private readonly List<int> pointTimes;

        /// <summary>
        /// Latest captured block, replaced by every TryMeasure call; its Length is the block size
        /// used in all position arithmetic.
        /// </summary>
        private double[] measuredSamples;

        private double[] referenceSamples;

        /// <summary>
        /// One burst cycle in samples: MeasurementTime at 44.1 kHz plus a 4410-sample (100 ms)
        /// tail.
        /// </summary>
        private int cycleSamples;

        /// <summary>
        /// For example, MeasurementTime 200 and MeasurePoints 100 give 8820 / 100 = 88 samples per
        /// point.
        /// </summary>
        private int samplesPerPoint;

        /// <summary>
        /// Cycle position of the first block in the current cycle; pointTimes are measured from
        /// here.
        /// </summary>
        private int cycleStart;


        /// <summary>
        /// Low signal level
        /// </summary>
        private double lowLevel;

        /// <summary>
        /// High signal level
        /// </summary>
        private double highLevel;

        /// <summary>
        /// Time before the stimulus, in ms
        /// </summary>
        private int preStimulusTime;

        /// <summary>
        /// Measurement time for each measurepoint.
		/// The prestimulus time is added to this time internally.
        /// </summary>
        private int measurementTime;

        /// <summary>
        /// Number of measurepoints inside measurementtime.
        /// </summary>
        private int measurePoints;
        
        /// <summary>
        /// The order matters: WaitAny returns 1 only when StopSignal fires, which every loop treats
        /// as a stop request.
        /// </summary>
        private readonly WaitHandle[] waitHandles;
		/// <summary>
		/// Level meter used for the averaging of the measured data
		/// </summary>
		private readonly NarrowbandLevelMeter measuredAverager;
		
		/// <summary>
		/// Level meter used for the averaging of the reference data
		/// </summary>
		private readonly NarrowbandLevelMeter referenceAverager;

        /// <summary>
        /// Sets up a new instance of this class.
        /// </summary>
        /// <param name="hardwareControl">Hardwarecontrol that will be used for this
        /// measurement</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AttackReleaseAnalyzer(HardwareControl hardwareControl) : 
            base(hardwareControl) {

            // Per-point arrays are indexed by position / samplesPerPoint, so cycleSamples plus one
            // block, divided by samplesPerPoint, has to stay below 4096.
            fTAvg = new double[4096];
            fCAvg = new double[4096];
            iNAvg = new double[4096];
            HaPFilter = new double[1024];
            responseBuffer = new double[4096];
            referenceLevels = new List<double>();
            measuredLevels = new List<double>();
            pointTimes = new List<int>();
            PrimaryAverager = new NarrowbandLevelMeter(hardwareControl);
            SecondaryAverager = new NarrowbandLevelMeter(hardwareControl);

			// DoAnalysis sets the frequency and correction only on these two meters, not on
			// PrimaryAverager or SecondaryAverager.
			measuredAverager = new NarrowbandLevelMeter(hardwareControl) {AverageCycles = 1, AverageTime = 0};
			referenceAverager = new NarrowbandLevelMeter(hardwareControl) {AverageCycles = 1, AverageTime = 0};

            waitHandles = new WaitHandle[] { DataReadySignal, StopSignal };
        }

        /// <summary>
        /// Contains the low signal level
        /// </summary>
        public double LowLevel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return lowLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { lowLevel = value; }
        }

        /// <summary>
        /// Contains the high signal level
        /// </summary>
        public double HighLevel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return highLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { highLevel = value; }
        }
       

        /// <summary>
        /// Contains the pre stimulus time in units of ms
        /// </summary>
        public int PreStimulusTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return preStimulusTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { preStimulusTime = value; }
        }

        /// <summary>
        /// Contains the measurement time in units of ms
        /// </summary>
        public int MeasurementTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return measurementTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { measurementTime = value; }
        }
       
        /// <summary>
        /// Contains the number of measurement points in the total
        /// measurement time
        /// </summary>
        public int MeasurePoints {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return measurePoints; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { measurePoints = value; }
        }

        private AttackReleaseMeasurementDelegate newMeasurement;

        /// <summary>
        /// Contains the delegate that handles new measured attack release points.
        /// </summary>
        public AttackReleaseMeasurementDelegate NewMeasurement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return newMeasurement;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                newMeasurement = value;
            }
        }

        /// <summary>
        /// For an attack release measurement, set up all required parameters
        /// to get a good measurement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetupMeasurement() {
            // The cast throws if either input is not a MicrophoneChannel.
            var StimulusDevice = (MicrophoneChannel)ReferenceHardware.Input;
            var StimulusDevice2 = (MicrophoneChannel)MeasureInput.Input;
            StimulusDevice.BeginCalibration(true);
            StimulusDevice2.BeginCalibration(true);
            
            Array.Clear(fTAvg, 0, 4096);
            Array.Clear(fCAvg, 0, 4096);
            Array.Clear(iNAvg, 0, 4096);
            Array.Clear(responseBuffer, 0, 4096);
            Array.Clear(HaPFilter, 0, HaPFilter.Length);

            // An existing calibration averager is kept; one is created only when none is set.
            if (MeasureRmsCalibration == null)
                MeasureRmsCalibration = new ExponentialPowerAverager();
        }

        /// <summary>
        /// This method is called by the periodic analysis class.
        /// It performs the entire A/R measurement and calls the delegate
        /// with the collected data points.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override void DoAnalysis() {
            bool successfullAnalysis = false;
            MagnumSignalControl signalControl = ReferenceHardware.GetOutput().GetSignalControl();
            int frequencyAbsolute = signalControl.Frequency;
            measuredAverager.Correction(ReferenceHardware.GetCorrectionCurve());
            measuredAverager.ChangeFrequency(frequencyAbsolute);
            referenceAverager.Correction(MeasureInput.GetCorrectionCurve());
            referenceAverager.ChangeFrequency(frequencyAbsolute);
            measuredSamples = new double[0];
            referenceSamples = new double[0];
            // Example: MeasurementTime 200 gives 8820 samples; PreStimulusTime 100 gives (100 +
            // 50) * 44100 / 1000 = 6615 prestimulus samples.
            cycleSamples = MeasurementTime * 44100 / 1000; // in samples @ 44.1kHz
            int preStimulusSamples = (PreStimulusTime + 50) * 44100 / 1000; // prestimtime plus fixed 50 ms interval.
            int halfCycleSamples = cycleSamples / 2;
            // MeasurePoints must be nonzero. The per-point spacing is derived before the tail is
            // added, so the points cover only MeasurementTime.
            samplesPerPoint = cycleSamples / MeasurePoints;
            // Adds the 100 ms tail, so 8820 becomes 13230.
            cycleSamples += 4410;
            try {
                var burstGenerator = new ToneBurstGenerator();
                signalControl.SetGenerator(burstGenerator);
                // NaN means a stop or a level error occurred; the finally block then calls
                // MeasurementEnded.
                double startLevel = DoTriggerResult();
                if (Double.IsNaN(startLevel))
                    return;
                double Phon = ReferenceHardware.GetOutput().CalibrationLevel;
                // The two attenuations differ by LowLevel - HighLevel. For example, Phon 100,
                // ReferenceLevel 90, HighLevel 80 and LowLevel 60 give 110 and 130 dB.
                double AdjLowDB = Phon - (HighLevel - ReferenceHardware.ReferenceLevel);
                double AdjuHeighDB = Phon - (LowLevel - ReferenceHardware.ReferenceLevel);
                int remainingSamples = cycleSamples * MeasurementCountSetting;
                // A negative attenuation in either case cannot be set, so the run ends with an
                // error code.
                if (AdjLowDB < 0 || AdjuHeighDB < 0) {
                    EndWithError(ZenveNo.GeneralHardware.HitRem.ErrorCode.NotEnoughMemoryForAmplificationOrNotEnoughMemoryForStimuliClip);
                    return;
                }                    
                // With the example values, 10^((110 - 130) / 20) = 0.1, the amplitude of the
                // second burst level relative to the first.
                double amplitudeRatio = Math.Pow(10.0, (AdjLowDB - AdjuHeighDB) / 20.0);
                int delaySamples = 0;
                // Steps by the length of the last block from DoTriggerResult, so the meters
                // accumulate once per block's worth of the total hardware delay, rounded up.
                while (delaySamples < Hardware.GetTotalDelay()) { 
                    measuredAverager.Accumulate();
                    referenceAverager.Accumulate();
                    delaySamples += measuredSamples.Length;
                }
                measuredAverager.ComputeAverage(measuredSamples);
                referenceAverager.ComputeAverage(referenceSamples);
                burstGenerator.SaveState();
                // A negative result means a stop, an error, or no level drop within one second.
                int stimulusStart = DetectStimulus(startLevel);
                if (stimulusStart < 0)
                    return;
                // Example: with 1024-sample blocks and stimulusStart 2500, TheStart is 452 and
                // TestStart is 572, the position in the cycle where the next block starts.
                int TheStart = stimulusStart % measuredSamples.Length;
                int TestStart = measuredSamples.Length - TheStart;
                // Sets the attenuator for the high level; the burst ratio then scales the low
                // level relative to it.
                ReferenceHardware.GetOutput().SendAttenuator(AdjLowDB, 1);
                burstGenerator.ConfigureBurst(amplitudeRatio, preStimulusSamples,
                    halfCycleSamples, cycleSamples, 2 * stimulusStart + TestStart, MeasurementCount);

                // Consumes blocks until twice the detected offset has passed, matching the 2 *
                // stimulusStart term in the burst start position.
                if (!WaitForSampleNum(2 * stimulusStart))
                    return;

                // Repeats one burst cycle at a time until AdvanceCycle returns true; each failed
                // or stopped cycle returns without setting successfullAnalysis.
                do {
                    if (WaitHandle.WaitAny(waitHandles, 500) == 1)
                        return;
                    referenceLevels.Clear();
                    measuredLevels.Clear();
                    pointTimes.Clear();
                    // TestStart is updated to carry a block's overrun past the cycle end into the
                    // next cycle's start position.
                    if (!MeasureCycle(ref TestStart, ref remainingSamples))
                        return;
                } while (!AdvanceCycle());

                successfullAnalysis = true;
                return;
                } catch (FileLoadException) {
                    return;
                } finally {
                    if (!successfullAnalysis)
                        MeasurementEnded();
                }
        }

        /// <summary>
        /// Captures blocks until ReferenceHardware.TryFeed accepts one, then returns that block's
        /// level from PrimaryAverager. Returns NaN on stop or level error. If IsRunning is false
        /// before any block is accepted, the last computed level comes back (0.0 if none).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Double DoTriggerResult() {

            double level = 0.0;
            while (IsRunning) {
                if (WaitHandle.WaitAny(waitHandles, 500) == 1)
                    return Double.NaN;

                bool settled;
                if (TryMeasure(out measuredSamples, out referenceSamples, out settled)) {
                    if (!IsRunning)
                        return Double.NaN;

                    if (ReferenceRmsCalibration != null)
                        ReferenceRmsCalibration.Process(measuredSamples, null);
                    if (MeasureRmsCalibration != null)
                        MeasureRmsCalibration.Process(referenceSamples, null);
                    RmsMeter.UpdateRmsMeterPair(
                        ReferenceRmsCalibration,
                        MeasureRmsCalibration);
                    level = PrimaryAverager.ComputeAverage(measuredSamples);
                    SecondaryAverager.ComputeAverage(referenceSamples);
                    // Breaking here is the only way the computed level reaches the caller while
                    // the measurement is running.
                    if (ReferenceHardware.TryFeed(measuredSamples, settled))
                        break;
                    // Otherwise the loop keeps capturing, with a short pause between blocks.
                    if (CheckMeasuredLevels(measuredSamples, new double[][] { referenceSamples }))
                        return Double.NaN;
                    DataProcessor.DelayToLessenCPU();
                }
            }
            return level;
        }
        
 
       /// <summary>
       /// Finds the sample count, from the first block read here, at which the level drops 3 dB
       /// below the start level. Example: start level 80 gives a limit of 77. Returns -1 on stop,
       /// level error, or when more than 44100 samples (one second) pass without a drop.
       /// </summary>
       [MethodImpl(MethodImplOptions.NoInlining)]
        private int DetectStimulus(double value) {
            int i = 0;
            var offLimit = value - 3.0;
            while (true) {
                if (WaitHandle.WaitAny(waitHandles, 500) == 1)
                    return -1;
                bool settled;
                if (TryMeasure(out measuredSamples, out referenceSamples, out settled)) {
                    if (!IsRunning)
                        return -1;
                    // Data averaging
                    double value2 = measuredAverager.ComputeAverage(measuredSamples);
                    SecondaryAverager.ComputeAverage(referenceSamples);
                    if (CheckMeasuredLevels(measuredSamples, new double[][] { referenceSamples }))
                        return -1;
                    if (value2 < offLimit) {
                        // The dB limit is turned into the same power scale as the samples before
                        // the per-sample search; the block-level test above uses dB.
                        offLimit = Math.Pow(10.0, (offLimit - 144.0) / 10.0);
                        // Find first sample below the trigger level
                        i += measuredSamples.TakeWhile(value3 => value3 >= offLimit).Count();
                        return i;
                    } else {
                        // Only whole blocks without a drop add their full length to the offset.
                        i += measuredSamples.Length;
                        // Give up after one second
                        if (i > 44100)
                            break;
                    }
                }
            }
            return -1;
        }

        
        /// <summary>
        /// Reads blocks, keeping the meters updated, until at least sampleCount samples have
        /// passed; a count of 0 returns true at once. False means a stop or a level error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean WaitForSampleNum(int sampleCount) {

            int i = 0;

            while ((i < sampleCount)) {
                if (WaitHandle.WaitAny(waitHandles, 500) == 1)
                    return false;
                bool settled;
                if (TryMeasure(out measuredSamples, out referenceSamples, out settled)) {
                    if (!IsRunning)
                        return false;
                    measuredAverager.ComputeAverage(measuredSamples);
                    SecondaryAverager.ComputeAverage(referenceSamples);
                    if (CheckMeasuredLevels(measuredSamples, new double[][] { referenceSamples }))
                        return false;
                    i = i + measuredSamples.Length;
                }
            }
            return true;
        }


        /// <summary>
        /// Captures blocks from cycleOffset until the position reaches cycleSamples, then reports
        /// the cycle with noise-based start detection. Example: start 572, 1024-sample blocks,
        /// cycleSamples 13230: after 13 blocks position is 13884, so the next cycle starts at 654.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MeasureCycle(ref int cycleOffset,
            ref int remainingSamples) {

            int position = cycleOffset;
            cycleStart = cycleOffset;

            while (position < cycleSamples) {
                if (WaitHandle.WaitAny(waitHandles, 500) == 1)
                    return false;
                bool settled;
                if (TryMeasure(out measuredSamples, out referenceSamples, out settled)) {
                    if (!IsRunning)
                        return false;
                    if (ReferenceRmsCalibration != null)
                        ReferenceRmsCalibration.Process(measuredSamples, null);
                    if (MeasureRmsCalibration != null)
                        MeasureRmsCalibration.Process(referenceSamples, null);
                    RmsMeter.UpdateRmsMeterPair(
                        ReferenceRmsCalibration,
                        MeasureRmsCalibration);
                    measuredAverager.ComputeAverage(measuredSamples);
                    referenceAverager.ComputeAverage(referenceSamples);
                    // Points must be taken before position advances, since AddMeasurePoints treats
                    // position as the cycle index of this block's first sample.
                    AddMeasurePoints(position, 0, remainingSamples);
                    // On a level error, the points collected so far are still reported, but from
                    // the first point, without start detection.
                    if (CheckMeasuredLevels(measuredSamples, new double[][] { referenceSamples })) {
                        AnalyseAttackReleaseData(false);
                        return false;
                    }
                    position = position + measuredSamples.Length;
                }
            }
            // Subtracts the final position, including the start offset and overrun, not only the
            // samples read in this cycle.
            remainingSamples = remainingSamples - position;
            cycleOffset = (position - cycleSamples);
            AnalyseAttackReleaseData(true);
            return true;
        }



        
        /// <summary>
        /// Walks each sample of the current block with its cycle position. Only the sample that
        /// falls exactly on a point boundary updates that point's running mean.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddMeasurePoints(int start, int i,
            int remainingSamples) {

            // Running mean across cycles: the first cycle weights the new sample 1 (replace), the
            // second 1/2, the third 1/3, assuming CycleCounter starts at 0.
            double factor = 1.0 / (CycleCounter + 1);
            int position = start;
            int sampleIndex = i;

            while (sampleIndex < measuredSamples.Length) {
                int current = position;
                // Only cycle position 0 can satisfy the break test, so it can stop the walk only
                // at a cycle start.
                if (current % samplesPerPoint == 0) {
                    if ((remainingSamples < position) && (current == 0))
                        break;

                    int offset = current / samplesPerPoint;

                    // offset ranges up to position / samplesPerPoint; with 88 samples per point
                    // and position 13884, that is 157.
                    double measuredLevel = 
                        fTAvg[offset] = fTAvg[offset] * (1 - factor) + measuredSamples[sampleIndex] * factor;
                    double referenceLevel = 
                        iNAvg[offset] = iNAvg[offset] * (1 - factor) + referenceSamples[sampleIndex] * factor;
                    // Integer ms since cycleStart: for example, 88 samples give 88000 / 44100 = 1.
                    int time = (current - cycleStart) * 1000 / 44100;
                    int nextTime = (current - cycleStart + samplesPerPoint) * 1000 / 44100;
                    // At most one point is kept per millisecond. With 45 or more samples per point
                    // (over 44.1), the next time always differs, so every point is kept.
                    if (time != nextTime) {
                        referenceLevels.Add(referenceLevel);
                        measuredLevels.Add(measuredLevel);
                        pointTimes.Add(time);
                    }
                }
                sampleIndex++;
                position++;
            }
        }




        /// <summary>
        /// Reports the current cycle's points to NewMeasurement, which must be set. With start
        /// detection, the output window starts PreStimulusTime before the detected onset; without
        /// it, it starts at the first point. Either way it spans MeasurementTime ms.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AnalyseAttackReleaseData(bool needToAverage) {

            int i = 0;

            if (needToAverage) {
                int index = 0;
                double noiseSum = 0;

                // The first six points are skipped for the noise estimate, so at least seven
                // points are required.
                index = 6;
                while (pointTimes[index] < PreStimulusTime)
                {
                    noiseSum += MeasurementFactory.PowerToLevel(referenceLevels[index]) * MeasurementFactory.PowerToLevel(referenceLevels[index]);
                    index++;
                }

                // RMS of the reference levels from the seventh point up to PreStimulusTime. If no
                // point qualifies, this is 0/0, so noiseRms is NaN and the backward search below
                // stops at once.
                var noiseRms = Math.Sqrt(noiseSum / (index-6)); // rms of noise floor

                // Example: PreStimulusTime 100 and MeasurementTime 200 give 200 ms, a point inside
                // the first burst.
                var midTime = PreStimulusTime + 50 + MeasurementTime / 4;
                index = pointTimes.TakeWhile(time => time < midTime).Count();
                // Steps back from midTime to the last point within 2 of the noise RMS, taken as
                // the burst onset.
                while ((index > 0) && (MeasurementFactory.PowerToLevel(referenceLevels[index]) > noiseRms + 2.0)) { index--; }
                // Example: an onset at 160 ms with PreStimulusTime 100 gives time1 = 60, so the
                // reported window starts 100 ms before the onset.
                int time1 = pointTimes[index] - PreStimulusTime;

                index = 0;
                while (pointTimes[index] <= time1) { index++; } // find index for signals to start

                // Uses the last point at or before time1; if the first point is already later,
                // uses point 0.
                i = (index > 0) ? index - 1 : 0;
            }

            int pointIndex = i;
            // Output times are relative to this point, so the first reported time is 0.
            int startTime = pointTimes[i];
            // Levels are converted back through PowerToLevel for both microphones before being
            // passed on.
            while (pointIndex < pointTimes.Count && pointTimes[pointIndex] - startTime <= MeasurementTime) {
                NewMeasurement(pointTimes[pointIndex] - startTime, MeasurementFactory.PowerToLevel(measuredLevels[pointIndex]),
                    MeasurementFactory.PowerToLevel(referenceLevels[pointIndex]));
                pointIndex++;
            }
        }
    }
}
