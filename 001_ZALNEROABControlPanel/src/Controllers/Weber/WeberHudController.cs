/*
 * Connects Weber test logic to a head-up display view and a keyboard listener. The constructor
 * fills per-channel choice lists (inputs, outputs, presentation states) and one pulse-type list
 * from the logic, then initializes the view once. While active, center-button clicks, store-button
 * clicks and mapped key events become calls on WeberLogic. Logic frequency changes are pushed to
 * the view, and HUD setup changes update the view's arrow and mouse-over options. Activate and
 * Deactivate pair subscribing with unsubscribing, and a flag keeps the handlers attached at most
 * once.
 */
namespace ZALNERO.ABControlPanel.Controllers.Weber
{
    using System;
    using System.Windows.Forms;
    using AUD.AUDCommon.Enums;
    using AUD.AUDLogic.TestLogic;
    using Configuration;
    using Keyboard;
    using Utilities;
    using Views;
    using Keys = Keyboard.Keys;
    using KeyEventArgs = Keyboard.KeyEventArgs;

    internal class WeberHudController : IController
    {
        private readonly IToneHudView headUpDisplayView;
        private readonly IHudSetup hudSetup;
        private readonly IKeyboardListener keyboardListener;
        private readonly WeberLogic weberLogic;
        /// <summary>
        /// Guards against attaching the handlers twice; otherwise each key or click would act on
        /// the logic twice.
        /// </summary>
        private bool active;

        /// <summary>
        /// Lists that the Iterate keys step through: each key reads the logic's current value and
        /// writes back what GetNext returns for it.
        /// </summary>
        private readonly Iterator<InputChannel> availableInputsChannel1 = new Iterator<InputChannel>();
        private readonly Iterator<InputChannel> availableInputsChannel2 = new Iterator<InputChannel>();
        private readonly Iterator<OutputChannel> availableOutputsChannel1 = new Iterator<OutputChannel>();
        private readonly Iterator<OutputChannel> availableOutputsChannel2 = new Iterator<OutputChannel>();
        private readonly Iterator<PresentationState> availablePresentationsChannel1 = new Iterator<PresentationState>();
        private readonly Iterator<PresentationState> availablePresentationsChannel2 = new Iterator<PresentationState>();
        /// <summary>
        /// One list serves both channels because the logic has a single PulseType.
        /// </summary>
        private readonly Iterator<ZenveNo.AudiogramSuiteAndModuleInterface.PulseType> availablePulses = new Iterator<ZenveNo.AudiogramSuiteAndModuleInterface.PulseType>();

        public WeberHudController(
            WeberLogic weberLogic,
            IToneHudView headUpDisplayView,
            IHudSetup hudSetup,
            IKeyboardListener keyboardListener)
        {
            this.weberLogic = weberLogic;
            this.headUpDisplayView = headUpDisplayView;
            this.hudSetup = hudSetup;
            this.keyboardListener = keyboardListener;

            // The lists are filled only here, so they hold what the logic offered when the
            // controller was built.
            availableInputsChannel1.AddRange(weberLogic.AvailebelSignals(Channel.Ch1));
            availableInputsChannel2.AddRange(weberLogic.AvailebelSignals(Channel.Ch2));

            availableOutputsChannel1.AddRange(weberLogic.AvailebelOutputs(Channel.Ch1));
            // FF and Undefined are taken out of both output lists, so the output keys do not offer
            // them as choices.
            availableOutputsChannel1.Remove(OutputChannel.FF);
            availableOutputsChannel1.Remove(OutputChannel.Undefined);
            availableOutputsChannel2.AddRange(weberLogic.AvailebelOutputs(Channel.Ch2));
            availableOutputsChannel2.Remove(OutputChannel.FF);
            availableOutputsChannel2.Remove(OutputChannel.Undefined);

            availablePresentationsChannel1.AddRange(weberLogic.AvailebelPresentationStates(Channel.Ch1));
            availablePresentationsChannel2.AddRange(weberLogic.AvailebelPresentationStates(Channel.Ch2));

            availablePulses.AddRange(weberLogic.AvailebelPulseTypes);

            // The view is given the logic once, before any handler is attached.
            headUpDisplayView.Initialize(weberLogic);

            active = false;
        }

        #region IController Members

