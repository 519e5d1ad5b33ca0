/*
 * Starts a single-instance Windows Forms control panel and builds its whole object graph before
 * the main window appears. A named mutex blocks startup of a second copy. The application context
 * then loads configuration files and starts a hardware connection while a simulation-mode form is
 * the main form, and waits until that connection is up. Only then does it create the communicator
 * and logic facade that the tone, speech and Weber controller groups depend on. Closing the main
 * frame disconnects the hardware, saves window positions and ends the application.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Xml.XPath;
using ZALNERO.ABControlPanel.Configuration;
using ZALNERO.ABControlPanel.Controllers;
using ZALNERO.ABControlPanel.Controllers.HardwareConnection;
using ZALNERO.ABControlPanel.Controllers.Preferences;
using ZALNERO.ABControlPanel.Controllers.Shared;
using ZALNERO.ABControlPanel.Controllers.Speech;
using ZALNERO.ABControlPanel.Controllers.Tone;
using ZALNERO.ABControlPanel.Controllers.Weber;
using ZALNERO.ABControlPanel.Hardware;
using ZALNERO.ABControlPanel.Utilities;
using ZALNERO.ABControlPanel.Views;
using ZALNERO.AUD.AUDLogic;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZALNERO.AUD.SettingsData;
using AuditBaseCommunication;
using ZALNERO.ABControlPanel.Keyboard;
using Common = ZenveNo;

namespace ZALNERO.ABControlPanel
{
    /// <summary>
    /// Main control panel entry point.
    /// </summary>
    static class Program
        {
        /// <summary>
        /// Prevent more than one instance of application running at a time.
        /// </summary>
        private static readonly Mutex Mutex = new Mutex(false, "mutexIA_ABhandle");

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Make sure only one copy of this application executes at a time.
            if (!Mutex.WaitOne(1000, false))
            {
                // WaitOne waits up to one second for the mutex; if another copy still holds it,
                // this copy exits without showing any window.
                return;
            }

            // Allow exceptions from thread closings that have been ignored, as we're exiting anyways.
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault (false);
                // Run blocks until the context's message loop ends, so the whole constructor below
                // runs before the first message is processed here.
                Application.Run(new AbHandleApplicationContext());
            }
            catch (ObjectDisposedException)
            {
            }

            // The mutex is released on the same thread that acquired it in Main, which Mutex
            // requires, so a later copy can start.
            Mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// All wiring happens in the constructor; it sets MainForm, whose closing ends the message loop
    /// started by Application.Run.
    /// </summary>
    class AbHandleApplicationContext : ApplicationContext
    {
        public AbHandleApplicationContext()
        {
            var globalKeyboardListener = new KeyMessageFilter();
            // As a message filter it sees keyboard messages for every form of the application
            // before they are dispatched; the same instance is handed to the KeyboardListener
            // further down.
            Application.AddMessageFilter(globalKeyboardListener);

            // The data folder and its AUD folder must exist before the configuration and the protocol
            // are written into them.
            System.IO.Directory.CreateDirectory(FilePaths.ApplicationDataPath + @"\AUD");

            var applicationConfiguration = new
                Configuration.ApplicationConfiguration(new XDocumentFileAccess(FilePaths.ApplicationConfigurationFilename));
            // Load must run before Instrument is read for ConnectAsync below.
            applicationConfiguration.Load();

            var connectionManager = new HardwareConnectionManager(new HardwareConnector(), new HardwareFactory());
            // Closes whichever form is MainForm when the connection drops: the simulation view
            // early on, the main frame after MainForm is replaced further down.
            connectionManager.ConnectionLost += (sender, args) => MainForm.Close();

            var simulationModeView = new SimulationModeView();
            var simulationController = new SimulationModeController(connectionManager, simulationModeView);
            // The simulation view is the main form while the connection is being made, so it is
            // the window shown during that wait.
            MainForm = simulationModeView;
            simulationController.Activate();
            // ConnectAsync returns before the connection is made; the DoEvents loop further down
            // waits for it.
            connectionManager.ConnectAsync(applicationConfiguration.Instrument);

            var toneTestView = new ToneTestView();
            var weberTestView = new WeberTestView();
            var speechTestView = new SpeechTestView();
            var mainView = new MainView(toneTestView, speechTestView, weberTestView) {Dock = DockStyle.Fill};
            
            var mainFrame = new MainFrame();
            mainFrame.Controls.Add(mainView);

            var levelsConfiguration = new Configuration.Levels(new XDocumentFileAccess(FilePaths.Levels));
            levelsConfiguration.Load();

            // From here on the main frame is MainForm, so closing it, not the simulation view,
            // ends the message loop.
            MainForm = mainFrame;
            var talkForwardView = new TalkForwardDialogView(mainFrame);
            var wavefilePresentationView = new WavefilePresentationView();
            var preferencesView = new PreferencesDialogView(mainFrame, levelsConfiguration);

            var viewLocationManager = new ViewLocationManager(new XDocumentFileAccess(FilePaths.ViewLocations));
            // Stored locations are read before the forms are registered; Save in the FormClosed
            // handler writes them back.
            viewLocationManager.Load();
            viewLocationManager.RegisterForm(mainFrame);
            viewLocationManager.RegisterForm(preferencesView);
            viewLocationManager.RegisterForm(talkForwardView);
            viewLocationManager.RegisterForm(wavefilePresentationView);

            var generalSettings = new GeneralSettings();
            generalSettings.LoadSettings(FilePaths.ApplicationDataPath);

            var model = new ProtocolModel(new XmlDocumentFileAccess(FilePaths.ProtocolFilename));

            var sessionManager = new SessionManager();

            // Pumps window messages until Connected is true, keeping the simulation view
            // responsive; Hardware is used right after, so the constructor does not go on until
            // the connection exists.
            while (!connectionManager.Connected)
            {
                Application.DoEvents();
            }

            IAuditBaseCommunicator communicator = new AuditBaseCommunicatorFactory().Create();
            // Gives the main frame the communicator's message processor.
            mainFrame.MessageProcessor = communicator.MessageProcessor;

            // The facade bundles the message board, hardware, protocol model, session and
            // settings, and exposes the tone, speech and Weber test logic that the controller
            // groups below use.
            ILogicFacade logicFacade = new MainLogic(
                communicator.MessageBoard,
                connectionManager.Hardware,
                model,
                sessionManager,
                generalSettings);

            // Combines the audiometer's own keyboard interface, the application-wide key filter
            // and the model into one listener, which is shared by the controllers below.
            var keyboardListener = new KeyboardListener(
                connectionManager.Hardware.GetInterface<Common.GeneralHardware.Auxiliary.IAudiometerKeyboard>(),
                globalKeyboardListener,
                model);

            // Each group ties one test's logic to its view; the talk-forward dialog, keyboard
            // listener and levels configuration are the same instances in all three groups.
            var toneGroup = new ControllerGroup {
                new ToneStoreTypeController(logicFacade.ToneTestLogic, toneTestView),
                new MonitorController(logicFacade.ToneTestLogic.MonitorLogic, toneTestView, keyboardListener, levelsConfiguration),
                new TalkBackController(logicFacade.ToneTestLogic.TalkBackLogic, toneTestView, keyboardListener, levelsConfiguration),
                new TalkForwardController(logicFacade.ToneTestLogic.TalkForwardLogic, toneTestView, talkForwardView, keyboardListener, levelsConfiguration),
                new ToneHudController(logicFacade.ToneTestLogic, toneTestView, model, keyboardListener),
                new BasicTestController(logicFacade.ToneTestLogic, toneTestView, keyboardListener),
                new TestLogicActivationController(logicFacade.ToneTestLogic)
            };

            // Besides the common controllers, the speech group adds input-level calibration and
            // wavefile presentation.
            var speechGroup = new ControllerGroup {
                new SpeechStoreTypeController(logicFacade.SpeechTestLogic, speechTestView),
                new MonitorController(logicFacade.SpeechTestLogic.MonitorLogic, speechTestView, keyboardListener, levelsConfiguration),
                new TalkBackController(logicFacade.SpeechTestLogic.TalkBackLogic, speechTestView, keyboardListener, levelsConfiguration),
                new TalkForwardController(logicFacade.SpeechTestLogic.TalkForwardLogic, speechTestView, talkForwardView, keyboardListener, levelsConfiguration),
                new InputCalibrationLevelController(logicFacade.SpeechTestLogic.InputLevelLogic, speechTestView, levelsConfiguration),
                new WavefilePresentationController(logicFacade.SpeechTestLogic, wavefilePresentationView),
                new SpeechHudController(logicFacade.SpeechTestLogic, speechTestView, keyboardListener),
                new BasicTestController(logicFacade.SpeechTestLogic, speechTestView, keyboardListener),
                new TestLogicActivationController(logicFacade.SpeechTestLogic)
            };

            var weberGroup = new ControllerGroup {
                new MonitorController(logicFacade.WeberTestLogic.MonitorLogic, weberTestView, keyboardListener, levelsConfiguration),
                new TalkBackController(logicFacade.WeberTestLogic.TalkBackLogic, weberTestView, keyboardListener, levelsConfiguration),
                new TalkForwardController(logicFacade.WeberTestLogic.TalkForwardLogic, weberTestView, talkForwardView, keyboardListener, levelsConfiguration),
                new WeberHudController(logicFacade.WeberTestLogic, weberTestView, model, keyboardListener),
                new BasicTestController(logicFacade.WeberTestLogic, weberTestView, keyboardListener),
                new TestLogicActivationController(logicFacade.WeberTestLogic)
            };

            // Two hardware interfaces and the general settings are needed here, which is why this
            // comes after the connection wait.
            var audiometerSetupFacade = new AudiometerSetupFacade(
                generalSettings,
                connectionManager.Hardware.GetInterface<Common.GeneralHardware.Audiometer.Calibration.IAudiometerStandard>(),
                connectionManager.Hardware.GetInterface<Common.GeneralHardware.ICalibrationManager>());
            var preferencesController = new PreferencesController(model, audiometerSetupFacade, new ApplicationInfo(), preferencesView, keyboardListener);

            // The main controller receives the three groups and the preferences controller.
            var mainController =
                new MainController(mainFrame, mainView, toneGroup, speechGroup, weberGroup, preferencesController, keyboardListener);

            // The main frame is shown before the controllers are activated at the end of the
            // constructor.
            MainForm.Show();

            MainForm.FormClosed += (sender, args) =>
                                               {
                                                   try
                                                   {
                                                       // An exception from Disconnect is swallowed so that
                                                       // window locations are still saved and the
                                                       // application still exits.
                                                       connectionManager.Disconnect();
                                                   }
                                                   catch (Exception)
                                                   {
                                                   }

                                                   viewLocationManager.Save();
                                                   Application.Exit();
                                               };

            // Activation comes last, once every view, controller and close handler is in place.
            mainController.Activate();
        }
    }
}
