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
        /// Whether channel 1 or 2 is heard on the monitor (the control's input 0 or 1).
        /// </summary>
        public bool this[int channel]
        {
            get { return control[channel - 1]; }
            set { control[channel - 1] = value; }
        }

        public bool SoundOn
        {
            get { return control.On; }
            set { control.On = value; }
        }
    }
}
