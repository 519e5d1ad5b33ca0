using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using AuditBaseCommunication;
using Xunit;
using ZALNERO.ABControlPanel.Configuration;
using ZALNERO.ABControlPanel.Controllers.Speech;
using ZALNERO.ABControlPanel.Controllers.Tone;
using ZALNERO.ABControlPanel.Keyboard;
using ZALNERO.ABControlPanel.Utilities;
using ZALNERO.ABControlPanel.Views;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic;
using ZALNERO.AUD.SettingsData;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.AudiometerCore;
using ZenveNo.AudiometerCore.Calibration;
using ZenveNo.CommonTools.InterfaceTools;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.License;
using ZenveNo.StandardCommunication;
using ZenveNo.UsbCommunication;
using ZALNERO.Thor.Common.Hardware;
using ZALNERO.Thor.Common.HardwareControl;
using HardwareOutputTransducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;
using IMeasurement = ZenveNo.GeneralHardware.IMeasurement;
using IRmsMeasurement = ZenveNo.HardwareControl.HitRem.IRmsMeasurement;

namespace Tests.Thor
{
    public class ThorHardwareTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets fresh hardware and Dispose
        /// disconnects it afterwards.
        /// </summary>
        private readonly IGeneralHardware hardware = ThorHardwareCreator.CreateHardware();

        public void Dispose()
        {
            hardware.Disconnect();
        }

        /// <summary>
        /// Connects as 001's HardwareConnector does: a connect that throws counts as not connected
        /// and is tried again. The first one ends in the licence loader, which picks the checker
        /// by a hidden GUID string that matches no type (README, 008).
        /// </summary>
        private static void Connect(Func<bool> connect)
        {
            try
            {
                // The bool result is dropped: callers check the connected state with a second,
                // direct Connect call.
                connect();
            }
            catch (NullReferenceException)
            {
            }
        }

        [Fact]
        public void Connect_OnTheUsbStandIn_ReadsTheThorDevice()
        {
            // The first connect goes through the wrapper; the second, asserted one must then
            // succeed without throwing.
            Connect(() => hardware.Connect(0));

            Assert.True(hardware.Connect(0));
            Assert.Equal("Thor USB", hardware.ProductName);
            Assert.Equal(new Version(2, 4, 17, 0), hardware.GetInterface<ZenveNo.GeneralHardware.Auxiliary.IVersionInfo>().FirmwareVersion);
        }

        [Fact]
        public void CreateMeasurement_ReachesTheEngineAndHitRem_AndTheEngineStartIsRefusedWithoutLicence()
        {
            Connect(() => hardware.Connect(0));

            IAudiometer audiometer = hardware.CreateMeasurement<IAudiometer>();

            Assert.Equal("ZenveNo.AudiometerCore", audiometer.GetType().Namespace);
            Assert.Equal("ZenveNo.HitRemCore", hardware.CreateMeasurement<ZenveNo.GeneralHardware.HitRem.IRmsMeasurement>().GetType().Assembly.GetName().Name);
            // The engine measurement is created without trouble, but starting it needs a licence
            // that the test setup never grants.
            Assert.Throws<NotLicensedException>(() => audiometer.Start());
            // Two lookups must return the same instance, and it must be the concrete
            // AudiometerStandard.
            Assert.Same(hardware.GetInterface<IAudiometerStandard>(), hardware.GetInterface<IAudiometerStandard>());
            Assert.IsType<AudiometerStandard>(hardware.GetInterface<IAudiometerStandard>());
        }

