/*
 * Connects a ToneLogic to a tone HUD view and a keyboard listener so that mouse clicks, key
 * presses and logic events keep the two in step. The constructor fills per-channel cycle lists
 * from what ToneLogic reports as available and initializes the view once. Activate reapplies the
 * HUD preferences and subscribes all handlers; Deactivate removes them, and the active flag keeps
 * each handler attached at most once. While active, the view's center and store buttons step the
 * frequency or store a point, frequency changes in the logic are echoed to the view, and key
 * events are translated into ToneLogic setter or method calls, several of which step a setting to
 * the next entry of a cycle list.
 */
namespace ZALNERO.ABControlPanel.Controllers.Tone
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    using ZALNERO.AUD.AUDCommon.Enums;
    using ZALNERO.AUD.AUDLogic.TestLogic;
    using ZALNERO.ABControlPanel.Configuration;
    using ZALNERO.ABControlPanel.Keyboard;
    using ZALNERO.ABControlPanel.Utilities;
    using ZALNERO.ABControlPanel.Views;
    using ZenveNo.AudiogramSuiteAndModuleInterface;
    using ZenveNo.GeneralSuiteAndModuleInterface;

    using Keys = ZALNERO.ABControlPanel.Keyboard.Keys;
    using KeyEventArgs = ZALNERO.ABControlPanel.Keyboard.KeyEventArgs;

    /// <summary>
    /// PTA controler to manage the link between <see cref="ToneLogic"/> and <see cref="IToneHudView"/>
    /// </summary>
    internal class ToneHudController : IController
    {
        /// <summary>
        /// Source of display preferences, read on every Activate and again whenever it raises
        /// HudSetupChanged while this controller is active.
        /// </summary>
        private readonly Configuration.IHudSetup hudSetup;

        private readonly IToneHudView headUpDisplayView;

        private readonly ToneLogic toneLogic;

        /// <summary>
        /// Cycle lists used by the iterate keys: the eight lists are filled only in the
        /// constructor, so they keep whatever ToneLogic reported at construction time.
        /// </summary>
        private readonly Iterator<InputChannel> availableInputsChannel1 = new Iterator<InputChannel>();

        private readonly Iterator<InputChannel> availableInputsChannel2 = new Iterator<InputChannel>();

        private readonly Iterator<OutputChannel> availableOutputsChannel1 = new Iterator<OutputChannel>();

        private readonly Iterator<OutputChannel> availableOutputsChannel2 = new Iterator<OutputChannel>();

        private readonly Iterator<PresentationState> availablePresentationsChannel1 = new Iterator<PresentationState>();

        private readonly Iterator<PresentationState> availablePresentationsChannel2 = new Iterator<PresentationState>();

        /// <summary>
        /// A single list, because ToneLogic exposes one PulseType rather than one per channel.
        /// </summary>
        private readonly Iterator<PulseType> availablePulses = new Iterator<PulseType>();

        /// <summary>
        /// Source of the key events handled in KeyboardListenerOnKeyEvent; only listened to while
        /// the controller is active.
        /// </summary>
        private readonly IKeyboardListener keyboardListener;

        /// <summary>
        /// Guards subscription: without it, a second Activate would attach every handler again and
        /// each event would then run twice.
        /// </summary>
        private bool active;

        public ToneHudController(ToneLogic toneLogic, IToneHudView headUpDisplayView, IHudSetup hudSetup, IKeyboardListener keyboardListener)
        {
            this.toneLogic = toneLogic;
            this.headUpDisplayView = headUpDisplayView;
            this.hudSetup = hudSetup;
            this.keyboardListener = keyboardListener;

            // Inputs are filled per channel because ToneLogic reports the available signals
            // separately for Ch1 and Ch2.
            this.availableInputsChannel1.AddRange(toneLogic.AvailebelSignals(Channel.Ch1));
            this.availableInputsChannel2.AddRange(toneLogic.AvailebelSignals(Channel.Ch2));
            this.availableOutputsChannel1.AddRange(toneLogic.AvailebelOutputs(Channel.Ch1));
            // AudiometricHeadPhones and Bone are taken out of both output cycles, so the iterate-output keys
            // never select them; they can still be set by other code.
            this.availableOutputsChannel1.Remove(OutputChannel.AudiometricHeadPhones);
            this.availableOutputsChannel1.Remove(OutputChannel.Bone);
            this.availableOutputsChannel2.AddRange(toneLogic.AvailebelOutputs(Channel.Ch2));
            this.availableOutputsChannel2.Remove(OutputChannel.AudiometricHeadPhones);
            this.availableOutputsChannel2.Remove(OutputChannel.Bone);
            this.availablePresentationsChannel1.AddRange(toneLogic.AvailebelPresentationStates(Channel.Ch1));
            this.availablePresentationsChannel2.AddRange(toneLogic.AvailebelPresentationStates(Channel.Ch2));
            this.availablePulses.AddRange(toneLogic.AvailebelPulseTypes);

            // The view is initialized with the logic here, once per controller, not on each
            // Activate.
            headUpDisplayView.Initialize(toneLogic);

            active = false;
        }

        public void Activate()
        {
            // Runs on every Activate, even when already active, because while inactive the
            // HudSetupChanged handler is detached and any preference changed in that time would
            // otherwise not reach the view.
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

        /// <summary>
        /// Every += here must have a matching -= with the same method in UnsubscribeToEvents, or
        /// the handler stays attached after Deactivate.
        /// </summary>
        private void SubscribeToEvents()
        {
            this.hudSetup.HudSetupChanged += this.UpdateHudSetup;
            // Left click steps the frequency down and right click steps it up.
            this.headUpDisplayView.CenterButton.ButtonLeftClick += this.SelectPreviousFrequency;
            this.headUpDisplayView.CenterButton.ButtonRightClick += this.SelectNextFrequency;
            this.headUpDisplayView.StoreButton.Click += this.StorePoint;
            this.toneLogic.FrequencyChanged += this.UpdateViewFrequency;
            this.keyboardListener.KeyEvent += this.KeyboardListenerOnKeyEvent;
        }

        /// <summary>
        /// Copies the two HUD preferences onto the view; also used as the HudSetupChanged handler,
        /// which is why it takes sender and EventArgs.
        /// </summary>
        private void UpdateHudSetup(object sender, EventArgs eventArgs)
        {
            this.headUpDisplayView.ReverseArrows = this.hudSetup.SwapArrowsOnIntensityButtons;
            this.headUpDisplayView.IgnoreMouseOverToneSwitch = this.hudSetup.IgnoreMouseOverTouchSwitch;
        }

        private void UnsubscribeToEvents()
        {
            this.hudSetup.HudSetupChanged -= this.UpdateHudSetup;
            this.headUpDisplayView.CenterButton.ButtonLeftClick -= this.SelectPreviousFrequency;
            this.headUpDisplayView.CenterButton.ButtonRightClick -= this.SelectNextFrequency;
            this.headUpDisplayView.StoreButton.Click -= this.StorePoint;
            this.toneLogic.FrequencyChanged -= this.UpdateViewFrequency;
            this.keyboardListener.KeyEvent -= this.KeyboardListenerOnKeyEvent;
        }

        /// <summary>
        /// Handler for ToneLogic.FrequencyChanged, so the view shows whatever frequency the logic
        /// settles on, whether the step came from a mouse click or a key.
        /// </summary>
        private void UpdateViewFrequency(int frequency)
        {
            this.headUpDisplayView.Frequency = frequency;
        }

        /// <summary>
        /// Same call as the Store key, so a click on the store button and the Store key behave
        /// alike.
        /// </summary>
        private void StorePoint(object sender, EventArgs e)
        {
            this.toneLogic.Store(true);
        }

        private void SelectNextFrequency(object sender, MouseEventArgs mouseEventArgs)
        {
            this.toneLogic.NextFrequency();
        }

        private void SelectPreviousFrequency(object sender, MouseEventArgs mouseEventArgs)
        {
            this.toneLogic.PreviousFrequency();
        }

        /// <summary>
        /// Maps each key to one action on ToneLogic; keys without a case are ignored.
        /// </summary>
        private void KeyboardListenerOnKeyEvent(object sender, KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                case Keys.ToneSwitchChannel1Activated:
                    this.toneLogic.ToneSwitchChannel1 = true;
                    break;
                case Keys.ToneSwitchChannel1Deactivated:
                    this.toneLogic.ToneSwitchChannel1 = false;
                    break;
                case Keys.ToneSwitchChannel2Activated:
                    this.toneLogic.ToneSwitchChannel2 = true;
                    break;
                case Keys.ToneSwitchChannel2Deactivated:
                    this.toneLogic.ToneSwitchChannel2 = false;
                    break;
                case Keys.Left:
                    this.toneLogic.PreviousFrequency();
                    break;
                case Keys.Right:
                    this.toneLogic.NextFrequency();
                    break;

                case Keys.Store:
                    this.toneLogic.Store(true);
                    break;
                case Keys.NotHeard:
                    this.toneLogic.NotHeard(true);
                    break;
                case Keys.IncreaseChannel1Intensity:
                    this.toneLogic.IncreaseIntensityChannel1();
                    break;
                case Keys.IncreaseChannel2Intensity:
                    this.toneLogic.IncreaseIntensityChannel2();
                    break;
                case Keys.DecreaseChannel1Intensity:
                    this.toneLogic.DecreaseIntensityChannel1();
                    break;
                case Keys.DecreaseChannel2Intensity:
                    this.toneLogic.DecreaseIntensityChannel2();
                    break;
                case Keys.IterateChannel1Input:
                    // The iterate keys pass the current value to GetNext and assign what it
                    // returns, so each press moves one step through the list built in the
                    // constructor.
                    this.toneLogic.InputChannel1 = this.availableInputsChannel1.GetNext(this.toneLogic.InputChannel1);
                    break;
                case Keys.IterateChannel2Input:
                    this.toneLogic.InputChannel2 = this.availableInputsChannel2.GetNext(this.toneLogic.InputChannel2);
                    break;
                case Keys.IterateChannel1Output:
                    // This cycle uses the filtered output list, so these keys never reach the
                    // outputs removed in the constructor.
                    this.toneLogic.OutputChannel1 = this.availableOutputsChannel1.GetNext(this.toneLogic.OutputChannel1);
                    break;
                case Keys.IterateChannel2Output:
                    this.toneLogic.OutputChannel2 = this.availableOutputsChannel2.GetNext(this.toneLogic.OutputChannel2);
                    break;
                case Keys.IterateChannel1PresentationState:
                    this.toneLogic.PresentationStateChannel1 = this.availablePresentationsChannel1.GetNext(this.toneLogic.PresentationStateChannel1);
                    break;
                case Keys.IterateChannel2PresentationState:
                    this.toneLogic.PresentationStateChannel2 = this.availablePresentationsChannel2.GetNext(this.toneLogic.PresentationStateChannel2);
                    break;
                case Keys.IteratePulseState:
                    this.toneLogic.PulseType = this.availablePulses.GetNext(this.toneLogic.PulseType);
                    break;

                case Keys.ChangeToLeft:
                    this.SelectLeft();
                    break;
                case Keys.ChangeToRight:
                    this.SelectRight();
                    break;
                case Keys.ChangeToBone:
                    this.SelectBone();
                    break;
                // Toggles channel 1 between Continuous and Pulse: Continuous becomes Pulse, and
                // any other state, Pulse included, becomes Continuous.
                case Keys.DAK_F3:
                    if (this.toneLogic.PresentationStateChannel1 == PresentationState.Continuous)
                    {
                        this.toneLogic.PresentationStateChannel1 = PresentationState.Pulse;
                    }
                    else
                    {
                        this.toneLogic.PresentationStateChannel1 = PresentationState.Continuous;
                    }

                    break;
                // Both keys share the channel 2 toggle, with the same rule as the channel 1 toggle
                // above.
                case Keys.DAK_F4:
                case Keys.Channel2ManRev:
                    if (this.toneLogic.PresentationStateChannel2 == PresentationState.Continuous)
                    {
                        this.toneLogic.PresentationStateChannel2 = PresentationState.Pulse;
                    }
                    else
                    {
                        this.toneLogic.PresentationStateChannel2 = PresentationState.Continuous;
                    }

                    break;

                // Both keys cycle the store type MW to PTA to SISI and back to MW; a store type
                // outside these three is left unchanged.
                case Keys.F5:
                case Keys.DAK_F2:
                    if (this.toneLogic.ToneStoreType == ToneStoreType.MW)
                    {
                        this.toneLogic.ToneStoreType = ToneStoreType.PTA;
                    }
                    else if (this.toneLogic.ToneStoreType == ToneStoreType.PTA)
                    {
                        this.toneLogic.ToneStoreType = ToneStoreType.SISI;
                    }
                    else if (this.toneLogic.ToneStoreType == ToneStoreType.SISI)
                    {
                        this.toneLogic.ToneStoreType = ToneStoreType.MW;
                    }

                    break;
                // Switches channel 1 to the opposite output only when ToneLogic lists it as
                // available; the check asks ToneLogic directly rather than the filtered cycle
                // list, so outputs removed in the constructor can still be reached here.
                case Keys.function:
                    if (this.toneLogic.AvailebelOutputs(Channel.Ch1).Contains(this.toneLogic.OutputChannel1.GetOppesiteOutputChannel()))
                    {
                        this.toneLogic.OutputChannel1 = this.toneLogic.OutputChannel1.GetOppesiteOutputChannel();
                    }

                    break;
            }
        }

        /// <summary>
        /// Switches channel 1 to the opposite output only when that output is on the left ear side;
        /// if the current output is already on the left, the opposite is on the right and nothing
        /// changes. The result is not checked against AvailebelOutputs.
        /// </summary>
        private void SelectLeft()
        {
            OutputChannel outputChannel = this.toneLogic.OutputChannel1.GetOppesiteOutputChannel();
            if (outputChannel.GetEarSide() == EarSide.Left)
            {
                this.toneLogic.OutputChannel1 = outputChannel;
            }
        }

        /// <summary>
        /// Mirror of SelectLeft: switches only when the opposite output is on the right ear side,
        /// so a press while already on the right leaves the output as it is.
        /// </summary>
        private void SelectRight()
        {
            OutputChannel outputChannel = this.toneLogic.OutputChannel1.GetOppesiteOutputChannel();
            if (outputChannel.GetEarSide() == EarSide.Right)
            {
                this.toneLogic.OutputChannel1 = outputChannel;
            }
        }

        private void SelectBone()
        {
            // Pressing bone while already on bone returns to DevOutputChannel, unless that is
            // Off, in which case the output stays on bone.
            if (this.toneLogic.OutputChannel1.IsBone())
            {
                if (this.toneLogic.DevOutputChannel != OutputChannel.Off)
                {
                    this.toneLogic.OutputChannel1 = this.toneLogic.DevOutputChannel;
                }
            }
            else
            {
                // Any non-bone output switches to Bone_Right.
                this.toneLogic.OutputChannel1 = OutputChannel.Bone_Right;
            }
        }
    }
}
