/*
 * Provides the shared run control and settings for simulated HitRem measurements. A caller sets
 * parameters through the properties, then calls Start, which asks the main logic's measurement
 * coordinator for permission, records the start time and runs the subclass's DoMeasurement on a
 * new thread. The running measurement paces itself with WaitForDelay, which polls a stop event
 * that Stop signals before joining the thread. A pass ends through FinishMeasurement, which
 * releases the coordinator, clears isRunning and raises EndMeasurement with an exit code.
 * DoMeasurement must run before WaitForDelay or NextRandomDouble, because it creates the random
 * generator they use.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;
using ZenveNo.HitRemCore.Simulation;
using Monitoring;
using AuxiliarySignal;
using MainHitRemLogic = ZenveNo.HitRemCore.Simulation.MainHitRemLogic;

namespace HitRemMeasurements
{
	abstract class HitRemMeasurementBase : IHitRemBase, IMeasurement
	{
        public abstract Type GetInterfaceType { get; }
        
        /// <summary>
        /// Replaced by each Start and joined by Stop; null until the first Start.
        /// </summary>
        private Thread _measurementThread;
        /// <summary>
        /// Time of the latest Start; WaitForDelay counts every delay from this point, not from the
        /// moment it is called.
        /// </summary>
        private DateTime _startTimeOfMeasurement;
        /// <summary>
        /// Written from the caller's thread in Start and from the measurement thread in
        /// WaitForDelay and FinishMeasurement, so it is volatile for Running to read the current
        /// value.
        /// </summary>
        protected volatile bool isRunning;
        /// <summary>
        /// Manual-reset, so once Stop sets it, it stays set for every later WaitForDelay poll until
        /// the next Start resets it.
        /// </summary>
        protected ManualResetEvent stopEvent;
        /// <summary>
        /// When true, WaitForDelay returns true at once, with no polling and no BatteryCurrent
        /// event.
        /// </summary>
        protected bool skipWait;
        protected readonly MainHitRemLogic hitRemLogic;
        protected readonly CalibrationBase calibration;
        protected readonly IMonitor monitor;
        protected readonly IAuxiliarySignal auxiliarySignal;

        protected readonly OctaveFrequencies octaveFrequencies;

		//Parameters of HitRem
        protected SignalType signalType;
        protected double _warbleFrequency;
        protected double warbleIntensity;
        protected int frequency;
        protected double inputLevel;
        protected double coilCurrent;
        protected OutputTransducer outputTransducer;
        protected InputTransducer referenceTransducer;
        protected InputTransducer measuringTransducer;
        protected Battery batterySimulator;
        protected bool continuous;
        protected int continuousDelay;
        protected int precondition;
        protected int measurementCount;
        protected bool ignoreNoise;
        protected bool useRmsMeter;
        protected double referenceTolerance;
        protected ReferenceMethod referenceMethod;
        protected CorrectionCurve customCorrectionCurve;
        protected Random noiseGenerator;
        /// <summary>
        /// Frequency passed with BatteryCurrent; DoMeasurement derives it from signalType.
        /// </summary>
        protected int activeFrequency;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public HitRemMeasurementBase(MainHitRemLogic mainLogic)
		{
#pragma warning disable 0612,0618
            // Starts unsignaled so a first run is not stopped before it begins.
            stopEvent = new ManualResetEvent(false);
            octaveFrequencies = OctaveFrequencies.Instance;

			//init of basic variables
			hitRemLogic = mainLogic; 
            calibration = mainLogic.Calibration;

            monitor = new LevelMonitor();
            auxiliarySignal = new AuxiliarySignalController(null, null, null, null);
        }

        #region Parameters of HitRem

        public SignalType SignalType
        {
            get { return signalType; }
            set { signalType = value; }
        }

        public int Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        public double WarbleIntensity
        {
            get { return warbleIntensity; }
            set { warbleIntensity = value; }
        }

        public double WarbleFrequency
        {
            get { return _warbleFrequency; }
            set { _warbleFrequency = value; }
        }

        public double InputLevel
        {
            get { return inputLevel; }
            set { inputLevel = value; }
        }

        public double CoilCurrent
        {
            get { return coilCurrent; }
            set { coilCurrent = value; }
        }

        public OutputTransducer OutputTransducer
        {
            get { return outputTransducer; }
            set { outputTransducer = value; }
        }

        public InputTransducer RefenceTransducer
        {
            get { return referenceTransducer; }
            set { referenceTransducer = value; }
        }

        public InputTransducer MeasuringTransducer
        {
            get { return measuringTransducer; }
            set { measuringTransducer = value; }
        }

        public Battery BatterySimulator
        {
            get { return batterySimulator; }
            set { batterySimulator = value; }
        }

        public bool Continuous
        {
            get { return continuous; }
            set { continuous = value; }
        }

        public int ContinuousDelay
        {
            get { return continuousDelay; }
            set { continuousDelay = value; }
        }

        public int Precondition
        {
            get { return precondition; }
            set { precondition = value; }
        }

        public int MeasurementCount
        {
            get { return measurementCount; }
            set { measurementCount = value; }
        }

        public bool IgnoreNoise
        {
            get { return ignoreNoise; }
            set { ignoreNoise = value; }
        }

        public bool UseRmsMeter
        {
            get { return useRmsMeter; }
            set { useRmsMeter = value; }
        }

        public double ReferenceTolerance
        {
            get { return referenceTolerance; }
            set { referenceTolerance = value; }
        }

        public ReferenceMethod ReferenceMethod
        {
            get { return referenceMethod; }
            set { referenceMethod = value; }
        }

        public CorrectionCurve CustomCorrectionCurve
        {
            get { return customCorrectionCurve; }
            set { customCorrectionCurve = value; }
        }

        #endregion

        /// <summary>
        /// Reported as true for every instance.
        /// </summary>
        public bool HasSubstitutionReference
        {
            get { return true; }
        }

        public IMonitor Monitor
        {
            get { return monitor; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMeasuringMaxLevel(int frequency, double level)
        {
	        // Accepts only the eleven listed frequencies in hertz; any other value, such as 100,
	        // throws ArgumentException.
	        switch(frequency)
	        {
                case 125:
                case 250:
                case 500:
                case 750:
                case 1000:
                case 1500:
                case 2000:
                case 3000:
                case 4000:
                case 6000:
                case 8000:
                    break;
                default:
                    throw new ArgumentException("Invalid Frequency. Cannot set measuring range for Frequency: " + frequency);
	        }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMeasuringBroadbandMaxLevel(double level)
        {
        }

        public event BatteryCurrentDelegate BatteryCurrent;

        public event WarningDelegate Warning;

        public bool SaveReferenceDataToOppposite { get; set; }

        public int MeasurementId
        {
            // The subclass's MeasurementType enum value cast to its integer.
            get { return (int)MeasurementType; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool GetFeatureSupported(string i_sFeatureName)
        {
            // No feature is supported unless a subclass overrides this.
            return false;
        }

        internal abstract MeasurementType MeasurementType { get; }

	    public bool Running{ get{return isRunning;} }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Start()
		{
            // The coordinator decides whether this measurement may start; if it refuses, the
            // exception names the measurement that is already active.
            if (!hitRemLogic.MeasurementLogic.RequestStart(this))
            {
                throw new MeasurementRunningException(hitRemLogic.MeasurementLogic.ActiveMeasurement, this);
            }
            try
            {
                // Set before the thread starts, so Running is already true when Start returns.
                isRunning = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

			_startTimeOfMeasurement=DateTime.Now;
			// Clears any stop request left by an earlier Stop; otherwise the first WaitForDelay of
			// this run would return false at once.
			stopEvent.Reset();
            // DoMeasurement, as overridden, runs on this new thread; Start returns without waiting
            // for it.
            _measurementThread = new Thread(DoMeasurement);
            _measurementThread.Name = "Measurement Thread";

            _measurementThread.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Stop()
        {
            // Set reports failure by returning false, which is turned into an exception before any
            // join.
            if(!stopEvent.Set())
            {
                throw new Exception("Failed setting stop request");
            }

	        // Null when Start was never called; then only the stop event is set, and the next
	        // Start clears it.
	        if(_measurementThread!=null)
            {
                // Blocks the caller until DoMeasurement returns on the measurement thread.
                _measurementThread.Join();
            }
        }

        public event EndMeasurementDelegate EndMeasurement;

        /// <summary>
        /// Resets most parameters; signalType, both warble values and useRmsMeter keep whatever
        /// they held before.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetDefaults()
        {
			//Set continuous off
            continuous = false;

			//Set defaults but make no assumtions about target

            inputLevel = 70.0;
            coilCurrent = 0.0;
            outputTransducer = OutputTransducer.Earphone;
            referenceTransducer = InputTransducer.Microphone;
            measuringTransducer = InputTransducer.Microphone2;
            batterySimulator = Battery.Default;
            continuousDelay = 100;
            precondition = 0;
		    measurementCount = 1;
            ignoreNoise = false;
            referenceTolerance = 1.0;
            referenceMethod = ReferenceMethod.SessionBased;
            customCorrectionCurve = CorrectionCurve.NoCorrection;
			frequency = 1000;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void DoMeasurement()
        {
            // Seeds from the low 32 bits of the current time's binary form, so the seed changes
            // from run to run; NextRandomDouble and WaitForDelay depend on this generator
            // existing.
            noiseGenerator = new Random((int)DateTime.Now.ToBinary());
            // Tone, Warble and NarrowBandNoise report the set frequency, for example 1000 after
            // SetDefaults; the other listed types report 0, and a value not listed leaves
            // activeFrequency as the previous run left it.
            switch (signalType)
            {
                case SignalType.Tone:
                case SignalType.Warble:
                case SignalType.NarrowBandNoise:
                    activeFrequency = frequency;
                    break;
                case SignalType.None:
                case SignalType.Noise:
                case SignalType.Sweep:
                case SignalType.TFTFrequencyCDRb:
                case SignalType.TFTFrequencyHFC40:
                case SignalType.TFTBroadBand3:
                case SignalType.TFTCorrections:
                case SignalType.TFTGainChecker:
                case SignalType.External:
                    activeFrequency = 0;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void MeasurementEnded()
        {
            // Default end of a pass, reported with exit code 0.
            FinishMeasurement(0);
        }

	    [MethodImpl(MethodImplOptions.NoInlining)]
		protected void FinishMeasurement(int exitCode)
        {
            // Releases the coordinator first, then clears isRunning, then raises EndMeasurement
            // with exitCode if anyone subscribed.
            hitRemLogic.MeasurementLogic.StopMeasurement(this);
            isRunning = false;
            if (EndMeasurement != null)
                EndMeasurement(exitCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected int GetTypeSize(Type t)
        {
            // Returns a size in bytes for the listed types; any enum counts as 4 whatever its
            // underlying type, because IsEnum is checked before the numeric types. Any other type,
            // such as string, throws ArgumentException.
            if (t == typeof(bool)) return 1;
            if (t == typeof(short)) return 2;
            if (t.IsEnum) return 4;
            if (t == typeof(int)) return 4;
            if (t == typeof(long)) return 8;
            if (t == typeof(float)) return 4;
            if (t == typeof(double)) return 8;
            if (t == typeof(decimal)) return 16;
        	throw new ArgumentException("Unknown Type");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool WaitForDelay(int milliseconds)
        {
			if(skipWait)
				return true;

            // The end point is counted from the start of the measurement: with a start at T,
            // WaitForDelay(500) called at T+200 waits about 300 ms, and called after T+500 it
            // skips the loop entirely.
            DateTime endOfWaiting = _startTimeOfMeasurement.AddMilliseconds(milliseconds);

            while (DateTime.Now < endOfWaiting)
            {
                // Polls the stop event in 10 ms slices; once it is set, this releases the
                // coordinator and clears isRunning without raising EndMeasurement, and returns
                // false so the caller can abandon the run.
                if (stopEvent.WaitOne(10, false))
                {
					hitRemLogic.MeasurementLogic.StopMeasurement(this);
					isRunning=false;
                    return false;
                }
            }
            // Reports a simulated battery current after every completed wait: 10 plus a value in
            // [-2, 2), so the result lies in [8, 12).
            if (BatteryCurrent != null)
            {
                BatteryCurrent(activeFrequency, NextRandomDouble(-2.0, 2.0) + 10.0);
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected double NextRandomDouble(double min, double max)
        {
            // NextDouble gives a value in [0, 1), which is scaled to [min, max): for min -2 and
            // max 2, a draw of 0.25 maps to -1.
            return (noiseGenerator.NextDouble() * (max - min)) + min;
        }
    }
}
