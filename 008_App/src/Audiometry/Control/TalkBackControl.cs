using ZenveNo.HardwareControl.Audiometer;

namespace Audiometry.Control
{
    /// <summary>
    /// Talk back from the patient's microphone to the operator.
    /// </summary>
    internal class TalkBackControl : ControlBase, ITalkBackControl
    {
        double level;
        bool soundOn;

        public TalkBackControl(ControlHost host) : base(host)
        {
        }

        public double Level
        {
            get { return level; }
            set
            {
                level = value;
                CommandBus.SendCommand(CommandCode.SetTalkBackLevel, value * 100);
            }
        }

        public bool SoundOn
        {
            get { return soundOn; }
            set
            {
                soundOn = value;
                CommandBus.SendCommand(CommandCode.SetTalkBackSwitch, value ? SwitchState.On : SwitchState.Off);
            }
        }

        public bool Supported
        {
            get { return true; }
        }

        public void SetHardwareCalibration(short index, double calibrationLevel, short value)
        {
            CommandBus.SendCommand(CommandCode.TalkBackCal_KEY, index, calibrationLevel * 100, value);
        }

        public override void Connect()
        {
            SoundOn = false;
        }
    }
}
