/*
 * Settings for presenting the operator's microphone: a level up to MaxLevel, on/off, signal type,
 * two output transducers, assistant routing, and events for mic level and VU data.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>The operator's microphone presented to the patient.</summary>
    public interface ITalkForward
    {
        double Level { get; set; }
        double MaxLevel { get; }
        bool SoundOn { get; set; }
        SignalType SignalType { get; set; }
        OutputTransducer Output1 { get; set; }
        OutputTransducer Output2 { get; set; }
        bool ActivateAssitantRouting { get; set; }
        event MicLevelChangedDelegate MicLevelChanged;
        event VuMeterDelegate VuMeterData;
    }
}
