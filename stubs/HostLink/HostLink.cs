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
        private const int HostMessage = 0x0425;

        private const string ProgramDomainKey = "HostLink.Program";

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

        private static MethodInfo sendMessage;

        [STAThread]
        private static int Main(string[] args)
        {
            string program = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine("001_ZALNEROABControlPanel", "bin", "Debug", "net48", "ZALNERO.ABControlPanel.exe"));
            if (AppDomain.CurrentDomain.GetData(ProgramDomainKey) == null)
            {
                // The program runs as in its own process: its folder is the base directory and its
                // .config (binding redirects, dllmap) applies.
                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationBase = Path.GetDirectoryName(program);
                setup.ConfigurationFile = program + ".config";
                AppDomain domain = AppDomain.CreateDomain("ZALNERO.ABControlPanel", null, setup);
                domain.SetData(ProgramDomainKey, program);
                return domain.ExecuteAssembly(typeof(HostLink).Assembly.Location, new[] { program });
            }
            Assembly assembly = Assembly.LoadFrom(program);
            Environment.CurrentDirectory = Path.GetDirectoryName(program);

            Thread programThread = new Thread(() => assembly.EntryPoint.Invoke(null, assembly.EntryPoint.GetParameters().Length == 0 ? null : new object[] { new string[0] }));
            programThread.SetApartmentState(ApartmentState.STA);
            programThread.Start();
            Console.WriteLine("host: started " + program);

            Form frame = null;
            while (programThread.IsAlive)
            {
                if (frame == null)
                {
                    frame = FindMainFrame();
                    if (frame != null)
                    {
                        Console.WriteLine("host: main frame found");
                    }
                }
                else
                {
                    ReadMessages(frame);
                }
                Thread.Sleep(200);
            }
            Console.WriteLine("host: program ended");
            return 0;
        }

        private static Form FindMainFrame()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.GetType().Name == "MainFrame" && form.IsHandleCreated)
                {
                    return form;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads messages until the board answers parameter 0 with 0 (nothing queued).
        /// </summary>
        private static void ReadMessages(Form frame)
        {
            try
            {
                while (true)
                {
                    int type = Send(frame, 0);
                    if (type <= 0 || type >= Parameters.Length)
                    {
                        return;
                    }
                    Console.Write("host: " + TypeNames[type]);
                    foreach (int parameter in Parameters[type])
                    {
                        Console.Write(" " + parameter + "=" + Send(frame, parameter));
                    }
                    Console.WriteLine();
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Sends the host message to the frame on its own thread and returns the frame's result.
        /// </summary>
        private static int Send(Form frame, int parameter)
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
            return (int)frame.Invoke(new Func<int>(() => ((IntPtr)sendMessage.Invoke(null, new object[] { frame.Handle, Enum.ToObject(msgType, HostMessage), new IntPtr(parameter), IntPtr.Zero })).ToInt32()));
        }
    }
}
