/*
 * Drives the control panel's main frame through the window system. Messages posted on a
 * communicator's board are read back one parameter at a time: the frame answers window message
 * 0x0425, wParam picks the parameter and the return value carries the answer. Send finds the
 * window system's SendMessage by reflection. The test posts cursor, tone and speech messages, then
 * reads them in the order the frame hands them out.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using AuditBaseCommunication;
using Xunit;

namespace Tests.Aud
{
    public class HostLinkTests
    {
        /// <summary>
        /// Window message 0x0425 sent to the main frame through the window system, as the host
        /// sends it; the frame's WndProc hands wParam to the board and returns its answer.
        /// </summary>
        internal static int Send(Form frame, int parameter)
        {
            // XplatUI is not public, so it is fetched from the Forms assembly by its full name.
            Type xplatUI = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
            foreach (MethodInfo method in xplatUI.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == "SendMessage" && method.GetParameters().Length == 4)
                {
                    // The message argument's parameter type is an enum, which Invoke will not fill
                    // from a plain int, so 0x0425 is first turned into that enum type.
                    object msg = Enum.ToObject(method.GetParameters()[1].ParameterType, 0x0425);
                    // Invoke returns the frame's answer boxed as an IntPtr, which is unboxed and
                    // narrowed to int.
                    return ((IntPtr)method.Invoke(null, new object[] { frame.Handle, msg, new IntPtr(parameter), IntPtr.Zero })).ToInt32();
                }
            }
            // Reached only when no four-parameter SendMessage is found.
            throw new MissingMethodException("XplatUI.SendMessage");
        }

        [Fact]
        public void MainFrameAnswersTheHostFromTheBoardInParameterOrder()
        {
            IAuditBaseCommunicator communicator = new AuditBaseCommunicatorFactory().Create();
            Type frameType = Assembly.Load("ZALNERO.ABControlPanel").GetType("ZALNERO.ABControlPanel.Views.MainFrame");
            // Passing true lets Activator use a non-public parameterless constructor of the frame.
            using (var frame = (Form)Activator.CreateInstance(frameType, true))
            {
                ((IMessageReceiver)frame).MessageProcessor = communicator.MessageProcessor;
                // Two cursor moves are posted around the tone and speech points, and only the
                // later one comes back, ahead of the others.
                communicator.MessageBoard.PostMessage(new CursorMovedMessage { Frequency = 250, Intensity = 5 });
                communicator.MessageBoard.PostMessage(new TonePointStoredMessage { Frequency = 1000, Intensity = 40, MaskingFlag = true, Side = TonePointStoredMessage.EarSide.Left, Type = TonePointStoredMessage.CurveType.UCL, MaskingLevel = 65, Status = TonePointStoredMessage.ThresholdStatus.NotHeard });
                communicator.MessageBoard.PostMessage(new SpeechPointStoredMessage { Type = SpeechPointStoredMessage.CurveType.MD1, RecognitionLevel = 55, MaskingLevel = 35, Score = 50, Side = SpeechPointStoredMessage.EarSide.Left, MaskingFlag = true });
                communicator.MessageBoard.PostMessage(new CursorMovedMessage { Frequency = 2000, Intensity = 15, Side = CursorMovedMessage.EarSide.Left });

                // Parameter 0 gives the kind of the pending message (1 cursor, 2 tone, 3 speech).
                // Parameters 10, 11 and 13 give frequency, intensity and side, with Left read as
                // 1. Parameter 19 answers 0.
                Assert.Equal(new[] { 1, 2000, 15, 1, 0 }, new[] { Send(frame, 0), Send(frame, 10), Send(frame, 11), Send(frame, 13), Send(frame, 19) });
                // For this tone, curve type UCL reads as 49, masking level as 65 and status
                // NotHeard as 1.
                Assert.Equal(new[] { 2, 1000, 40, 1, 1, 49, 65, 1, 0 }, new[] { Send(frame, 0), Send(frame, 20), Send(frame, 21), Send(frame, 22), Send(frame, 23), Send(frame, 24), Send(frame, 27), Send(frame, 28), Send(frame, 29) });
                // Speech type MD1 reads as 3. Parameter 12, read while the speech point is
                // pending, answers 30000.
                Assert.Equal(new[] { 3, 3, 55, 35, 50, 1, 30000, 0 }, new[] { Send(frame, 0), Send(frame, 30), Send(frame, 31), Send(frame, 32), Send(frame, 33), Send(frame, 34), Send(frame, 12), Send(frame, 39) });
                // With all three messages read, parameter 0 reports that nothing is left.
                Assert.Equal(0, Send(frame, 0));
            }
        }
    }
}
