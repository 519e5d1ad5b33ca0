/*
 * Runs the tone, speech and Weber test logic of one MainLogic against TestHardware and checks what
 * it posts to the host, sends to the audiometer or keeps in the session. xUnit builds a new
 * instance for each test, so every test gets its own communicator, hardware and protocol manager
 * from the field initialisers before the constructor joins them. Points posted through the
 * communicator's MessageBoard are read back through the same communicator's MessageProcessor by
 * ReadStoredMessage, which answers one parameter code per call in the order given.
 */
using AuditBaseCommunication;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZALNERO.AUD.SettingsData;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using System.Threading;
using Xunit;

namespace Tests.Logic
{
    /// <summary>
    /// The test logic as the program builds it (Program.cs), behind the licence check: the
    /// audiometer is the tests' own.
    /// </summary>
    public class LogicTests
    {
        /// <summary>
        /// Keeps the protocol in memory; Apply swaps it in and raises CurrentProtocolChanged, the
        /// path a test takes to make MainLogic react to a new protocol.
        /// </summary>
        private class ProtocolManager : IProtocolManager
        {
            /// <summary>
            /// Starts from a default Protocol; a test may change its settings in place before
            /// activating a test logic, as the bone masking test does.
            /// </summary>
            public Protocol CurrentProtocol { get; set; } = new Protocol();
            public event CurrentProtocolChangedDelegate CurrentProtocolChanged;
            public void Apply(Protocol protocol) { CurrentProtocol = protocol; CurrentProtocolChanged(protocol); }
        }

        private readonly IAuditBaseCommunicator communicator = new AuditBaseCommunicatorFactory().Create();
        private readonly TestHardware hardware = new TestHardware();
        private readonly ProtocolManager protocolManager = new ProtocolManager();
        private readonly ILogicFacade logic;

        public LogicTests()
        {
            // The SessionManager and GeneralSettings are fresh defaults, so nothing a test stores
            // outlives that test.
            logic = new MainLogic(communicator.MessageBoard, hardware, protocolManager, new SessionManager(), new GeneralSettings());
        }

        /// <summary>
        /// Reads the next message that is not a cursor move, parameter by parameter.
        /// </summary>
        private int[] ReadStoredMessage(params int[] parameters)
        {
            var processor = communicator.MessageProcessor;
            int type;
            // ProcessMessage(0) gives the type of the waiting message; while that type is 1 the
            // loop calls ProcessMessage(19) and asks again, so only the first message of another
            // type is read.
            while ((type = processor.ProcessMessage(0)) == 1)
                processor.ProcessMessage(19);

            // values[0] is the type and values[i + 1] the answer to parameters[i];
            // ReadStoredMessage(31, 33, 39) thus returns four numbers.
            var values = new int[parameters.Length + 1];
            values[0] = type;
            for (int i = 0; i < parameters.Length; i++)
                values[i + 1] = processor.ProcessMessage(parameters[i]);
            return values;
        }

        [Fact]
        public void StoredTonePointIsPostedForTheHost()
        {
            var tone = logic.ToneTestLogic;
            tone.Activate();
            tone.OutputChannel1 = OutputChannel.Right;
            tone.IntensityChannel1 = 40;
            // Read before Store, as a store may move the tone logic on to the next frequency.
            int frequency = (int)tone.Frequency;

            tone.Store(false);

            // type, frequency, intensity, side (Right = 0), status (Heard = 0), done
            Assert.Equal(new[] { 2, frequency, 40, 0, 0, 0 }, ReadStoredMessage(20, 21, 23, 28, 29));
            Assert.Equal(40, hardware.Audiometer.Channel1.Level);
        }

        [Fact]
        public void StoredSpeechPointCarriesTheWordScore()
        {
            var speech = logic.SpeechTestLogic;
            speech.Activate();
            speech.AddWordScore(3);
            speech.AddWordScore(3);
            speech.AddWordScore(0);
            // Two of three words right: 6 of 9 points, truncated.
            Assert.Equal(66, speech.Score);

            speech.Store(true, ThresholdStatus.Heard);

            // Message type 3 carries the intensity, the score 66 and a trailing 0; Store then
            // clears the score for the next list.
            Assert.Equal(new[] { 3, speech.IntensityChannel1, 66, 0 }, ReadStoredMessage(31, 33, 39));
            Assert.Equal(0, speech.Score);
        }

        [Fact]
        public void IntensityFollowsTheStepAndTheLimits()
        {
            var tone = logic.ToneTestLogic;
            tone.IntensityStep = IntensitySteps.Five_dB;
            Assert.Equal(IntensitySteps.Five_dB, tone.IntensityStep);

            // 12 lies off the 5 dB grid and reads back as 10; one increase then adds a single 5 dB
            // step.
            tone.IntensityChannel1 = 12;
            Assert.Equal(10, tone.IntensityChannel1);
            tone.IncreaseIntensityChannel1();
            Assert.Equal(15, tone.IntensityChannel1);

            // A level below the channel's floor is clamped to GetMinIntensity rather than kept.
            tone.IntensityChannel1 = -40;
            Assert.Equal(tone.GetMinIntensity(Channel.Ch1), tone.IntensityChannel1);
        }

