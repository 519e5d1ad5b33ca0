/*
 * Steps the signal generator through a table of octave-band frequencies between StartFrequency and
 * StopFrequency and records one level pair per step. For each frequency, DoAnalysis reads blocks
 * until BackgroundNoiseFinished reports the step done, reports the measured and reference levels
 * through NewMeasurement, and moves on. Whole sweeps repeat while the measurement runs.
 * AdvanceCycle decides when to stop, and SamplesRemaining is reloaded between sweeps.
 */
using System.Threading;
using App.Measurement.Filtering;
using HitRemMeasurements;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HitRemCore;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

namespace SweepOctaveMeasurements
{
    internal class SweepOctaveMeasurement : MeasurementBase, ISweepOctaveMeasurement, ISubstitutionReferenceControl
    {
        private SweepResolution resolution;
        private int startFrequency;
        private int stopFrequency;
        private FrequencyMeasurementDelegate newMeasurement;
        private static readonly OctaveFrequencies octaveFrequencies = OctaveFrequencies.Instance;

        public SweepOctaveMeasurement(HardwareControl hardwareControl) : base(hardwareControl)
        {
            PrimaryAverager = new NarrowbandLevelMeter(hardwareControl);
            SecondaryAverager = new NarrowbandLevelMeter(hardwareControl);
        }

        public SweepResolution Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }

        public int StartFrequency
        {
            get { return startFrequency; }
            set { startFrequency = value; }
        }

        public int StopFrequency
        {
            get { return stopFrequency; }
            set { stopFrequency = value; }
        }

        public FrequencyMeasurementDelegate NewMeasurement
        {
            get { return newMeasurement; }
            set { newMeasurement = value; }
        }

        /// <summary>
        /// Throws DeviceNotFoundException when the hardware is not connected; otherwise returns
        /// true.
        /// </summary>
        public bool SendsReferenceData
        {
            get
            {
                if (!Hardware.Connected)
                    throw new DeviceNotFoundException();

                return true;
            }
        }

        protected override void SetupMeasurement()
        {
            // Puts the generator on the start frequency before analysis begins; DoAnalysis then
            // sets each table frequency itself.
            ReferenceHardware.GetOutput().Signal.Frequency = startFrequency;
        }

        protected override void MeasurementEnded()
        {
            base.MeasurementEnded();
        }

        protected override internal void DoAnalysis()
        {
            var events = new WaitHandle[] { DataReadySignal, StopSignal };
            // The integer value of the resolution is what the frequency table uses both to snap
            // the start and stop frequencies to its entries and to pick the index stride.
            int octaveIn = (int)resolution;
            int firstIndex = octaveFrequencies.FindClosestIndex(startFrequency, octaveIn);
            int lastIndex = octaveFrequencies.FindClosestIndex(stopFrequency, octaveIn);
            int step = octaveFrequencies.GetStep(octaveIn);

            while (IsRunning)
            {
                // If the closest index for StopFrequency lies below the one for StartFrequency, a
                // sweep measures no frequency at all.
                for (int freqId = firstIndex; freqId <= lastIndex && IsRunning; freqId += step)
                {
                    int frequency = octaveFrequencies[freqId];
                    ReferenceHardware.GetOutput().Signal.Frequency = frequency;
                    var initReady = false;
                    while (!initReady)
                    {
                        // The stop signal returns at once and skips MeasurementEnded; a timeout
                        // and data-ready both fall through to TryMeasure.
                        if (WaitHandle.WaitAny(events, 500) == 1)
                        {
                            return;
                        }
                        double[] result, reference;
                        bool currentState;
                        if (TryMeasure(out result, out reference, out currentState))
                        {
                            // This break leaves the wait loop without marking the step ready. The
                            // for condition then sees IsRunning false, AdvanceCycle runs once, and
                            // the outer loop exits to MeasurementEnded.
                            if (!IsRunning)
                                break;

                            if (ReferenceRmsCalibration != null)
                                ReferenceRmsCalibration.Process(result, null);
                            if (MeasureRmsCalibration != null)
                                MeasureRmsCalibration.Process(reference, null);
                            RmsMeter.UpdateRmsMeterPair(ReferenceRmsCalibration, MeasureRmsCalibration);

                            double inputLevel = PrimaryAverager.ComputeAverage(result);
                            double refLvl = SecondaryAverager.ComputeAverage(reference);

                            // The level check comes before TryFeed here, unlike in
                            // SingleFrequencyMeasurement, so a block that ends the run never
                            // reaches TryFeed.
                            if (CheckMeasuredLevels(result, new[] { reference }))
                                return;

                            bool clippingDetected = ReferenceHardware.TryFeed(
                                result,
                                currentState);

                            // The sweep stays on this frequency until BackgroundNoiseFinished
                            // returns true for the TryFeed result.
                            if (BackgroundNoiseFinished(clippingDetected))
                            {
                                if (NewMeasurement != null)
                                    NewMeasurement(frequency, inputLevel, refLvl);
                                initReady = true;
                            }
                            DataProcessor.AllQueuesHaveData();
                        }
                    }
                }
                if (AdvanceCycle())
                    return;
                // Scales the delay setting by 44100/1000 in integer arithmetic and drops any
                // remainder: a setting of 500 gives 22050, and a setting of 1 gives 44.
                SamplesRemaining = 44100 * ContinuousDelaySetting / 1000;
            }
            MeasurementEnded();
        }
    }
}
