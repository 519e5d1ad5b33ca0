/*
 * Declares the callback signatures the test logics use to announce changes. Most of them carry the
 * new value of one setting or result, such as a channel, an intensity, a presentation state, a
 * score or the current speech point. The "Availebel" delegates instead carry the whole new set of
 * choices. The alias above makes SpeechStoreTypeChangedDelegate carry the protocol extensions'
 * SpeechStoreType rather than a type from this namespace.
 */
using System.Collections.Generic;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDData;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware.Audiometer;
using SpeechStoreType = ZALNERO.ABControlPanel.Extensions.ProtocolExtensions.SpeechStoreType;

namespace ZALNERO.AUD.AUDLogic.TestLogic
{
    public delegate void OutputChannelChangedDelegate(OutputChannel outputChannel);
    public delegate void InputChannelChangedDelegate(InputChannel inputChannel);
    /// <summary>
    /// Channel 1 and channel 2 each have their own delegate with the same signature, so each
    /// channel gets a separate event type.
    /// </summary>
    public delegate void PresentationStateChannel1ChangedDelegate(PresentationState presentationState);
    public delegate void PresentationStateChannel2ChangedDelegate(PresentationState presentationState);
    /// <summary>
    /// Each of the four "Availebel" delegates passes the complete current set of items, not one
    /// added or removed entry.
    /// </summary>
    public delegate void AvailebelOutputsChangedDelegate(IEnumerable<OutputChannel> outputChannels);
    public delegate void AvailebelInputsChangedDelegate(IEnumerable<InputChannel> inputChannels);
    public delegate void AvailebelPresentationStatesChangedDelegate(IEnumerable<PresentationState> presentationStates);
    public delegate void AvailebelPulseTypesChangedDelegate(IEnumerable<PulseType> pulseTypes);
    public delegate void PatientResponseChangedDelegate(AUDCommon.Enums.PatientResponse patientResponse);
    public delegate void IntensityChangedDelegate(int intensity);
    public delegate void SoundChangedDeleagte(bool soundOn);
    public delegate void PulseTypeChangedDelegate(PulseType pulseType);
    public delegate void IntensityStepChangedDelegate(IntensitySteps intensityStep);
    public delegate void ExtendedRangeChangedDelegate(bool extendedRange);
    public delegate void ExtendedRangeAvailebelChangedDelegate(bool available);
    /// <summary>
    /// Passes only the channel concerned, with no intensity value.
    /// </summary>
    public delegate void IntensityTriesToExcisedMaxDelegate(Channel channel);
    public delegate void IsChannel2MaskingChangedDelegate(bool isMasking);
    public delegate void ToneSwitchChangedChannel2(bool toneSwitch);
    public delegate void LevelModeChangedDelegate(LevelMode levelMode);
    public delegate void FrequencyChangedDelegate(int frequency);
    public delegate void SyncronModeChangedDelegate(bool syncronMode);
    public delegate void SubMeasuermentTypeChangedDelegate(SubMeasurementTypes subMeasurementType);
    public delegate void ToneStoreTypeChangedDelegate(ToneStoreType toneStoreType);
    public delegate void MaxIntensityChangedDelegate(int maxIntensity);
    public delegate void ScoreChangedDelegate(int score);
    public delegate void WordcountChangedDelegate(int wordCount);
    /// <summary>
    /// Passes both the sub measurement type and the speech measurement type, so listeners get the
    /// pair together.
    /// </summary>
    public delegate void SpeechMeasuermentTypesChangedDelegate(SubMeasurementTypes subMeasurementType, SpeechMeasurementTypes speechMeasurementType);
    public delegate void WaveSpeechStimulusTypeChangedDelegate(WaveSpeechStimulusType waveSpeechStimulusType);
    public delegate void ScoreValueAddedDelegate(ThresholdStatus thresholdStatus);
    public delegate void VuMeterDataChangedDelegate(double value);
    /// <summary>
    /// Carries no arguments; the event itself is the notice.
    /// </summary>
    public delegate void StoreScoredDelegate();
    public delegate void CurrentSpeechPointChangedDelegate(SpeechPoint speechPoint);
    public delegate void CurrentSpeechDataChangedDelegate(SpeechData speechData);
    /// <summary>
    /// The filter type is split per channel in the same way as the presentation state.
    /// </summary>
    public delegate void FilterTypeChangedChannel1(FilterType filterType);
    public delegate void FilterTypeChangedChannel2(FilterType filterType);
    public delegate void SpeechStoreTypeChangedDelegate(SpeechStoreType speechStoreType);
}
