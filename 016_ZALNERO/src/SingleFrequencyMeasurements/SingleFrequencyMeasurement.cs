/*
 * Runs a single-frequency level measurement. DoAnalysis waits for sample data, levels the measured
 * and reference blocks with two narrowband level meters, and reports each accepted pair through
 * the NewMeasurement delegate with the generator's current frequency. The loop ends on the stop
 * signal, when AdvanceCycle or CheckMeasuredLevels returns true, or when the run stops.
 */
using System.Threading;
using App.Measurement.Filtering;
using HitRemMeasurements;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ISingleFrequencyMeasurement = ZenveNo.HardwareControl.HitRem.ISingleFrequencyMeasurement;

namespace SingleFrequencyMeasurements
{
    internal class SingleFrequencyMeasurement : MeasurementBase, ISingleFrequencyMeasurement
    {
        private FrequencyMeasurementDelegate newMeasurement;

        public FrequencyMeasurementDelegate NewMeasurement
        {
            get { return newMeasurement; }
            set { newMeasurement = value; }
        }

        public SingleFrequencyMeasurement(HardwareControl hardwareControl) : base(hardwareControl)
        {
            PrimaryAverager = new NarrowbandLevelMeter(hardwareControl);
            SecondaryAverager = new NarrowbandLevelMeter(hardwareControl);
        }

        protected override void SetupMeasurement()
        {
        }

        /// <summary>
        /// Index 1 is StopSignal. A 500 ms timeout is treated like DataReady, so TryMeasure is
        /// retried at least every half second. Only the stop-signal exit reaches MeasurementEnded;
        /// the return paths skip it.
        /// </summary>
        protected override internal void DoAnalysis()
        {
            var events = new WaitHandle[] { DataReadySignal, StopSignal };

            while (true)
            {
                if (WaitHandle.WaitAny(events, 500) == 1)
                    break;

                double[] result, referenceSignal;
                bool currentState;

                if (!TryMeasure(out result, out referenceSignal, out currentState))
                    continue;

                if (!IsRunning)
                    return;

                int frequency = ReferenceHardware.GetOutput().Signal.Frequency;

                // ReferenceRmsCalibration processes the measured block and MeasureRmsCalibration
                // processes the reference block; the pair is then passed to RmsMeter.
                if (ReferenceRmsCalibration != null)
                    ReferenceRmsCalibration.Process(result, null);
                if (MeasureRmsCalibration != null)
                    MeasureRmsCalibration.Process(referenceSignal, null);
                RmsMeter.UpdateRmsMeterPair(ReferenceRmsCalibration, MeasureRmsCalibration);

                double inputLevel = PrimaryAverager.ComputeAverage(result);
                double reference = SecondaryAverager.ComputeAverage(referenceSignal);

                // A result is reported only when TryFeed accepts the block; CheckMeasuredLevels
                // still runs for blocks that TryFeed rejects.
                if (ReferenceHardware.TryFeed(
                    result,
                    currentState))
                {
                    if (NewMeasurement != null)
                    {
                        NewMeasurement(frequency, inputLevel,
                                       reference);
                    }
                    if (AdvanceCycle())
                        return;
                }
                if (CheckMeasuredLevels(result, new[] { referenceSignal }))
                    return;

                DataProcessor.AllQueuesHaveData();
            }
            MeasurementEnded();
        }
    }
}
