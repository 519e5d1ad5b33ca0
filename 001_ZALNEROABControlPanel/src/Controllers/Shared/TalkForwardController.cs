/*
 * Connects the talk-forward logic to a toggle view, a level dialog, the keyboard and the stored
 * levels. Activate pushes the stored level and input calibration into the logic, shows
 * availability and state on the toggle view, and attaches handlers once. When the logic reports
 * that talk-forward is on, the dialog opens and takes exclusive keyboard input. When it reports
 * off, the dialog closes and keyboard input is released. Level and gain changes are written back
 * to the stored levels, and Deactivate switches the logic off.
 */
using ZALNERO.ABControlPanel.Configuration;
using ZALNERO.ABControlPanel.Keyboard;
using ZALNERO.ABControlPanel.Utilities;
using ZALNERO.ABControlPanel.Views;
using ZALNERO.AUD.AUDLogic.CommonLogic;

namespace ZALNERO.ABControlPanel.Controllers.Shared
{
    internal class TalkForwardController : IController
    {
        private readonly IKeyboardListener keyboardListener;
        private readonly ITalkForwardLevels talkForwardLevels;
        private readonly ITalkForwardDialogView talkForwardDialogView;
        private readonly TalkForwardLogic talkForwardLogic;
        private readonly ITalkForwardView talkForwardView;
        private bool active;

        public TalkForwardController(TalkForwardLogic talkForwardLogic, ITalkForwardView talkForwardView, ITalkForwardDialogView talkForwardDialogView,
                                     IKeyboardListener keyboardListener, ITalkForwardLevels talkForwardLevels)
        {
            this.talkForwardLogic = talkForwardLogic;
            this.talkForwardView = talkForwardView;
            this.talkForwardDialogView = talkForwardDialogView;
            this.keyboardListener = keyboardListener;
            this.talkForwardLevels = talkForwardLevels;

            active = false;
        }

        public void Activate()
        {
            // The logic is loaded first, so SetupView and later dialogs read the stored values
            // rather than whatever the logic held.
            SetupLogic();
            SetupView();

            if (!active)
            {
                SubscribeToEvents();
                active = true;
            }
        }

        public void Deactivate()
        {
            if (active)
            {
               
                // Disabling happens before unsubscribing, so any enabled-changed event from the
                // logic still reaches the view handlers. The explicit hide below closes the dialog
                // and clears the exclusive key action regardless.
                talkForwardLogic.Enabled = false;

                UnsubscribeToEvents();
                HideTalkForwardDialog();

                active = false;
            }
        }

        private void SetupLogic()
        {
            talkForwardLogic.InputCalibration = talkForwardLevels.TalkForwardInputCalibration;
            talkForwardLogic.Level = talkForwardLevels.TalkForwardLevel;
        }

        private void SetupView()
        {
            talkForwardView.TalkForwardEnabled = talkForwardLogic.TalkForwardAvailable;
            talkForwardView.TalkForwardActive = talkForwardLogic.Enabled;
        }

        /// <summary>
        /// Called each time the dialog opens, so it shows the logic's current level, maximum and
        /// gain.
        /// </summary>
        private void SetupDialogView()
        {
            talkForwardDialogView.TalkForwardIntensity = talkForwardLogic.Level;
            talkForwardDialogView.TalkForwardMaxIntensity = talkForwardLogic.MaxValue;
            talkForwardDialogView.TalkForwardGain = talkForwardLogic.InputCalibration;
        }

        private void SubscribeToEvents()
        {
            keyboardListener.KeyEvent += KeyboardListenerOnKeyEvent;

            talkForwardView.TalkForwardClicked += ActivateTalkForward;

            talkForwardLogic.TalkForwardAvailableChanged += UpdateViewTalkForwardEnabled;
            // TalkForwardEnabledChanged has two handlers: this one updates the toggle view, and
            // the one added further down opens or closes the dialog.
            talkForwardLogic.TalkForwardEnabledChanged += UpdateViewTalkForwardActive;

            talkForwardDialogView.CloseClicked += DeactivateTalkForward;
            talkForwardDialogView.TalkForwardIntensityChanged += SetTalkForwardLevel;
            talkForwardDialogView.TalkForwardGainChanged += SetTalkForwardGain;

            talkForwardLogic.MaxLevelChanged += UpdateDialogViewTalkForwardMaxLevel;
            // TalkForwardLevelChanged also has two handlers, the dialog update and
            // UpdateStoredTalkForwardLevel. A level set from any source therefore reaches both the
            // view and the stored levels.
            talkForwardLogic.TalkForwardLevelChanged += UpdateDialogViewTalkForwardLevel;
            talkForwardLogic.TalkForwardVumeterData += UpdateDialogViewVuMeterLevel;
            talkForwardLogic.TalkForwardEnabledChanged += UpdateDialogViewTalkForwardActive;
            talkForwardLogic.TalkForwardLevelChanged += UpdateStoredTalkForwardLevel;
        }

        private void SetTalkForwardGain(object sender, TalkForwardIntensityChangedEventArgs talkForwardIntensityChangedEventArgs)
        {
            // The gain goes into the logic first. The dialog and the stored calibration then read
            // the logic's value back, so both hold what the logic kept.
            talkForwardLogic.InputCalibration = talkForwardIntensityChangedEventArgs.Level;
            talkForwardDialogView.TalkForwardGain = talkForwardLogic.InputCalibration;
            talkForwardLevels.TalkForwardInputCalibration = talkForwardLogic.InputCalibration;
        }

