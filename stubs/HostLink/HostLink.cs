// Stands in for the host patient-database program, which is not on these machines: it starts the
// control panel in its own process (mono has no window messages between processes), sends window
// message 0x0425 to the main frame through the window system, so that the frame's WndProc runs, and
// prints every message it reads, parameter by parameter.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace HostLink
{
    internal static class HostLink
    {
        /// <summary>
        /// The parameters the host reads for each message type (the answer to parameter 0) and the
        /// parameter that ends the message.
        /// </summary>
        private static readonly int[][] Parameters =
        {
            null,
            new[] { 10, 11, 13, 19 },
            new[] { 20, 21, 22, 23, 24, 27, 28, 29 },
            new[] { 30, 31, 32, 33, 34, 12, 39 },
        };

        private static readonly string[] TypeNames = { "", "CursorMoved", "TonePointStored", "SpeechPointStored" };

        [STAThread]
        private static int Main(string[] args)
        {
            string program = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine("001_ZALNEROABControlPanel", "bin", "Debug", "net48", "ZALNERO.ABControlPanel.exe"));
            Environment.CurrentDirectory = Path.GetDirectoryName(program);
            // The program gets a domain of its own with its folder and configuration file (binding
            // redirects), as when it is started on its own.
            AppDomain domain = AppDomain.CreateDomain("ZALNERO.ABControlPanel", null,
                new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(program), ConfigurationFile = program + ".config" });
            var window = (MainFrameWindow)domain.CreateInstanceFromAndUnwrap(typeof(HostLink).Assembly.Location, typeof(MainFrameWindow).FullName);

            Thread programThread = new Thread(() => domain.ExecuteAssembly(program));
            programThread.SetApartmentState(ApartmentState.STA);
            programThread.Start();
            Console.WriteLine("host: started " + program);

            bool found = false;
            while (programThread.IsAlive)
            {
                if (!found)
                {
                    found = window.Find();
                    if (found)
                    {
                        Console.WriteLine("host: main frame found");
                    }
                }
                else
                {
                    ReadMessages(window);
                }
                Thread.Sleep(200);
            }
            Console.WriteLine("host: program ended");
            return 0;
        }

        /// <summary>
        /// Reads messages until the board answers parameter 0 with 0 (nothing queued).
        /// </summary>
        private static void ReadMessages(MainFrameWindow window)
        {
            while (true)
            {
                int type = window.Send(0);
                if (type <= 0 || type >= Parameters.Length)
                {
                    return;
                }
                Console.Write("host: " + TypeNames[type]);
                foreach (int parameter in Parameters[type])
                {
                    Console.Write(" " + parameter + "=" + window.Send(parameter));
                }
                Console.WriteLine();
            }
        }
    }

    /// <summary>
    /// The main frame's window as the host reaches it; it lives in the program's domain, where the
    /// frame is among the open forms.
    /// </summary>
    internal class MainFrameWindow : MarshalByRefObject
    {
        private const int HostMessage = 0x0425;

        private Form frame;

        private MethodInfo sendMessage;

        public bool Find()
        {
            FormCollection forms = Application.OpenForms;
            for (int i = 0; i < forms.Count; i++)
            {
                if (forms[i].GetType().Name == "MainFrame" && forms[i].IsHandleCreated)
                {
                    frame = forms[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the host message to the frame on its own thread and returns the frame's result.
        /// </summary>
        public int Send(int parameter)
        {
            if (sendMessage == null)
            {
                Type xplatUI = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
                foreach (MethodInfo method in xplatUI.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.Name == "SendMessage" && method.GetParameters().Length == 4)
                    {
                        sendMessage = method;
                    }
                }
            }
            Type msgType = sendMessage.GetParameters()[1].ParameterType;
            try
            {
                return (int)frame.Invoke(new Func<int>(() => ((IntPtr)sendMessage.Invoke(null, new object[] { frame.Handle, Enum.ToObject(msgType, HostMessage), new IntPtr(parameter), IntPtr.Zero })).ToInt32()));
            }
            catch (InvalidOperationException)
            {
                // The frame has closed (ObjectDisposedException is one too): nothing more to read.
                return 0;
            }
        }
    }
}
