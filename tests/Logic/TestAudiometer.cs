/*
 * Stands in for a connected audiometer so tests can run the logic and then inspect what it set.
 * TestHardware returns its one TestAudiometer from CreateMeasurement whatever type is asked for.
 * The audiometer's two channels are TestChannel objects that simply keep every value the logic
 * writes to them. Calibration levels and played wave data are collected in public fields. Talk,
 * monitor and event members are inert, so no patient response or end-of-measurement notice ever
 * reaches the logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace Tests.Logic
{
    /// <summary>
    /// The tests' own audiometer: records what the logic sets; air, bone and speech signals are
    /// calibrated from 125 Hz to 8000 Hz (speech signals at 1000 Hz only).
    /// </summary>
    internal class TestAudiometer : IAudiometer
    {
        /// <summary>
        /// Eleven frequencies, used both as the calibrated list for tone and narrow-band noise and
        /// as the source of each channel's MaxLevels.
        /// </summary>
        public static readonly int[] Frequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        public TestChannel Channel1 = new TestChannel();
        public TestChannel Channel2 = new TestChannel();
        /// <summary>
        /// Each PlayWave call appends its array in call order, and StopWave leaves the list
        /// unchanged, so tests see every wave ever played.
        /// </summary>
        public List<byte[]> PlayedWaves = new List<byte[]>();
        /// <summary>
        /// Keyed by signal type, so a second SetInputCalibration for the same type overwrites the
        /// first level rather than adding another.
        /// </summary>
        public Dictionary<SignalType, double> InputCalibrations = new Dictionary<SignalType, double>();

        public IVirtualChannel VirtualChannel1 { get { return Channel1; } }
        public IVirtualChannel VirtualChannel2 { get { return Channel2; } }
        public IEnumerable<OutputTransducer> SupportedOutputs { get; set; } = new[] { OutputTransducer.SR50, OutputTransducer.BC425_Left, OutputTransducer.EarPhone_Right, OutputTransducer.EarPhone_Left };
        public IEnumerable<SignalType> SupportedSignals { get; set; } = new[] { SignalType.Tone, SignalType.NarrowBandNoise, SignalType.SpeechNoise, SignalType.ExternalPulseSwitch };

        public IEnumerable<int> GetCalibratedFrequencies(OutputTransducer output, SignalType signalType, FilterType filterType)
        {
            // Tone and NarrowBandNoise get all eleven frequencies. Any other type, for example
            // SpeechNoise or ExternalPulseSwitch, gets a new one-element array holding 1000.
            // Output and filter type are ignored.
            return signalType == SignalType.Tone || signalType == SignalType.NarrowBandNoise ? Frequencies : new[] { 1000 };
        }

        public bool GetSupportsLinear(OutputTransducer output, SignalType signalType) { return true; }
        public bool GetSupportsEquivalentFreeField(OutputTransducer output, SignalType signalType) { return false; }
        public void SetInputCalibration(SignalType signalType, double level) { InputCalibrations[signalType] = level; }
        public void PlayWave(byte[] waveData) { PlayedWaves.Add(waveData); }
        public void StopWave() { }
        public FreeFieldMode FreeFieldMode { get; set; }
        public double WarbleFrequency { get; set; }
        public ITalkBack TalkBack { get { return null; } }
        public ITalkForward TalkForward { get { return null; } }
        public ITalkForward TalkForwardIntercom { get { return null; } }
        public IAudiometerMonitor Monitor1 { get { return null; } }
        public IMonitorOutput AssistantMonitorOutput { get { return null; } }
        /// <summary>
        /// The empty add and remove accessors drop every subscriber, so this event can never reach
        /// anyone.
        /// </summary>
        public event PatientResponseDelegate OnPatientResponse { add { } remove { } }

        public int MeasurementId { get { return 1; } }
        public Type GetInterfaceType { get { return typeof(IAudiometer); } }
        /// <summary>
        /// False until Start is called; Start and Stop only flip this flag.
        /// </summary>
        public bool Running { get; private set; }
        public void Start() { Running = true; }
        public void Stop() { Running = false; }
        public bool GetFeatureSupported(string feature) { return false; }
        public event EndMeasurementDelegate EndMeasurement { add { } remove { } }
    }

    internal class TestChannel : IVirtualChannel, IHardwareChannel, IAudiometerPulse
    {
        /// <summary>
        /// Returns the channel itself, as Pulse does, so values set through the hardware channel or
        /// pulse interface land in the same properties a test reads on Channel1 or Channel2.
        /// </summary>
        public IHardwareChannel HardwareChannel1 { get { return this; } }
        public SignalType SignalType { get; set; }
        public IAudiometerPulse Pulse { get { return this; } }
        public bool ToneSwitch { get; set; }
        public ToneSwitchMode ToneSwitchMode { get; set; }
        public bool Mute { get; set; }
        public bool ExtendedRange { get; set; }
        public double Level { get; set; }
        public LevelMode LevelMode { get; set; }
        public int Frequency { get; set; }
        public FilterType FilterType { get; set; }

        public OutputTransducer Output { get; set; }
        public ExtendedRangeMode ExtendedRangeMode { get; set; }
        public double MinLevel { get { return -10; } }
        public double MaxLevel { get { return 120; } }
        /// <summary>
        /// Built anew from Frequencies on each enumeration: eleven tone entries, each capped at
        /// 120, matching MaxLevel.
        /// </summary>
        public IEnumerable<LevelInfo> MaxLevels { get { return TestAudiometer.Frequencies.Select(f => new LevelInfo(SignalType.Tone, f, 120)); } }
        public event SoundChangeDelegate SoundChange { add { } remove { } }
        public event VuMeterDelegate VuMeterData { add { } remove { } }

        public int OnTime { get; set; }
        public int OffTime { get; set; }
        public PulsePresentation PulsePresentation { get; set; }
    }

    /// <summary>
    /// A connected device that hands out the test audiometer and no other interface.
    /// </summary>
    internal class TestHardware : IGeneralHardware
    {
        /// <summary>
        /// One instance per TestHardware, so every CreateMeasurement call hands back the same
        /// audiometer and a test can inspect what the logic did through it.
        /// </summary>
        public readonly TestAudiometer Audiometer = new TestAudiometer();

        public bool Connect(long serial) { return true; }
        public void Disconnect() { }
        public IList<long> DetectedHardware { get { return new List<long>(); } }
        public bool Connected { get { return true; } }
        public long Serial { get { return 1; } }
        public string ProductName { get { return "Test"; } }
        public ConnectionType ConnectionType { get { return ConnectionType.Simulated; } }
        public IMeasurement RunningMeasurement { get { return null; } }
        /// <summary>
        /// The cast through object compiles for any T but throws InvalidCastException at run time
        /// unless TestAudiometer implements T. GetInterface below instead returns null for any
        /// reference type.
        /// </summary>
        public T CreateMeasurement<T>() { return (T)(object)Audiometer; }
        public T GetInterface<T>() { return default(T); }
        public bool GetFeatureSupported(string className) { return false; }
        public event ConnectionLostDelegate ConnectionLost { add { } remove { } }
    }
}
