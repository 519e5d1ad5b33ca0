/*
 * Switches the main screen between three tests (tone, speech and Weber). Activate subscribes to
 * the view's buttons and the keyboard listener, then activates the remembered test; Deactivate
 * undoes both. Button clicks and function keys all go through the Select methods, which store the
 * choice in selectedTest and call ActivateSelectedTest to update the button highlights, the shown
 * test view and the test controllers. The selection survives deactivation, so the next Activate
 * restores the last chosen test.
 */
using System;
using ZALNERO.ABControlPanel.Keyboard;
using ZALNERO.ABControlPanel.Views;

namespace ZALNERO.ABControlPanel.Controllers
{
    class MainController : IController
    {
        enum TestType
        {
            Tone,
            Speech,
            Weber,
        };

        private readonly IFrame frame;
        private readonly IKeyboardListener keyboardListener;
        private readonly IMainView mainView;
	    private readonly IController preferencesController;
        private readonly IController speechTestController;
        private readonly IController toneTestController;
        private readonly IController weberTestController;

        /// <summary>
        /// Guards Activate and Deactivate so the handlers are attached at most once; a second
        /// subscription would run each handler twice per click or key.
        /// </summary>
        bool active;
        TestType selectedTest;
        
        public MainController(
            IFrame frame,
            IMainView mainView, 
            IController toneTestController, 
            IController speechTestController, 
            IController weberTestController, 
            IController preferencesController,
            IKeyboardListener keyboardListener) 
        {
            this.frame = frame;
            this.mainView = mainView;
            this.toneTestController = toneTestController;
            this.speechTestController = speechTestController;
            this.weberTestController = weberTestController;
            this.preferencesController = preferencesController;
            this.keyboardListener = keyboardListener;

            selectedTest = TestType.Tone;
            active = false;
        }

        public void Activate()
        {
            if (active) return;

            SubscribeToEvents();
            ActivateSelectedTest();
            active = true;
        }

        public void Deactivate()
        {
            if (!active) return;

            UnsubscribeToEvents();
            DeactivateTests();
            active = false;
        }

        void SubscribeToEvents()
        {
            // KeyboardListener can raise KeyEvent from a timer thread for tone-switch releases;
            // those keys are not handled here.
            keyboardListener.KeyEvent += KeyboardListenerOnKeyEvent;
            mainView.ToneTestButtonClicked += SelectToneTest;
            mainView.SpeechTestButtonClicked += SelectSpeechTest;
            mainView.WeberTestButtonClicked += SelectWeberTest;
            mainView.SettingsButtonClicked += ActivatePreferences;
            mainView.ExitButtonClicked += CloseFrame;
        }

        /// <summary>
        /// Opens preferences over the current test; the active test controller is not deactivated
        /// here.
        /// </summary>
        void ActivatePreferences(object sender, EventArgs eventArgs)
        {            
            preferencesController.Activate();
        }

        /// <summary>
        /// All three tests are deactivated before the frame closes.
        /// </summary>
        void CloseFrame(object sender, EventArgs eventArgs)
		{
			DeactivateTests();
			frame.Close();
		}

        void UnsubscribeToEvents()
        {
            keyboardListener.KeyEvent -= KeyboardListenerOnKeyEvent;
            mainView.ToneTestButtonClicked -= SelectToneTest;
            mainView.SpeechTestButtonClicked -= SelectSpeechTest;
            mainView.WeberTestButtonClicked -= SelectWeberTest;
            mainView.SettingsButtonClicked -= ActivatePreferences;
            mainView.ExitButtonClicked -= CloseFrame;
        }

        /// <summary>
        /// The audiometer's DAK_F1 toggles between tone and speech, and from Weber it goes to tone.
        /// F2, F3 and F4 pick tone, speech and Weber directly, and other keys are ignored. The
        /// Select methods get this as sender and null event arguments, which they do not read.
        /// </summary>
        void KeyboardListenerOnKeyEvent(object sender, KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                case Keyboard.Keys.DAK_F1:
                    switch (selectedTest)
                    {
                        case TestType.Tone:
                            SelectSpeechTest(this, null);
                            break;
                        case TestType.Speech:
                            SelectToneTest(this, null);
                            break;
                        case TestType.Weber:
                            SelectToneTest(this, null);
                            break;
                    }
                    break;
                case Keyboard.Keys.F2:
                    SelectToneTest(this, null);
                    break;
                case Keyboard.Keys.F3:
                    SelectSpeechTest(this, null);
                    break;
                case Keyboard.Keys.F4:
                    SelectWeberTest(this, null);
                    break;
            }
        }

        /// <summary>
        /// Sets the three button highlights and the view for the chosen test, then deactivates the
        /// other two controllers before activating the chosen one, so this method never leaves two
        /// tests activated. Choosing the test that is already selected runs the same steps again
        /// and calls Activate once more on its controller.
        /// </summary>
        void ActivateSelectedTest()
        {
            switch (selectedTest)
            {
                case TestType.Tone:
                    mainView.ToneTestButtonActive = true;
                    mainView.SpeechTestButtonActive = false;
                    mainView.WeberTestButtonActive = false;
                    mainView.TestView = TestView.Tone;
                    speechTestController.Deactivate();
                    weberTestController.Deactivate();
                    toneTestController.Activate();
                    break;
                case TestType.Speech:
                    mainView.ToneTestButtonActive = false;
                    mainView.SpeechTestButtonActive = true;
                    mainView.WeberTestButtonActive = false;
                    mainView.TestView = TestView.Speech;
                    toneTestController.Deactivate();
                    weberTestController.Deactivate();
                    speechTestController.Activate();
                    break;
                case TestType.Weber:
                    mainView.ToneTestButtonActive = false;
                    mainView.SpeechTestButtonActive = false;
                    mainView.WeberTestButtonActive = true;
                    mainView.TestView = TestView.Weber;
                    toneTestController.Deactivate();
                    speechTestController.Deactivate();
                    weberTestController.Activate();
                    break;
            }
        }

        /// <summary>
        /// Clears all highlights and deactivates every test, but leaves selectedTest and
        /// mainView.TestView unchanged.
        /// </summary>
        void DeactivateTests()
        {
            mainView.ToneTestButtonActive = false;
            mainView.SpeechTestButtonActive = false;
            mainView.WeberTestButtonActive = false;
            toneTestController.Deactivate();
            speechTestController.Deactivate();
            weberTestController.Deactivate();
        }

        /// <summary>
        /// Shared by the tone button and by the F2 and DAK_F1 keys.
        /// </summary>
        void SelectToneTest(object sender, EventArgs eventArgs)
        {
            selectedTest = TestType.Tone;
            ActivateSelectedTest();
        }

        void SelectSpeechTest(object sender, EventArgs eventArgs)
        {
            selectedTest = TestType.Speech;
            ActivateSelectedTest();
        }

        void SelectWeberTest(object sender, EventArgs eventArgs)
        {
            selectedTest = TestType.Weber;
            ActivateSelectedTest();
        }
    }
}