        [Fact]
        public void IpsilateralBoneMaskingGoesToTheEarOfTheBoneOutput()
        {
            protocolManager.CurrentProtocol.CommonSettings.BoneMaskingOutput = BoneMasking.Ipsilateral;
            var tone = logic.ToneTestLogic;
            tone.Activate();
            tone.OutputChannel1 = OutputChannel.Right;
            tone.OutputChannel2 = OutputChannel.Left;
            // Moving channel 1 to the right bone conductor must pull the ipsilateral masking on
            // channel 2 over to the right ear, away from the left it was set to.
            tone.OutputChannel1 = OutputChannel.Bone_Right;
            Assert.Equal(OutputChannel.Right, tone.OutputChannel2);

            var speech = logic.SpeechTestLogic;
            speech.Activate();
            speech.OutputChannel2 = OutputChannel.Left;
            // Speech under the same protocol ends with channel 2 reporting Bone_Right itself, so
            // the two logics follow the setting differently.
            speech.OutputChannel1 = OutputChannel.Bone_Right;
            Assert.Equal(OutputChannel.Bone_Right, speech.OutputChannel2);
        }

        /// <summary>
        /// One CD folder whose parameter.txt lists a track with two words, a and b; any other
        /// file's bytes are its own path, so a played wave shows which file it came from.
        /// </summary>
        private class SpeechCdFolder : ZALNERO.AUD.AUDCommon.IFileSystem
        {
            public string RootPath { get { return @"cds\"; } }
            public string[] GetDirectories(string path) { return new[] { @"cds\CD1" }; }
            public byte[] GetFile(string path)
            {
                return path.EndsWith("parameter.txt")
                    ? System.Text.Encoding.UTF8.GetBytes("<parameters><maxLevel waveFileCalibrationLevel=\"10\"/><track name=\"L1\" type=\"Words\" syllabicType=\"Single\"><!-- two words --><w word=\"a\" filename=\"a.wav\"/><w word=\"b\" filename=\"b.wav\"/></track></parameters>")
                    : System.Text.Encoding.UTF8.GetBytes(path);
            }
            public string BrowseForFile(string path) { return null; }
        }

        [Fact]
        public void WaveListPlaysEachFragmentAfterTheScoreOfTheOneBefore()
        {
            var speech = logic.SpeechTestLogic;
            // No pause before the next word, so it plays as soon as a score comes in.
            speech.Protocol.WaveSpeechSettings.SecondsBeforePlayingNextWord = 0;
            var wave = new ZALNERO.AUD.AUDLogic.CommonLogic.SpeechWaveLogic(speech, new SpeechCdFolder(), hardware.Audiometer);

            wave.Play();
            Assert.True(SpinWait.SpinUntil(() => wave.WaitingForScore, 2000));
            Assert.Equal(1, hardware.Audiometer.PlayedWaves.Count);
            speech.AddWordScore(3);

            // Waits for a second wave or for playback to stop; the next assert tells the two apart
            // by requiring b.wav.
            Assert.True(SpinWait.SpinUntil(() => wave.PlayBackState == PlayBackState.Stopped || hardware.Audiometer.PlayedWaves.Count == 2, 2000));
            Assert.Equal(@"cds\CD1\b.wav", System.Text.Encoding.UTF8.GetString(hardware.Audiometer.PlayedWaves[1]));
            wave.Stop();
        }

        [Fact]
        public void ToneAndSpeechLogicBuiltWithoutAnAudiometerTakeTheProtocol()
        {
            // Built with no audiometer, both logics still start at 30 on channel 1 and must
            // activate without throwing.
            var tone = new ToneLogic((MainLogic)logic, null, communicator.MessageBoard);
            var speech = new SpeechLogic((MainLogic)logic, null, communicator.MessageBoard);

            Assert.Equal(30, tone.IntensityChannel1);
            Assert.Equal(30, speech.IntensityChannel1);
            tone.Activate();
            speech.Activate();
        }

        [Fact]
        public void ProtocolWithTheKeepSettingForTheOutputIntensityKeepsChannel1()
        {
            logic.ToneTestLogic.IntensityChannel1 = 50;
            logic.SpeechTestLogic.IntensityChannel1 = 50;
            var protocol = new Protocol();
            // -1000 as IntensityLevels is the keep setting of the test's name: applying the
            // protocol must leave the 50 set before.
            protocol.CommonSettings.DefaultIntensityWhenChangingOutput = (IntensityLevels)(-1000);

            protocolManager.Apply(protocol);

            Assert.Equal(50, logic.ToneTestLogic.IntensityChannel1);
            Assert.Equal(50, logic.SpeechTestLogic.IntensityChannel1);
        }

        [Fact]
        public void WeberStoreGoesIntoTheSessionsWeberCurve()
        {
            var weber = logic.WeberTestLogic;
            weber.Store(false);

            // The store lands in the first Weber curve of the current session, at the Weber
            // logic's frequency.
            var curve = ((MainLogic)logic).SessionManager.CurrentSession.TestDataSet.WeberDataSet[0];
            Assert.NotNull(curve.FindThreshold((int)weber.Frequency));
        }
    }
}
