/*
 * Lets the user pick one speech input (CD1, CD2, Mic1 to Mic3) and set its calibration level,
 * keeping the InputLevelLogic, the view and the stored speech input levels in step. On Activate,
 * stored levels are first pushed into the logic. Then the view's list of controls is rebuilt from
 * the logic's signal types and the first entry is selected, and only then are handlers attached if
 * not already active. Afterwards the view's level changes go to the logic. Whenever the logic
 * raises LevelChanged, the level is stored and the view is refreshed if the change concerns the
 * selected input. The view works with labels such as "CD1", the controller with SignalType values,
 * and availableControls maps between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.ABControlPanel.Configuration;
using ZALNERO.ABControlPanel.Views;
using ZALNERO.AUD.AUDLogic.CommonLogic;
using ZenveNo.GeneralHardware.Audiometer;

namespace ZALNERO.ABControlPanel.Controllers.Shared
{
    internal class InputCalibrationLevelController : IController
    {
        private readonly IInputCalibrationLevelView inputCalibrationLevelView;
        private readonly ISpeechInputLevels speechInputLevels;
        private readonly InputLevelLogic inputLevelLogic;
        private bool active;
        /// <summary>
        /// Maps each view label to its signal type; cleared and rebuilt by SetupView on every
        /// Activate.
        /// </summary>
        private readonly Dictionary<string, SignalType> availableControls = new Dictionary<string, SignalType>();
        /// <summary>
        /// The signal type whose range and level the view currently shows and edits; SetupView sets
        /// it to the first entry of availableControls.
        /// </summary>
        private SignalType selectedInputCalibrationControl;

        public InputCalibrationLevelController(InputLevelLogic inputLevelLogic, IInputCalibrationLevelView inputCalibrationLevelView, ISpeechInputLevels speechInputLevels)
        {
            this.inputLevelLogic = inputLevelLogic;
            this.inputCalibrationLevelView = inputCalibrationLevelView;
            this.speechInputLevels = speechInputLevels;
            active = false;
        }

        public void Activate()
        {
            // SetupLogic runs before SetupView so the view reads the restored levels; on the first
            // activation it also runs before the LevelChanged handlers are attached, so these
            // restores are not written straight back to storage.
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
                UnsubscribeToEvents();

                active = false;
            }
        }

        private void SetupLogic()
        {
            // Each stored level is applied only if the logic offers that signal type; signal types
            // the logic does not list are left untouched.
            if (inputLevelLogic.SignalTypes.Contains(SignalType.CD1SpeechSignal))
            {
                inputLevelLogic.SetLevel(SignalType.CD1SpeechSignal, speechInputLevels.CD1Level);
            }
            if (inputLevelLogic.SignalTypes.Contains(SignalType.CD2SpeechSignal))
            {
                inputLevelLogic.SetLevel(SignalType.CD2SpeechSignal, speechInputLevels.CD2Level);
            }
            if (inputLevelLogic.SignalTypes.Contains(SignalType.Mic1SpeechSignal))
            {
                inputLevelLogic.SetLevel(SignalType.Mic1SpeechSignal, speechInputLevels.Mic1Level);
            }
            if (inputLevelLogic.SignalTypes.Contains(SignalType.Mic2SpeechSignal))
            {
                inputLevelLogic.SetLevel(SignalType.Mic2SpeechSignal, speechInputLevels.Mic2Level);
            }
            if (inputLevelLogic.SignalTypes.Contains(SignalType.Mic3SpeechSignal))
            {
                inputLevelLogic.SetLevel(SignalType.Mic3SpeechSignal, speechInputLevels.Mic3Level);
            }
        }

        private void SetupView()
        {
            availableControls.Clear();

            foreach (var signalType in inputLevelLogic.SignalTypes)
            {
                // These two signal types get no control. Any other type apart from the five speech
                // inputs makes SignalTypeToString throw ArgumentOutOfRangeException, and a type
                // listed twice makes Dictionary.Add throw because its label is already a key.
                if (signalType != SignalType.CalibrationExternalSpeechSignal && signalType != SignalType.TreoffEnableSpeechSignal)
                {
                    availableControls.Add(SignalTypeToString(signalType), signalType);
                }
            }

            inputCalibrationLevelView.AvailableInputCalibrationControls = availableControls.Keys.ToList();

            // First() throws InvalidOperationException if no control was added, for example when
            // the logic offers only the two excluded types. The chosen entry is whichever one the
            // dictionary enumerates first.
            var kvp = availableControls.First();
            selectedInputCalibrationControl = kvp.Value;
            inputCalibrationLevelView.SelectedInputCalibrationControl = kvp.Key;

            UpdateViewSelectedInputCalibrationControl();
            UpdateViewSelectedInputCalibrationLevel();
        }

        private void SubscribeToEvents()
        {
            inputCalibrationLevelView.SelectedInputCalibrationControlChanged += SetSelectedInputCalibrationControl;
            inputCalibrationLevelView.SelectedInputCalibrationLevelChanged += SetSelectedInputCalibrationLevel;
            // Two handlers on the same event: one refreshes the view and one persists the level,
            // so each change the logic reports is both shown and stored.
            inputLevelLogic.LevelChanged += UpdateViewIfControlSelected;
            inputLevelLogic.LevelChanged += UpdateStoredLevels;
        }

        private void UnsubscribeToEvents()
        {
            inputCalibrationLevelView.SelectedInputCalibrationControlChanged -= SetSelectedInputCalibrationControl;
            inputCalibrationLevelView.SelectedInputCalibrationLevelChanged -= SetSelectedInputCalibrationLevel;
            inputLevelLogic.LevelChanged -= UpdateViewIfControlSelected;
            inputLevelLogic.LevelChanged -= UpdateStoredLevels;
        }

        private void UpdateStoredLevels(SignalType signaltype, double level)
        {
            // Only the five speech inputs are persisted; a change reported for any other signal
            // type is ignored here.
            switch (signaltype)
            {
                case SignalType.CD1SpeechSignal:
                    speechInputLevels.CD1Level = level;
                    break;
                case SignalType.CD2SpeechSignal:
                    speechInputLevels.CD2Level = level;
                    break;
                case SignalType.Mic1SpeechSignal:
                    speechInputLevels.Mic1Level = level;
                    break;
                case SignalType.Mic2SpeechSignal:
                    speechInputLevels.Mic2Level = level;
                    break;
                case SignalType.Mic3SpeechSignal:
                    speechInputLevels.Mic3Level = level;
                    break;
            }
        }

        private void UpdateViewIfControlSelected(SignalType signalType, double level)
        {
            // Changes to inputs that are not selected are still stored by UpdateStoredLevels but
            // leave the view alone.
            if (selectedInputCalibrationControl == signalType)
            {
                UpdateViewSelectedInputCalibrationLevel();
            }
        }

        private void SetSelectedInputCalibrationLevel(object sender, SelectedInputCalibrationLevelChanged selectedInputCalibrationLevelChanged)
        {
            // The level always goes to the currently selected input; the view is refreshed only
            // when the logic reports the change through LevelChanged.
            inputLevelLogic.SetLevel(selectedInputCalibrationControl, selectedInputCalibrationLevelChanged.Level);
        }

        private void SetSelectedInputCalibrationControl(object sender, SelectedInputCalibrationControlChangedEventArgs selectedInputCalibrationControlChangedEventArgs)
        {
            // A label not in the dictionary keeps the previous selection. The refresh below then
            // writes the previous label back to the view, so the view's selection reverts.
            if (availableControls.ContainsKey(selectedInputCalibrationControlChangedEventArgs.InputCalibrationControl))
            {
                selectedInputCalibrationControl = availableControls[selectedInputCalibrationControlChangedEventArgs.InputCalibrationControl];
            }
            UpdateViewSelectedInputCalibrationControl();
            UpdateViewSelectedInputCalibrationLevel();
        }

        private void UpdateViewSelectedInputCalibrationControl()
        {
            inputCalibrationLevelView.SelectedInputCalibrationControl = SignalTypeToString(selectedInputCalibrationControl);
        }

        private void UpdateViewSelectedInputCalibrationLevel()
        {
            // The range is set before the level, so the view already has the selected input's
            // bounds when the value arrives.
            inputCalibrationLevelView.SelectedInputCalibrationMinLevel = inputLevelLogic.GetMinLevel(selectedInputCalibrationControl);
            inputCalibrationLevelView.SelectedInputCalibrationMaxLevel = inputLevelLogic.GetMaxLevel(selectedInputCalibrationControl);
            inputCalibrationLevelView.SelectedInputCalibrationLevel = inputLevelLogic.GetLevel(selectedInputCalibrationControl);
        }

        /// <summary>
        /// Maps the five speech inputs to their view labels; every other signal type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string SignalTypeToString(SignalType signalType)
        {
            switch (signalType)
            {
                case SignalType.CD1SpeechSignal:
                    return "CD1";

                case SignalType.CD2SpeechSignal:
                    return "CD2";

                case SignalType.Mic1SpeechSignal:
                    return "Mic1";

                case SignalType.Mic2SpeechSignal:
                    return "Mic2";

                case SignalType.Mic3SpeechSignal:
                    return "Mic3";

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
