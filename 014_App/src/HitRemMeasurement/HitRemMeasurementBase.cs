/*
 * Holds the settings of one measurement run and turns them into hardware configuration when the
 * run starts. Start checks the firmware, claims the active-measurement slot from the main logic
 * and checks that both inputs are calibrated. It then either waits for a pending Trigger sequence
 * or calls StartHardware at once. StartHardware runs SetupMeasurement, which sets inputs,
 * reference, calibration, max levels, the monitor and optional RMS channels, then starts the
 * auxiliary channels around MeasurementDevice.Start. The hardware reports back through the On...
 * callbacks, and stops and failures end in MeasurementEnded, which releases the slot. Start, Stop
 * and MeasurementEnded all lock SyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HitRemCore;
using SampleSequencing;
using Audio.Hrtf;
using AuxiliarySignal;
using RGcISo0peWOKE2NTT8;

using ResourceText;
using App.Measurement;
using HitRemMonitoring;
using RmsMeterAdapters;

using IMeasurement = ZenveNo.HardwareControl.HitRem.IMeasurement;
using OutputTransducer = ZenveNo.GeneralHardware.HitRem.OutputTransducer;
using HardwareOutput = ZenveNo.HardwareControl.Hardware.OutputTransducer;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;
using HardwareSignalType = ZenveNo.HardwareControl.Hardware.SignalType;

namespace HitRemMeasurement
{
    /// <summary>
    /// Both the hardware-control view and the general-hardware view of a measurement are served by
    /// this one object. Public setters mostly only store a field, and the stored values reach the
    /// hardware when SetupMeasurement runs at the next start.
    /// </summary>
    internal abstract class HitRemMeasurementBase : IHitRemBase, ZenveNo.GeneralHardware.IMeasurement
    {
        /// <summary>
        /// Caches process-wide tables once: the default max levels given to the reference input,
        /// the octave frequency table used by BuildCorrectionCurve, and the transducer substitution
        /// map used by MapInputTransducer.
        /// </summary>
        static HitRemMeasurementBase()
        {
            DefaultMaxLevels = MaxLevels.Default;
            OctaveTable = OctaveFrequencies.Instance;
            InputMapping = MainHitRemLogic.InputMapping;
        }
        /// <summary>
        /// Takes all hardware interfaces from the main logic once, so the readonly fields stay
        /// bound to that hardware for the object's lifetime. Output 0 becomes the reference output,
        /// which the Frequency setter and MeasurementEnded also use through OutputControl[0] and
        /// ReferenceOutputChannel.
        /// </summary>
        protected HitRemMeasurementBase(MainHitRemLogic o)
        {
            MeasuringMaxLevels = MaxLevels.Default;
            SyncRoot = new object();
            MainLogic = o;
            var hardwareControl = o.GetHardware();
            MeasurementControl = hardwareControl.GetControlInterface<IMeasurementControl>();
            InputControl = hardwareControl.GetControlInterface<IInputControl>();
            OutputControl = hardwareControl.GetControlInterface<IOutputControl>();
            ReferenceStore = o.GetLinearizationChecker();
            CalibrationData = o.Calibration;
            ReferenceOutputChannel = OutputControl[0];
            AuxOutputChannel = OutputControl[1];
            MonitorUnit = new HitRemMonitor(o, 2, 2);
            // An auxiliary signal controller is only created when the hardware has more than two
            // inputs and more than two outputs, and it is bound to input 3 and output 3. Otherwise
            // AuxiliaryChannels is an empty array, so the foreach loops in StartHardware and
            // MeasurementEnded do nothing.
            if (InputControl.NumberOfInputChannels > 2 && OutputControl.NumberOfOutputChannels > 2)
            {
                SecondaryChannelInstance = new AuxiliarySignalController(this,
                    hardwareControl, InputControl[3], OutputControl[3]);
                AuxiliaryChannels = new IAuxiliaryChannel[] {SecondaryChannelInstance};
            }
            else
            {
                AuxiliaryChannels = new IAuxiliaryChannel[0];
            }
            // StartHardware is never called from the constructor, so nothing here touches
            // MeasurementDevice, which this file never assigns.
            SupportedOutputs = OutputControl.SupportedOutputs;
        }

        /// <summary>
        /// The value is only stored here. ConfigureReference casts it to the hardware signal type
        /// at the next start, so the two enums have to share numeric values.
        /// </summary>
        public virtual SignalType SignalType
        {
            get { return SignalKind; }
            set { SignalKind = value; }
        }

        public int Frequency
        {
            get { return FrequencyHz; }
            // While running, the new frequency goes straight to output 0, which is the reference
            // output. When stopped, it is read by ConfigureReference at the next start.
            set
            {
                FrequencyHz = value;
                if (IsRunning)
                {
                    OutputControl[0].Signal.Frequency = FrequencyHz;
                }
            }
        }

        /// <summary>
        /// Stored only. It is applied, together with WarbleFrequency, only when the signal type is
        /// Warble during ConfigureReference.
        /// </summary>
        public double WarbleIntensity
        {
            get { return WarbleDepth; }
            set { WarbleDepth = value; }
        }

        public double WarbleFrequency
        {
            get { return WarbleRate; }
            set { WarbleRate = value; }
        }

        /// <summary>
        /// The level is recomputed live because, for non-coil references, UpdateReferenceLevel adds
        /// this value to ReferenceValue.
        /// </summary>
        public double InputLevel
        {
            get { return InputDb; }
            set
            {
                InputDb = value;
                if (IsRunning) UpdateReferenceLevel();
            }
        }

        /// <summary>
        /// This value only affects the reference level when the reference input is one of the coil
        /// transducers. See UpdateReferenceLevel for the dB formula.
        /// </summary>
        public double CoilCurrent
        {
            get { return CoilCurrentAmps; }
            set
            {
                CoilCurrentAmps = value;
                if (IsRunning) UpdateReferenceLevel();
            }
        }

        public OutputTransducer OutputTransducer
        {
            get { return OutputSelection; }
            set { OutputSelection = value; }
        }

        public InputTransducer RefenceTransducer
        {
            get { return ReferenceInputChoice; }
            set { ReferenceInputChoice = value; }
        }

        public virtual InputTransducer MeasuringTransducer
        {
            get { return MeasuringInputChoice; }
            set { MeasuringInputChoice = value; }
        }

        public Battery BatterySimulator
        {
            get { return BatteryModel; }
            set { BatteryModel = value; }
        }

        /// <summary>
        /// This is one of the few settings pushed to the running device. The other IMeasurement
        /// settings are copied in ApplySettingsTo at the next start.
        /// </summary>
        public bool Continuous
        {
            get { return ContinuousMode; }
            set
            {
                ContinuousMode = value;
                if (IsRunning) MeasurementDevice.Continuous = ContinuousMode;
            }
        }

        public int ContinuousDelay
        {
            get { return ContinuousDelayMs; }
            set { ContinuousDelayMs = value; }
        }

        public int Precondition
        {
            get { return PreconditionDelay; }
            set { PreconditionDelay = value; }
        }

        public int MeasurementCount
        {
            get { return RepeatCount; }
            set { RepeatCount = value; }
        }

        public bool IgnoreNoise
        {
            get { return NoiseFiltering; }
            set
            {
                NoiseFiltering = value;
                if (IsRunning) MeasurementDevice.IgnoreNoise = NoiseFiltering;
            }
        }

        public bool UseRmsMeter
        {
            get { return RmsEnabled; }
            set
            {
                RmsEnabled = value;
                if (IsRunning) MeasurementDevice.UseRmsMeter = RmsEnabled;
            }
        }

        public double ReferenceTolerance
        {
            get { return ToleranceValue; }
            set { ToleranceValue = value; }
        }

        /// <summary>
        /// Each read asks the linearization checker to try building an automatic linearization for
        /// the current reference input, output, signal and frequencies. This is the same test that
        /// ConfigureReference uses to reject calibrated reference methods.
        /// </summary>
        public bool HasSubstitutionReference
        {
            get
            {
                return MainLogic.GetLinearizationChecker().TryCreateAutomaticLinearization(ReferenceInputChoice, OutputSelection,
                    SignalKind, Frequencies, FileNameId);
            }
        }

        public virtual IMonitor Monitor
        {
            get { return MonitorUnit; }
        }

        public abstract Type GetInterfaceType { get; }

        internal abstract MeasurementType MeasurementType { get; }

        public ReferenceMethod ReferenceMethod
        {
            get { return ReferenceKind; }
            set { ReferenceKind = value; }
        }

        public CorrectionCurve CustomCorrectionCurve
        {
            get { return CorrectionSetting; }
            set { CorrectionSetting = value; }
        }

        /// <summary>
        /// Only the eleven listed frequencies are accepted. For example, 1000 writes Max1000Hz,
        /// while 800 throws an ArgumentException whose message ends with "800". The levels reach
        /// the hardware in SetupMeasurement through SetMaxLevel on the measuring input.
        /// </summary>
        public void SetMeasuringMaxLevel(int frequency, double value)
        {
            switch (frequency)
            {
                case 125:
                    MeasuringMaxLevels.Max125Hz = value;
                    return;
                case 250:
                    MeasuringMaxLevels.Max250Hz = value;
                    return;
                case 500:
                    MeasuringMaxLevels.Max500Hz = value;
                    return;
                case 750:
                    MeasuringMaxLevels.Max750Hz = value;
                    return;
                case 1000:
                    MeasuringMaxLevels.Max1000Hz = value;
                    return;
                case 1500:
                    MeasuringMaxLevels.Max1500Hz = value;
                    return;
                case 2000:
                    MeasuringMaxLevels.Max2000Hz = value;
                    return;
                case 3000:
                    MeasuringMaxLevels.Max3000Hz = value;
                    return;
                case 4000:
                    MeasuringMaxLevels.Max4000Hz = value;
                    return;
                case 6000:
                    MeasuringMaxLevels.Max6000Hz = value;
                    return;
                case 8000:
                    MeasuringMaxLevels.Max8000Hz = value;
                    return;
                default:
                    throw new ArgumentException(
                        StringTable.GVby3HcRis(1846) + frequency);
            }
        }

        public void SetMeasuringBroadbandMaxLevel(double value)
        {
            MeasuringMaxLevels.MaxBroadBand = value;
        }

        /// <summary>
        /// The abstract MeasurementType enum is exposed as its integer value.
        /// </summary>
        public int MeasurementId
        {
            get { return (int) MeasurementType; }
        }

        public virtual bool GetFeatureSupported(string feature)
        {
            return false;
        }

        public bool Running
        {
            get { return IsRunning; }
        }

        /// <summary>
        /// The order matters. The firmware check and the slot request come before anything else. A
        /// failed calibration lookup releases the slot again before rethrowing, so an error never
        /// leaves the main logic thinking this measurement is active.
        /// </summary>
        public virtual void Start()
        {
            lock (SyncRoot)
            {
                Exception
                    firmwareException
                        = null;
                // The device fills firmwareException through the ref parameter when it refuses,
                // and that exception is thrown unchanged.
                if (!MeasurementDevice.FirmwareSupportsMeasurement(ref firmwareException))
                {
                    throw firmwareException;
                }
                // RequestStart refuses when another measurement holds the slot, and the exception
                // names both the active measurement and this one.
                if (!MainLogic.MeasurementLogic.RequestStart(this))
                {
                    throw new MeasurementRunningException(MainLogic.MeasurementLogic.ActiveMeasurement, this);
                }
                try
                {
                    // These calls only validate: each throws NotCalibratedException for an
                    // uncalibrated input, and the returned curves are discarded. ApplyCalibration
                    // looks them up again during setup.
                    FindCalibration(ReferenceInputChoice);
                    FindCalibration(MeasuringInputChoice);
                }
                catch (Exception)
                {
                    MainLogic.MeasurementLogic.StopMeasurement(this);
                    throw;
                }
                // While a trigger sequence is still incomplete, the run counts as running but the
                // hardware is not started yet. OnTriggerFinished starts it later, without
                // rethrowing errors, because it runs from the sequence's event.
                if (Trigger != null && !Trigger.IsComplete())
                {
                    Trigger.MeasurementFinished += OnTriggerFinished;
                    Trigger.Restart();
                    IsRunning = true;
                }
                else
                {
                    StartHardware(true);
                }
            }
        }

        /// <summary>
        /// The device is only stopped when a run is active. Unsubscribing from the trigger happens
        /// in every case, so a Stop during a pending trigger prevents a later hardware start. The
        /// nested lock in MeasurementEnded is legal because C# locks can be re-entered by the same
        /// thread.
        /// </summary>
        public virtual void Stop()
        {
            lock (SyncRoot)
            {
                if (IsRunning)
                {
                    if (Trigger != null)
                        Trigger.Abort();
                    
                    MeasurementDevice.Stop();
                    // Ends the run with the error code -1, which also releases the measurement
                    // slot.
                    MeasurementEnded(-1);
                }
                if (Trigger != null)
                    Trigger.MeasurementFinished -= OnTriggerFinished;
            }
        }

        /// <summary>
        /// Initialised with an empty delegate so OnBatteryCurrent can invoke it without a null
        /// check.
        /// </summary>
        public event BatteryCurrentDelegate BatteryCurrent = delegate { };

        public event WarningDelegate Warning = delegate { };

        /// <summary>
        /// This event has no default handler, so OnEndMeasurement null-checks it before raising it.
        /// </summary>
        public event EndMeasurementDelegate EndMeasurement;

        /// <summary>
        /// Tone, Warble and NarrowBandNoise yield the single configured frequency. For example, a
        /// Tone at 1000 gives {1000}. Every other signal type, sweeps included, yields {0}.
        /// </summary>
        public virtual IEnumerable<int> Frequencies
        {
            get
            {
                switch (SignalKind)
                {
                    case SignalType.Tone:
                    case SignalType.Warble:
                    case SignalType.NarrowBandNoise:
                        yield return FrequencyHz;
                        yield break;
                }
                yield return 0;
            }
        }

        public bool SaveReferenceDataToOppposite
        {
            get { return SaveToOpposite; }
            set { SaveToOpposite = value; }
        }

        internal IInput GetMeasuringInput()
        {
            return MeasuringInputChannel;
        }

        internal virtual string FileNameId
        {
            get { return null; }
        }

        internal virtual IMeasurement ControlMeasurement
        {
            get { return MeasurementDevice; }
        }

        /// <summary>
        /// Copies the backing fields directly, so none of the live-update setters run even if this
        /// instance is running. Max levels and the save-to-opposite flag keep this instance's
        /// values.
        /// </summary>
        internal void CopySettingsFrom(HitRemMeasurementBase o)
        {
            SignalKind = o.SignalKind;
            FrequencyHz = o.FrequencyHz;
            WarbleRate = o.WarbleRate;
            WarbleDepth = o.WarbleDepth;
            InputDb = o.InputDb;
            CoilCurrentAmps = o.CoilCurrentAmps;
            OutputSelection = o.OutputSelection;
            ReferenceInputChoice = o.ReferenceInputChoice;
            MeasuringInputChoice = o.MeasuringInputChoice;
            BatteryModel = o.BatteryModel;
            ContinuousMode = o.ContinuousMode;
            ContinuousDelayMs = o.ContinuousDelayMs;
            PreconditionDelay = o.PreconditionDelay;
            RepeatCount = o.RepeatCount;
            NoiseFiltering = o.NoiseFiltering;
            RmsEnabled = o.RmsEnabled;
            ToleranceValue = o.ToleranceValue;
            ReferenceKind = o.ReferenceKind;
            CorrectionSetting = o.CorrectionSetting;
        }

        /// <summary>
        /// AssignInputs runs first because it picks the reference and measuring input channels that
        /// ConfigureReference and SetupMeasurement then use. Settle and averaging values are fixed
        /// here and are not taken from any setting.
        /// </summary>
        internal void ApplySettingsTo(IMeasurement o)
        {
            AssignInputs();
            o.BatteryMeasurement = OnBatteryCurrent;
            o.EndMeasurement = OnEndMeasurement;
            o.Warning = OnWarning;
            o.SettleTime = 10;
            o.SettleCycles = 5;
            o.AverageTime = 50;
            o.AverageCycles = 10;
            o.BatterySimulator = BatteryModel;
            o.Continuous = ContinuousMode;
            o.ContinuousDelay = ContinuousDelayMs;
            o.PreconditionTime = PreconditionDelay;
            o.MeasurementCount = RepeatCount;
            o.IgnoreNoise = NoiseFiltering;
            o.UseRmsMeter = RmsEnabled;
        }

        /// <summary>
        /// Sets the reference path in four steps: substitution data for the method, then the
        /// reference output signal, then the input-specific reference value and output, then level,
        /// tolerance, input, calibration and max levels. UpdateReferenceLevel and coil calibration
        /// write to MeasurementDevice.ReferenceControl, so o should be MeasurementDevice, as it is
        /// when SetupMeasurement calls this.
        /// </summary>
        internal void ConfigureReference(IMeasurement o, ReferenceMethod refMethod)
        {
            var referenceControl = o.ReferenceControl;
            switch (refMethod)
            {
                // Both calibrated methods need a stored reference that can be linearized for the
                // current settings. Without one, this throws before any hardware is touched. With
                // one, ReferenceValue is loaded here and later added to InputDb in
                // UpdateReferenceLevel.
                case ReferenceMethod.CalibratedMicrophone:
                case ReferenceMethod.CalibratedTrueRms:
                    if (!ReferenceStore.TryCreateAutomaticLinearization(ReferenceInputChoice, OutputSelection,
                        SignalKind, Frequencies, FileNameId))
                    {
                        throw new ArgumentException(StringTable.GVby3HcRis(1888));
                    }
                    referenceControl.SubstitutionData = ReferenceStore.GetReferenceData(ReferenceInputChoice, OutputSelection);
                    ReferenceValue = ReferenceStore.GetReferenceValue(ReferenceInputChoice, OutputSelection, SignalKind, FileNameId);
                    break;

                case ReferenceMethod.Manual:
                    referenceControl.SubstitutionData = null;
                    break;

                // The reference measured during the run comes back through OnNewReferenceData,
                // which stores it. Methods not listed here, such as None, leave SubstitutionData
                // as it was.
                case ReferenceMethod.RmsSubstitution:
                    referenceControl.SubstitutionData = ReferenceStore.GetReferenceData(ReferenceInputChoice, OutputSelection);
                    o.NewReferenceData = OnNewReferenceData;
                    break;
            }
            referenceControl.Output = ReferenceOutputChannel;
            var signal = ReferenceOutputChannel.Signal;
            signal.SignalType = (HardwareSignalType)SignalKind;
            signal.Frequency = FrequencyHz;
            // The warble settings only take effect through ApplyWarble and are skipped for all
            // other signal types.
            if (signal.SignalType == HardwareSignalType.Warble)
            {
                signal.WarbleFrequency = WarbleRate;
                signal.WarbleIntensity = WarbleDepth;
                signal.ApplyWarble();
            }
            // Coil references always use the manual method with their calibration value, whatever
            // refMethod says. Convert.ToInt16 throws OverflowException if that value does not fit
            // in 16 bits, and a value that converts to 0 means uncalibrated. Coil drives the Coil
            // output, while Coil100 and Coil2 both drive Coil100.
            switch (ReferenceInputChoice)
            {
                case InputTransducer.Coil:
                    referenceControl.ReferenceMethod = ReferenceMethod.Manual;
                    referenceControl.ManualReferenceValue =
                        (int) Convert.ToInt16(CalibrationData.GetCalibrationValue(ReferenceInputChoice));
                    if (referenceControl.ManualReferenceValue == 0)
                    {
                        throw new NotCalibratedException(string.Format(
                            StringTable.GVby3HcRis(1956), ReferenceInputChoice), (int) ReferenceInputChoice);
                    }
                    ReferenceOutputChannel.Output = HardwareOutput.Coil;
                    break;

                case InputTransducer.Coil100:
                case InputTransducer.Coil2:
                    referenceControl.ReferenceMethod = ReferenceMethod.Manual;
                    referenceControl.ManualReferenceValue =
                        (int) Convert.ToInt16(CalibrationData.GetCalibrationValue(ReferenceInputChoice));
                    if (referenceControl.ManualReferenceValue == 0)
                    {
                        throw new NotCalibratedException(string.Format(
                            StringTable.GVby3HcRis(1956), ReferenceInputChoice), (int) ReferenceInputChoice);
                    }
                    ReferenceOutputChannel.Output = HardwareOutput.Coil100;
                    break;

                // Other references use the requested method, drive the mapped output transducer
                // and take their manual value from GetPreRecordedLevel.
                default:
                    referenceControl.ReferenceMethod = refMethod;
                    {
                        var output = ToHardwareOutput(OutputSelection);
                        ReferenceOutputChannel.Output = output;
                        referenceControl.ManualReferenceValue =
                            GetPreRecordedLevel(output);
                        break;
                    }
            }
            // The level is computed after the reference input has been handled, so coil inputs use
            // the coil-current formula and others use InputDb plus ReferenceValue.
            UpdateReferenceLevel();
            referenceControl.ReferenceTolerance = ToleranceValue;
            ((IMeasureInputControl) referenceControl).Input = ReferenceInputChannel;
            ReferenceInputChannel.Input = ToMicrophoneInput(ReferenceInputChoice);
            // The reference input gets its calibration without any custom correction curve, unlike
            // the measuring input in SetupMeasurement.
            ApplyCalibration(ReferenceInputChoice, referenceControl, null);
            ((IMeasureInputControl) referenceControl).SetMaxLevel(DefaultMaxLevels);
        }

        /// <summary>
        /// Called on Stop, on device end and on setup failure. The reference output is only
        /// silenced, and auxiliary channels only stopped, while hardware is connected. The monitor
        /// and the running flag are reset, and the measurement slot is released, in every case.
        /// </summary>
        internal virtual void MeasurementEnded(int errorCode)
        {
            lock (SyncRoot)
            {
                if (MainLogic.GetHardware().Connected)
                    ReferenceOutputChannel.Signal.Frequency = 0;
                
                MonitorUnit.Stop();
                
                if (MainLogic.GetHardware().Connected)
                {
                    foreach (var channel in AuxiliaryChannels)
                    {
                        channel.Stop();
                    }
                }

                IsRunning = false;
                MainLogic.MeasurementLogic.StopMeasurement(this);
            }
        }

        /// <summary>
        /// Only Array and Hats outputs take a level from the pre-recorded calibration for the
        /// current signal type. Every other output gets the fixed 12500.
        /// </summary>
        internal int GetPreRecordedLevel(HardwareOutput o)
        {
            if (o == HardwareOutput.Array || o == HardwareOutput.Hats)
            {
                return CalibrationData.GetPreRecordedCalibrationLevel(SignalKind);
            }
            return 12500;
        }

        /// <summary>
        /// The transducer goes through InputMapping first, so a mapped transducer is converted as
        /// its substitute. Coils have no microphone input because their reference comes from a
        /// manual value. Any transducer not listed throws NotSupportedException.
        /// </summary>
        internal static MicrophoneInput ToMicrophoneInput(InputTransducer transducer)
        {
            transducer = MapInputTransducer(transducer);
            switch (transducer)
            {
                case InputTransducer.None:
                    return MicrophoneInput.InputNone;
                case InputTransducer.ExternalMic:
                    return MicrophoneInput.Front;
                case InputTransducer.Microphone:
                case InputTransducer.Microphone2:
                    return MicrophoneInput.Microphone;
                case InputTransducer.TactileTransducer:
                    return MicrophoneInput.Tactile;
                case InputTransducer.Casing:
                    return MicrophoneInput.Casing;
                case InputTransducer.CasingAccelerometer:
                    return MicrophoneInput.CasingAccelerometer;
                case InputTransducer.RigidCouplerAccelerometer:
                    return MicrophoneInput.RigidCouplerAccelerometer;
                case InputTransducer.Synchronisation:
                    return MicrophoneInput.Synchronisation;
                case InputTransducer.Calibrator:
                    return MicrophoneInput.Calibrator;
                case InputTransducer.AudioCable:
                    return MicrophoneInput.ApplicationInput1;
                case InputTransducer.BluetoothHeadset:
                    return MicrophoneInput.ApplicationInput2;
                case InputTransducer.BumpMachine:
                    return MicrophoneInput.CasingAccelerometer;
                case InputTransducer.EarphoneTransducer:
                    return MicrophoneInput.RigidCouplerAccelerometer;
                case InputTransducer.Coil:
                case InputTransducer.Coil100:
                case InputTransducer.Coil2:
                    return MicrophoneInput.InputNone;
                default:
                    throw new NotSupportedException(StringTable.GVby3HcRis(2036));
            }
        }

        /// <summary>
        /// This is mostly a name-for-name translation, except that the line outputs, coils and the
        /// two IEC 711 entries use differently named hardware values. Anything unlisted throws
        /// NotSupportedException, which also filters candidates inside SelectSupportedOutput.
        /// </summary>
        internal static HardwareOutput ToHardwareOutput(OutputTransducer transducer)
        {
            switch (transducer)
            {
                case OutputTransducer.None:
                    return HardwareOutput.None;
                case OutputTransducer.Casing:
                    return HardwareOutput.Casing;
                case OutputTransducer.TactileTransducer:
                    return HardwareOutput.TactileTransducer;
                case OutputTransducer.Array:
                    return HardwareOutput.Array;
                case OutputTransducer.Hats:
                    return HardwareOutput.Hats;
                case OutputTransducer.EarphoneLeft:
                    return HardwareOutput.EarphoneLeft;
                case OutputTransducer.EarphoneRight:
                    return HardwareOutput.EarphoneRight;
                case OutputTransducer.EarphoneBoth:
                    return HardwareOutput.EarphoneBoth;
                case OutputTransducer.EarphoneMonitor:
                    return HardwareOutput.EarphoneMonitor;
                case OutputTransducer.UnprocessedLineOut1:
                    return HardwareOutput.RawLineOutputLeft;
                case OutputTransducer.UnprocessedLineOut2:
                    return HardwareOutput.RawLineOutputRight;
                case OutputTransducer.UnprocessedLineOutBoth:
                    return HardwareOutput.RawLineOutputBoth;
                case OutputTransducer.UnprocessedLineOutMapped:
                    return HardwareOutput.RawLineOutputMapped;
                case OutputTransducer.CoilLeft:
                    return HardwareOutput.UlfCoilLeft;
                case OutputTransducer.CoilRight:
                    return HardwareOutput.UlfCoilRight;
                case OutputTransducer.UlfCoilLeftVest:
                    return HardwareOutput.UlfCoilLeftVest;
                case OutputTransducer.UlfCoilRightVest:
                    return HardwareOutput.UlfCoilRightVest;
                case OutputTransducer.Iec711GtfPinna:
                    return HardwareOutput.Iec711GtfLeft;
                case OutputTransducer.Iec711GtfPinnaOtf:
                    return HardwareOutput.Iec711GtfLeftOtf;
                case OutputTransducer.MagnettrakMono:
                    return HardwareOutput.MagnettrakMono;
                case OutputTransducer.MagnettrakStereo:
                    return HardwareOutput.MagnettrakStereo;
                case OutputTransducer.MagnettrakLeft:
                    return HardwareOutput.MagnettrakLeft;
                case OutputTransducer.MagnettrakRight:
                    return HardwareOutput.MagnettrakRight;
                default:
                    throw new NotSupportedException(StringTable.GVby3HcRis(2086));
            }
        }

        /// <summary>
        /// Returns the substitute from the shared map, or the transducer unchanged when the map has
        /// no entry for it.
        /// </summary>
        internal static InputTransducer MapInputTransducer(InputTransducer transducer)
        {
            return InputMapping.ContainsKey(transducer)
                ?
                    InputMapping[transducer]
                : transducer;
        }

        /// <summary>
        /// This is the device's end callback. It unsubscribes from the trigger before cleanup and
        /// raises EndMeasurement last, so handlers see the measurement already stopped and its slot
        /// released.
        /// </summary>
        internal virtual void OnEndMeasurement(int errorCode)
        {
            if (Trigger != null)
                Trigger.MeasurementFinished -= OnTriggerFinished;
            
            MeasurementEnded(errorCode);
            if (EndMeasurement != null) EndMeasurement(errorCode);
        }

        /// <summary>
        /// An empty hook that derived classes may override. It is not called from this file.
        /// </summary>
        internal virtual void SpecificSetup()
        {
        }

        /// <summary>
        /// Runs from StartHardware under the Start lock. ApplySettingsTo must come first because it
        /// assigns ReferenceInputChannel and MeasuringInputChannel, which everything after it
        /// reads.
        /// </summary>
        protected virtual void SetupMeasurement()
        {
            ApplySettingsTo(MeasurementDevice);
            ConfigureReference(MeasurementDevice, ReferenceKind);
            MeasurementDevice.MeasureInputControl.Input = MeasuringInputChannel;
            MeasuringInputChannel.Input = ToMicrophoneInput(MeasuringInputChoice);
            ApplyCalibration(MeasuringInputChoice, MeasurementDevice.MeasureInputControl,
                CorrectionSetting);
            MeasurementDevice.MeasureInputControl.SetMaxLevel(MeasuringMaxLevels);
            MonitorUnit.SetInputIndex((MeasuringInputChannel).Index);
            MonitorUnit.Start();

            // Each transducer the RMS meter measures gets an input index. The reference and
            // measuring transducers reuse their assigned channels, and others take free inputs
            // counting up from 2. For example, with 4 inputs and transducers [reference, X, Y],
            // channels become [refIndex, 2, 3], and a fourth unmatched transducer would need index
            // 4 and throw OutOfHardwareResourcesException.
            if (RmsEnabled)
            {
                var index = 0;
                var channels = new int[MainLogic.RmsMeter.MeasuringTransducers.Count];
                var nextChannel = 2;
                var rmsMeter = (RmsMeterControl) MainLogic.RmsMeter;
                foreach (var transducer in MainLogic.RmsMeter.MeasuringTransducers)
                {
                    if (ReferenceInputChoice == transducer)
                    {
                        channels[index] = ReferenceInputChannel.Index;
                    }
                    else if (MeasuringInputChoice == transducer)
                    {
                        channels[index] = MeasuringInputChannel.Index;
                    }
                    else
                    {
                        channels[index] = nextChannel;
                        if (nextChannel >= InputControl.NumberOfInputChannels)
                        {
                            throw new OutOfHardwareResourcesException();
                        }
                        InputControl[nextChannel].Input = ToMicrophoneInput(transducer);
                        IMeasureInputControl inputControl
                            = rmsMeter.ConnectInput(InputControl[nextChannel]);
                        ApplyCalibration(transducer, inputControl, CorrectionSetting);
                        nextChannel++;
                    }
                    index++;
                }
                rmsMeter.SetMeasuredChannels(channels);
            }

            // A trigger sequence gets this device's linearization. For sweeps it also gets
            // ReferenceValue, which ConfigureReference set for calibrated methods.
            if (Trigger != null)
            {
                Trigger.ApplyLinearization(MeasurementDevice);
                if (SignalKind == SignalType.Sweep ||
                    SignalKind == SignalType.Sweep2)
                {
                    Trigger.SetReferenceLevel(ReferenceValue);
                }
            }
        }

        /// <summary>
        /// The constructor does not call this method. FrequencyHz is set last, to 1000 Hz. The
        /// output is the first of Casing, EarphoneBoth and EarphoneLeft that the hardware supports.
        /// </summary>
        protected virtual void SetDefaults()
        {
            ContinuousMode = false;
            WarbleRate = 25;
            WarbleDepth = 3;
            InputDb = 60;
            CoilCurrentAmps = 0;
            OutputSelection = SelectSupportedOutput(OutputTransducer.Casing, OutputTransducer.EarphoneBoth,
                OutputTransducer.EarphoneLeft);
            ReferenceInputChoice = InputTransducer.ExternalMic;
            MeasuringInputChoice = InputTransducer.Microphone;
            BatteryModel = Battery.Default;
            ContinuousDelayMs = 100;
            PreconditionDelay = 0;
            RepeatCount = 1;
            NoiseFiltering = false;
            RmsEnabled = false;
            ToleranceValue = 1;
            ReferenceKind = ReferenceMethod.None;
            CorrectionSetting = CorrectionCurve.NoCorrection;
            FrequencyHz = 1000;
        }

        /// <summary>
        /// For Coil and Coil100 the level is 20·log10(I/100)+70, so 100 gives 70 and 1000 gives 90.
        /// For Coil2 it is 20·log10(I/6)+70, so 6 gives 70 and 60 gives 90. A current of 0 gives
        /// negative infinity. Other inputs use InputDb+ReferenceValue, for example 60+2.5=62.5.
        /// </summary>
        protected void UpdateReferenceLevel()
        {
            switch (ReferenceInputChoice)
            {
                case InputTransducer.Coil:
                case InputTransducer.Coil100:
                    MeasurementDevice.ReferenceControl.ReferenceLevel =
                        20*Math.Log10(CoilCurrentAmps/(100.0))
                             + 70;
                    break;

                case InputTransducer.Coil2:
                    MeasurementDevice.ReferenceControl.ReferenceLevel =
                        20*Math.Log10(CoilCurrentAmps/(6.0))
                             + 70;
                    break;

                default:
                    MeasurementDevice.ReferenceControl.ReferenceLevel =
                        InputDb + ReferenceValue;
                    break;
            }
        }

        /// <summary>
        /// Builds a ramp that rises by 40 per 24 table indices from the index closest to 4000 up to
        /// the one closest to 8000. It then holds the 8000 value through the index closest to
        /// 10000, and every point is capped at 50. For example, if the 4000 and 8000 indices are 24
        /// apart, the ramp ends at 40 and the plateau is 40. The cap only bites when they are more
        /// than 30 apart.
        /// </summary>
        protected CorrectionCurve BuildCorrectionCurve()
        {
            var curve = new CorrectionCurve();
            var startIndex = OctaveTable.FindClosestIndex(4000, 24);
            var middleIndex = OctaveTable.FindClosestIndex(8000, 24);
            var endIndex = OctaveTable.FindClosestIndex(10000, 24);
            var plateau = 40.0*(middleIndex - startIndex)/24;
            for (var i = startIndex; i <= middleIndex; i++)
            {
                curve[i] = 40.0*(i - startIndex)/24;
                if (curve[i] > 50) curve[i] = 50;
            }
            for (var i = middleIndex + 1; i <= endIndex; i++)
            {
                curve[i] = plateau;
                if (curve[i] > 50) curve[i] = 50;
            }
            return curve;
        }

        /// <summary>
        /// None is skipped. The transducer is mapped before the switch, so a substituted transducer
        /// is calibrated as its substitute.
        /// </summary>
        protected void ApplyCalibration(InputTransducer transducer, 
            IMeasureInputControl inputControl, CorrectionCurve correction)
        {
            if (transducer == InputTransducer.None) return;
            transducer = MapInputTransducer(transducer);
            switch (transducer)
            {
                // Coils are calibrated through MeasurementDevice's reference control rather than
                // inputControl. They set the manual reference value, throw when it converts to 0,
                // and then recompute the reference level from the coil current.
                case InputTransducer.Coil:
                case InputTransducer.Coil100:
                case InputTransducer.Coil2:
                    var referenceControl = MeasurementDevice.ReferenceControl;
                    referenceControl.ManualReferenceValue =
                        (int) Convert.ToInt16(CalibrationData.GetCalibrationValue(transducer));
                    if (referenceControl.ManualReferenceValue == 0)
                    {
                        throw new NotCalibratedException(string.Format(
                            StringTable.GVby3HcRis(1956), transducer), (int) transducer);
                    }
                    UpdateReferenceLevel();
                    break;

                // The custom correction curve is added to the transducer's calibration before
                // sending. A null correction sends the calibration alone.
                default:
                    var calibration = FindCalibration(transducer);
                    if (correction != null)
                    {
                        calibration = calibration + correction;
                    }
                    inputControl.SendCalibration(calibration);
                    break;
            }
        }

        /// <summary>
        /// Coils get a curve built from their single calibration value. Other transducers prefer a
        /// locally stored curve over the calibration data's curve. A missing curve, or one whose
        /// first point is NaN, counts as uncalibrated and throws.
        /// </summary>
        protected virtual CorrectionCurve FindCalibration(InputTransducer transducer)
        {
            switch (transducer)
            {
                case InputTransducer.None:
                    return CorrectionCurve.NoCorrection;

                case InputTransducer.Coil:
                case InputTransducer.Coil100:
                case InputTransducer.Coil2:
                    return new CorrectionCurve(CalibrationData.GetCalibrationValue(transducer),
                        false);

                default:
                    var curve
                        = MainLogic.LocalSettings.GetCurve(transducer)
                        ?? CalibrationData.GetCalibrationCurve(transducer);
                    if (curve == null || double.IsNaN(curve[0]))
                    {
                        throw new NotCalibratedException(string.Format(
                            StringTable.GVby3HcRis(1956), transducer));
                    }
                    return curve;
            }
        }

        protected virtual void OnBatteryCurrent(int index, double current)
        {
            BatteryCurrent(index, current);
        }

        /// <summary>
        /// Asks for two channels in a fixed order, reference then measuring. The returned indices
        /// select the channels from InputControl, so channels[0] and channels[1] must follow that
        /// order.
        /// </summary>
        protected virtual void AssignInputs()
        {
            var channels = MeasurementControl.AssignInputs(new[]
            {
                ToMicrophoneInput(ReferenceInputChoice),
                ToMicrophoneInput(MeasuringInputChoice)
            });
            ReferenceInputChannel = InputControl[channels[0]];
            MeasuringInputChannel = InputControl[channels[1]];
        }

        /// <summary>
        /// Only sweeps are played from a wave file. Any extra level the reference control reports
        /// is taken out of ReferenceValue and ReferenceLevel and put back as playback gain. For
        /// example, an extra level of 6 lowers both by 6 and multiplies the gain by 10^(6/20),
        /// about 1.995.
        /// </summary>
        protected void ConfigureSweepPlayback(IWaveFileControl waveFileControl, AudioSource source)
        {
            if (SignalKind == SignalType.Sweep ||
                SignalKind == SignalType.Sweep2)
            {
                var referenceControl = MeasurementDevice.ReferenceControl;
                var gainFactor = 1.0;
                var extraLevel = referenceControl.ExtraLevel;
                if (extraLevel != 0)
                {
                    Trace.WriteLine(string.Format(
                        StringTable.GVby3HcRis(2138),
                        extraLevel,
                        referenceControl.ReferenceLevel));
                    ReferenceValue -= extraLevel;
                    referenceControl.ReferenceLevel -=
                        extraLevel;
                    gainFactor = Math.Pow(10.0, extraLevel/(20.0));
                }
                waveFileControl.Gain = source.GetGain(SignalKind)
                    *gainFactor;
                waveFileControl.RequestSound = source.GetSoundRequest();
            }
        }

        /// <summary>
        /// Returns the headroom in dB between the source's peak and full scale for sweeps, and 0
        /// for other signals or a zero peak. Full scale is 32767, the largest signed 16-bit value,
        /// divided by the gain. With gain 1 and a peak of 3276.7, the ratio is 10, which gives 20
        /// dB.
        /// </summary>
        protected double CalculateGainDb(HrtfSource source)
        {
            if (SignalKind != SignalType.Sweep &&
                SignalKind != SignalType.Sweep2)
            {
                return 0;
            }
            var peak = source.GetPeak(SignalKind);
            if (peak == 0)
            {
                return 0;
            }
            var fullScale = 32767.0/source.GetGain(SignalKind);
            return 20.0*Math.Log10(fullScale/(peak));
        }

        /// <summary>
        /// Auxiliary channels are all set up, then all started, before the device starts, and they
        /// get AfterStart only once it is running. A hardware error ends the run with its own code
        /// through OnEndMeasurement and raises EndMeasurement. Any other failure ends it with -1
        /// without raising the event. Start passes rethrow true, while the trigger callback passes
        /// false and only gets the cleanup.
        /// </summary>
        private void StartHardware(bool rethrow)
        {
            try
            {
                SetupMeasurement();
                foreach (var channel in AuxiliaryChannels)
                {
                    channel.Setup();
                }
                foreach (var channel in AuxiliaryChannels)
                {
                    channel.Start();
                }
                MeasurementDevice.Start();
                foreach (var channel in AuxiliaryChannels)
                {
                    channel.AfterStart();
                }
                IsRunning = true;
            }
            catch (HardwareErrorException hardwareError)
            {
                OnEndMeasurement(hardwareError.ErrorCode);
                if (rethrow) throw;
            }
            catch (Exception)
            {
                MeasurementEnded(-1);
                if (rethrow) throw;
            }
        }

        private void OnWarning(WarningCode code)
        {
            Warning(code);
        }

        /// <summary>
        /// Sweeps are stored with the FileNameId and no frequency list, and other signals with
        /// Frequencies and no file id, both with the current ReferenceValue. When SaveToOpposite is
        /// set, a second copy goes to the paired transducer, and for sweeps also to the other sweep
        /// type.
        /// </summary>
        private void OnNewReferenceData(byte[] data)
        {
            switch (SignalKind)
            {
                case SignalType.Sweep:
                case SignalType.Sweep2:
                {
                    ReferenceStore.StoreReference(ReferenceInputChoice,
                        OutputSelection,
                        data,
                        SignalKind,
                        null,
                        FileNameId,
                        ReferenceValue
                        );
                    if (SaveReferenceDataToOppposite == true)
                    {
                        // For BumpMachine and EarphoneTransducer this throws after the first copy
                        // has already been stored.
                        var oppositeTransducer = GetOppositeTransducer(ReferenceInputChoice);
                        var oppositeSignal = GetOppositeSignalType(SignalKind);
                        ReferenceStore.StoreReference(oppositeTransducer,
                            OutputSelection,
                            data,
                            oppositeSignal,
                            null,
                            FileNameId,
                            ReferenceValue
                            );
                    }
                    break;
                }
                default:
                    ReferenceStore.StoreReference(ReferenceInputChoice,
                        OutputSelection,
                        data,
                        SignalKind,
                        Frequencies,
                        null,
                        ReferenceValue
                        );
                    if (SaveReferenceDataToOppposite == true)
                    {
                        var oppositeTransducer = GetOppositeTransducer(ReferenceInputChoice);
                        ReferenceStore.StoreReference(oppositeTransducer,
                            OutputSelection,
                            data,
                            SignalKind,
                            Frequencies,
                            null,
                            ReferenceValue
                            );
                    }
                    break;
            }
        }

        private SignalType GetOppositeSignalType(SignalType signalType)
        {
            switch (signalType)
            {
                case SignalType.Sweep:
                    return SignalType.Sweep2;
                case SignalType.Sweep2:
                    return SignalType.Sweep;
                default:
                    return signalType;
            }
        }

        /// <summary>
        /// Pairs TactileTransducer with Casing, and CasingAccelerometer with
        /// RigidCouplerAccelerometer, in both directions. BumpMachine and EarphoneTransducer have
        /// no pair and throw. All other transducers map to themselves.
        /// </summary>
        private InputTransducer GetOppositeTransducer(InputTransducer transducer)
        {
            switch (transducer)
            {
                case InputTransducer.TactileTransducer:
                    return InputTransducer.Casing;

                case InputTransducer.Casing:
                    return InputTransducer.TactileTransducer;

                case InputTransducer.CasingAccelerometer:
                    return InputTransducer.RigidCouplerAccelerometer;

                case InputTransducer.RigidCouplerAccelerometer:
                    return InputTransducer.CasingAccelerometer;

                case InputTransducer.BumpMachine:
                case InputTransducer.EarphoneTransducer:
                    throw new ArgumentException(
                        StringTable.GVby3HcRis(2214));

                default:
                    return transducer;
            }
        }

        /// <summary>
        /// Fires once the trigger sequence completes. It unsubscribes first so a later sequence
        /// cannot start the hardware twice.
        /// </summary>
        void OnTriggerFinished(int errorCode)
        {
            Trigger.MeasurementFinished -= OnTriggerFinished;
            StartHardware(false);
        }

        /// <summary>
        /// Returns the first candidate whose hardware output is in SupportedOutputs. For example,
        /// when Casing is unsupported but EarphoneBoth is supported, it returns EarphoneBoth. When
        /// none match, FirstOrDefault gives the enum's zero value.
        /// </summary>
        OutputTransducer SelectSupportedOutput(params OutputTransducer[] outputTransducers)
        {
            return
                Enumerable.FirstOrDefault<OutputTransducer>(
                    Enumerable.Select(
                        Enumerable.Where(
                            Enumerable.Select((IEnumerable<OutputTransducer>) outputTransducers,
                                transducer => new
                                              {
                                                  transducer, output = ToHardwareOutput(transducer)
                                              }),
                            pair => SupportedOutputs.Contains(pair.output)),
                        pair => pair.transducer));
        }

        private static readonly MaxLevels DefaultMaxLevels;
        protected SignalType SignalKind;
        protected int FrequencyHz;
        protected double WarbleRate;
        protected double WarbleDepth;
        protected double InputDb;
        protected double CoilCurrentAmps;
        protected OutputTransducer OutputSelection;
        protected InputTransducer ReferenceInputChoice;
        protected InputTransducer MeasuringInputChoice;
        protected Battery BatteryModel;
        protected bool ContinuousMode;
        protected int ContinuousDelayMs;
        protected int PreconditionDelay;
        protected int RepeatCount;
        protected bool NoiseFiltering;
        protected bool RmsEnabled;
        protected double ToleranceValue;
        protected ReferenceMethod ReferenceKind;
        protected CorrectionCurve CorrectionSetting;
        protected MaxLevels MeasuringMaxLevels;
        protected static readonly OctaveFrequencies OctaveTable;
        /// <summary>
        /// Set by StartHardware on success, or by Start while a trigger is pending, and cleared
        /// only in MeasurementEnded. The live-update setters check it before touching
        /// MeasurementDevice.
        /// </summary>
        protected bool IsRunning;
        /// <summary>
        /// This file never assigns it, yet Start, Stop, setup and several setters dereference it.
        /// </summary>
        protected IMeasurement MeasurementDevice;
        protected readonly MainHitRemLogic MainLogic;
        protected readonly IInputControl InputControl;
        protected readonly IOutputControl OutputControl;
        protected readonly IMeasurementControl MeasurementControl;
        protected readonly LinearizationChecker ReferenceStore;
        protected readonly CalibrationBase CalibrationData;
        protected readonly HitRemMonitor MonitorUnit;
        protected readonly AuxiliarySignalController SecondaryChannelInstance;
        protected IInput ReferenceInputChannel;
        protected IInput MeasuringInputChannel;
        protected readonly IOutput ReferenceOutputChannel;
        protected readonly IOutput AuxOutputChannel;
        protected readonly IAuxiliaryChannel[] AuxiliaryChannels;
        /// <summary>
        /// May be null. When it is set and incomplete at Start, the hardware start waits for its
        /// MeasurementFinished event.
        /// </summary>
        protected MeasurementSequence Trigger;
        /// <summary>
        /// Loaded for calibrated reference methods, lowered in ConfigureSweepPlayback and written
        /// with every stored reference. Non-coil reference levels add it to InputDb.
        /// </summary>
        protected double ReferenceValue;

        /// <summary>
        /// Maps a transducer to the one it is handled as. MapInputTransducer returns the input
        /// unchanged when it has no key here.
        /// </summary>
        internal static readonly Dictionary<InputTransducer, InputTransducer> InputMapping;

        private readonly HardwareOutput[] 
            SupportedOutputs;
        /// <summary>
        /// Serialises Start, Stop and MeasurementEnded, so a hardware end callback and a user Stop
        /// cannot release the slot or flip IsRunning at the same time.
        /// </summary>
        private readonly object SyncRoot;
        private bool SaveToOpposite;
    }
}