        [Fact]
        public void Calibration_SavedToTheDeviceSlot_IsLoadedBack_AndTravelsThroughAFile()
        {
            Connect(() => hardware.Connect(0));
            var information = hardware.GetInterface<ICalibrationInformation>();
            var manager = hardware.GetInterface<ICalibrationManager>();
            int externalSaves = 0;
            // Counts how often a save is handed on as external data, so the test can tell a
            // successful save from a failed one.
            manager.ExternalDataSave += () => externalSaves++;
            information.CalibrationContact = "Service desk 42";
            manager.Save();
            // Clearing the contact after the save shows that Reload takes the value from the
            // device slot, not from memory.
            information.CalibrationContact = "";

            manager.Reload();
            Assert.Equal("Service desk 42", information.CalibrationContact);
            // Exactly one external save has been counted for the one successful Save so far.
            Assert.Equal(1, externalSaves);
            Assert.Equal(ErrorCodeSave.SUCCESS, manager.ErrorCodeSave);
            // A fixed seed gives the same 40000 printable ASCII characters (codes 33 to 126) on
            // every run.
            var random = new Random(1);
            information.CalibrationContact = new string(Enumerable.Range(0, 40000).Select(i => (char)random.Next(33, 127)).ToArray());
            // A contact this long must make Save throw and set FAILED, and the external-save count
            // stays at 1.
            Assert.ThrowsAny<Exception>(() => manager.Save());
            Assert.Equal(ErrorCodeSave.FAILED, manager.ErrorCodeSave);
            Assert.Equal(1, externalSaves);
            // A short contact is restored so the export below carries a known value.
            information.CalibrationContact = "Service desk 42";

            // GetTempFileName creates an empty file, and the export's Save overwrites it.
            string file = Path.GetTempFileName();
            manager.Export(ImportExportOption.All).Save(file);
            information.CalibrationContact = "";
            XmlDocument exported = new XmlDocument();
            exported.Load(file);
            // The file is deleted before Import, so the import reads only the XmlDocument already
            // loaded into memory.
            File.Delete(file);
            manager.Import(exported.DocumentElement, ImportExportOption.All);
            Assert.Equal("Service desk 42", information.CalibrationContact);
        }

        [Fact]
        public void CustomMaximum_CapsTheCalibrationOfItsTransducer()
        {
            IStandardCorrection correction = CustomMaximum();
            var info = new CalibrationInfo(ZenveNo.GeneralHardware.Audiometer.SignalType.Tone, 1000, FilterType.FlatNonLinear, 7.5, -10, 120, 0, 127.5);

            // The S14 tone at 1000 Hz has the custom 110 dB maximum set in CustomMaximum, so the
            // correction lowers the maximums in the info.
            info = correction.CorrectCalibrationInfo(info, TransducerType.S14, FreeFieldMode.NoFreeField, 0);

            Assert.Equal(110, info.MaxLevelSPL);
            Assert.Equal(102, info.MaxLevelHL);
        }

        [Fact]
        public void CustomMaximum_IsAnHlLevelInHlMode_AndTheSplMaximumInSplMode()
        {
            IStandardCorrection correction = CustomMaximum();
            var level = new LevelInfo(ZenveNo.GeneralHardware.Audiometer.SignalType.Tone, 1000, 120);
            // The conversion is passed by ref and reused for both calls below, so any change the
            // first call makes is seen by the second.
            double conversion = 7.5;

            // The same 120 dB request comes back as 102 in HL mode and as the 110 SPL maximum in
            // SPL mode.
            Assert.Equal(102, correction.CorrectLevelInfo(level, TransducerType.S14, ref conversion, FilterType.FlatNonLinear, LevelMode.Db_HL, FreeFieldMode.NoFreeField, 0).Level);
            Assert.Equal(110, correction.CorrectLevelInfo(level, TransducerType.S14, ref conversion, FilterType.FlatNonLinear, LevelMode.DB_SPL, FreeFieldMode.NoFreeField, 0).Level);
        }