        public void Activate()
        {
            // Called directly with a fresh EventArgs, so the current HUD settings are applied on
            // every Activate, not only when HudSetupChanged fires.
            UpdateHudSetup(this, new EventArgs());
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

        #endregion

        private void SubscribeToEvents()
        {
            hudSetup.HudSetupChanged += UpdateHudSetup;

            // Left click steps the frequency down and right click steps it up, the same as the
            // Left and Right keys.
            headUpDisplayView.CenterButton.ButtonLeftClick += SelectPreviousFrequency;
            headUpDisplayView.CenterButton.ButtonRightClick += SelectNextFrequency;

            headUpDisplayView.StoreButton.Click += StorePoint;

            // The displayed frequency follows the logic only while the controller is active.
            weberLogic.FrequencyChanged += UpdateViewFrequency;

            keyboardListener.KeyEvent += KeyboardListenerOnKeyEvent;
        }

        /// <summary>
        /// Serves both as the HudSetupChanged handler and as the direct refresh in Activate.
        /// </summary>
        private void UpdateHudSetup(object sender, EventArgs eventArgs)
        {
            headUpDisplayView.ReverseArrows = hudSetup.SwapArrowsOnIntensityButtons;
            headUpDisplayView.IgnoreMouseOverToneSwitch = hudSetup.IgnoreMouseOverTouchSwitch;
        }

        /// <summary>
        /// Must detach exactly what SubscribeToEvents attached; a handler left attached would keep
        /// driving the logic after Deactivate.
        /// </summary>
        private void UnsubscribeToEvents()
        {
            hudSetup.HudSetupChanged -= UpdateHudSetup;

            headUpDisplayView.CenterButton.ButtonLeftClick -= SelectPreviousFrequency;
            headUpDisplayView.CenterButton.ButtonRightClick -= SelectNextFrequency;

            headUpDisplayView.StoreButton.Click -= StorePoint;

            weberLogic.FrequencyChanged -= UpdateViewFrequency;

            keyboardListener.KeyEvent -= KeyboardListenerOnKeyEvent;
        }

        private void UpdateViewFrequency(int frequency)
        {
            headUpDisplayView.Frequency = frequency;
        }

        private void StorePoint(object sender, EventArgs e)
        {
            // Uses the same Store(true) call as the Store key, so mouse and keyboard storing
            // behave alike.
            weberLogic.Store(true);
        }

        private void SelectNextFrequency(object sender, MouseEventArgs mouseEventArgs)
        {
            weberLogic.NextFrequency();
        }

        private void SelectPreviousFrequency(object sender, MouseEventArgs mouseEventArgs)
        {
            weberLogic.PreviousFrequency();
        }

        /// <summary>
        /// Maps each key event to one logic action; keys not named here fall through the switch and
        /// do nothing.
        /// </summary>
        private void KeyboardListenerOnKeyEvent(object sender, KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                // Tone switches arrive as separate activated and deactivated keys, each setting
                // the channel's switch flag to true or false.
                case Keys.ToneSwitchChannel1Activated:
                    weberLogic.ToneSwitchChannel1 = true;
                    break;

                case Keys.ToneSwitchChannel1Deactivated:
                    weberLogic.ToneSwitchChannel1 = false;
                    break;

                case Keys.ToneSwitchChannel2Activated:
                    weberLogic.ToneSwitchChannel2 = true;
                    break;

                case Keys.ToneSwitchChannel2Deactivated:
                    weberLogic.ToneSwitchChannel2 = false;
                    break;

                case Keys.Left:
                    weberLogic.PreviousFrequency();
                    break;

                case Keys.Right:
                    weberLogic.NextFrequency();
                    break;

                case Keys.Store:
                    weberLogic.Store(true);
                    break;

                // Intensity steps are left entirely to the logic; the controller only picks the
                // channel and direction.
                case Keys.IncreaseChannel1Intensity:
                    weberLogic.IncreaseIntensityChannel1();
                    break;

                case Keys.IncreaseChannel2Intensity:
                    weberLogic.IncreaseIntensityChannel2();
                    break;

                case Keys.DecreaseChannel1Intensity:
                    weberLogic.DecreaseIntensityChannel1();
                    break;

                case Keys.DecreaseChannel2Intensity:
                    weberLogic.DecreaseIntensityChannel2();
                    break;

                // The current input is read from the logic and passed to GetNext, so the step
                // always starts from the logic's actual state, even if that changed elsewhere.
                case Keys.IterateChannel1Input:
                    weberLogic.InputChannel1 = availableInputsChannel1.GetNext(weberLogic.InputChannel1);
                    break;

                case Keys.IterateChannel2Input:
                    weberLogic.InputChannel2 = availableInputsChannel2.GetNext(weberLogic.InputChannel2);
                    break;

                // Because FF and Undefined were removed from this list, these keys do not offer
                // them as choices.
                case Keys.IterateChannel1Output:
                    weberLogic.OutputChannel1 = availableOutputsChannel1.GetNext(weberLogic.OutputChannel1);
                    break;

                case Keys.IterateChannel2Output:
                    weberLogic.OutputChannel2 = availableOutputsChannel2.GetNext(weberLogic.OutputChannel2);
                    break;

                case Keys.IterateChannel1PresentationState:
                    weberLogic.PresentationStateChannel1 =
                        availablePresentationsChannel1.GetNext(weberLogic.PresentationStateChannel1);
                    break;

                case Keys.IterateChannel2PresentationState:
                    weberLogic.PresentationStateChannel2 =
                        availablePresentationsChannel2.GetNext(weberLogic.PresentationStateChannel2);
                    break;


                case Keys.IteratePulseState:
                    weberLogic.PulseType = availablePulses.GetNext(weberLogic.PulseType);
                    break;
                // These keys are accepted but deliberately ignored in the Weber test.
                case Keys.F1: break;
                case Keys.F2: break;
                case Keys.F3: break;
                case Keys.F4: break;
                case Keys.F5: break;
                case Keys.DAK_F1: break;
                case Keys.DAK_F2: break;
                case Keys.DAK_F3: break;
                case Keys.DAK_F4: break;
                case Keys.Monitor: break;
                case Keys.TalkBack: break;
                case Keys.TalkForward: break;
                case Keys.NotHeard: break;
                case Keys.ExtendedRange: break;
            }
        }
    }
}
