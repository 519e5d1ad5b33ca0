/*
 * Holds the tone switch and mute of one audiometer channel and passes their combination to the
 * device through the command bus. Setting Mute or ToneSwitch stores the value, then sends
 * SyncSwitchOnOff with this channel's bit. The state sent is On only when the switch is on and the
 * channel is not muted. Connect and SetSynchronousState change the stored state without sending
 * anything.
 */
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl.Audiometer;

namespace ZALNERO.Thor.Common.HardwareControl.Audiometer
{
    /// <summary>
    /// Tone switch and mute of one audiometer channel. The device sounds the channel while the
    /// tone switch is on and the channel is not muted.
    /// </summary>
    internal class ToneSwitchControl : ControlBase, IToneSwitch
    {
        private readonly int mask;
        private bool mute;
        private bool toneSwitch;
        private ToneSwitchMode mode;
        private int toneSwitchTime;

        public ToneSwitchControl(ControlHost host, int index) : base(host)
        {
            // The channel index picks one bit, so index 2 gives mask 4; every command of this
            // control addresses the channel by that bit.
            mask = 1 << index;
        }

        public bool Mute
        {
            get { return mute; }
            set
            {
                mute = value;
                SendSwitch();
            }
        }

        public bool ToneSwitch
        {
            get { return toneSwitch; }
            set
            {
                toneSwitch = value;
                SendSwitch();
            }
        }

        public ToneSwitchMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public int ToneSwitchTime
        {
            get { return toneSwitchTime; }
            set
            {
                toneSwitchTime = value;
                CommandBus.SendCommand(CommandCode.SetPulseTime, new object[] { mask, value });
            }
        }

        public void SetToneSwitchWhenDone(bool value)
        {
            ToneSwitch = value;
        }

        public void SetToneSwitchAndMode(bool value, ToneSwitchMode mode)
        {
            // The mode is only stored here; the ToneSwitch setter on the next line sends the
            // switch command.
            this.mode = mode;
            ToneSwitch = value;
        }

        /// <summary>
        /// Takes the state a synchronous switch command of the audiometer control sets.
        /// </summary>
        internal void SetSynchronousState(bool on)
        {
            toneSwitch = on;
        }

        public override void Connect()
        {
            mute = false;
            toneSwitch = false;
        }

        private void SendSwitch()
        {
            // Mute wins: while mute is true the state sent is Off, whatever the tone switch is.
            CommandBus.SendCommand(CommandCode.SyncSwitchOnOff, new object[] { mask, toneSwitch && !mute ? SwitchState.On : SwitchState.Off });
        }
    }
}
