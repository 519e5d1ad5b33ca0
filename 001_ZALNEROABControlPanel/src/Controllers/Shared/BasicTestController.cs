/*
 * Connects a test's logic object to its basic test view and to the keyboard, so that extended
 * range, intensity step size and channel synchronisation can be changed from either and are shown
 * on the view. Activate copies the current logic state onto the view, and the first time after
 * construction or Deactivate it also wires clicks and key presses to changes on the logic. The
 * logic's change events are wired back to view setters. A change therefore travels from view or
 * key to the logic, and then through the logic's change event back to the view. Synchronisation is
 * handled only when the logic's exact runtime type is ToneLogic or SpeechLogic.
 */
using System;
using ZALNERO.ABControlPanel.Keyboard;
using ZALNERO.ABControlPanel.Utilities;
using ZALNERO.ABControlPanel.Views;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic.TestLogic;

namespace ZALNERO.ABControlPanel.Controllers.Shared
{
    internal class BasicTestController : IController
    {
        private readonly IBasicTestView basicTestView;
        private readonly IKeyboardListener keyboardListener;
        private readonly TestLogicBase testLogicBase;
        /// <summary>
        /// Step sizes the step-size button moves through, filled in the constructor in the order 1,
        /// 2, 5 dB.
        /// </summary>
        private readonly Iterator<IntensitySteps> intensitySteps = new Iterator<IntensitySteps>();
        /// <summary>
        /// True while handlers are attached. It prevents a second subscription, which would run
        /// each toggle twice per click and so leave the value unchanged.
        /// </summary>
        private bool active;

        public BasicTestController(TestLogicBase testLogicBase, IBasicTestView basicTestView, IKeyboardListener keyboardListener)
        {
            this.testLogicBase = testLogicBase;
            this.basicTestView = basicTestView;
            this.keyboardListener = keyboardListener;

            intensitySteps.AddRange(new[] {IntensitySteps.One_dB, IntensitySteps.Two_dB, IntensitySteps.Five_dB});

            active = false;
        }

        public void Activate()
        {
            // The view is refreshed on every call, even when already active, while subscription
            // happens only when not yet active.
            SetupView();

            if (!active)
            {
                SubscribeToEvents();

                active = true;
            }
        }

        public void Deactivate()
        {
            // A second call, or a call before Activate, does nothing.
            if (active)
            {
                UnsubscribeToEvents();

                active = false;
            }
        }

        private void SetupView()
        {
            UpdateViewExtendedRangeEnabled(testLogicBase.ExtendedRangeAvailebel);
            UpdateViewExtendedRangeActivate(testLogicBase.ExtendedRange);
            UpdateViewIntensityStep(testLogicBase.IntensityStep);
            // The test compares exact runtime types, so a class derived from ToneLogic or
            // SpeechLogic takes the else branch.
            var type = testLogicBase.GetType();
            if (type == typeof(ToneLogic))
            {
                basicTestView.ChannelsSynchronized = ((ToneLogic) testLogicBase).SycronMode;
            }
            else if (type == typeof(SpeechLogic))
            {
                basicTestView.ChannelsSynchronized = ((SpeechLogic) testLogicBase).SycronMode;
            }
            else
            {
                basicTestView.ChannelsSynchronizable = false;
            }
        }

        private void SubscribeToEvents()
        {
            keyboardListener.KeyEvent += KeyboardListenerOnKeyEvent;

            basicTestView.ExtendedRangeClicked += ToggleExtendedRange;
            basicTestView.IntensityStepSizeClicked += IterateIntensity;
            basicTestView.SynchronizeChannelsClicked += ToggleSynchronizeChannels;

            testLogicBase.ExtendedRangeAvailebelChanged += UpdateViewExtendedRangeEnabled;
            testLogicBase.ExtendedRangeChanged += UpdateViewExtendedRangeActivate;
            testLogicBase.IntensityStepChanged += UpdateViewIntensityStep;

            // Only ToneLogic and SpeechLogic get a synchronisation listener; UnsubscribeToEvents
            // repeats the same type test so it removes exactly this handler.
            var type = testLogicBase.GetType();
            if (type == typeof(ToneLogic))
            {
                ((ToneLogic) testLogicBase).SyncronModeChanged += UpdateViewChannelsSynchronized;
            }
            else if (type == typeof(SpeechLogic))
            {
                ((SpeechLogic) testLogicBase).SyncronModeChanged += UpdateViewChannelsSynchronized;
            }
        }

