/*
 * Simulated delay measurement: a sine-only measurement whose DoMeasurement loop publishes a fixed
 * block of random-jittered data and smoothed FFT results. Construction applies defaults through
 * SetDefaults, which runs the base defaults first and then overrides them. Each measurement step
 * waits on the base class's WaitForDelay with a running time, feeds the SignalSimulator, raises
 * events and advances the time by 40. The loop repeats while the base continuous flag is set and
 * finishes through MeasurementEnded.
 */
namespace DelayMeasurements
{
    using System;
    using HitRemMeasurements;
    using SignalSimulation;
    using ZenveNo.GeneralHardware;
    using ZenveNo.GeneralHardware.HitRem;
    using ZenveNo.HitRemCore.Simulation;

    /// <summary>
    ///     Implementation of <see cref="IDelayMeasurement"/> .
    /// </summary>
    internal class DelayMeasurement2 : HitRemMeasurementBase, IDelayMeasurement, IHitRemBase, IMeasurement
    {
        #region Fields
        private DelayMeasureType measurementType;
        private int averageCount;

        private string filename;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="T:DelayMeasurement2"/> class.
        /// </summary>
        public DelayMeasurement2(MainHitRemLogic parent)
            : base(parent)
        {
            SetDefaults();
        }
        #endregion

        /// <summary>
        /// Reports GeneratedSine without reading the base signalType field; assigning any other
        /// value throws NotSupportedException, and assigning GeneratedSine stores nothing.
        /// </summary>
        SignalType IHitRemBase.SignalType
        {
            get { return SignalType.GeneratedSine; }
            set
            {
                if (value != SignalType.GeneratedSine)
                    throw new NotSupportedException("Only Sine signal type is supported for delay measurements");
            }
        }

        #region IDelayMeasurement methods
        /// <summary>
        /// Gets or sets the type of measurement.
        /// </summary>
        public DelayMeasureType MeasureType
        {
            get
            {
                return measurementType;
            }
            set
            {
                measurementType = value;
            }
        }

        /// <summary>
        /// Performs noise exact frequency analysis.
        /// </summary>
        public double[] PerformExactAnalysis()
        {
            // 32768 / 64 gives 512 elements, all left at their default of zero.
            double[] values = new double[32768 / 64];

            return values;
        }

        /// <summary>
        /// Gets the frequency step in Hz.
        /// </summary>
        public double FrequencyStep
        {
            get { return 43.06640625; }
        }

        /// <summary>
        /// Gets or sets how many measurements should be averaged.
        /// </summary>
        public int AverageCount
        {
            get
            {
                return averageCount;
            }
            set
            {
                averageCount = value;
            }
        }

        /// <summary>
        /// Returns estimated time of 1 measurement.
        /// </summary>
        public int SingleMeasurementTime
        {
            // Matches the 40 added to measuredTime per step in DoMeasurement.
            get { return 40; }
        }

        /// <summary>
        /// Gets or sets the name of the wave file.
        /// </summary>
        public string WaveFileName { get { return filename; } set { filename = value; } }

        /// <summary>
        /// Fires when measurement is completed.
        /// </summary>
        public event DelayMeasurementDelegate NewMeasurement;

        /// <summary>
        /// Fires when measurement is completed.
        /// </summary>
        public event FftMeasurementDelegate NewFftMeasurement;

        /// <summary>
        /// Fires when measurement is completed.
        /// </summary>
        public event DelayTimeMeasurementDelegate NewRawTimeMeasurement;

        /// <summary>
        /// Fires when measurement of time is completed.
        /// </summary>
        public event DelayTimeMeasurementDelegate NewTimeMeasurement;
        #endregion

        #region Public methods
        public override void Start()
        {
            base.Start();
        }
        #endregion

        #region Protected methods

        protected override void SetDefaults()
        {
            // Base defaults run first so the assignments below take precedence over them.
            base.SetDefaults();
            MeasureType = DelayMeasureType.Time;
            measurementCount = 5;
            signalType = SignalType.Pulse;
            WaveFileName = null;
            referenceMethod = ReferenceMethod.EstimatedMaximum;
            inputLevel = 60d;
            frequency = 1000;
            AverageCount = 5;
        }

        #endregion

        internal override MeasurementType MeasurementType { get { return MeasurementType.HitRem_DelayMeasurement; } }

        public override Type GetInterfaceType
        {
            get
            {
                return typeof(IDelayMeasurement);
            }
        }

        #region Measure
        public override bool GetFeatureSupported(string feature)
        {
            return base.GetFeatureSupported(feature);
        }

        /// <summary>
        /// Base setup runs first, then a data block is built once and each step publishes it.
        /// </summary>
        protected override void DoMeasurement()
        {
            base.DoMeasurement();
            int singleNewSourceDelayTime = 40;
            double measuredTime = 0;

            // The simulator is created once per measurement from the current inputLevel and
            // measurementCount, so changes to them take effect on the next run.
            SignalSimulator generator = new SignalSimulator(inputLevel, singleNewSourceDelayTime, measurementCount);

            double[] fakeData = new double[512];

            double delta = 0.1;
            double value = 5;

            // Each of the 512 entries is 5 plus an offset from NextRandomDouble with bounds -0.1
            // and 0.1; the same array object is passed to every NewMeasurement call.
            for (int i = 0; i < 512; i++)
            {
                double move = value + NextRandomDouble(-delta, delta);
                fakeData[i] = move;
            }

            do
            {
                for (var j = 0; j < measurementCount; j++)
                {
                    // measuredTime is cumulative across steps and continuous passes, e.g. 0, 40,
                    // 80, 120, 160 for five steps; a false result returns at once and skips
                    // MeasurementEnded.
                    if (!WaitForDelay((int)measuredTime)) return;

                    generator.UpdateSmoothing(j);
                    generator.NotifySmoothed(NewFftMeasurement);

                    // Raised only when subscribed; the FFT notification above receives the event
                    // delegate even when it has no subscribers.
                    if (NewMeasurement != null)
                        NewMeasurement(fakeData);

                    measuredTime += singleNewSourceDelayTime;
                }
            } while (continuous);

            MeasurementEnded();
        }
        #endregion


    }
}
