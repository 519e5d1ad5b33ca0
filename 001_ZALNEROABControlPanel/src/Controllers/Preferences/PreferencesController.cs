/*
 * Drives a preferences dialog. Activate copies the current settings from the protocol model, the
 * audiometer setup facade and the application info into the view, attaches the handlers once, and
 * shows the dialog. Each change in the view is written to the model or facade, and the stored
 * value is then read back into the view, so the dialog shows what those objects hold. Save applies
 * the changes on both objects and may report that a restart is required. Cancel reverts both.
 * Either one closes the dialog.
 */
using ZALNERO.ABControlPanel.Configuration;
using ZALNERO.ABControlPanel.Utilities;
using ZALNERO.ABControlPanel.Views;
using System;
using System.Linq;
using ZALNERO.ABControlPanel.Keyboard;

namespace ZALNERO.ABControlPanel.Controllers.Preferences
{
    internal class PreferencesController : IController
    {
        private readonly IApplicationInfo applicationInfo;
        private readonly IAudiometerSetupFacade audiometerSetupFacade;
        private readonly IKeyboardListener keyboardListener;
        private readonly IPreferencesDialogView preferencesDialogView;
        private readonly IProtocolModel protocolModel;
        /// <summary>
        /// Set only by Activate and Deactivate; prevents the same handlers from being attached
        /// twice.
        /// </summary>
        private bool active;

        public PreferencesController(IProtocolModel protocolModel, IAudiometerSetupFacade audiometerSetupFacade, IApplicationInfo applicationInfo,
                                     IPreferencesDialogView preferencesDialogView, IKeyboardListener keyboardListener)
        {
            this.protocolModel = protocolModel;
            this.audiometerSetupFacade = audiometerSetupFacade;
            this.applicationInfo = applicationInfo;
            this.preferencesDialogView = preferencesDialogView;
            this.keyboardListener = keyboardListener;

            active = false;
        }

        public void Activate()
        {
            // Runs on every activation, before the subscription check, so reopening the dialog
            // shows current model and facade values rather than the last edited ones.
            SetupView();
            
            if (!active)
            {
                SubscribeToEvents();
                active = true;
            }
            // Showing comes last, so the view already holds its values and its events have
            // handlers attached.
            ShowView();
        }

        /// <summary>
        /// Handlers are detached here and attached again on the next activation.
        /// </summary>
        public void Deactivate()
        {
            // The dialog is hidden even when the controller is already inactive. Handler removal
            // follows only if they were attached.
            HideView();

            if (active)
            {
                UnsubscribeFromEvents();
                active = false;
            }
        }

        private void ShowView()
        {
            // The exclusive action is installed before the dialog appears, so key presses made
            // while it is open go to this controller's handler.
            keyboardListener.ExclusiveAction = HandleKeysExclusively;
            preferencesDialogView.ShowDialog();
        }

        private void HideView()
        {
            preferencesDialogView.HideDialog();
            // Cleared only after hiding, which returns keyboard handling to the listener's normal
            // route.
            keyboardListener.ExclusiveAction = null;
        }

        /// <summary>
        /// Installed as the listener's exclusive action while the dialog is shown. It does nothing
        /// with any key.
        /// </summary>
        private void HandleKeysExclusively(KeyEventArgs keyEventArgs)
        {
        }

        private void SetupView()
        {
            preferencesDialogView.SoftwareVersionNumber = applicationInfo.ProductVersion;

            preferencesDialogView.ButterflyReturnToValue = protocolModel.ButterflyReturnToValue;
            preferencesDialogView.IgnoreMouseOverTouchSwitch = protocolModel.IgnoreMouseOverTouchSwitch;
            preferencesDialogView.IntensityDecreaseWhenChangingFrequency = protocolModel.IntensityDecreaseWhenChangingFrequency;
            preferencesDialogView.JumpStrategy = protocolModel.JumpStrategy;
            preferencesDialogView.JumpToOneKHzByOutputChange = protocolModel.JumpToOneKHzByOutputChange;
            preferencesDialogView.SwapArrowsOnIntensityButtons = protocolModel.SwapArrowsOnIntensityButtons;
            preferencesDialogView.SwapIntensityKeysOnPcKeyboard = protocolModel.SwapIntensityKeysOnPcKeyboard;
            preferencesDialogView.SwitchOffMaskingAtStore = protocolModel.SwitchOffMaskingAtStore;
            preferencesDialogView.SwitchOffMaskingAtFrequnecyChanged = protocolModel.SwitchOffMaskingAtFrequencyChanged;
            preferencesDialogView.SpeechStoreType = protocolModel.SpeechStoreType;

            // ToList copies the standards at setup time, so the dialog's lists reflect the facade
            // as it was at this activation.
            preferencesDialogView.AvailableToneStandards = audiometerSetupFacade.ToneStandards.ToList();
            preferencesDialogView.ToneStandard = audiometerSetupFacade.CurrentToneStandard;
            
            preferencesDialogView.AvailableSpeechStandards = audiometerSetupFacade.SpeechStandards.ToList();
            preferencesDialogView.SpeechStandard = audiometerSetupFacade.CurrentSpeechStandard;

            preferencesDialogView.FilterMode = audiometerSetupFacade.FilterMode;

            // Both buttons are re-enabled on every setup, whatever state a previous session left
            // them in.
            preferencesDialogView.SaveEnabled = true;
            preferencesDialogView.CancelEnabled = true;
        }

