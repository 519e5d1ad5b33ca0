/*
 * Runs an audio-path measurement across two playback channels and hands results to a derived
 * analysis thread. Start configures the reference hardware and averagers, runs the subclass's
 * SetupMeasurement, collects the frequency-aware components into an analysis list and starts a
 * highest-priority analysis thread on DoAnalysis. It then starts the dual-source pump and attaches
 * the data handlers. Each handler enqueues its channel pair into the shared ChannelSynchronizer
 * and signals DataReadySignal once the other pair also holds data. TryMeasure,
 * BackgroundNoiseFinished, CheckMeasuredLevels and AdvanceCycle are the protected helpers for that
 * thread. MeasurementEnded tears everything down in a fixed order, guarded by SyncLock for callers
 * and by lock(this) for the thread reference.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware;
using ZenveNo.CommonTools.CollectionTools;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HardwareControl.Hardware;
using SignalType = ZenveNo.HardwareControl.Hardware.SignalType;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using HitReference;
using MeasureInputControls;
using SignalAcquisition;
using Averaging;
using ExponentialAverage;
using LevelLimits;
using App.Metering;
using App.Hardware.InputMonitoring;
using Configuration;
using Measurement;
using VolumeControl2;
using Tones;
using InputDevices;
using IMeasurement = ZenveNo.HardwareControl.HitRem.IMeasurement;

namespace HitRemMeasurements
{
    /// <summary>
    /// Base implementation of the audio path based measurements.
    /// </summary>
    internal abstract class MeasurementBase : IMeasurement
    {
        /// The reference control.
        protected readonly HitReferenceControl ReferenceHardware;

        /// The measure input control.
        protected readonly MeasureInputControl MeasureInput;

#pragma warning disable 1591
        /// <summary>
        /// Shared sample queue for four channels. The playback channel fills channels 0 and 1, the
        /// secondary channel fills 2 and 3, and MeasureLevels reads them back.
        /// </summary>
        protected readonly ChannelSynchronizer DataProcessor;
        protected int AverageTimeSetting;
        protected int AverageCyclesSetting;
        protected bool ContinuousMode;
        /// <summary>
        /// Counts completed cycles in AdvanceCycle. Start resets it to 0 before
        /// ReferenceHardware.Begin.
        /// </summary>
        protected int CycleCounter;
        protected int MeasurementCountSetting;
        protected int ContinuousDelaySetting;
        protected int PreconditionTimeSetting;
        protected bool _useRmsMeter;
        protected readonly HardwareControl Hardware;
        protected bool CalibrationModeSetting;
        /// <summary>
        /// Volatile because the event handlers and the analysis thread read it outside SyncLock.
        /// Start sets it only after setup succeeds, and MeasurementEnded clears it as its last
        /// step.
        /// </summary>
        protected volatile bool IsRunning;
        /// <summary>
        /// Auto-reset, so each Set releases a single wait. It is set by the data handlers and again
        /// by MeasureLevels after a successful read.
        /// </summary>
        protected AutoResetEvent DataReadySignal;
        /// <summary>
        /// Manual-reset, so once MeasurementEnded sets it, it stays set for every observer until
        /// the next Start resets it.
        /// </summary>
        protected ManualResetEvent StopSignal;
        protected IAverager PrimaryAverager;
        protected IAverager SecondaryAverager;
        protected ExponentialPowerAverager ReferenceRmsCalibration;
        protected ExponentialPowerAverager MeasureRmsCalibration;
        protected readonly NoiseLevelChecker LevelValidator;
        protected readonly RmsMeterControl RmsMeter;
        /// <summary>
        /// Serializes Start and Stop. Start may call Stop while holding it, which works because C#
        /// monitors are re-entrant on the same thread.
        /// </summary>
        protected readonly object SyncLock;
        /// <summary>
        /// Sample budget for the preconditioning phase. Start sets it from PreconditionTimeSetting,
        /// and BackgroundNoiseFinished counts it down.
        /// </summary>
        protected int SamplesRemaining;
        private static readonly double Volt02;
        private readonly InputMonitor _hitremMonitor;
        private readonly InputControl _microphoneMonitor;
        private EndMeasurementDelegate _endMeasurement;
        private WarningDelegate _warning;
        private BatteryCurrentDelegate _batteryMeasurement;
        private readonly IMeasurement2 _promptA;
        private readonly IMeasurement2 _promptB;
        /// <summary>
        /// Drives both prompt channels together. Start waits in a polling loop until it reports
        /// running, and MeasurementEnded stops it.
        /// </summary>
        private readonly DualSourcePump _pump;
        private Thread _threadAnalysis;
        private readonly VolumeController _audioSystemSpectrumMonitor;
        private readonly IWaveFileControl _waveFileControl;
        /// <summary>
        /// Components notified on every frequency change. Start refills it in order: averagers,
        /// then ReferenceHardware, then LevelValidator. MeasurementEnded clears it so a restart
        /// does not accumulate duplicates.
        /// </summary>
        private readonly List<IToneGenerator> _analysisList;
        private int _readOutTime;
#pragma warning restore 1591

        /// <summary>
        /// Base implementation of the audio path based measurements.
        /// </summary>
        /// <param name="controller">Reference to the HitRem controller</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MeasurementBase(HardwareControl controller)
        {
            // The events start unsignalled, so the analysis thread does not see stale data or a
            // stale stop before the first Start.
            DataReadySignal = new AutoResetEvent(false);
            StopSignal = new ManualResetEvent(false);
            LevelValidator = new NoiseLevelChecker();
            SyncLock = new object();
            _analysisList = new List<IToneGenerator>();

            Hardware = controller;
            // Created before the reference and measure-input controls because both constructors
            // receive this same synchronizer instance.
            DataProcessor = new ChannelSynchronizer(controller);

            _waveFileControl = controller.GetControlInterface<IWaveFileControl>();
            // The direct casts to concrete types throw InvalidCastException if the controller
            // returns a different implementation of the interface.
            _microphoneMonitor = (InputControl)controller.GetControlInterface<IInputControl>();

            _promptA = controller.GetPlaybackChannel();
            _promptB = controller.GetSecondaryChannel();
            _pump = new DualSourcePump(_promptA, _promptB);

            // The reference control gets this measurement and the shared synchronizer, so both
            // input controls read from the same queues.
            ReferenceHardware = new HitReferenceControl(controller, this, DataProcessor);
            MeasureInput = new MeasureInputControl(DataProcessor);
            RmsMeter = (RmsMeterControl)controller.GetControlInterface<IRmsMeterControl>();
            // Wires the RMS meter to the measure input built just above; that input must exist
            // before this assignment.
            RmsMeter.MeasureInputControl = MeasureInput;

            _hitremMonitor = (InputMonitor)controller.GetControlInterface<IHitRemMonitor>();    

            _audioSystemSpectrumMonitor = controller.GetInputMonitor();
        }

        /// <summary>
        /// Gets the reference control.
        /// </summary>
        /// <value>The reference control.</value>
        public IReferenceControl ReferenceControl => ReferenceHardware;

        /// <summary>
        /// Gets the measure input control.
        /// </summary>
        /// <value>The measure input control.</value>
        public IMeasureInputControl MeasureInputControl => MeasureInput;

        public bool Continuous
        {
            get => ContinuousMode;
            set => ContinuousMode = value;
        }

        public bool CalibrationMode
        {
            get => CalibrationModeSetting;
            set => CalibrationModeSetting = value;
        }

        public int MeasurementCount
        {
            get => MeasurementCountSetting;
            set => MeasurementCountSetting = value;
        }

        /// <summary>
        /// Stored in ReferenceHardware rather than in a field here, so the value follows the
        /// reference control across runs.
        /// </summary>
        public int SettleTime
        {
            get => ReferenceHardware.GetSettleTime();
            set => ReferenceHardware.SetSettleTime(value);
        }

        public int SettleCycles
        {
            get => ReferenceHardware.GetSettleCycles();
            set => ReferenceHardware.SetSettleCycles(value);
        }

        /// <summary>
        /// This and AverageCycles are copied into the averagers only during Start. Changing them
        /// while running has no effect until the next Start.
        /// </summary>
        public int AverageTime
        {
            get => AverageTimeSetting;
            set => AverageTimeSetting = value;
        }

        public int AverageCycles
        {
            get => AverageCyclesSetting;
            set => AverageCyclesSetting = value;
        }

        public int ContinuousDelay
        {
            get => ContinuousDelaySetting;
            set => ContinuousDelaySetting = value;
        }

        /// <summary>
        /// Read at Start and converted into a sample count. For example, 500 gives 44100 * 500 /
        /// 1000 = 22050 samples for SamplesRemaining.
        /// </summary>
        public int PreconditionTime
        {
            get => PreconditionTimeSetting;
            set => PreconditionTimeSetting = value;
        }

        public int ReadOutTime
        {
            get => _readOutTime;
            set => _readOutTime = value;
        }

        public bool IgnoreNoise
        {
            get => ReferenceHardware.GetIgnoreNoise();
            set => ReferenceHardware.SetIgnoreNoise(value);
        }

        /// <summary>
        /// Decides at Start whether per-input exponential RMS calibration averagers are created or
        /// left null.
        /// </summary>
        public bool UseRmsMeter
        {
            get => _useRmsMeter;
            set => _useRmsMeter = value;
        }

        /// <summary>
        /// Gets or sets the battery simulator.
        /// </summary>
        /// <value>The battery simulator.</value>
        public Battery BatterySimulator
        {
            get => new Battery(0, 0);
            set { }
        }

        /// <summary>
        /// Firmwares the support measurement.
        /// </summary>
        /// <param name="excpetion">The excpetion.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool FirmwareSupportsMeasurement(ref Exception excpetion)
        {
            // The base version reports support unconditionally and leaves the exception reference
            // as passed in; subclasses can override it.
            return true;
        }

        /// <summary>
        /// Order matters here. Averagers must exist before the analysis list is built, the thread
        /// must start before the pump, and the data handlers must be attached before the pump's
        /// start event is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            lock (SyncLock)
            {
                // A running measurement is torn down first, so a second Start restarts the
                // measurement instead of running two at once.
                if (IsRunning)
                {
                    Stop();
                }

                // The license features are required only when this is not a calibration run and
                // the hardware lacks calibration support.
                if (!CalibrationModeSetting && !Hardware.IsCalibrationSupported())
                {
                    Hardware.GetLicenseControl().RequireFeatures(new long[] { 13569L, 13570L });
                }

                ReferenceHardware.Apply();
                ReferenceHardware.SetMaxLevel(MaxLevels.Default);
                // When the RMS meter is off, both calibration averagers are nulled.
                // SetRmsMeterCalibration then skips them.
                if (_useRmsMeter)
                {
                    ReferenceRmsCalibration = new ExponentialPowerAverager(ReferenceHardware.Input.Index);
                    MeasureRmsCalibration = new ExponentialPowerAverager(MeasureInput.Input.Index);
                }
                else{
                    ReferenceRmsCalibration = null;
                    MeasureRmsCalibration = null;
                }
                _audioSystemSpectrumMonitor.Gain = 0;
                // Setup measurement dependend parameter 
                SetupMeasurement();
                // SetupMeasurement must assign PrimaryAverager, because it is dereferenced below
                // without a null check. SecondaryAverager may stay null.
                ReferenceHardware.AverageMethod = PrimaryAverager;
                MeasureInput.AverageMethod = SecondaryAverager;

                var stimulus = ReferenceHardware.GetOutput().GetSignalControl();
                // The warble frequency is passed to the averagers only for a warble stimulus.
                // Every other signal type gives them 0.
                var warbleFreq = stimulus.SignalType == SignalType.Warble ? stimulus.WarbleFrequency : 0;
                PrimaryAverager.WarbleFrequency = warbleFreq;
                PrimaryAverager.AverageTime = AverageTimeSetting;
                PrimaryAverager.AverageCycles = AverageCyclesSetting;
                // Each averager must also implement IToneGenerator; otherwise this cast throws
                // InvalidCastException.
                _analysisList.Add((IToneGenerator)PrimaryAverager);

                if (SecondaryAverager != null)
                {
                    SecondaryAverager.AverageTime = AverageTimeSetting;
                    SecondaryAverager.AverageCycles = AverageCyclesSetting;
                    SecondaryAverager.WarbleFrequency = warbleFreq;
                    _analysisList.Add((IToneGenerator)SecondaryAverager);
                }
                
                // Be sure analysis list is on the last position because after each of them
                // the data ready event is set and the analyze thread has to know that all others whioch
                // have not been implemented in a background analyzer are already done.
                _analysisList.Add((IToneGenerator)ReferenceHardware);
                _analysisList.Add((IToneGenerator)LevelValidator);
                
                // Determine the used tone signal generator stimulus. Frequency may change dynamically used to adjust the data set.
                ChangeFrequency(stimulus.Frequency);
                // The current frequency is applied once directly, and the handler is subscribed
                // only afterwards. MeasurementEnded removes this subscription again.
                stimulus.FrequencyChanged += ChangeFrequency;

                // The cycle count restarts with every Start, so AdvanceCycle counts only cycles of
                // the current run.
                CycleCounter = 0;
                ReferenceHardware.Begin();

                // check, if something goes wrong with the input signal calibration
                if (ReferenceHardware.GetErrorCode() != ErrorCode.Success)
                {
                    // Undoes the partial start (reference stop, list clear, unsubscriptions)
                    // before throwing, so a failed Start leaves no handlers attached.
                    MeasurementEnded();
                    throw new HardwareErrorException((int)ReferenceHardware.GetErrorCode());
                }

                // background level measurement
                if (stimulus.SignalType == SignalType.None || stimulus.SignalType == SignalType.Waveform)
                {
                    // Only a None or Waveform stimulus starts the wave file control;
                    // MeasurementEnded stops it unconditionally.
                    _waveFileControl.Start();
                    ReferenceHardware.GetOutput().GetSignalControl().RefreshHardwareState();
                }
                // Calibration curves are applied only after ReferenceHardware.Begin has run and
                // its error check has passed.
                SetRmsMeterCalibration();
                LevelValidator.SetMaxLevels(MeasureInput.GetMaxLevel());
                IsRunning = true;
                // StopSignal must be reset before the new thread starts. Otherwise the stop from
                // the previous run would still be visible to it.
                StopSignal.Reset();
                // The integer product is computed before the division, so sub-millisecond
                // remainders are truncated only once.
                SamplesRemaining = 44100 * PreconditionTimeSetting / 1000;
                // The same lock guards _threadAnalysis in MeasurementEnded, so the reference there
                // is never read half-updated.
                lock (this) // prevent simultaneos access to thread object, stop and other thread could have been running at same time
                {
                    _threadAnalysis = new Thread(this.DoAnalysis);
                    _threadAnalysis.Priority = ThreadPriority.Highest;
                    _threadAnalysis.Name = "HitRem RmsResult";
                    _threadAnalysis.SetApartmentState(ApartmentState.STA);
                    _threadAnalysis.Start();
                }

                // A local event handed to the pump at start and set only at the end of Start,
                // after both data handlers are attached.
                var _tmp = new ManualResetEvent(false);
                _pump.Start(_tmp);
                // Busy-waits in 1 ms steps until the pump reports running. A reported failure
                // tears down the start and throws instead of looping forever.
                while (!_pump.IsRunning())
                {
                    if (_pump.HasFailed())
                    {
                        MeasurementEnded();
                        throw new HardwareErrorException("Hitrem prompt playback aborted.", -1);
                    }
                    Thread.Sleep(1);
                }

                // Playback data goes to OnDataReady (channels 0 and 1), and secondary data goes to
                // OnRefInputDataReady (channels 2 and 3).
                _promptA.DataReady += OnDataReady;
                _promptB.DataReady += OnRefInputDataReady;
                
                _tmp.Set();  
            }
        }

        /// <summary>
        /// Takes SyncLock so a stop cannot interleave with a running Start. The work itself is done
        /// in MeasurementEnded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            lock (SyncLock)
            {
                MeasurementEnded();
            }
        }

        /// <summary>
        /// Gets or sets the end measurement.
        /// </summary>
        /// <value>The end measurement.</value>
        public EndMeasurementDelegate EndMeasurement
        {
            get => _endMeasurement;
            set => _endMeasurement = value;
        }

        /// <summary>
        /// Gets or sets the warning.
        /// </summary>
        /// <value>The warning.</value>
        public WarningDelegate Warning
        {
            get => _warning;
            set => _warning = value;
        }

        /// <summary>
        /// Gets or sets the battery measurement.
        /// </summary>
        /// <value>The battery measurement.</value>
        public BatteryCurrentDelegate BatteryMeasurement
        {
            get => _batteryMeasurement;
            set => _batteryMeasurement = value;
        }

        /// <summary>
        /// Gets or sets the new reference data delegate.
        /// </summary>
        /// <value>The new reference data.</value>
        public ReferenceDataDelegate NewReferenceData { get; set; }

        /// <summary>
        /// Called from Stop, from failure paths in Start and from EndWithError on the analysis
        /// thread. Teardown runs from producers inward: hardware, event sources, pump, thread, and
        /// finally the queues.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void MeasurementEnded()
        {
            ReferenceHardware.Stop();
            // Clearing the list here is what lets Start rebuild it from scratch on the next run.
            _analysisList.Clear();

            // The output can be null here, for example when a teardown follows a failed setup, so
            // the unsubscription is guarded.
            if (ReferenceHardware.GetOutput() != null)
            {
                ReferenceHardware.GetOutput().GetSignalControl().FrequencyChanged -= ChangeFrequency;
            }

            _waveFileControl.Stop();
            // Handlers are detached before the pump stops, so no further samples are enqueued
            // during teardown.
            _promptA.DataReady -= OnDataReady;
            _promptB.DataReady -= OnRefInputDataReady;
            _pump.Stop();
            // Set before the join, so the analysis thread has a stop indication to observe while
            // this method waits for it.
            StopSignal.Set();

            Thread thread;
            lock (this)
            {
                thread = _threadAnalysis;
            }
            if (thread != null)
            {
                // When EndWithError runs on the analysis thread itself, joining would wait on the
                // current thread forever, so the join is skipped.
                if (thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
                {
                    thread.Join();
                }
                lock (this)
                {
                    // If we join here from the same thread no other thread need to be waited for and the thread is already ended.
                    // Therefore its save to reset the thread object.
                    _threadAnalysis = null;
                }
            }
            // Queues are cleared only after the thread has finished. Clearing them earlier would
            // let the thread read after the clear.
            DataProcessor.ClearQueues();
            // Cleared last, so IsRunning stays true until every resource above has been released.
            IsRunning = false;
        }

        /// <summary>
        /// Gets the analysised data.
        /// </summary>
        /// <param name="referenceMeasurement">The reference measurement.</param>
        /// <param name="measuerdata">The measuerdata.</param>
        /// <param name="success">Sets if readout was successful</param>
        /// <returns></returns>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryMeasure(out double[] referenceMeasurement, out double[] measuerdata,out bool success)
        {
            // The array order fixes the result layout: index 0 is the reference input, and index 1
            // is the measure input.
            var result = MeasureLevels(new IMeasureInputControl[] { ReferenceHardware, MeasureInput },out success);

            if (result == null)
            {
                referenceMeasurement = null;
                measuerdata = null;
                return false;
            }
            referenceMeasurement = result[0];
            measuerdata = result[1];
            // The success out value is independent of this return. A non-null result with a
            // missing entry still returns false.
            return referenceMeasurement != null && measuerdata != null;
        }

        /// <summary>
        /// Calculate the reference levels.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected double[][] MeasureLevels(
            IMeasureInputControl[] measure,
            out bool success)
        {
            // The synchronizer fills success. The returned array can be null, which TryMeasure
            // treats as no data.
            var result = DataProcessor.CollectSamples(measure, out success);

            // No ready event. If data ready event would be here no data is available since readout was not successfull
            if (success)
            {
                // Because the event is auto-reset, setting it after a successful read lets the
                // next wait return at once to check for further queued data.
                DataReadySignal.Set();
            }

            return result;
        }

        /// <summary>
        /// Only calls with the flag set consume budget, 1024 samples each. From 22050, the 22nd
        /// such call leaves -478 and returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool BackgroundNoiseFinished(bool invalidPrecisionVarianceNeighbours)
        {
            if (invalidPrecisionVarianceNeighbours)
            {
                if (SamplesRemaining <= 0)
                {
                    return true;
                }
                // A budget that is already zero or below returns true before this subtraction, so
                // it never goes further negative.
                SamplesRemaining -= 1024;
                if (SamplesRemaining <= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each averager receives the correction curve of its own input. Nulled averagers from a
        /// run without the RMS meter are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetRmsMeterCalibration()
        {
            if (ReferenceRmsCalibration != null)
            {
                ReferenceRmsCalibration.SetCalibration(ReferenceHardware.GetCorrectionCurve());
            }
            if (MeasureRmsCalibration != null)
            {
                MeasureRmsCalibration.SetCalibration(MeasureInput.GetCorrectionCurve());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void ClearInputState(MeasureInputControl input)
        {
            // The input must be a MicrophoneChannel, or the cast throws. Only switchable channels
            // are forced to enabled before the window reset.
            var micBaseImpl = (MicrophoneChannel)input.Input;

            if (micBaseImpl.CanSwitch)
            {
                micBaseImpl.Enabled = true;
            }

            input.ResetSampleWindow();
        }

        /// <summary>
        /// Returns true, if the measurement has been ended
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal bool AdvanceCycle()
        {
            // Continuous mode never ends by cycle count; it runs until Stop or an error.
            if (ContinuousMode)
            {
                return false;
            }

            // With MeasurementCountSetting = 3, the calls return false, false, then true. A
            // setting of 0 or 1 ends the measurement on the first call.
            var count = CycleCounter + 1;
            CycleCounter = count;
            if (count < MeasurementCountSetting)
            {
                return false;
            }

            // Substitution data is published before EndWithError, which stops the reference
            // hardware. It is only published when a subscriber exists and RMS substitution is
            // active.
            if (NewReferenceData != null && ReferenceHardware.ReferenceMethod == ReferenceMethod.RmsSubstitution)
            {
                NewReferenceData(ReferenceHardware.SubstitutionData);
            }
            // A normal completion also goes through EndWithError, so EndMeasurement receives
            // Success as its code.
            EndWithError(ErrorCode.Success);

            return true;
        }

        /// <summary>
        /// Abortes the measurement if a microphone error or another error occured
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool CheckMeasuredLevels(double[] microphoneLevels, params double[][] measuredLevelList)
        {
            // The first array over the limit ends the measurement with HighDistortion, and the
            // remaining arrays are not checked.
            foreach (var measuedLevel in measuredLevelList)
            {
                if (LevelValidator.ExceedsLimit(measuedLevel))
                {
                    EndWithError(ErrorCode.HighDistortion);
                    return true;
                }
            }

            // Level checks take precedence: a reference error is reported only when every array
            // passed the level check.
            var error = ReferenceHardware.GetErrorCode();
            if (error != ErrorCode.Success)
            {
                EndWithError(error);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Not guarded by SyncLock, so it can run on the analysis thread. MeasurementEnded then
        /// skips joining that same thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void EndWithError(ErrorCode code)
        {
            MeasurementEnded();
            // The callback is optional, and it runs after teardown, so the measurement is already
            // stopped when it is invoked.
            _endMeasurement?.Invoke((int)code);
        }

        /// <summary>
        /// Sets up a new Measurement.
        /// </summary>
        protected abstract void SetupMeasurement();

        /// <summary>
        /// Calculation of the Measurements
        /// </summary>
        protected internal abstract void DoAnalysis();

        /// <summary>
        /// FileMode.Append creates the file if it is missing and adds to its end. Each value is
        /// written as a 4-byte float.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteSamplesToFile(string filename, IEnumerable<double> values, Func<double, double> entryFunc = null)
        {
            // Disposing the BinaryWriter also closes the underlying FileStream.
            using (var _writer = new BinaryWriter(new FileStream(filename, FileMode.Append, FileAccess.Write)))
            {
                if (entryFunc == null)
                {
                    values
                    .Select(value => (float)value)
                    .ForEach(_writer.Write);
                }
                else
                {
                    // The transform is applied in double precision before narrowing to float.
                    values
                    .Select(value => (float)entryFunc(value))
                    .ForEach(_writer.Write);
                }
            }
        }
        #region Event handlers

        /// <summary>
        /// Data Rredy
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDataReady(byte[] data, bool success)
        {
            // Channels 0 and 1 are flagged enabled only when the matching microphone monitor input
            // is non-zero.
            DataProcessor.EnqueueInterleavedSamples(data, 0, 1, success, _microphoneMonitor[0].Input != 0, _microphoneMonitor[1].Input != 0);
            // Signals only when the other pair already holds data. The event therefore fires on
            // whichever arrival completes both pairs.
            if (DataProcessor.HasDataOnBoth(2, 3))
            {
                DataReadySignal.Set();
            }
        }

        /// <summary>
        /// Data Ready of reference input
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRefInputDataReady(byte[] data, bool success)
        {
            // The secondary pair is always flagged enabled, unlike the microphone-dependent pair.
            DataProcessor.EnqueueInterleavedSamples(data, 2, 3, success, true, true);
            if (DataProcessor.HasDataOnBoth(0, 1))
            {
                DataReadySignal.Set();
            }
        }

        /// <summary>
        /// Frequency dependent changes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeFrequency(int frequency)
        {
            // Every entry in the analysis list receives the same frequency, in list order.
            foreach (var analysis in _analysisList)
            {
                analysis.ChangeFrequency(frequency);
            }
            // The synchronizer queues are drained only after every analysis entry has switched to
            // the new frequency.
            DataProcessor.DrainQueues();
        }

        #endregion
        
        /// <summary>
        /// Several microphone states map to the same error code. Any state not listed falls back to
        /// MicrophoneCapsuleBroken.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ErrorCode GetMicrophoneError(MicrophoneInput input)
        {
            switch (input)
            {
                case MicrophoneInput.Normal:
                    return ErrorCode.Success;
                case MicrophoneInput.Missing:
                    return ErrorCode.MicrophoneCapsuleError;
                case MicrophoneInput.Broken:
                    return ErrorCode.MicrophoneCapsuleBroken;
                case MicrophoneInput.PreampDefect:
                case MicrophoneInput.BrokenMissing:
                    return ErrorCode.MicrophonePreampError;
                case MicrophoneInput.PreampMissing:
                case MicrophoneInput.PreampDefectMissing:
                    return ErrorCode.MicrophoneMissingOrPreampError;
                // Unlisted states, including values added to the enum later, report
                // MicrophoneCapsuleBroken.
                default:
                    return ErrorCode.MicrophoneCapsuleBroken;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MeasurementBase()
        {
            Volt02 = Math.Pow(10, -20);
        }
    }
}
