/*
 * Simulated equalizer input-noise sweep that raises one event per octave-grid frequency in two
 * phases: a tone phase, then a silent phase. Start and stop frequencies are mapped to indices in
 * the shared OctaveFrequencies table, and the sweep steps through those indices by the step for
 * the chosen Resolution. Each step waits through WaitForDelay on a running time that grows by 50
 * and is shared by both phases. Events fire only when NewMeasurement also has a subscriber.
 */
namespace EqInputNoiseSweeps
{
    using System;
    using HitRemMeasurements;
    using ZenveNo.GeneralHardware;
    using ZenveNo.GeneralHardware.HitRem;
    using ZenveNo.HitRemCore;
    using ZenveNo.HitRemCore.Simulation;
    using MainHitRemLogic = ZenveNo.HitRemCore.Simulation.MainHitRemLogic;

    /// <summary>
    ///     Implementation of <see cref="IEqInputNoiseSweptMeasurement"/> .
    /// </summary>
    internal class EqInputNoiseSweepMeasurement : HitRemMeasurementBase, IEqInputNoiseSweptMeasurement, ISweepMeasurement, IHitRemBase, IMeasurement
    {
        #region Private fields
        private int silentTime;

        private SweepResolution resolution;

        // Public fields
        public int FrequencyRangeStart;
        /// <summary>
        /// Backs StopFrequency, as FrequencyRangeStart backs StartFrequency; as public fields they
        /// can also be written without the properties.
        /// </summary>
        public int FrequencyRangeStop;

        private OctaveFrequencies octaveFrequencies;
        #endregion

        #region Constructor
        /// <summary>
        ///     Initialization of Noise measurement constructor
        /// </summary>
        public EqInputNoiseSweepMeasurement(MainHitRemLogic parent)
            : base(parent)
        {
            // Assigned before SetDefaults, so the table is in place for the whole object lifetime.
            octaveFrequencies = OctaveFrequencies.Instance;
            SetDefaults();
        }
        #endregion

        #region Protected methods

        internal override MeasurementType MeasurementType { get { return MeasurementType.HitRem_NoiseMeasurement; } }

        public override Type GetInterfaceType
        {
            get
            {
                return typeof(IEqInputNoiseSweptMeasurement);
            }
        }

        protected override void DoMeasurement()
        {
            base.DoMeasurement();
            int singleAverageMeasurementTime = 50;
            double measuredTime = 0;

            // With inputLevel 60 the tone phase starts at 60 and 100 dB.
            double startDb = inputLevel;
            double stopDb = inputLevel + 40;
            // Resolution is cast to int and used for both the step size and the index lookup, so
            // all three must use the same grid.
            var sweepStep = octaveFrequencies.GetStep((int)Resolution);
            var startIndex = octaveFrequencies.FindClosestIndex(StartFrequency, (int)Resolution);
            var stopIndex = octaveFrequencies.FindClosestIndex(StopFrequency, (int)Resolution);

            do
            {
                // Inclusive of stopIndex; if startIndex exceeds stopIndex no step runs, and a step
                // that overshoots stopIndex ends the loop without visiting it.
                for (int index = startIndex; index <= stopIndex; index = index + sweepStep)
                {
                    if (!WaitForDelay((int)measuredTime)) return;
                    if (NewMeasurement != null && NewToneMeasurement != null)
                    {
                        // stopDb drifts as a random walk, so each reported value builds on the
                        // previous one rather than on the starting level.
                        stopDb = stopDb + NextRandomDouble(-1, 1);
                        NewToneMeasurement(octaveFrequencies.FrequencyArray[index], startDb, stopDb);
                    }

                    measuredTime += singleAverageMeasurementTime;
                }
            } while (continuous);

            // The silent phase restarts from fixed 40 and 50 dB rather than from inputLevel; it
            // begins only after the tone loop exits, which while continuous stays true happens
            // only through the return on WaitForDelay.
            startDb = 40;
            stopDb = 50;

            do
            {
                for (int index = startIndex; index <= stopIndex; index = index + sweepStep)
                {
                    // measuredTime continues from the tone phase, so silent steps wait past the
                    // time already spent.
                    if (!WaitForDelay((int)measuredTime)) return;
                    if (NewMeasurement != null && NewSilentMeasurement != null)
                    {
                        stopDb = stopDb + NextRandomDouble(-1, 1);
                        NewSilentMeasurement(octaveFrequencies.FrequencyArray[index], startDb, stopDb);
                    }

                    measuredTime += singleAverageMeasurementTime;
                }
            } while (continuous);

            MeasurementEnded();
        }
        #endregion

        #region IEqInputNoiseSweptMeasurement

        public int SilentTime
        {
            get
            {
                return silentTime;
            }
            set
            {
                silentTime = value;
            }
        }

        /// <summary>
        /// Raised per tone step with the frequency and the two dB values, only while NewMeasurement
        /// is also subscribed.
        /// </summary>
        public event FrequencyMeasurementDelegate NewToneMeasurement;

        public event EqInputNoiseSweptMeasurementDelegate NewSilentMeasurement;

        public SweepResolution Resolution
        {
            get
            {
                return resolution;
            }
            set
            {
                resolution = value;
            }
        }

        public int StartFrequency
        {
            get
            {
                return FrequencyRangeStart;
            }
            set
            {
                FrequencyRangeStart = value;
            }
        }

        public int StopFrequency
        {
            get
            {
                return FrequencyRangeStop;
            }
            set
            {
                FrequencyRangeStop = value;
            }
        }

        #endregion

        #region ISweepMeasurement

        /// <summary>
        /// Fires when measurement is completed.
        /// </summary>
        public event FrequencyMeasurementDelegate NewMeasurement;
        #endregion
    }
}
