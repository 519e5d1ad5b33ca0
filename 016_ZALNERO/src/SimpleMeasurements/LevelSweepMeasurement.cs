/*
 * Sweeps the reference level from StartLevel to StopLevel in MeasurePoints equal steps and repeats
 * the sweep for each cycle. Each level is reported together with the averaged output once a
 * settling sampler accepts the block. DoAnalysis first runs a lead-in loop that feeds input to the
 * reference hardware until TryFeed returns true. It then sets up a SettlingMeasurementImpl
 * sampler, basing its settle time on the averager's cycle count and the hardware delay.
 * SetupMeasurement must run first, because it picks both averagers from the output's signal type.
 */
using System;
using System.Threading;
using Averaging;
using App.Measurement.Filtering;
using HitRemMeasurements;
using HitRemProcessing;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.Hardware;
using SignalType = ZenveNo.HardwareControl.Hardware.SignalType;
using ZenveNo.HardwareControl.HitRem;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using SettlingMeasurement;
using Sampling;
using IInputOutputMeasurement = ZenveNo.HardwareControl.HitRem.IInputOutputMeasurement;

namespace SimpleMeasurements
{
    class LevelSweepMeasurement : MeasurementBase, IInputOutputMeasurement
    {
        double startLevel;

        public double StartLevel
        {
            get { return startLevel; }
            set { startLevel = value; }
        }

        double stopLevel;

        public double StopLevel
        {
            get { return stopLevel; }
            set { stopLevel = value; }
        }

        int measurePoints;

        public int MeasurePoints
        {
            get { return measurePoints; }
            set { measurePoints = value; }
        }

        SimpleMeasurementDelegate newMeasurement;

        public SimpleMeasurementDelegate NewMeasurement
        {
            get { return newMeasurement; }
            set { newMeasurement = value; }
        }

        public LevelSweepMeasurement(HardwareControl hardwareControl) : base(hardwareControl) { }

        protected override void SetupMeasurement()
        {
            // Both averagers come from the same signal type; an unsupported type throws here,
            // before DoAnalysis starts.
            PrimaryAverager = CreateAverager();
            SecondaryAverager = CreateAverager();
        }

        protected override void MeasurementEnded()
        {
            base.MeasurementEnded();
        }

        protected internal override void DoAnalysis()
        {
            EventWaitHandle[] ewh = new EventWaitHandle[] { DataReadySignal, StopSignal };
            while (IsRunning)
            {
                // A stop during the lead-in returns without calling MeasurementEnded.
                if (WaitHandle.WaitAny(ewh, 500) == 1)
                    return;

                double[] input, output; bool overloaded;
                if (TryMeasure(out input, out output, out overloaded))
                {
                    if (!IsRunning) break;

                    PrimaryAverager.ComputeAverage(input);
                    SecondaryAverager.Accumulate();

                    // TryFeed returning true ends the lead-in and starts the sweep.
                    if (ReferenceHardware.TryFeed(input, overloaded)) break;
                }
            }

            double referenceLevel = ReferenceHardware.ReferenceLevel + ReferenceHardware.GetOutput().AttenuatorLevel;

            ISampler sampler = new SettlingMeasurementImpl(Hardware, referenceLevel);
            sampler.Output = ReferenceHardware.GetOutput();

            // Integer arithmetic: for example, a cycle count plus delay of 4410 gives 100, and
            // with a ReadOutTime of 250 the settle time is 150; a negative result is clamped to 0.
            int diffTime = (1000 * (PrimaryAverager.CycleCount() + Hardware.GetPrimaryDelay())) / 44100;
            diffTime = ReadOutTime - diffTime;
            if (diffTime < 0) diffTime = 0;
            sampler.SettleTime = diffTime;
            sampler.SettleCycles = 0;
            sampler.Threshold(startLevel);
            sampler.IgnoreNoise = true;

            sampler.AverageMethod = PrimaryAverager;

            sampler.ChangeFrequency(ReferenceHardware.GetOutput().GetSignalControl().Frequency);

            // Both inputs are cleared, so leftovers from the lead-in do not reach the first sweep
            // point.
            ClearInputState(ReferenceHardware);
            ClearInputState(MeasureInput);

            // The step is not rounded, so the last point lands on StopLevel; e.g. start 0,
            // stop 10, 4 points gives a step of 10/3. One point or
            // fewer gives a step of 0.
            double diffIndex = measurePoints > 1 ? (stopLevel - startLevel) / (measurePoints - 1) : 0;

            while (IsRunning)
            {
                // Each cycle restarts at startLevel and adds diffIndex once per point.
                double level = startLevel;

                for (int i = 0; i < measurePoints; i++)
                {
                    // Each point resets the delay and moves the sampler threshold to the new level
                    // before any block is judged.
                    DataProcessor.ResetDelay();
                    sampler.Threshold(level);
                    bool finished = false;

                    while (!finished)
                    {
                        // A stop inside a point returns at once, which skips the MeasurementEnded
                        // call at the end of the method.
                        if (WaitHandle.WaitAny(ewh, 500) == 1)
                            return;

                        double[] input, output; bool overloaded;
                        if (TryMeasure(out input, out output, out overloaded))
                        {
                            if (!IsRunning)
                                break;

                            PrimaryAverager.ComputeAverage(input);

                            // The reported value is the SecondaryAverager result over the output
                            // channel.
                            double refLevel = SecondaryAverager.ComputeAverage(output);

                            bool valid = sampler.Validate(input, overloaded);
                            // A point is reported only when the sampler accepts the block and the
                            // background-noise phase has finished; otherwise a nonzero sampler
                            // error ends the measurement.
                            if (BackgroundNoiseFinished(valid))
                            {
                                if (NewMeasurement != null)
                                    NewMeasurement(level, refLevel);
                                finished = true;
                            }
                            else if (sampler.LastError() != 0)
                            {
                                EndWithError(sampler.LastError());
                                return;
                            }

                            // Level checks run on every block, whether or not the point is
                            // finished.
                            if (CheckMeasuredLevels(input, new double[][] { output })) return;
                            DataProcessor.DelayToLessenCPU();
                        }
                    }

                    level += diffIndex;
                }

                // Returning here also skips MeasurementEnded.
                if (AdvanceCycle()) return;

                // Multiplied before dividing, so a ContinuousDelaySetting of 500 gives 22050
                // samples.
                SamplesRemaining = 44100 * ContinuousDelaySetting / 1000;
            }

            MeasurementEnded();
        }


        /// <summary>
        /// The noise types get a NarrowbandLevelMeter, the sweep, stepped, Noise, Random and LTMax
        /// types get a HitRemProcessor, and any other type throws NotSupportedException.
        /// </summary>
        IAverager CreateAverager()
        {
            switch (ReferenceHardware.GetOutput().GetSignalControl().SignalType)
            {
                case SignalType.WhiteNoise:
                case SignalType.PinkNoise:
                case SignalType.BandLimitedWhiteNoise:
                    return new NarrowbandLevelMeter(Hardware);

                case SignalType.Sweep:
                case SignalType.Stepped:
                case SignalType.LogSweep:
                case SignalType.Noise:
                case SignalType.Random:
                case SignalType.LTMax:
                    return new HitRemProcessor();

                default: throw new NotSupportedException();
            }
        }
    }
}
