/*
 * Exercises a communicator's message board and processor directly, without a window. A posted
 * message is read through ProcessMessage, where 0 returns the message's kind and numbered
 * parameters return its fields. Each test posts one or more messages, reads every field in turn,
 * and checks that a final 0 finds nothing left. The cursor test also shows that later cursor moves
 * replace earlier ones and jump the queue.
 */
using AuditBaseCommunication;
using Xunit;

namespace Tests.Aud
{
    public class MessageBoardTests
    {
        private static IAuditBaseCommunicator Create()
        {
            return new AuditBaseCommunicatorFactory().Create();
        }

        [Fact]
        public void TonePointIsReadParameterByParameter()
        {
            var communicator = Create();
            communicator.MessageBoard.PostMessage(new TonePointStoredMessage { Frequency = 1000, Intensity = 35, MaskingFlag = true, Side = TonePointStoredMessage.EarSide.Left, Type = TonePointStoredMessage.CurveType.BONE, MaskingLevel = 50, Status = TonePointStoredMessage.ThresholdStatus.NotHeard });
            var p = communicator.MessageProcessor;
            // Tone fields in order: kind 2, frequency 1000, intensity 35, masking flag 1, side
            // Left as 1, curve type BONE as 2, masking level 50, status NotHeard as 1. Parameter
            // 29 then answers 0.
            Assert.Equal(new[] { 2, 1000, 35, 1, 1, 2, 50, 1, 0 }, new[] { p.ProcessMessage(0), p.ProcessMessage(20), p.ProcessMessage(21), p.ProcessMessage(22), p.ProcessMessage(23), p.ProcessMessage(24), p.ProcessMessage(27), p.ProcessMessage(28), p.ProcessMessage(29) });
            Assert.Equal(0, p.ProcessMessage(0));
        }

        [Fact]
        public void SpeechPointIsReadParameterByParameter()
        {
            var communicator = Create();
            communicator.MessageBoard.PostMessage(new SpeechPointStoredMessage { Type = SpeechPointStoredMessage.CurveType.UCL, RecognitionLevel = 60, MaskingLevel = 40, Score = 80, Side = SpeechPointStoredMessage.EarSide.Left, MaskingFlag = true });
            var p = communicator.MessageProcessor;
            // Here speech type UCL reads as 2. Parameter 12 answers 30000 while this speech point
            // is pending.
            Assert.Equal(new[] { 3, 2, 60, 40, 80, 1, 30000, 0 }, new[] { p.ProcessMessage(0), p.ProcessMessage(30), p.ProcessMessage(31), p.ProcessMessage(32), p.ProcessMessage(33), p.ProcessMessage(34), p.ProcessMessage(12), p.ProcessMessage(39) });
            Assert.Equal(0, p.ProcessMessage(0));
        }

        [Fact]
        public void OnlyNewestCursorMoveIsKeptAndGoesFirst()
        {
            var communicator = Create();
            communicator.MessageBoard.PostMessage(new CursorMovedMessage { Frequency = 500, Intensity = 10 });
            communicator.MessageBoard.PostMessage(new TonePointStoredMessage { Frequency = 2000 });
            communicator.MessageBoard.PostMessage(new CursorMovedMessage { Frequency = 4000, Intensity = 25, Side = CursorMovedMessage.EarSide.Left });
            var p = communicator.MessageProcessor;
            // The cursor moves posted first and third collapse into the later one, 4000 Hz at 25
            // dB on the left. It is delivered before the tone that was posted between them.
            Assert.Equal(new[] { 1, 4000, 25, 1, 0 }, new[] { p.ProcessMessage(0), p.ProcessMessage(10), p.ProcessMessage(11), p.ProcessMessage(13), p.ProcessMessage(19) });
            // The tone follows. Only its frequency was set, and 29 again returns 0.
            Assert.Equal(new[] { 2, 2000, 0 }, new[] { p.ProcessMessage(0), p.ProcessMessage(20), p.ProcessMessage(29) });
            // The earlier cursor move was dropped, so nothing remains after the tone.
            Assert.Equal(0, p.ProcessMessage(0));
        }
    }
}
