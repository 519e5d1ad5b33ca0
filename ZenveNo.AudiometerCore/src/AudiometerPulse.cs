using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl.Audiometer;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The pulsing of a channel, set on the hardware channel's pulse control.
    /// </summary>
    internal class AudiometerPulse : IAudiometerPulse
    {
        private readonly IPulse pulse;
        private PulsePresentation presentation = PulsePresentation.Continuous;

        public AudiometerPulse(IPulse pulse)
        {
            this.pulse = pulse;
        }

        public int OnTime
        {
            get { return pulse.PulseOnTime; }
            set
            {
                pulse.PulseOnTime = value;
                pulse.Apply();
            }
        }

        public int OffTime
        {
            get { return pulse.PulseOffTime; }
            set
            {
                pulse.PulseOffTime = value;
                pulse.Apply();
            }
        }

        /// <summary>
        /// A pulsed presentation switches the tone on and off with the on and off times; continuous
        /// and warble presentations leave it to the tone switch.
        /// </summary>
        public PulsePresentation PulsePresentation
        {
            get { return presentation; }
            set
            {
                presentation = value;
                pulse.PulseMode = value == PulsePresentation.Pulse ? PulseMode.OnOffPulsing : PulseMode.ToneSwitch;
                pulse.Apply();
            }
        }
    }
}
