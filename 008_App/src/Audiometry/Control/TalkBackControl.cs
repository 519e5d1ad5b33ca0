/*
 * Holds the talk back level, switch and microphone choice; the level and switch setters send their
 * command at once, while Input changes only the field. Connect switches the sound off through the
 * SoundOn setter, so the device also receives the off command.
 */
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;

namespace Audiometry.Control
{
    /// <summary>
    /// Talk back from the patient's microphone to the operator. The microphone is the input
    /// after the four recorder inputs, calibrated with the talk back.
    /// </summary>
    internal class TalkBackControl : ControlBase, ITalkBackControl, IInput
    {
        double level;
        bool soundOn;
        MicrophoneInput input = MicrophoneInput.One;

        public TalkBackControl(ControlHost host) : base(host)
        {
        }

        public double Level
        {
            get { return level; }
            set
            {
                level = value;
                // Sent in hundredths, so a level of 3.5 goes out as 350.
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

        public int Index
        {
            // Fixed at 4, which keeps it apart from the indexes 0 to 3 given to the
            // AudiometerInput objects.
            get { return 4; }
        }

        public MicrophoneInput Input
        {
            get { return input; }
            set { input = value; }
        }

        public void SetHardwareCalibration(short index, double calibrationLevel, short value)
        {
            // Only calibrationLevel is scaled by 100; index and value go out unchanged.
            CommandBus.SendCommand(CommandCode.TalkBackCal_KEY, index, calibrationLevel * 100, value);
        }

        public override void Connect()
        {
            SoundOn = false;
        }
    }
}
