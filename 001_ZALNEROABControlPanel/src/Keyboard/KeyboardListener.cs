/*
 * Turns presses on the PC keyboard, and on the audiometer's own keyboard when one is supplied,
 * into the program's Keys values. It raises them to ExclusiveAction if that is set, and otherwise
 * to KeyEvent subscribers. PC key messages arrive through the message filter's KeyDown and KeyUp
 * delegates; the virtual key code is taken from WParam and mapped case by case, and the keyboard
 * setup can swap the intensity keys. Space and the two Control keys act as tone switches: a press
 * raises Activated and starts a one-second timer, and a release stops the timer and raises
 * Deactivated. If the timer elapses first, it checks the physical key state and either rearms or
 * raises Deactivated itself.
 */
using System;
using System.Timers;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZenveNo.GeneralHardware.Auxiliary;
using CommonTools;
using FormsKeys = System.Windows.Forms.Keys;
using Common = ZenveNo;

namespace ZALNERO.ABControlPanel.Keyboard
{
	internal class KeyboardListener : IKeyboardListener
	{
	    /// <summary>
	    /// This is the high bit of the state returned by GetKeyState and GetAsyncKeyState, set
	    /// while the key is down. The short result is sign-extended before the mask: a pressed key
	    /// returning -128 (0xFF80) gives 0xFFFFFF80 &amp; 0x8000 = 0x8000, so the bool is true.
	    /// </summary>
	    private const int VirtualKeyPressed = 0x8000;

	    private readonly Configuration.IKeyboardSetup keyboardSetup;

        /// <summary>
        /// GetKeyState reports the key state as of the message the calling thread is processing,
        /// unlike the asynchronous query used by the timers.
        /// </summary>
        static bool SpacePressed
        {
            get { return Convert.ToBoolean(GetKeyState(VirtualKeyStates.VK_SPACE) & VirtualKeyPressed); }
        }

        static bool LControlKeyPressed
        {
            get { return Convert.ToBoolean(GetKeyState(VirtualKeyStates.VK_LCONTROL) & VirtualKeyPressed); }
        }

        static bool RControlKeyPressed
        {
            get { return Convert.ToBoolean(GetKeyState(VirtualKeyStates.VK_RCONTROL) & VirtualKeyPressed); }
        }

	    [DllImport("user32.dll")]
		static extern short GetKeyState(VirtualKeyStates nVirtKey);

	    [DllImport("user32.dll")]
		static extern short GetAsyncKeyState(VirtualKeyStates vKey);

        /// <summary>
        /// Channel 1's timer covers Space and left Control, and channel 2's covers right Control.
        /// The constructor makes both one-shot, and the handlers rearm them while the key is still
        /// held.
        /// </summary>
        private readonly System.Timers.Timer toneSwitchChannel1Timeout = new System.Timers.Timer(1000);
        private readonly System.Timers.Timer toneSwitchChannel2Timeout = new System.Timers.Timer(1000);

		public KeyboardListener(Common.GeneralHardware.Auxiliary.IAudiometerKeyboard audiometerKeyboard, IKeyMessageFilter keyMessageFilter, Configuration.IKeyboardSetup keyboardSetup)
		{
		    this.keyboardSetup = keyboardSetup;

		    //Subscribe to keyboard events
			keyMessageFilter.KeyDownDelegate = KeyDown;
			keyMessageFilter.KeyUpDelegate = KeyUp;

            toneSwitchChannel1Timeout.AutoReset = false;
            toneSwitchChannel2Timeout.AutoReset = false;
            toneSwitchChannel1Timeout.Stop();
            toneSwitchChannel1Timeout.Stop();
            toneSwitchChannel1Timeout.Elapsed += ToneSwitchChannel1TimeoutOnElapsed;
            toneSwitchChannel2Timeout.Elapsed += ToneSwitchChannel2TimeoutOnElapsed;

            // Without an audiometer keyboard, only PC keys are reported.
            if (audiometerKeyboard != null)
            {
                audiometerKeyboard.KeyDown += AudiometerKeyboardOnKeyDown;
                audiometerKeyboard.KeyUp += AudiometerKeyboardOnKeyUp;
            }
		}

