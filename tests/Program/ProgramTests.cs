/*
 * Joins the control panel's views, controllers, keyboard listener, hardware connection and host
 * link as the program does, and drives them through Windows Forms: controls are found by Name with
 * Descendants, clicked by invoking protected handlers such as OnClick through reflection, and
 * waited for with Pump, which runs the message loop until a condition holds. Modal dialogs do not
 * return until hidden, so their clicks run from a one-shot Timer that fires inside the dialog's
 * own message loop and hides the dialog in a finally block. Files for protocols, levels and view
 * locations live under temporary paths that each test deletes in its own finally block. Small
 * private classes supply a controller that only records activation, hardware that is never found,
 * a fixed audiometer setup and a keyboard setup.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AuditBaseCommunication;
using Xunit;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic;
using ZALNERO.AUD.SettingsData;
using ZenveNo.GeneralHardware;
using ZALNERO.ABControlPanel.Configuration;
using ZALNERO.ABControlPanel.Controllers;
using ZALNERO.ABControlPanel.Controllers.HardwareConnection;
using ZALNERO.ABControlPanel.Controllers.Preferences;
using ZALNERO.ABControlPanel.Controllers.Shared;
using ZALNERO.ABControlPanel.Controllers.Speech;
using ZALNERO.ABControlPanel.Controllers.Tone;
using ZALNERO.ABControlPanel.Controllers.Weber;
using ZALNERO.ABControlPanel.Hardware;
using ZALNERO.ABControlPanel.Keyboard;
using ZALNERO.ABControlPanel.Utilities;
using ZALNERO.ABControlPanel.Views;
using SpeechStoreType = ZALNERO.ABControlPanel.Extensions.ProtocolExtensions.SpeechStoreType;
using ToneStoreType = ZALNERO.AUD.AUDLogic.TestLogic.ToneStoreType;

namespace Tests.Program
{
    /// <summary>
    /// The program's start, main frame, keyboard and host link, joined as Program.cs joins them.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void SimulationModeButtonConnectsTheSimulatedHardwareWhenNoDeviceAnswers()
        {
            // NoDeviceFactory hands out AbsentHardware, whose Connect throws, while its simulated
            // hardware is the real factory's; the test expects the simulation-mode offer to appear
            // and its one button to connect the simulated hardware.
            var connectionManager = new HardwareConnectionManager(new HardwareConnector(), new NoDeviceFactory());
            var simulationModeView = new SimulationModeView();
            new SimulationModeController(connectionManager, simulationModeView).Activate();

            // Pump runs the message loop up to ten seconds until the view is shown after the
            // failed attempt.
            connectionManager.ConnectAsync(Instrument.Magnum);
            Pump(() => simulationModeView.Visible);
            // Single fails the test if the view holds no button of this type or more than one.
            Descendants(simulationModeView).OfType<ZenveNo.UI.Button>().Single().PerformClick();

            Assert.True(connectionManager.Connected);
            Assert.True(connectionManager.SimulatingConnection);
            Assert.True(connectionManager.Hardware.Connected);
        }

        [Fact]
        public void MainLogicIsBuiltOnTheThorAdapterWithTheStandInCalibration()
        {
            var connectionManager = new HardwareConnectionManager(new HardwareConnector(), new HardwareFactory());
            // GetTempFileName creates the file; deleting it at once leaves a free path, so
            // ProtocolModel starts with no saved protocol.
            string file = Path.GetTempFileName();
            File.Delete(file);
            try
            {
                // Connects through the real factory and waits until the connection manager reports
                // connected.
                connectionManager.ConnectAsync(Instrument.Thor);
                Pump(() => connectionManager.Connected);
                var communicator = new AuditBaseCommunicatorFactory().Create();

                ILogicFacade logicFacade = new MainLogic(communicator.MessageBoard, connectionManager.Hardware,
                    new ProtocolModel(new XmlDocumentFileAccess(file)), new SessionManager(), new GeneralSettings());

                Assert.False(connectionManager.SimulatingConnection);
                Assert.Equal("Thor USB", connectionManager.Hardware.ProductName);
                Assert.NotNull(logicFacade.SpeechTestLogic);
            }
            finally
            {
                File.Delete(file);
                // Disconnected in finally so a failed assert does not leave the hardware connected
                // for later tests.
                connectionManager.Hardware.Disconnect();
            }
        }

        [Fact]
        public void ButtonsAndFunctionKeysSwitchTheTestAndExitClosesTheFrame()
        {
            var keyMessageFilter = new KeyMessageFilter();
            // KeyboardListener gets null as its first argument here and in every test below;
            // KeyboardSetup answers that intensity keys are not swapped.
            var keyboardListener = new KeyboardListener(null, keyMessageFilter, new KeyboardSetup());
            Control tone = new Panel(), speech = new Panel(), weber = new Panel();
            var mainView = new MainView(tone, speech, weber) { Dock = DockStyle.Fill };
            var mainFrame = new MainFrame();
            mainFrame.Controls.Add(mainView);
            var toneGroup = new CountingController();
            var speechGroup = new CountingController();
            var weberGroup = new CountingController();
            bool closed = false;
            mainFrame.FormClosed += (sender, args) => closed = true;
            mainFrame.Show();
            // Activation leaves the tone group active first; the exit button later deactivates
            // whichever group is active.
            new MainController(mainFrame, mainView, toneGroup, speechGroup, weberGroup, new CountingController(), keyboardListener).Activate();
            Assert.True(toneGroup.Active);

            Click(mainView, "buttonSpeech");
            Assert.True(speechGroup.Active && !toneGroup.Active);
            Assert.Contains(speech, Descendants(mainView));

            // F4 arrives as a window message through the filter Program.cs registers, with bit 30
            // of lParam set on its first press as mono's X11 driver sets it.
            Func<int, bool> sendF4 = msg =>
                {
                    // msg is the window message passed in, 0x0100 for WM_KEYDOWN and 0x0101 for
                    // WM_KEYUP, and the wParam is the F4 key code.
                    var message = Message.Create(mainFrame.Handle, msg, (IntPtr)System.Windows.Forms.Keys.F4, (IntPtr)0x403D0001);
                    return ((IMessageFilter)keyMessageFilter).PreFilterMessage(ref message);
                };
            // PreFilterMessage returning true means the filter took the key and the window never
            // sees it.
            Assert.True(sendF4(0x0100));
            Assert.True(weberGroup.Active && !speechGroup.Active);
            // A second key-down before the key-up is an auto-repeat and does nothing.
            Click(mainView, "buttonSpeech");
            sendF4(0x0100);
            Assert.True(speechGroup.Active);
            // The key-up ends the press, so the following key-down counts as a new F4 and switches
            // to Weber again.
            sendF4(0x0101);
            sendF4(0x0100);
            Assert.True(weberGroup.Active);

            // The closed flag is set by FormClosed, so this checks that the frame really closed
            // and was not only hidden.
            Click(mainView, "buttonExit");
            Assert.True(closed);
            Assert.False(weberGroup.Active);
        }

        [Fact]
        public void CenterButtonsStyledWhileHidden_ShowTheButtonOfTheirStyleOnly()
        {
            // Visible is false while Style is set, the case where the buttons' visibility must
            // still follow the style once shown.
            var buttons = new ZALNERO.AUD.AUDHUD.CenterButtons { Visible = false };
            buttons.Style = ZALNERO.AUD.AUDHUD.DisplayStyle.Tone;
            buttons.Visible = true;
            Assert.True(buttons.CenterButton.Visible);
            Assert.False(buttons.ScoreButton.Visible);
        }

        [Fact]
        public void WindowsKeptForShowingAgainRefuseAUserCloseButLetTheApplicationExit()
        {
            // OnFormClosing is protected on Form, so it is called by reflection with fresh event
            // arguments for each close reason.
            var onFormClosing = typeof(Form).GetMethod("OnFormClosing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            foreach (Form form in new Form[] { new SimulationModeView(), new WavefilePresentationView(), new TalkForwardDialogView(new Form()) })
            {
                foreach (CloseReason reason in new[] { CloseReason.UserClosing, CloseReason.ApplicationExitCall })
                {
                    var args = new FormClosingEventArgs(reason, false);
                    onFormClosing.Invoke(form, new object[] { args });
                    // Cancel must be set for a user close only; an ApplicationExitCall close must
                    // leave it false so the program can exit.
                    Assert.Equal(reason == CloseReason.UserClosing, args.Cancel);
                }
                // Disposed directly, since none of the calls closes the form.
                form.Dispose();
            }
        }

        /// <summary>
        /// Every view and controller joined as Program.cs joins them, on the engine over Magnum's
        /// control, behind the licence check (the test grants the audiometer's start).
        /// </summary>
        [Fact]
        public void MainFrameRunsToneSpeechAndWeberOnTheEngineAsProgramJoinsThem()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                // Another test class supplies the engine: its Hardware carries the logic and its
                // Output exposes the attenuator and transducer read below.
                var engine = new Tests.Engine.AudiometerEngineTests();
                var toneTestView = new ToneTestView();
                var weberTestView = new WeberTestView();
                var speechTestView = new SpeechTestView();
                var mainView = new MainView(toneTestView, speechTestView, weberTestView) { Dock = DockStyle.Fill };
                var mainFrame = new MainFrame();
                mainFrame.Controls.Add(mainView);
                // Levels and protocol are kept in files inside the fresh temporary directory,
                // which the finally block deletes with its contents.
                var levels = new Levels(new XDocumentFileAccess(Path.Combine(dir, "Levels.xml")));
                var talkForwardView = new TalkForwardDialogView(mainFrame);
                var generalSettings = new GeneralSettings();
                var model = new ProtocolModel(new XmlDocumentFileAccess(Path.Combine(dir, "Protocol.xml")));
                var communicator = new AuditBaseCommunicatorFactory().Create();
                // The frame gets the communicator's MessageProcessor, so HostLinkTests.Send can
                // query stored points through the frame as the host does.
                mainFrame.MessageProcessor = communicator.MessageProcessor;
                ILogicFacade logic = new MainLogic(communicator.MessageBoard, engine.Hardware, model, new SessionManager(), generalSettings);
                // The protocol model serves here as the listener's keyboard setup.
                var keyboardListener = new KeyboardListener(null, new KeyMessageFilter(), model);
                // Each group holds the controllers of one test screen; MainController activates
                // and deactivates a group as a whole when the test changes.
                var toneGroup = new ControllerGroup {
                    new ToneStoreTypeController(logic.ToneTestLogic, toneTestView),
                    new MonitorController(logic.ToneTestLogic.MonitorLogic, toneTestView, keyboardListener, levels),
                    new TalkBackController(logic.ToneTestLogic.TalkBackLogic, toneTestView, keyboardListener, levels),
                    new TalkForwardController(logic.ToneTestLogic.TalkForwardLogic, toneTestView, talkForwardView, keyboardListener, levels),
                    new ToneHudController(logic.ToneTestLogic, toneTestView, model, keyboardListener),
                    new BasicTestController(logic.ToneTestLogic, toneTestView, keyboardListener),
                    new TestLogicActivationController(logic.ToneTestLogic)
                };
                var speechGroup = new ControllerGroup {
                    new SpeechStoreTypeController(logic.SpeechTestLogic, speechTestView),
                    new MonitorController(logic.SpeechTestLogic.MonitorLogic, speechTestView, keyboardListener, levels),
                    new TalkBackController(logic.SpeechTestLogic.TalkBackLogic, speechTestView, keyboardListener, levels),
                    new TalkForwardController(logic.SpeechTestLogic.TalkForwardLogic, speechTestView, talkForwardView, keyboardListener, levels),
                    new InputCalibrationLevelController(logic.SpeechTestLogic.InputLevelLogic, speechTestView, levels),
                    new WavefilePresentationController(logic.SpeechTestLogic, new WavefilePresentationView()),
                    new SpeechHudController(logic.SpeechTestLogic, speechTestView, keyboardListener),
                    new BasicTestController(logic.SpeechTestLogic, speechTestView, keyboardListener),
                    new TestLogicActivationController(logic.SpeechTestLogic)
                };
                var weberGroup = new ControllerGroup {
                    new MonitorController(logic.WeberTestLogic.MonitorLogic, weberTestView, keyboardListener, levels),
                    new TalkBackController(logic.WeberTestLogic.TalkBackLogic, weberTestView, keyboardListener, levels),
                    new TalkForwardController(logic.WeberTestLogic.TalkForwardLogic, weberTestView, talkForwardView, keyboardListener, levels),
                    new WeberHudController(logic.WeberTestLogic, weberTestView, model, keyboardListener),
                    new BasicTestController(logic.WeberTestLogic, weberTestView, keyboardListener),
                    new TestLogicActivationController(logic.WeberTestLogic)
                };
                // Preferences get the fixed audiometer setup, which never asks for a restart.
                var preferencesController = new PreferencesController(model, new FixedSetup(), new ApplicationInfo(), new PreferencesDialogView(mainFrame, levels), keyboardListener);
                mainFrame.Show();
                new MainController(mainFrame, mainView, toneGroup, speechGroup, weberGroup, preferencesController, keyboardListener).Activate();

                // The tone HUD's store button posts the point (and moves on to the next frequency),
                // which the host reads from the frame.
                int frequency = (int)logic.ToneTestLogic.Frequency;
                Click(toneTestView, "_store");
                // Skips type-1 messages with code 19 and returns the first other type, the same
                // walk as the logic tests' ReadStoredMessage.
                Func<int> nextStoredType = () =>
                    {
                        int type;
                        while ((type = Tests.Aud.HostLinkTests.Send(mainFrame, 0)) == 1)
                            Tests.Aud.HostLinkTests.Send(mainFrame, 19);
                        return type;
                    };
                // Type 2 is the tone point, whose frequency follows as code 20.
                Assert.Equal(2, nextStoredType());
                Assert.Equal(frequency, Tests.Aud.HostLinkTests.Send(mainFrame, 20));
                // Code 29 is sent after the frequency and its answer ignored.
                Tests.Aud.HostLinkTests.Send(mainFrame, 29);

                // The talk-forward dialog (modal: its slider and Close run from a timer inside its
                // message loop) sets the level that the talk forward presents and the levels keep.
                double attenuation = double.NaN;
                // Fires once after 50 ms inside the modal dialog's loop; the handler stops the
                // timer first so it cannot fire again.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (sender, args) =>
                    {
                        timer.Stop();
                        try
                        {
                            ((ZenveNo.UI.Slider)Descendants(talkForwardView).Single(c => c.Name == "sliderIntensity")).Value = 70;
                            attenuation = engine.Output.AttenuatorLevel;
                            Click(talkForwardView, "buttonClose");
                        }
                        finally
                        {
                            // Hidden in finally so the modal loop ends even if a lookup or assert
                            // inside the handler throws.
                            talkForwardView.Hide();
                        }
                    };
                timer.Start();
                Click(toneTestView, "buttonTalkForward");
                // Waits until the tick has run and the dialog is gone, then reads the attenuation
                // it recorded.
                Pump(() => !timer.Enabled && !talkForwardView.Visible);
                // 100 dB SPL speech calibration less 70 dB HL and the TDH39's 19.5 dB speech reference.
                Assert.Equal(10.5, attenuation, 3);
                // The levels keep the 70 from the slider as the talk-forward level.
                Assert.Equal(70.0, levels.TalkForwardLevel);

                Click(mainView, "buttonSpeech");
                // The HUD's check mark (its left half) counts a word right, its cross a word wrong.
                var centerButton = speechTestView.CenterButton;
                // Mouse down then up at x, halfway down the center button, through the protected
                // handlers.
                Action<int> clickAt = x =>
                    {
                        foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                            typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                                .Invoke(centerButton, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, centerButton.Height / 2, 0) });
                    };
                // Left quarter, the check: one right word of one gives 100.
                clickAt(centerButton.Width / 4);
                Assert.Equal(100, logic.SpeechTestLogic.Score);
                // Right three quarters, the cross: one of two right gives 50.
                clickAt(centerButton.Width * 3 / 4);
                Assert.Equal(50, logic.SpeechTestLogic.Score);
                Assert.Equal("CD1", Descendants(speechTestView).Single(c => c.Name == "comboBoxSelectedInputCalibrationControl").Text);
                Click(speechTestView, "_store");
                // Type 3 is the speech point; code 31 returns its intensity.
                Assert.Equal(3, nextStoredType());
                Assert.Equal(logic.SpeechTestLogic.IntensityChannel1, Tests.Aud.HostLinkTests.Send(mainFrame, 31));

                Click(mainView, "buttonWeber");
                // Switching to Weber must put the engine's output on the left bone transducer
                // named by this value.
                Assert.Equal(ZenveNo.HardwareControl.Hardware.OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_BONE_LEFT, engine.Output.Output);

                Click(mainView, "buttonExit");
                Assert.False(mainFrame.Visible);
            }
            finally
            {
                // The recursive delete removes the level and protocol files with the directory.
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The HUD as the tone view hosts it, laid out: every input and output tag lies inside its
        /// panel, channel control and cell, and a click on channel 1's other output tag sets it.
        /// </summary>
        [Fact]
        public void ToneHudShowsEveryTagWholeAndAnOutputTagClickSetsTheOutput()
        {
            string file = Path.GetTempFileName();
            // The temporary file is deleted so the protocol model starts without one.
            File.Delete(file);
            try
            {
                var model = new ProtocolModel(new XmlDocumentFileAccess(file));
                var tone = new MainLogic(new AuditBaseCommunicatorFactory().Create().MessageBoard, new Tests.Logic.TestHardware(), model, new SessionManager(), new GeneralSettings()).ToneTestLogic;
                var view = new ToneTestView();
                new ToneHudController(tone, view, model, new KeyboardListener(null, new KeyMessageFilter(), model));
                // The form's client area matches the view so the HUD is laid out at the view's
                // size; DoEvents lets the shown form lay out and paint.
                var form = new Form { ClientSize = view.Size };
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();

                // Tags are the labels whose Tag holds an OutputChannel or InputChannel; NotEmpty
                // stops the loop from passing with nothing to check.
                var tags = Descendants(view).OfType<System.Windows.Forms.Label>().Where(l => l.Tag is OutputChannel || l.Tag is InputChannel).ToList();
                Assert.NotEmpty(tags);
                // From each tag up to the HeadUpDisplay, every control's bounds must lie inside
                // its parent's client rectangle; the message names the tag and the parent that
                // clips it.
                foreach (Control tag in tags)
                    for (Control c = tag; !(c is ZALNERO.AUD.AUDHUD.HeadUpDisplay); c = c.Parent)
                        Assert.True(c.Parent.ClientRectangle.Contains(c.Bounds), tag.Text + " in " + c.Parent.Name);
                // The first output tag in outputPanel whose channel is not channel 1's current
                // output, so the click must change it.
                Control other = Descendants(Descendants(view).Single(c => c.Name == "outputPanel"))
                    .First(c => c.Tag is OutputChannel && (OutputChannel)c.Tag != tone.OutputChannel1);
                // OnMouseClick is protected and invoked by reflection with a left click at 5,5
                // inside the tag.
                typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(other, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                Assert.Equal(other.Tag, tone.OutputChannel1);
                form.Close();
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ToneStepSizeButtonStepsTheToneLogic()
        {
            string file = Path.GetTempFileName();
            File.Delete(file);
            try
            {
                var communicator = new AuditBaseCommunicatorFactory().Create();
                var model = new ProtocolModel(new XmlDocumentFileAccess(file));
                ILogicFacade logicFacade = new MainLogic(communicator.MessageBoard, new Tests.Logic.TestHardware(), model, new SessionManager(), new GeneralSettings());
                var keyboardListener = new KeyboardListener(null, new KeyMessageFilter(), model);
                var toneTestView = new ToneTestView();
                var toneGroup = new ControllerGroup {
                    new BasicTestController(logicFacade.ToneTestLogic, toneTestView, keyboardListener),
                    new TestLogicActivationController(logicFacade.ToneTestLogic)
                };
                // Only BasicTestController and activation are joined, enough for the step-size
                // button.
                toneGroup.Activate();
                var step = logicFacade.ToneTestLogic.IntensityStep;

                Click(toneTestView, "buttonStepSize");

                // The test only requires the step to change, not which step follows.
                Assert.NotEqual(step, logicFacade.ToneTestLogic.IntensityStep);
                toneGroup.Deactivate();
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SpeechViewsInputCalibrationLevelReachesTheAudiometer()
        {
            string file = Path.GetTempFileName();
            File.Delete(file);
            try
            {
                // The test hardware keeps input calibrations per signal type, where the asserts
                // look for the level.
                var hardware = new Tests.Logic.TestHardware();
                var speech = new MainLogic(new AuditBaseCommunicatorFactory().Create().MessageBoard, hardware,
                    new ProtocolModel(new XmlDocumentFileAccess(file)), new SessionManager(), new GeneralSettings()).SpeechTestLogic;
                var levels = new Levels(new XDocumentFileAccess(file));
                var view = new SpeechTestView();
                new InputCalibrationLevelController(speech.InputLevelLogic, view, levels).Activate();

                // 12 is entered as the selected input calibration level; the controller passes it
                // on.
                Descendants(view).OfType<ZenveNo.UI.NumericUpDown>().Single(c => c.Name == "numericUpDownSelectedInputCalibrationLevel").Value = 12;

                // The CD 1 input, as the speech logic names it for the audiometer, and as the levels keep it.
                Assert.Equal(12.0, hardware.Audiometer.InputCalibrations[ZenveNo.GeneralHardware.Audiometer.SignalType.ExternalPulseSwitch]);
                Assert.Equal(12.0, levels.CD1Level);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void StoreTypeButtonsRaiseOnlyTheStoreTypeThatIsChosen()
        {
            var speech = new SpeechTestView();
            var speechTypes = new System.Collections.Generic.List<SpeechStoreType>();
            speech.StoreTypeChanged += (sender, e) => speechTypes.Add(e.StoreType);
            var tone = new ToneTestView();
            var toneTypes = new System.Collections.Generic.List<ToneStoreType>();
            tone.StoreTypeChanged += (sender, e) => toneTypes.Add(e.StoreType);

            // Two buttons are checked in turn in each view; the lists must hold exactly those two
            // types in that order, so no event may come from a button being unchecked.
            foreach (string name in new[] { "radioButtonSRT", "radioButtonUCL" })
                Descendants(speech).OfType<RadioButton>().Single(c => c.Name == name).Checked = true;
            foreach (string name in new[] { "radioButtonAIR", "radioButtonMCL" })
                Descendants(tone).OfType<RadioButton>().Single(c => c.Name == name).Checked = true;

            Assert.Equal(new System.Collections.Generic.List<SpeechStoreType> { SpeechStoreType.SRT, SpeechStoreType.UCL }, speechTypes);
            // AIR is reported as AudibleIntensityReference and MCL as MostComfortableLevel.
            Assert.Equal(new System.Collections.Generic.List<ToneStoreType> { ToneStoreType.AudibleIntensityReference, ToneStoreType.MostComfortableLevel }, toneTypes);
        }

        [Fact]
        public void PreferencesCheckBoxAndSaveWriteTheProtocol()
        {
            string file = Path.GetTempFileName();
            File.Delete(file);
            try
            {
                var model = new ProtocolModel(new XmlDocumentFileAccess(file));
                // The protocol's value before the click; the saved file must hold its opposite.
                bool before = model.JumpToOneKHzByOutputChange;
                var mainForm = new Form();
                mainForm.Show();
                var levels = new Levels(new XDocumentFileAccess(file + ".levels"));
                // Set before the dialog is built, so Save Levels has a known value to write.
                levels.CD1Level = 7;
                var dialog = new PreferencesDialogView(mainForm, levels);
                var keyboardListener = new KeyboardListener(null, new KeyMessageFilter(), new KeyboardSetup());
                // Activate blocks in the dialog, so the timer has to be running before the call.
                var controller = new PreferencesController(model, new FixedSetup(), new ApplicationInfo(), dialog, keyboardListener);

                // The dialog is modal: the clicks run from a timer inside its message loop, and Save
                // hides it, which ends Activate.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (sender, args) =>
                    {
                        timer.Stop();
                        try
                        {
                            Click(dialog, "checkBoxJumpTo1KhzByOutputChange");
                            Click(dialog, "buttonSaveLevels");
                            Click(dialog, "buttonSave");
                        }
                        finally
                        {
                            // Hidden in finally so Activate returns even when a click throws.
                            dialog.Hide();
                        }
                    };
                timer.Start();
                controller.Activate();

                // A new model on the same file reads the saved protocol, not the one in memory.
                Assert.Equal(!before, new ProtocolModel(new XmlDocumentFileAccess(file)).JumpToOneKHzByOutputChange);
                var savedLevels = new Levels(new XDocumentFileAccess(file + ".levels"));
                savedLevels.Load();
                Assert.Equal(7.0, savedLevels.CD1Level);
                // The main frame takes clicks (and Exit) again once the dialog is gone.
                Assert.True(mainForm.Enabled);
                mainForm.Close();
            }
            finally
            {
                File.Delete(file);
                File.Delete(file + ".levels");
            }
        }

        [Fact]
        public void FormLocationsAreSavedAndRestored()
        {
            string file = Path.GetTempFileName();
            // Unlike the other tests, the new empty file is kept and used as the location store.
            try
            {
                var manager = new ViewLocationManager(new XDocumentFileAccess(file));
                // Manual start position keeps Windows Forms from placing the form itself on Show,
                // so a restored location is not overridden.
                var form = new Form { Name = "TestForm", StartPosition = FormStartPosition.Manual };
                // Forms are matched by Name; the location is set after registering, and Save must
                // pick up the current one.
                manager.RegisterForm(form);
                form.Location = new Point(33, 44);
                manager.Save();

                var restored = new ViewLocationManager(new XDocumentFileAccess(file));
                restored.Load();
                // A second form of the same Name must receive the saved location once shown.
                var again = new Form { Name = "TestForm", StartPosition = FormStartPosition.Manual };
                restored.RegisterForm(again);
                again.Show();
                Assert.Equal(new Point(33, 44), again.Location);
                again.Close();
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Raises Click through the protected OnClick of the single descendant with this name;
        /// Single throws if the name is missing or repeated.
        /// </summary>
        private static void Click(Control parent, string name)
        {
            // OnClick, as a mouse click raises it; the check box buttons have no PerformClick.
            Control button = Descendants(parent).Single(c => c.Name == name);
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Depth-first, each child before its own children, evaluated lazily while the caller
        /// enumerates.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        private static void Pump(Func<bool> done)
        {
            // Ten-second limit on wall-clock time.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                // DoEvents handles pending window messages, timer ticks among them; the 10 ms
                // sleep keeps the loop from spinning.
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // done is checked once more, so a timeout fails here instead of going unnoticed.
            Assert.True(done());
        }

        /// <summary>
        /// Only records whether it is active, so MainController's group switching can be checked.
        /// </summary>
        private class CountingController : IController
        {
            public bool Active { get; private set; }

            public void Activate()
            {
                Active = true;
            }

            public void Deactivate()
            {
                Active = false;
            }
        }

        /// <summary>
        /// The instrument that never answers; the simulated hardware is the program's own.
        /// </summary>
        private class NoDeviceFactory : IHardwareFactory
        {
            /// <summary>
            /// Each read creates a new HardwareFactory and returns its simulated hardware.
            /// </summary>
            public IGeneralHardware SimulatedHardware
            {
                get { return new HardwareFactory().SimulatedHardware; }
            }

            /// <summary>
            /// Every instrument gets new hardware that cannot connect.
            /// </summary>
            public IGeneralHardware Create(Instrument instrument)
            {
                return new AbsentHardware();
            }
        }

        /// <summary>
        /// Connect throws instead of returning false; every other member answers empty, false,
        /// zero, null or default, and ConnectionLost drops its handlers.
        /// </summary>
        private class AbsentHardware : IGeneralHardware
        {
            public bool Connect(long serial) { throw new InvalidOperationException("No device answers."); }
            public void Disconnect() { }
            public System.Collections.Generic.IList<long> DetectedHardware { get { return new long[0]; } }
            public bool Connected { get { return false; } }
            public long Serial { get { return 0; } }
            public string ProductName { get { return ""; } }
            public ConnectionType ConnectionType { get { return default(ConnectionType); } }
            public IMeasurement RunningMeasurement { get { return null; } }
            public T CreateMeasurement<T>() { return default(T); }
            public T GetInterface<T>() { return default(T); }
            public bool GetFeatureSupported(string className) { return false; }
            public event ConnectionLostDelegate ConnectionLost { add { } remove { } }
        }

        /// <summary>
        /// One tone and one speech standard, no restart ever required, and apply or revert do
        /// nothing.
        /// </summary>
        private class FixedSetup : IAudiometerSetupFacade
        {
            public System.Collections.Generic.IEnumerable<string> ToneStandards { get { return new[] { "Tone" }; } }
            public string CurrentToneStandard { get; set; }
            public System.Collections.Generic.IEnumerable<string> SpeechStandards { get { return new[] { "Speech" }; } }
            public string CurrentSpeechStandard { get; set; }
            public ZALNERO.AUD.AUDCommon.Enums.FilterMode FilterMode { get; set; }
            public bool RestartRequired { get { return false; } }
            public void ApplyChanges() { }
            public void RevertChanges() { }
        }

        private class KeyboardSetup : IKeyboardSetup
        {
            /// <summary>
            /// Intensity keys on the PC keyboard are never swapped.
            /// </summary>
            public bool SwapIntensityKeysOnPcKeyboard
            {
                get { return false; }
            }
        }
    }
}
