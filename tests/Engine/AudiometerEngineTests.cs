/*
 * Runs the audiometer engine on a HardwareControl over a connected SimulatedCommunication and
 * checks that settings made through MainLogic's tone, speech and Weber logics, or on the
 * IAudiometer directly, arrive at the hardware output and audiometer control. The constructor
 * builds the chain every test shares: communication, hardware control, a standard with free-field
 * corrections, calibration values of 100.0 for the earphone, and an AudMeasurementFactory whose
 * GrantingLogic grants every start. EngineHardware passes that factory to MainLogic as its device,
 * and Output reads the first output control so assertions see what the hardware received. xUnit
 * builds a new instance for each test, so each test starts on a fresh device.
 */
using System.Collections.Generic;
using System.Linq;
using AuditBaseCommunication;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic;
using ZALNERO.AUD.SettingsData;
using Xunit;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.AudiometerCore;
using ZenveNo.AudiometerCore.Calibration;
using ZenveNo.CommonTools;
using ZenveNo.CommonTools.InterfaceTools;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using OutputTransducer = ZenveNo.GeneralHardware.Audiometer.OutputTransducer;
using SignalType = ZenveNo.GeneralHardware.Audiometer.SignalType;
using FilterType = ZenveNo.GeneralHardware.Audiometer.FilterType;

namespace Tests.Engine
{
    /// <summary>
    /// The engine on the Magnum hardware control over the simulated device link, built as 015's
    /// AudiometerDevice builds it, and 004's logic on it as MainLogic is built in Program.cs; the
    /// start is granted by the test (behind the licence check).
    /// </summary>
    public class AudiometerEngineTests
    {
        private readonly HardwareControl hardwareControl;
        private readonly CalibrationValues calibration;
        private readonly IAudiometer audiometer;

        /// <summary>
        /// The communication is connected before the hardware control is built on it, and the
        /// hardware control is connected before CalibrationFeatures and CalibrationValues are
        /// created from it.
        /// </summary>
        public AudiometerEngineTests()
        {
            SimulatedCommunication communication = new SimulatedCommunication("Magnum");
            communication.Connect(0);
            hardwareControl = new HardwareControl(communication, true);
            hardwareControl.Connect();
            CalibrationConditions conditions = new CalibrationConditions(null);
            AudiometerStandard standard = new AudiometerStandard(AudiometerStandard.LoadAudiometerStandard(), conditions);
            CustomFreeFieldStandard custom = new CustomFreeFieldStandard();
            // The same custom free-field standard goes to the standard's corrections, to
            // CalibrationValues and to the factory.
            standard.StandardCorrections = new IStandardCorrection[] { new FreeFieldConfigurationStandard(AudiometerStandard.LoadAudiometerStandard()), custom };
            CalibrationFeatures features = new CalibrationFeatures(hardwareControl);
            calibration = new CalibrationValues(hardwareControl, custom, new FreeFieldSetup(), features);
            ((TransducerSetup)calibration.GetTransducerSetup(OutputTransducer.Earphone)).TransducerType = TransducerType.TDH39;
            // Every tone frequency gets 100.0; CalibratedFrequencies_AreTheStoredPointsOfTheOutput
            // expects exactly these eleven values back, and none for the bone conductor, which is
            // given no value here.
            foreach (int frequency in new[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 })
                calibration.SetCalibrationValue(calibration.GetCalibrationElement(OutputTransducer.Earphone, SignalType.Tone, frequency, FilterType.Standard), 100.0);
            calibration.SetCalibrationValue(calibration.GetCalibrationElement(OutputTransducer.Earphone, SignalType.Speech, 0, FilterType.Standard), 100.0);
            // The calibration object serves as both calibration arguments; every start the
            // factory's measurements request goes to GrantingLogic, which grants it.
            factory = new AudMeasurementFactory(new GrantingLogic(), hardwareControl, new InterfaceProvider(), calibration, calibration,
                standard, custom, null, features, new FeatureTable());
            // Used directly by the last two tests, without MainLogic.
            audiometer = factory.CreateMeasurement<IAudiometer>();
        }

        private readonly AudMeasurementFactory factory;

        /// <summary>The device as MainLogic sees it, handing out this engine.</summary>
        internal IGeneralHardware Hardware
        {
            // A new EngineHardware on each read, without a file handler, so its GetInterface
            // returns default for every type.
            get { return new EngineHardware(factory); }
        }

        internal IOutput Output
        {
            // The first output control of the hardware; the assertions read its transducer, signal
            // and attenuator level.
            get { return hardwareControl.GetControlInterface<IOutputControl>()[0]; }
        }