	    public event EventHandler<KeyEventArgs> KeyEvent;

        /// <summary>
        /// No synchronizing object is set, so this runs on a thread-pool thread and reads the
        /// physical key state at this moment through GetAsyncKeyState. KeyEvent handlers then also
        /// run on that thread. While the key is held the timer runs for another second; once
        /// released, Deactivated is raised from here.
        /// </summary>
        void ToneSwitchChannel2TimeoutOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (Convert.ToBoolean(GetAsyncKeyState(VirtualKeyStates.VK_RCONTROL) & VirtualKeyPressed))
            {
                toneSwitchChannel2Timeout.Start();
            }
            else
            {
                FireEvent(Keys.ToneSwitchChannel2Deactivated);
            }
        }

        /// <summary>
        /// Channel 1 stays on while either Space or left Control is held, the two keys that start
        /// this timer.
        /// </summary>
        void ToneSwitchChannel1TimeoutOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (Convert.ToBoolean(GetAsyncKeyState(VirtualKeyStates.VK_SPACE) & VirtualKeyPressed) || Convert.ToBoolean(GetAsyncKeyState(VirtualKeyStates.VK_LCONTROL) & VirtualKeyPressed))
            {
                toneSwitchChannel1Timeout.Start();
            }
            else
            {
                FireEvent(Keys.ToneSwitchChannel1Deactivated);
            }
        }

        /// <summary>
        /// When set, it receives every key instead of KeyEvent. Setting it back to null restores
        /// normal delivery.
        /// </summary>
        public Action<KeyEventArgs> ExclusiveAction { get; set;}

	    void FireEvent(Keys key)
	    {
            if (ExclusiveAction != null)
            {
                ExclusiveAction(new KeyEventArgs(){Key = key});
            }
            else
            {
                if (KeyEvent != null)
                {
                    KeyEvent(this, new KeyEventArgs(){Key = key});
                }
            }
	    }

		/// <summary>
		/// The low 16 bits of WParam hold the virtual key code, which equals the Windows Forms Keys
		/// value without modifiers; for example, 0x20 maps to FormsKeys.Space. Keys not listed here
		/// are ignored.
		/// </summary>
		void KeyDown(ref Message m)
		{
            var key = (FormsKeys)((int)m.WParam & 0xFFFF);
		    
            switch (key)
			{
                // The watchdog starts before Activated is raised, so the release is still reported
                // if no KeyUp arrives.
                case FormsKeys.Space:
                    toneSwitchChannel1Timeout.Start();
                    FireEvent(Keys.ToneSwitchChannel1Activated);
                    break;
                case FormsKeys.B:
                    FireEvent(Keys.ChangeToBone);
                    break;
                case FormsKeys.L:
                    FireEvent(Keys.ChangeToLeft);
                    break;
                case FormsKeys.R:
                    FireEvent(Keys.ChangeToRight);
                    break;
                case FormsKeys.Delete:
                    FireEvent(Keys.deleteSpeechScore);
                    break;
                case FormsKeys.S:
                    FireEvent(Keys.Store);
                    break;
                case FormsKeys.E:
                    FireEvent(Keys.ExtendedRange);
                    break;
                case FormsKeys.Left:
                    FireEvent(Keys.Left);
                    break;
                case FormsKeys.Right:
                    FireEvent(Keys.Right);
                    break;
                // Top-row digits and numpad digits raise the same events.
                case FormsKeys.D1:
                case FormsKeys.NumPad1:
                    FireEvent(Keys.IterateChannel1Output);
                    break;
                case FormsKeys.D2:
                case FormsKeys.NumPad2:
                    FireEvent(Keys.IterateChannel1Input);
                    break;
                case FormsKeys.D3:
                case FormsKeys.NumPad3:
                    FireEvent(Keys.IterateChannel2Input);
                    break;
                case FormsKeys.D4:
                case FormsKeys.NumPad4:
                    FireEvent(Keys.IterateChannel2Output);
                    break;
                case FormsKeys.D5:
                case FormsKeys.NumPad5:
                    FireEvent(Keys.IterateChannel1PresentationState);
                    break;
                case FormsKeys.D6:
                case FormsKeys.NumPad6:
                    FireEvent(Keys.IteratePulseState);
                    break;
                case FormsKeys.D7:
                case FormsKeys.NumPad7:
                    FireEvent(Keys.IterateChannel2PresentationState);
                    break;
                case FormsKeys.D8:
                case FormsKeys.NumPad8:
                    FireEvent(Keys.Channel2ManRev);
                    break;
                // Without the swap, Down and PageDown adjust channel 1, and Up and PageUp adjust
                // channel 2. SwapIntensityKeysOnPcKeyboard exchanges the channels; for example,
                // Down then raises DecreaseChannel2Intensity. The setting is read on every press,
                // so a change takes effect at the next key.
                case FormsKeys.Down:
                    FireEvent(keyboardSetup.SwapIntensityKeysOnPcKeyboard ? Keys.DecreaseChannel2Intensity : Keys.DecreaseChannel1Intensity);
                    break;
                case FormsKeys.Up:
                    FireEvent(keyboardSetup.SwapIntensityKeysOnPcKeyboard ? Keys.DecreaseChannel1Intensity : Keys.DecreaseChannel2Intensity);
                    break;
		        case FormsKeys.PageDown:
                    FireEvent(keyboardSetup.SwapIntensityKeysOnPcKeyboard ? Keys.IncreaseChannel2Intensity : Keys.IncreaseChannel1Intensity);
		            break;
                case FormsKeys.PageUp:
                    FireEvent(keyboardSetup.SwapIntensityKeysOnPcKeyboard ? Keys.IncreaseChannel1Intensity : Keys.IncreaseChannel2Intensity);
                    break;
                // The message reports only a generic Control key, so the left and right keys are
                // told apart by their own states. With both held, both channels activate.
                case FormsKeys.ControlKey:
                    if (LControlKeyPressed) 
                    {
                        toneSwitchChannel1Timeout.Start();
                        FireEvent(Keys.ToneSwitchChannel1Activated);
                    }
                    if (RControlKeyPressed)
                    {
                        toneSwitchChannel2Timeout.Start();
                        FireEvent(Keys.ToneSwitchChannel2Activated);
                    }
		            break;
                case FormsKeys.F1:
                    FireEvent(Keys.F1);
		            break;
                case FormsKeys.F2:
                    FireEvent(Keys.F2);
		            break;
                case FormsKeys.F3:
                    FireEvent(Keys.F3);
		            break;
                case FormsKeys.F4:
                    FireEvent(Keys.F4);
		            break;
                case FormsKeys.F5:
                    FireEvent(Keys.F5);
		            break;
                // Both S and Return raise Store.
                case FormsKeys.Return:
                    FireEvent(Keys.Store);
		            break;
                case FormsKeys.F11:
                    FireEvent(Keys.Monitor);
		            break;
                case FormsKeys.F12:
                    FireEvent(Keys.TalkBack);
		            break;
                case FormsKeys.N:
                    FireEvent(Keys.NotHeard);
                    break;
                case FormsKeys.M:
                    FireEvent(Keys.MouseOperation);
                    break;
                case FormsKeys.X:
                    FireEvent(Keys.SynchronizeChannels);
                    break;
                case FormsKeys.Z:
                    FireEvent(Keys.StepSize);
			        break;
				default:
					break;
			}
		}

		/// <summary>
		/// Only tone-switch keys are handled on release. For Control, a channel is deactivated only
		/// if its own key is no longer down, so releasing right Control while left Control is held
		/// leaves channel 1 on. A channel whose Control key was never pressed still gets a
		/// Deactivated event.
		/// </summary>
		void KeyUp(ref Message m)
		{
            var key = (FormsKeys)((int)m.WParam & 0xFFFF);
            switch (key)
			{
                case FormsKeys.ControlKey:
                    if (!LControlKeyPressed)
                    {
                        toneSwitchChannel1Timeout.Stop();
                        FireEvent(Keys.ToneSwitchChannel1Deactivated);
                    }
                    if (!RControlKeyPressed)
                    {
                        toneSwitchChannel2Timeout.Stop();
                        FireEvent(Keys.ToneSwitchChannel2Deactivated);
                    }
			        break;
                case FormsKeys.Space:
                    toneSwitchChannel1Timeout.Stop();
                    FireEvent(Keys.ToneSwitchChannel1Deactivated);
                    break;
			}
		}

        /// <summary>
        /// Hardware keys are mapped directly, with no timers; their releases come through
        /// AudiometerKeyboardOnKeyUp. Reverse and GO reuse the Left and Right events, and the
        /// frequency keys reuse the channel iterate events.
        /// </summary>
        void AudiometerKeyboardOnKeyDown(Key key)
		{
			switch (key)
			{
				case Key.Function:
					FireEvent(Keys.function);
					break;
				case Key.Ch1ToneSwitch:
				    FireEvent(Keys.ToneSwitchChannel1Activated);
					break;
				case Key.Ch2ToneSwitch:
				    FireEvent(Keys.ToneSwitchChannel2Activated);
					break;
				case Key.F1:
					FireEvent(Keys.DAK_F1);
					break;
				case Key.F2:
					FireEvent(Keys.DAK_F2);
					break;
				case Key.F3:
					FireEvent(Keys.DAK_F3);
					break;
				case Key.F4:
					FireEvent(Keys.DAK_F4);
					break;
				case Key.Talk:
					FireEvent(Keys.TalkBack);
					break;
				case Key.Listen:
					FireEvent(Keys.TalkForward);
					break;
				case Key.Store:
					FireEvent(Keys.Store);
					break;
				case Key.ExtendedRange:
					FireEvent(Keys.ExtendedRange);
					break;
				case Key.Reverse:
					FireEvent(Keys.Left);
					break;
				case Key.GO:
					FireEvent(Keys.Right);
					break;
				case Key.Ch1NotchDecreaseIntensity:
				    FireEvent(Keys.DecreaseChannel1Intensity);
					break;
				case Key.Ch2NotchDecreaseIntensity:
				    FireEvent(Keys.DecreaseChannel2Intensity);
					break;
				case Key.Ch1FreqIncrement:
					FireEvent(Keys.IterateChannel1Input);
					break;
				case Key.Ch2FreqIncrement:
					FireEvent(Keys.IterateChannel2Input);
					break;
				case Key.Ch1FreqDecrement:
					FireEvent(Keys.IterateChannel1Output);
					break;
				case Key.Ch2FreqDecrement:
					FireEvent(Keys.IterateChannel2Output);
					break;
			}
		}

        /// <summary>
        /// Releasing a notch key raises that channel's Increase event, so a press and a release
        /// give a Decrease followed by an Increase on the same channel.
        /// </summary>
        void AudiometerKeyboardOnKeyUp(Key key)
		{
			switch (key)
			{
				case Key.Ch1ToneSwitch:
				    FireEvent(Keys.ToneSwitchChannel1Deactivated);
					break;
				case Key.Ch2ToneSwitch:
				    FireEvent(Keys.ToneSwitchChannel2Deactivated);
					break;
				case Key.Ch1NotchDecreaseIntensity:
				    FireEvent(Keys.IncreaseChannel1Intensity);
					break;
				case Key.Ch2NotchDecreaseIntensity:
				    FireEvent(Keys.IncreaseChannel2Intensity);
					break;
			}
		}
	}
}