        /// <summary>
        /// The correction of the engine's standard, after connecting, with a maximum of 110 dB SPL for
        /// the S14's tone at 1000 Hz.
        /// </summary>
        private IStandardCorrection CustomMaximum()
        {
            Connect(() => hardware.Connect(0));
            ICustomStandard custom = hardware.GetInterface<ICustomStandard>();
            // The standard is switched on before its maximums are set.
            custom.Active = true;
            custom.SetMaximumLevels(TransducerType.S14, new[] { new LevelInfo(ZenveNo.GeneralHardware.Audiometer.SignalType.Tone, 1000, 110) });
            // The cast assumes the custom standard object also implements IStandardCorrection;
            // otherwise it throws InvalidCastException.
            return (IStandardCorrection)custom;
        }
    }

    /// <summary>
    /// The Thor hardware control on the USB stand-in, as the adapter builds it.
    /// </summary>
    public class ThorControlTests
    {
        // Command codes of the Thor protocol (008 CommandCode).
        private const ushort SetFrequency = 0x200A;
        private const ushort SyncSwitchOnOff = 0x200F;
        private const ushort SetTransducerType = 0x2016;
        private const ushort AttenuatorLevel = 0x2019;
        private const ushort KeyEvent = 0x1403;

        private readonly UsbCommunication link = new UsbCommunication(ThorDevice.ProductId);
        private readonly IHardwareControl control;

        public ThorControlTests()
        {
            // The link is connected first, because the control is built on a link that is already
            // open.
            link.Connect(0);
            control = ThorControlCreator.CreateThorControl(link, ThorDevice.ProductId);
            try
            {
                control.Connect();
            }
            catch (NullReferenceException)
            {
                // The licence loader at the end of Connect (see ThorHardwareTests.Connect).
            }
        }

        [Fact]
        public void RmsMeasurement_RunsOnTheDeviceEvents_ToItsResult()
        {
            // The measurement is taken from the control's measurement interface, not from the
            // general hardware.
            IRmsMeasurement rms = control.GetControlInterface<IMeasurementControl>().CreateMeasurement<IRmsMeasurement>();
            // Input 0 is the reference and input 1 the measured input; output 0 drives the
            // reference.
            rms.ReferenceControl.Input = control.GetControlInterface<ZenveNo.HardwareControl.Hardware.IInputControl>()[0];
            rms.MeasureInputControl.Input = control.GetControlInterface<ZenveNo.HardwareControl.Hardware.IInputControl>()[1];
            rms.ReferenceControl.Output = control.GetControlInterface<ZenveNo.HardwareControl.Hardware.IOutputControl>()[0];
            // NaN and -1 are starting values that make the asserts fail if the callbacks never
            // run.
            double level = double.NaN;
            ManualResetEvent ended = new ManualResetEvent(false);
            int result = -1;
            rms.NewMeasurement = (l, v) => level = l;
            rms.EndMeasurement = code => { result = code; ended.Set(); };

            rms.Start();

            // Waits at most five seconds for EndMeasurement, so a measurement that never ends
            // fails the test instead of hanging.
            Assert.True(ended.WaitOne(5000));
            Assert.Equal(0, result);
            // The device reads 0.5: 20 log10(0.5) + 124.
            Assert.Equal(124 + 20 * Math.Log10(0.5), level, 3);
        }

        [Fact]
        public void Audiometer_LevelFrequencyOutputAndToneSwitch_ReachTheChannelAsCommands()
        {
            // GrantingLogic lets Start through, and FixedCalibration supplies the levels that the
            // attenuation below is worked out from.
            var factory = new AudMeasurementFactory(new GrantingLogic(), control, new InterfaceProvider(), new FixedCalibration(), null,
                new AudiometerStandard(AudiometerStandard.LoadAudiometerStandard(), new CalibrationConditions(null)), null, null, null, null);
            IAudiometer audiometer = factory.CreateMeasurement<IAudiometer>();
            IVirtualChannel channel = audiometer.VirtualChannel1;
            // Start comes before the channel settings, so each setting is sent to the device as it
            // changes.
            audiometer.Start();

            channel.HardwareChannel1.Output = OutputTransducer.Right;
            channel.SignalType = ZenveNo.GeneralHardware.Audiometer.SignalType.Tone;
            channel.Frequency = 1000;
            channel.Level = 40;
            channel.ToneSwitch = true;

            // Output 0 (mask 1) is routed to the receiver (signal 1), plays a sine at 1000 Hz and is
            // switched on.
            Assert.Equal(new short[] { 1, 1, 0 }, Shorts(Request(SetTransducerType), 3));
            // The frequency is read as a float starting at byte 2, after the request's first
            // 16-bit field.
            Assert.Equal(1000f, BitConverter.ToSingle(Request(SetFrequency), 2));
            Assert.Equal(new short[] { 1, 1 }, Shorts(Request(SyncSwitchOnOff), 2));
            // 100 dB SPL at no attenuation, 40 dB HL and the TDH39's 7.0 dB reference at 1000 Hz
            // leave 53 dB to attenuate (in hundredths).
            Assert.Equal(5300, Shorts(Request(AttenuatorLevel), 3)[2]);

            // Changing the frequency sends the attenuator level again, and Request returns the
            // newest one.
            channel.Frequency = 250;
            // At 250 Hz the reference is 25.5 dB: 100 - 40 - 25.5.
            Assert.Equal(3450, Shorts(Request(AttenuatorLevel), 3)[2]);
        }

        [Fact]
        public void EveryInputTheChannelOrTheControlCallsSupported_IsSelected()
        {
            var inputs = control.GetControlInterface<ZenveNo.HardwareControl.Hardware.IInputControl>();
            ZenveNo.HardwareControl.Hardware.IInput channel = inputs[0];
            // IsSupportedInput is found by reflection on the concrete channel type; if that type
            // has no such method, GetMethod returns null and Invoke throws.
            var isSupported = channel.GetType().GetMethod("IsSupportedInput");
            var supported = Enum.GetValues(typeof(ZenveNo.HardwareControl.Hardware.MicrophoneInput)).Cast<ZenveNo.HardwareControl.Hardware.MicrophoneInput>()
                .Where(input => (bool)isSupported.Invoke(channel, new object[] { input }));

            // Covers every enum value the channel accepts plus every input the control lists; a
            // value in both lists is simply selected twice.
            foreach (var input in supported.Concat(inputs.SupportedInputs))
            {
                channel.Input = input;
                Assert.Equal(input, channel.Input);
            }
        }

        [Fact]
        public void DeviceToneSwitchKey_SwitchesTheToneThroughTheProgramsKeyboardListener()
        {
            string file = Path.GetTempFileName();
            // Only a free file name is wanted: deleting the file lets ProtocolModel start with no
            // protocol file.
            File.Delete(file);
            var model = new ProtocolModel(new XmlDocumentFileAccess(file));
            var tone = new MainLogic(new AuditBaseCommunicatorFactory().Create().MessageBoard, new Tests.Logic.TestHardware(), model,
                new SessionManager(), new GeneralSettings()).ToneTestLogic;
            // Program.cs hands the listener the adapter's keyboard, which is the control's.
            var listener = new KeyboardListener(control.GetControlInterface<IAudiometerKeyboard>(), new KeyMessageFilter(), model);
            // The HUD controller is activated first, so it is already listening when the tone
            // logic activates.
            new ToneHudController(tone, new ToneTestView(), model, listener).Activate();
            tone.Activate();

            // Raises a key event with 1 for pressed; the tone must turn on, and the following 0
            // for released must turn it off.
            link.RaiseEvent(KeyEvent, (byte)Key.Ch1ToneSwitch, 1);
            Assert.True(tone.ToneSwitchChannel1);
            link.RaiseEvent(KeyEvent, (byte)Key.Ch1ToneSwitch, 0);
            Assert.False(tone.ToneSwitchChannel1);
            // The protocol file is deleted at the end, not in a finally block, so a failed assert
            // leaves it behind.
            File.Delete(file);
        }

        [Fact]
        public void SpeechWaveLogic_ListsTheCdFolder_AndStreamsItsWordsToTheDevice()
        {
            // A CD as 007's SpeechDataManager reads it, where 005's file handler has the documents.
            string cd = new FileHandler().GetFolderPath(DirectoryLocation.LocalDocuments) + "Test CD";
            Directory.CreateDirectory(cd);
            // The parameter file describes one track, L1, holding two words whose wave files are
            // written next.
            File.WriteAllText(cd + @"\parameter.txt", "<parameters><maxLevel waveFileCalibrationLevel=\"10\"/><track name=\"L1\" type=\"Numbers\" " +
                "syllabicType=\"Single\"><w word=\"a\" filename=\"a.wav\"/><w word=\"b\" filename=\"b.wav\"/></track></parameters>");
            File.WriteAllBytes(cd + @"\a.wav", Wave(1));
            File.WriteAllBytes(cd + @"\b.wav", Wave(2));
            string protocol = Path.GetTempFileName();
            File.Delete(protocol);
            var factory = new AudMeasurementFactory(new GrantingLogic(), control, new InterfaceProvider(), new FixedCalibration(), null,
                new AudiometerStandard(AudiometerStandard.LoadAudiometerStandard(), new CalibrationConditions(null)), null, null, null, null);
            var speech = new MainLogic(new AuditBaseCommunicatorFactory().Create().MessageBoard, new Tests.Engine.AudiometerEngineTests.EngineHardware(factory, new FileHandler()),
                new ProtocolModel(new XmlDocumentFileAccess(protocol)), new SessionManager(), new GeneralSettings()).SpeechTestLogic;
            var view = new WavefilePresentationView();
            new WavefilePresentationController(speech, view).Activate();
            speech.Activate();
            // No gap before the next word, and a 60-second wait for the answer keeps each word
            // waiting for a score while the test checks it.
            speech.Protocol.WaveSpeechSettings.SecondsBeforePlayingNextWord = 0;
            speech.Protocol.WaveSpeechSettings.SecondsWaitForAnswar = 60;
            var wave = speech.WaveLogic;
            try
            {
                Assert.False(view.Visible);
                // The presentation view stays hidden until channel 1's input is switched to the
                // first wave file.
                speech.InputChannel1 = InputChannel.Wavefile1;
                Assert.True(view.Visible);
                wave.SpeechCD = wave.SpeechDataManager.AvailebelCDs.Single(n => n.Name == "Test CD");
                Assert.Equal("L1", wave.SpeechTrack.Name);
                Assert.Equal(new[] { "a", "b" }, wave.SpeechTrack.SpeechFragments.Select(n => n.Word));

                wave.Play();
                Assert.True(SpinWait.SpinUntil(() => wave.WaitingForScore, 5000));
                // The first 6000 device bytes are the data of a.wav, after its 44-byte header.
                Assert.Equal(Wave(1).Skip(44), link.ThorDevice.Sound.Take(6000));
                // Paused, nothing more sounds; a second Pause plays the unscored word again.
                view.buttonPause.PerformClick();
                Assert.Equal(PlayBackState.Pausing, wave.PlayBackState);
                // The sound length is recorded and checked again after a second, so any sound
                // played during the pause would make the lengths differ.
                int paused = link.ThorDevice.Sound.Length;
                Thread.Sleep(1000);
                Assert.Equal(paused, link.ThorDevice.Sound.Length);
                view.buttonPause.PerformClick();
                // The replayed word adds a second 6000 bytes of value 1, making 12000.
                Assert.True(SpinWait.SpinUntil(() => wave.WaitingForScore && link.ThorDevice.Sound.Count(n => n == 1) == 12000, 5000));
                // Scoring the word moves playback on to b, whose 6000 bytes of value 2 are counted
                // next.
                speech.AddWordScore(3);
                Assert.True(SpinWait.SpinUntil(() => wave.WaitingForScore && wave.CurrentSpeechFragment.Word == "b", 5000));
                Assert.Equal(6000, link.ThorDevice.Sound.Count(n => n == 2));
                wave.Stop();
                Assert.Equal(PlayBackState.Stopped, wave.PlayBackState);
            }
            finally
            {
                // The CD folder and the protocol file are removed even when an assert fails.
                Directory.Delete(cd, true);
                File.Delete(protocol);
            }
        }

        /// <summary>A RIFF wave file whose 6000 data bytes all hold the value.</summary>
        private static byte[] Wave(byte value)
        {
            MemoryStream file = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write("RIFF".ToCharArray());
            // The RIFF size counts everything after its first 8 bytes: "WAVE", the 24-byte fmt
            // chunk and the 8-byte data header make 36, plus the 6000 data bytes.
            writer.Write(36 + 6000);
            writer.Write("WAVEfmt ".ToCharArray());
            // The fmt chunk's size field followed by its fixed format fields.
            writer.Write(new byte[] { 16, 0, 0, 0, 1, 0, 2, 0, 0x44, 0xAC, 0, 0, 0x10, 0xB1, 2, 0, 4, 0, 16, 0 });
            writer.Write("data".ToCharArray());
            writer.Write(6000);
            // After this 44-byte header come 6000 bytes that all hold the value; the speech test
            // tells the two words apart by these bytes.
            writer.Write(Enumerable.Repeat(value, 6000).ToArray());
            return file.ToArray();
        }

        private byte[] Request(ushort command)
        {
            // Returns the most recent request sent with this command code, so asserts see the
            // latest setting.
            return link.GetLastRequest(command);
        }

        private static short[] Shorts(byte[] request, int count)
        {
            // Reads count 16-bit values at offsets 0, 2, 4 and so on; for example, count 3 covers
            // bytes 0 to 5 and throws if the request is shorter.
            return Enumerable.Range(0, count).Select(i => BitConverter.ToInt16(request, 2 * i)).ToArray();
        }

        /// <summary>Grants every start, standing where the adapter's licence check stands.</summary>
        private class GrantingLogic : IMeasurementLogic
        {
            public bool RequestStart(IMeasurement measurement)
            {
                // Records the started measurement, which ActiveMeasurement reports until
                // StopMeasurement.
                ActiveMeasurement = measurement;
                return true;
            }

            public bool RequestStart(IMonitorActivity monitor)
            {
                return true;
            }

            public void StopMeasurement(IMeasurement measurement)
            {
                // Clears the active measurement whichever measurement is passed in.
                ActiveMeasurement = null;
            }

            public IMeasurement ActiveMeasurement { get; private set; }
        }

        /// <summary>Every output a TDH39 at 100 dB SPL for no attenuation, at 250 and 1000 Hz; speech once.</summary>
        private class FixedCalibration : ICalibrationReader
        {
            public double GetCalibrationValue(OutputTransducer output, ZenveNo.GeneralHardware.Audiometer.SignalType signal, int frequency, FilterType filter)
            {
                // The same 100 dB for every output, signal, frequency and filter.
                return 100;
            }

            public IEnumerable<int> GetFrequencies(OutputTransducer output, ZenveNo.GeneralHardware.Audiometer.SignalType signal, FilterType filter)
            {
                // Speech lists a single frequency, 0; every other signal lists 250 and 1000 Hz.
                return signal == ZenveNo.GeneralHardware.Audiometer.SignalType.Speech ? new[] { 0 } : new[] { 250, 1000 };
            }

            public TransducerType GetTransducerType(OutputTransducer output)
            {
                return TransducerType.TDH39;
            }

            public ITransducerSetup GetTransducerSetup(OutputTransducer output)
            {
                // No transducer setup and no free-field setup are supplied; the tests here use
                // neither.
                return null;
            }

            public HardwareOutputTransducer GetOutputTransducer(OutputTransducer output)
            {
                return HardwareOutputTransducer.EarRight;
            }

            public int GetFreeFieldAngle(OutputTransducer output)
            {
                return 0;
            }

            public IFreeFieldSetup FreeFieldSetup
            {
                get { return null; }
            }
        }
    }
}
