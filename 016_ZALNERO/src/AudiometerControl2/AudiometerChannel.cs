/*
 * Keeps one channel's filter, pulse and tone switch settings in memory and returns itself for each
 * sub-interface of the channel. Filter, TransducerType and Coupler are only stored, and
 * SetHearingLossLevel and Apply do nothing, so no setting goes anywhere else. The only behaviour
 * is the tone switch: writing it raises ToneSwitchPulseChange, but only when the value actually
 * changes. Both setter helpers go through that same property.
 */
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl.Audiometer;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using FilterType = ZenveNo.HardwareControl.Audiometer.FilterType;

namespace AudiometerControl2
{
    /// <summary>
    /// Audiometer channel of the simulated hardware: it keeps the filter, pulse and tone switch
    /// settings; with no device behind it, a tone switch change is reported at once.
    /// </summary>
    internal class AudiometerChannel : IAudiometerChannel, IFilter, IPulse, IToneSwitch
    {
        private FilterType filter;
        private bool toneSwitch;
        private bool mute;

        public AudiometerChannel(HardwareControl hardwareControl)
        {
            PulseMode = PulseMode.SwitchOnThenPulsePerPulseOffTime;
            PulseType = PulseType.Continuous;
            Mode = ToneSwitchMode.FullPulse;
            PulseOnTime = 500;
            PulseOffTime = 500;
        }

        #region IAudiometerChannel

        /// <summary>
        /// Explicit implementation returning this same object, so filter settings made through the
        /// channel are stored in the channel itself.
        /// </summary>
        IFilter IAudiometerChannel.Filter
        {
            get { return this; }
        }

        public IPulse Pulse
        {
            get { return this; }
        }

        IToneSwitch IAudiometerChannel.ToneSwitch
        {
            get { return this; }
        }

        #endregion

        #region IFilter

        FilterType IFilter.Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        public TransducerType TransducerType { get; set; }

        public Coupler Coupler { get; set; }

        public void SetHearingLossLevel(int index, double level)
        {
        }

        public void Apply()
        {
        }

        #endregion

        #region IPulse

        public bool UseSharedPulsing { get; set; }

        public PulseMode PulseMode { get; set; }

        public PulseType PulseType { get; set; }

        public int PulseOnTime { get; set; }

        public int PulseOffTime { get; set; }

        public int PulseDelayTime { get; set; }

        public bool AmPulseOn { get; set; }

        public double AmPulseLevel { get; set; }

        /// <summary>
        /// Only SingleSidePulse adds the current level.
        /// </summary>
        public double FindExtraLevel(PulseType pulseType, double currentLevel)
        {
            // Example: SingleSidePulse with a current level of 40 gives 40; Continuous with the
            // same level gives 0.
            return pulseType == PulseType.SingleSidePulse ? currentLevel : 0;
        }

        public event PulseChangeDelegate ToneSwitchPulseChange;

        public event PulseChangeDelegate AmPulseChange;

        #endregion

        #region IToneSwitch

        public bool Mute
        {
            get { return mute; }
            set { mute = value; }
        }

        bool IToneSwitch.ToneSwitch
        {
            get { return toneSwitch; }
            set
            {
                // Writing the value it already has returns early, so subscribers hear only real
                // changes and no repeated events.
                if (toneSwitch == value)
                    return;
                toneSwitch = value;
                // The event is raised synchronously inside the setter, so handlers run before the
                // write returns.
                if (ToneSwitchPulseChange != null)
                    ToneSwitchPulseChange(value);
            }
        }

        public ToneSwitchMode Mode { get; set; }

        public int ToneSwitchTime { get; set; }

        /// <summary>
        /// This sets the switch immediately and raises the change event exactly as a direct write
        /// would.
        /// </summary>
        public void SetToneSwitchWhenDone(bool value)
        {
            ((IToneSwitch)this).ToneSwitch = value;
        }

        public void SetToneSwitchAndMode(bool value, ToneSwitchMode mode)
        {
            // Mode is stored before the switch is set, so a handler of the change event already
            // sees the new mode.
            Mode = mode;
            ((IToneSwitch)this).ToneSwitch = value;
        }

        #endregion
    }
}