        /// <summary>
        /// Every handler added here has a matching removal in UnsubscribeFromEvents using the same
        /// method. Without that pairing, each Deactivate and Activate cycle would stack another
        /// copy of the handler.
        /// </summary>
        private void SubscribeToEvents()
        {
            preferencesDialogView.ButterflyReturnToValueChanged += SetButterflyReturnToValue;
            preferencesDialogView.CancelClicked += PreferencesDialogViewOnCancelClicked;
            preferencesDialogView.IgnoreMouseOverTouchSwitchClicked += ToggleIgnoreMouseOverTouch;
            preferencesDialogView.IntensityDecreaseWhenChangingFrequencyChanged += SetIntensityDecreaseWhenChangingFrequency;
            preferencesDialogView.JumpStrategyChanged += SetJumpStrategy;
            preferencesDialogView.JumpToOneKHzByOutputChangeClicked += ToggleJumpToOneKHzByOutputChange;
            preferencesDialogView.SaveClicked += PreferencesDialogViewOnSaveClicked;
            preferencesDialogView.SwapArrowsOnIntensityButtonsClicked += ToggleSwapArrowsOnIntensityButtons;
            preferencesDialogView.SwapIntensityKeysOnPcKeyboardClicked += ToggleSwapIntensityKeysOnPcKeyboard;
            preferencesDialogView.SwitchOffMaskingAtStoreClicked += ToggleSwitchOffMaskingAtStore;
            preferencesDialogView.SwitchOffMaskingAtFrequnecyChangedEvent += ToggleSwitchOffMaskingAtFrequencyChanged;
            preferencesDialogView.SpeechStoreTypeChanged += SetSpeechStoreType;
            preferencesDialogView.ToneStandardChanged += SetToneStandard;
            preferencesDialogView.SpeechStandardChanged += SetSpeechStandard;
            preferencesDialogView.FilterModeChanged += SetFilterMode;
        }

        private void UnsubscribeFromEvents()
        {
            preferencesDialogView.ButterflyReturnToValueChanged -= SetButterflyReturnToValue;
            preferencesDialogView.CancelClicked -= PreferencesDialogViewOnCancelClicked;
            preferencesDialogView.IgnoreMouseOverTouchSwitchClicked -= ToggleIgnoreMouseOverTouch;
            preferencesDialogView.IntensityDecreaseWhenChangingFrequencyChanged -= SetIntensityDecreaseWhenChangingFrequency;
            preferencesDialogView.JumpStrategyChanged -= SetJumpStrategy;
            preferencesDialogView.JumpToOneKHzByOutputChangeClicked -= ToggleJumpToOneKHzByOutputChange;
            preferencesDialogView.SaveClicked -= PreferencesDialogViewOnSaveClicked;
            preferencesDialogView.SwapArrowsOnIntensityButtonsClicked -= ToggleSwapArrowsOnIntensityButtons;
            preferencesDialogView.SwapIntensityKeysOnPcKeyboardClicked -= ToggleSwapIntensityKeysOnPcKeyboard;
            preferencesDialogView.SwitchOffMaskingAtStoreClicked -= ToggleSwitchOffMaskingAtStore;
            preferencesDialogView.SwitchOffMaskingAtFrequnecyChangedEvent -= ToggleSwitchOffMaskingAtFrequencyChanged;
            preferencesDialogView.SpeechStoreTypeChanged -= SetSpeechStoreType;
            preferencesDialogView.ToneStandardChanged -= SetToneStandard;
            preferencesDialogView.SpeechStandardChanged -= SetSpeechStandard;
            preferencesDialogView.FilterModeChanged -= SetFilterMode;
        }

        /// <summary>
        /// The view is refreshed from the model rather than from the event, so it shows whatever
        /// the model kept.
        /// </summary>
        private void SetSpeechStoreType(object sender, SpeechStoreTypeChangedEventArgs speechStoreTypeChangedEventArgs)
        {
            protocolModel.SpeechStoreType = speechStoreTypeChangedEventArgs.StoreType;
            preferencesDialogView.SpeechStoreType = protocolModel.SpeechStoreType;
        }

        private void SetSpeechStandard(object sender, StandardChangedEventArgs standardChangedEventArgs)
        {
            // The standard is selected by its name string. Reading it back from the facade keeps
            // the view in step with what the facade stored.
            audiometerSetupFacade.CurrentSpeechStandard = standardChangedEventArgs.SelectedString;
            preferencesDialogView.SpeechStandard = audiometerSetupFacade.CurrentSpeechStandard;
        }

