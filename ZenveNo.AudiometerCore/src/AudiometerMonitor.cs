using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl.Audiometer;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The tester's monitor of both audiometer channels, on a hardware monitor control whose level
    /// scale runs from 0 to 100.
    /// </summary>
    internal class AudiometerMonitor : IAudiometerMonitor
    {
        private readonly IMonitorControl control;
        private bool soundOn;

        public AudiometerMonitor(IMonitorControl control)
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
            get { return 100.0; }
        }

        /// <summary>
        /// Whether channel 1 (index 0) or 2 (index 1) is heard on the monitor.
        /// </summary>
        public bool this[int channel]
        {
            get { return control[channel]; }
            set { control[channel] = value; }
        }

        public bool SoundOn
        {
            get { return soundOn; }
            set
            {
                soundOn = value;
                control[0] = value;
                control[1] = value;
            }
        }
    }
}
