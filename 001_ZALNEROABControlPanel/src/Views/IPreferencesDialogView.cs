/*
 * Preferences dialog contract that pairs each protocol and audiometer setting with a set-only
 * property for display and an event for user edits. It also has save, cancel, show, hide and a
 * restart notice. All properties are write-only, so a presenter must take edited values from event
 * arguments or track them itself.
 */
using System;
using System.Collections.Generic;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.SettingsData;
using ZALNERO.ABControlPanel.Extensions;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface IPreferencesDialogView
    {
        /// <summary>
        /// These setters mirror IProtocolModel; SwitchOffMaskingAtFrequnecyChanged here corresponds
        /// to SwitchOffMaskingAtFrequencyChanged there.
        /// </summary>
        IntensityDecreseFrequencySteps IntensityDecreaseWhenChangingFrequency { set; }
        JumpStrategy JumpStrategy { set; }
        ButterflyReturnToValue ButterflyReturnToValue { set; }
        bool JumpToOneKHzByOutputChange { set; }
        bool SwitchOffMaskingAtStore { set; }
        bool SwitchOffMaskingAtFrequnecyChanged { set; }
        bool IgnoreMouseOverTouchSwitch { set; }
        bool SwapArrowsOnIntensityButtons { set; }
        bool SwapIntensityKeysOnPcKeyboard { set; }
        ProtocolExtensions.SpeechStoreType SpeechStoreType { set; }

        string SoftwareVersionNumber { set; }
        bool SaveEnabled { set; }
        bool CancelEnabled { set; }

        /// <summary>
        /// The standard lists, filter mode and standards match the members of
        /// IAudiometerSetupFacade.
        /// </summary>
        IList<string> AvailableToneStandards { set; }
        IList<string> AvailableSpeechStandards { set; }
        FilterMode FilterMode { set; }
        String ToneStandard { set; }
        String SpeechStandard { set; }

        event EventHandler<IntensityDecreaseFrequencyStepsEventArgs> IntensityDecreaseWhenChangingFrequencyChanged;
        event EventHandler<JumpStrategyEventArgs> JumpStrategyChanged;
        event EventHandler<ButterflyReturnToValueEventArgs> ButterflyReturnToValueChanged;
        /// <summary>
        /// Boolean options report only a click, with plain EventArgs and no new value.
        /// </summary>
        event EventHandler JumpToOneKHzByOutputChangeClicked;
        event EventHandler SwitchOffMaskingAtStoreClicked;
        event EventHandler SwitchOffMaskingAtFrequnecyChangedEvent;
        event EventHandler IgnoreMouseOverTouchSwitchClicked;
        event EventHandler SwapArrowsOnIntensityButtonsClicked;
        event EventHandler SwapIntensityKeysOnPcKeyboardClicked;
        event EventHandler<SpeechStoreTypeChangedEventArgs> SpeechStoreTypeChanged;
        event EventHandler SaveClicked;
        event EventHandler CancelClicked;
        event EventHandler<FilterModeChangedEventArgs> FilterModeChanged;
        event EventHandler<StandardChangedEventArgs> ToneStandardChanged;
        event EventHandler<StandardChangedEventArgs> SpeechStandardChanged;

        void ShowDialog();
        void HideDialog();

        /// <summary>
        /// Pairs with IAudiometerSetupFacade.RestartRequired, which ApplyChanges sets when a
        /// standard changes.
        /// </summary>
        void ShowRestartRequiredMessage();
    }
}
