using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl.Audiometer;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The patient's microphone to the tester, on the hardware's talk-back control, whose level
    /// scale runs from 0 to 120.
    /// </summary>
    internal class TalkBack : ITalkBack
    {
        private readonly ITalkBackControl control;

        public TalkBack(ITalkBackControl control)
        {
            this.control = control;
        }

        public double Level
        {
            get { return control.Level; }
            set { control.Level = value; }
        }

        public double MinLevel
        {
            get { return 0.0; }
        }

        public double MaxLevel
        {
            get { return 120.0; }
        }

        public bool SoundOn
        {
            get { return control.SoundOn; }
            set { control.SoundOn = value; }
        }
    }
}