        private void UnsubscribeToEvents()
        {
            keyboardListener.KeyEvent -= KeyboardListenerOnKeyEvent;

            basicTestView.ExtendedRangeClicked -= ToggleExtendedRange;
            basicTestView.IntensityStepSizeClicked -= IterateIntensity;
            basicTestView.SynchronizeChannelsClicked -= ToggleSynchronizeChannels;

            testLogicBase.ExtendedRangeAvailebelChanged -= UpdateViewExtendedRangeEnabled;
            testLogicBase.ExtendedRangeChanged -= UpdateViewExtendedRangeActivate;
            testLogicBase.IntensityStepChanged -= UpdateViewIntensityStep;

            var type = testLogicBase.GetType();
            if (type == typeof(ToneLogic))
            {
                ((ToneLogic) testLogicBase).SyncronModeChanged -= UpdateViewChannelsSynchronized;
            }
            else if (type == typeof(SpeechLogic))
            {
                ((SpeechLogic) testLogicBase).SyncronModeChanged -= UpdateViewChannelsSynchronized;
            }
        }

        /// <summary>
        /// These four methods are the logic's change-event handlers and only copy the new value
        /// onto the view.
        /// </summary>
        private void UpdateViewChannelsSynchronized(bool synchronized)
        {
            basicTestView.ChannelsSynchronized = synchronized;
        }

        private void UpdateViewIntensityStep(IntensitySteps intensityStep)
        {
            basicTestView.IntensityStepSize = intensityStep;
        }

        private void UpdateViewExtendedRangeActivate(bool activated)
        {
            basicTestView.ExtendedRangeActive = activated;
        }

        private void UpdateViewExtendedRangeEnabled(bool enabled)
        {
            basicTestView.ExtendedRangeEnabled = enabled;
        }

        private void ToggleSynchronizeChannels(object sender, EventArgs eventArgs)
        {
            // For any other logic type the click or key press changes nothing.
            var type = testLogicBase.GetType();
            if (type == typeof(ToneLogic))
            {
                ((ToneLogic) testLogicBase).SycronMode = !((ToneLogic) testLogicBase).SycronMode;
            }
            else if (type == typeof(SpeechLogic))
            {
                ((SpeechLogic) testLogicBase).SycronMode = !((SpeechLogic) testLogicBase).SycronMode;
            }
        }

        private void IterateIntensity(object sender, EventArgs eventArgs)
        {
            // Asks the iterator for the step that follows the logic's current one in the order 1,
            // 2, 5 dB; the view is then updated through IntensityStepChanged, not here. What comes
            // after 5 dB, or after a step not in the list, is decided by Iterator.GetNext.
            testLogicBase.IntensityStep = intensitySteps.GetNext(testLogicBase.IntensityStep);
        }

        private void ToggleExtendedRange(object sender, EventArgs eventArgs)
        {
            // Only flips the flag on the logic; the view follows through ExtendedRangeChanged.
            testLogicBase.ExtendedRange = !testLogicBase.ExtendedRange;
        }

        private void KeyboardListenerOnKeyEvent(object sender, KeyEventArgs keyEventArgs)
        {
            // Key presses reuse the click handlers, passing this controller as sender and an empty
            // EventArgs because those handlers read neither; any other key is ignored.
            switch (keyEventArgs.Key)
            {
                case Keys.ExtendedRange:
                    ToggleExtendedRange(this, new EventArgs());
                    break;
                case Keys.SynchronizeChannels:
                    ToggleSynchronizeChannels(this, new EventArgs());
                    break;
                case Keys.StepSize:
                    IterateIntensity(this, new EventArgs());
                    break;
            }
        }
    }
}
