/*
 * Names the features that Availability.FeatureSupported can be asked about.
 */
namespace ZALNERO.AUD.AUDLogic.FeatureStrategies
{
    public enum FeatureType
    {
        AUD,
        SignalSwitching,
        SpeechWave,
        ExternalInput,
        FixedInputLevel,
        HFToneOutputMatrix,
        MultifrequencyTest,
        DdB275
    }
}
