/*
 * Pulsing settings of an audiometer tone: the mode, the type, on, off and delay times, and
 * amplitude-modulation pulsing. Apply is the one call, and two events report pulse changes.
 */
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IPulse
    {
        bool UseSharedPulsing { get; set; }
        PulseMode PulseMode { get; set; }
        PulseType PulseType { get; set; }
        int PulseOnTime { get; set; }
        int PulseOffTime { get; set; }
        int PulseDelayTime { get; set; }
        bool AmPulseOn { get; set; }
        double AmPulseLevel { get; set; }
        /// <summary>
        /// Takes a pulse type and the current level and returns a level derived from them.
        /// </summary>
        double FindExtraLevel(PulseType pulseType, double currentLevel);
        void Apply();
        event PulseChangeDelegate ToneSwitchPulseChange;
        event PulseChangeDelegate AmPulseChange;
    }
}