        private void SetToneStandard(object sender, StandardChangedEventArgs standardChangedEventArgs)
        {
            audiometerSetupFacade.CurrentToneStandard = standardChangedEventArgs.SelectedString;
            preferencesDialogView.ToneStandard = audiometerSetupFacade.CurrentToneStandard;
        }

        private void SetFilterMode(object sender, FilterModeChangedEventArgs filterModeChangedEventArgs)
        {
            audiometerSetupFacade.FilterMode = filterModeChangedEventArgs.FilterMode;
            preferencesDialogView.FilterMode = audiometerSetupFacade.FilterMode;
        }

        private void ToggleSwitchOffMaskingAtStore(object sender, EventArgs eventArgs)
        {
            // The toggle events carry no value, so the handler flips the model's current state.
            // For example, true becomes false, and the view is then set to false. The view and the
            // model therefore have to agree before each click.
            protocolModel.SwitchOffMaskingAtStore = !protocolModel.SwitchOffMaskingAtStore;
            preferencesDialogView.SwitchOffMaskingAtStore = protocolModel.SwitchOffMaskingAtStore;
        }

        private void ToggleSwitchOffMaskingAtFrequencyChanged(object sender, EventArgs eventArgs)
        {
            protocolModel.SwitchOffMaskingAtFrequencyChanged = !protocolModel.SwitchOffMaskingAtFrequencyChanged;
            preferencesDialogView.SwitchOffMaskingAtFrequnecyChanged = protocolModel.SwitchOffMaskingAtFrequencyChanged;
        }

        private void ToggleSwapIntensityKeysOnPcKeyboard(object sender, EventArgs eventArgs)
        {
            protocolModel.SwapIntensityKeysOnPcKeyboard = !protocolModel.SwapIntensityKeysOnPcKeyboard;
            preferencesDialogView.SwapIntensityKeysOnPcKeyboard = protocolModel.SwapIntensityKeysOnPcKeyboard;
        }

        private void ToggleSwapArrowsOnIntensityButtons(object sender, EventArgs eventArgs)
        {
            protocolModel.SwapArrowsOnIntensityButtons = !protocolModel.SwapArrowsOnIntensityButtons;
            preferencesDialogView.SwapArrowsOnIntensityButtons = protocolModel.SwapArrowsOnIntensityButtons;
        }

        private void PreferencesDialogViewOnSaveClicked(object sender, EventArgs eventArgs)
        {
            // Both objects apply their changes before RestartRequired is read, so the flag
            // reflects the settings just applied.
            protocolModel.ApplyChanges();
            audiometerSetupFacade.ApplyChanges();

            if (audiometerSetupFacade.RestartRequired)
            {
                preferencesDialogView.ShowRestartRequiredMessage();
            }

            // This only hides the dialog and clears the exclusive key action. The handlers stay
            // attached until Deactivate.
            HideView();
        }

        private void ToggleJumpToOneKHzByOutputChange(object sender, EventArgs eventArgs)
        {
            protocolModel.JumpToOneKHzByOutputChange = !protocolModel.JumpToOneKHzByOutputChange;
            preferencesDialogView.JumpToOneKHzByOutputChange = protocolModel.JumpToOneKHzByOutputChange;
        }

        private void SetJumpStrategy(object sender, JumpStrategyEventArgs jumpStrategyEventArgs)
        {
            protocolModel.JumpStrategy = jumpStrategyEventArgs.JumpStrategy;
            preferencesDialogView.JumpStrategy = protocolModel.JumpStrategy;
        }

        private void SetIntensityDecreaseWhenChangingFrequency(object sender, IntensityDecreaseFrequencyStepsEventArgs intensityDecreaseFrequencyStepsEventArgs)
        {
            protocolModel.IntensityDecreaseWhenChangingFrequency = intensityDecreaseFrequencyStepsEventArgs.Step;
            preferencesDialogView.IntensityDecreaseWhenChangingFrequency = protocolModel.IntensityDecreaseWhenChangingFrequency;
        }

        private void ToggleIgnoreMouseOverTouch(object sender, EventArgs eventArgs)
        {
            protocolModel.IgnoreMouseOverTouchSwitch = !protocolModel.IgnoreMouseOverTouchSwitch;
            preferencesDialogView.IgnoreMouseOverTouchSwitch = protocolModel.IgnoreMouseOverTouchSwitch;
        }

        private void PreferencesDialogViewOnCancelClicked(object sender, EventArgs eventArgs)
        {
            // Both the model and the facade are reverted before the dialog closes. Unlike Save, no
            // restart message is shown.
            protocolModel.RevertChanges();
            audiometerSetupFacade.RevertChanges();

            HideView();
        }

        private void SetButterflyReturnToValue(object sender, ButterflyReturnToValueEventArgs butterflyReturnToValueEventArgs)
        {
            // The same write-then-read-back pattern as the other setters, with the value taken
            // from the event.
            protocolModel.ButterflyReturnToValue = butterflyReturnToValueEventArgs.Value;
            preferencesDialogView.ButterflyReturnToValue = protocolModel.ButterflyReturnToValue;
        }

    }
}