        [Fact]
        public void ToneLogicsLevelFrequencyOutputAndToneSwitch_ReachTheHardwareChannel()
        {
            var communicator = new AuditBaseCommunicatorFactory().Create();
            var logic = new MainLogic(communicator.MessageBoard, new EngineHardware(factory), new ProtocolManager(), new SessionManager(), new GeneralSettings());
            var tone = logic.ToneTestLogic;
            tone.Activate();
            // Channel 1 to the right ear is expected below to select the Magnum's right earphone
            // output.
            tone.OutputChannel1 = OutputChannel.Right;
            tone.Frequency = 1000;
            // At 1000 Hz: 100 − (40 + 7.0) gives the 53.0 asserted below.
            tone.IntensityChannel1 = 40;
            tone.ToneSwitchChannel1 = true;

            Assert.Equal(ZenveNo.HardwareControl.Hardware.OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_EARPHONE_INSITU, Output.Output);
            Assert.Equal(1000, Output.Signal.Frequency);
            // 100 dB SPL at 0 dB attenuation, 40 dB HL + 7.0 dB reference (TDH39 at 1 kHz).
            Assert.Equal(53.0, Output.AttenuatorLevel, 3);
            Assert.True(hardwareControl.GetControlInterface<IAudiometerControl>()[0].ToneSwitch.ToneSwitch);

            // Multi pulses, which the logic offers beside single pulses, pulse the tone.
            tone.PulseType = PulseType.MultiPulse;
            Assert.Equal(PulseMode.OnOffPulsing, hardwareControl.GetControlInterface<IAudiometerControl>()[0].Pulse.PulseMode);
        }

        [Fact]
        public void MonitorTalkBackAndTalkForwardOfTheToneLogic_ReachTheHardware()
        {
            var communicator = new AuditBaseCommunicatorFactory().Create();
            var tone = new MainLogic(communicator.MessageBoard, new EngineHardware(factory), new ProtocolManager(), new SessionManager(), new GeneralSettings()).ToneTestLogic;
            tone.Activate();
            tone.OutputChannel1 = OutputChannel.Right;
            IAudiometerControl control = hardwareControl.GetControlInterface<IAudiometerControl>();

            tone.MonitorLogic.Channel1Enabled = true;
            tone.MonitorLogic.MonitorLevel = 50;
            // Enabling channel 1 alone must switch the monitor on for its first channel and leave
            // the second off.
            Assert.True(control.Monitor1.On && control.Monitor1[0] && !control.Monitor1[1]);
            Assert.Equal(50.0, control.Monitor1.Level, 3);

            tone.TalkBackLogic.Enabled = true;
            tone.TalkBackLogic.TalkBackLevel = 60;
            Assert.True(control.TalkBack.SoundOn);
            Assert.Equal(60.0, control.TalkBack.Level, 3);

            // Switched on before any gain is set, the talk forward presents without one.
            tone.TalkForwardLogic.Enabled = true;
            tone.TalkForwardLogic.Level = 60;
            // The same 20.5 as with the gain of 0 set below, so an unset gain acts here as no
            // gain.
            Assert.Equal(20.5, Output.AttenuatorLevel, 3);
            tone.TalkForwardLogic.Enabled = false;

            // The program's controller sets the stored gain before the talk forward is switched on.
            tone.TalkForwardLogic.InputCalibration = 0;
            tone.TalkForwardLogic.Enabled = true;
            tone.TalkForwardLogic.Level = 60;
            // Magnum presents an outside signal on its recordings generator: 100 dB SPL speech
            // calibration less 60 dB HL and the TDH39's 19.5 dB speech reference.
            Assert.Equal(ZenveNo.HardwareControl.Hardware.SignalType.Recordings, Output.Signal.SignalType);
            Assert.Equal(20.5, Output.AttenuatorLevel, 3);
            // The tone channel waits while the talk forward has its output; the gain adds to the
            // calibration.
            tone.IntensityChannel1 = 30;
            tone.TalkForwardLogic.InputCalibration = 10;
            // The intensity of 30 leaves the level alone while the talk forward holds the output,
            // and the gain of 10 raises 20.5 to 30.5.
            Assert.Equal(30.5, Output.AttenuatorLevel, 3);
            tone.TalkForwardLogic.Enabled = false;
            // Switching the talk forward off gives the output back to the tone channel's sine
            // signal.
            Assert.Equal(ZenveNo.HardwareControl.Hardware.SignalType.SineTone, Output.Signal.SignalType);
        }

        [Fact]
        public void SpeechLogicOffersTheCalibratedInputs_AndTheirInputCalibrationMovesTheLevel()
        {
            var communicator = new AuditBaseCommunicatorFactory().Create();
            var speech = new MainLogic(communicator.MessageBoard, new EngineHardware(factory), new ProtocolManager(), new SessionManager(), new GeneralSettings()).SpeechTestLogic;
            speech.Activate();
            speech.OutputChannel1 = OutputChannel.Right;

            // Ordered by enum value, so the check does not depend on the order the logic offers
            // the inputs in.
            Assert.Equal(new[] { InputChannel.Mic1, InputChannel.Mic2, InputChannel.CD1, InputChannel.CD2 }, speech.AvailebelSignals(Channel.Ch1).OrderBy(i => i).ToArray());

            speech.InputChannel1 = InputChannel.CD1;
            speech.IntensityChannel1 = 40;
            double attenuation = Output.AttenuatorLevel;
            speech.InputLevelLogic.SetLevel(ZenveNo.GeneralHardware.Audiometer.SignalType.CD1SpeechSignal, 5);
            // A 5 dB input level on CD1 is expected to raise the attenuation by exactly 5.
            Assert.Equal(attenuation + 5.0, Output.AttenuatorLevel, 3);
        }