        /// <summary>
        /// Must mirror SubscribeToEvents handler for handler, including both handlers on each of
        /// the two events that have two.
        /// </summary>
        private void UnsubscribeToEvents()
        {
            keyboardListener.KeyEvent -= KeyboardListenerOnKeyEvent;
            
            talkForwardView.TalkForwardClicked -= ActivateTalkForward;
            
            talkForwardLogic.TalkForwardAvailableChanged -= UpdateViewTalkForwardEnabled;
            talkForwardLogic.TalkForwardEnabledChanged -= UpdateViewTalkForwardActive;
            
            talkForwardDialogView.CloseClicked -= DeactivateTalkForward;
            talkForwardDialogView.TalkForwardIntensityChanged -= SetTalkForwardLevel;
            talkForwardDialogView.TalkForwardGainChanged -= SetTalkForwardGain;

            talkForwardLogic.MaxLevelChanged -= UpdateDialogViewTalkForwardMaxLevel;
            talkForwardLogic.TalkForwardLevelChanged -= UpdateDialogViewTalkForwardLevel;
            talkForwardLogic.TalkForwardVumeterData -= UpdateDialogViewVuMeterLevel;
            talkForwardLogic.TalkForwardEnabledChanged -= UpdateDialogViewTalkForwardActive;
            talkForwardLogic.TalkForwardLevelChanged -= UpdateStoredTalkForwardLevel;
        }

        /// <summary>
        /// While no exclusive action is set, only F1 and the talk-forward key matter here. Each of
        /// them toggles the logic on or off.
        /// </summary>
        private void KeyboardListenerOnKeyEvent(object sender, KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                case Keys.F1:
                case Keys.TalkForward:
                    talkForwardLogic.Enabled = !talkForwardLogic.Enabled;
                    break;
            }
        }

        /// <summary>
        /// Used while the dialog is open. Left and Right step the gain by 1 through
        /// SetTalkForwardGain, so the view and the store follow; a calibration of 3 becomes 2 on
        /// Left. The channel intensity keys step the level by 1, and the store is updated through
        /// the level-changed event.
        /// </summary>
        private void HandleKeysExclusively(KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                case Keys.F1:
                case Keys.TalkForward:
                    talkForwardLogic.Enabled = !talkForwardLogic.Enabled;
                    break;
                case Keys.Left:
                    SetTalkForwardGain(this, new TalkForwardIntensityChangedEventArgs { Level = talkForwardLogic.InputCalibration - 1 });
                    break;
                case Keys.DecreaseChannel1Intensity:
                case Keys.DecreaseChannel2Intensity:
                    talkForwardLogic.Level--;
                    break;
                case Keys.Right:
                    SetTalkForwardGain(this, new TalkForwardIntensityChangedEventArgs { Level = talkForwardLogic.InputCalibration + 1 });
                    break;
                case Keys.IncreaseChannel1Intensity:
                case Keys.IncreaseChannel2Intensity:
                    talkForwardLogic.Level++;
                    break;
            }
        }

        private void UpdateViewTalkForwardActive(bool activated)
        {
            talkForwardView.TalkForwardActive = activated;
        }

        private void UpdateViewTalkForwardEnabled(bool enabled)
        {
            talkForwardView.TalkForwardEnabled = enabled;
        }

        private void ActivateTalkForward(object sender, System.EventArgs eventArgs)
        {
            // A click on the toggle view only switches talk-forward on. Switching off from the UI
            // goes through the dialog's close button.
            talkForwardLogic.Enabled = true;
        }

        private void UpdateDialogViewVuMeterLevel(double level)
        {
            talkForwardDialogView.VuMeterLevel = level;
        }

        private void UpdateStoredTalkForwardLevel(double level)
        {
            talkForwardLevels.TalkForwardLevel = level;
        }

        private void UpdateDialogViewTalkForwardLevel(double level)
        {
            talkForwardDialogView.TalkForwardIntensity = level;
        }

        private void UpdateDialogViewTalkForwardMaxLevel(double level)
        {
            talkForwardDialogView.TalkForwardMaxIntensity = level;
        }

        private void SetTalkForwardLevel(object sender, TalkForwardIntensityChangedEventArgs talkForwardLevelChangedEventArgs)
        {
            talkForwardLogic.Level = talkForwardLevelChangedEventArgs.Level;
        }
        
        private void UpdateDialogViewTalkForwardActive(bool activated)
        {
            if (activated)
            {
                ShowTalkForwardDialog();
            }
            else
            {
                HideTalkForwardDialog();
            }
        }

        private void DeactivateTalkForward(object sender, System.EventArgs eventArgs)
        {
            talkForwardLogic.Enabled = false;
        }

        private void ShowTalkForwardDialog()
        {
            // The exclusive action is set before the dialog shows, so keys pressed once it is
            // visible already go to HandleKeysExclusively.
            keyboardListener.ExclusiveAction = HandleKeysExclusively;
            SetupDialogView();
            talkForwardDialogView.ShowDialog();
        }

        private void HideTalkForwardDialog()
        {
            talkForwardDialogView.HideDialog();
            // Clearing the exclusive action after hiding restores normal key routing, including
            // the F1 toggle in KeyboardListenerOnKeyEvent.
            keyboardListener.ExclusiveAction = null;
        }
    }
}