        [Fact]
        public void WeberLogic_PresentsOnMagnumsBoneVibrator()
        {
            var communicator = new AuditBaseCommunicatorFactory().Create();
            var weber = new MainLogic(communicator.MessageBoard, new EngineHardware(factory), new ProtocolManager(), new SessionManager(), new GeneralSettings()).WeberTestLogic;
            weber.Activate();

            // Activation alone, with no channel set, is expected to select the left bone output.
            Assert.Equal(ZenveNo.HardwareControl.Hardware.OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_BONE_LEFT, Output.Output);
        }

        [Fact]
        public void StandardReference_ChangesTheAttenuation_AndTheRangeLimitsTheLevel()
        {
            // Started directly on the engine; GrantingLogic lets the start through.
            audiometer.Start();
            IVirtualChannel channel = audiometer.VirtualChannel1;
            channel.HardwareChannel1.Output = OutputTransducer.TDH39_Left;
            channel.Frequency = 4000;
            channel.Level = 40;
            // The 4 kHz reference is 9.5 dB.
            Assert.Equal(50.5, Output.AttenuatorLevel, 3);

            // 100 dB SPL calibration less the 9.5 dB reference caps the level at 90 dB HL.
            Assert.Equal(90.0, channel.HardwareChannel1.MaxLevel);
            channel.Level = 120;
            // The 120 dB HL request is held at the 90 dB maximum: 100 − (90 + 9.5) = 0.5.
            Assert.Equal(0.5, Output.AttenuatorLevel, 3);
        }

        [Fact]
        public void CalibratedFrequencies_AreTheStoredPointsOfTheOutput()
        {
            // The earphone answers with the eleven frequencies calibrated in the constructor, in
            // ascending order; the bone conductor has none.
            Assert.Equal(new[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 }, audiometer.GetCalibratedFrequencies(OutputTransducer.TDH39_Right, SignalType.Tone, FilterType.Standard).ToArray());
            Assert.Empty(audiometer.GetCalibratedFrequencies(OutputTransducer.B71, SignalType.Tone, FilterType.Standard));
        }

        /// <summary>
        /// The device as MainLogic sees it: CreateMeasurement hands out the engine, as a device
        /// adapter's measurement factory does.
        /// </summary>
        /// <summary>The engine, and the file handler where the adapter has one, as the adapter gives them once started.</summary>
        internal class EngineHardware : IGeneralHardware
        {
            private readonly AudMeasurementFactory factory;
            private readonly object fileHandler;

            /// <summary>
            /// The file handler is optional; with none, GetInterface has nothing to hand out.
            /// </summary>
            public EngineHardware(AudMeasurementFactory factory, object fileHandler = null)
            {
                this.factory = factory;
                this.fileHandler = fileHandler;
            }

            /// <summary>
            /// Connection members give fixed answers: always connected, serial 1, no detected
            /// hardware and no running measurement.
            /// </summary>
            public bool Connect(long serial) { return true; }
            public void Disconnect() { }
            public IList<long> DetectedHardware { get { return new List<long>(); } }
            public bool Connected { get { return true; } }
            public long Serial { get { return 1; } }
            public string ProductName { get { return "Engine"; } }
            public ConnectionType ConnectionType { get { return ConnectionType.Simulated; } }
            public IMeasurement RunningMeasurement { get { return null; } }
            public T CreateMeasurement<T>() { return factory.CreateMeasurement<T>(); }
            /// <summary>
            /// Hands out the file handler only when it is a T; otherwise returns default(T), which
            /// is null for reference types.
            /// </summary>
            public T GetInterface<T>() { return fileHandler is T handler ? handler : default(T); }
            public bool GetFeatureSupported(string className) { return false; }
            /// <summary>
            /// The empty accessors drop every handler, so a lost connection is never reported.
            /// </summary>
            public event ConnectionLostDelegate ConnectionLost { add { } remove { } }
        }

        private class ProtocolManager : IProtocolManager
        {
            /// <summary>
            /// Starts with an empty Protocol; the change event drops its handlers and never fires.
            /// </summary>
            public Protocol CurrentProtocol { get; set; } = new Protocol();
            public event CurrentProtocolChangedDelegate CurrentProtocolChanged { add { } remove { } }
        }

        /// <summary>
        /// Grants every start request; a measurement that starts becomes ActiveMeasurement, monitor
        /// activities are granted without being recorded.
        /// </summary>
        private class GrantingLogic : IMeasurementLogic
        {
            public IMeasurement ActiveMeasurement { get; private set; }

            public bool RequestStart(IMeasurement measurement)
            {
                ActiveMeasurement = measurement;
                return true;
            }

            public bool RequestStart(IMonitorActivity activity)
            {
                return true;
            }

            public void StopMeasurement(IMeasurement measurement)
            {
                // Clears the active measurement whichever measurement is passed.
                ActiveMeasurement = null;
            }
        }
    }
}
