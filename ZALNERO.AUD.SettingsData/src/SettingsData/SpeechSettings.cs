/*
 * Holds the speech-test part of a protocol as one SettingsGroup, so every public property here
 * becomes an XML element of the same name. LoadSettingsFromDevice differs from the inherited
 * LoadSettings. It reads property elements straight from the node it is given instead of first
 * looking for a SpeechSettings child element.
 */
using System.Collections.Generic;
using System.Xml;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.SettingsData
{
    public class SpeechSettings : SettingsGroup
    {
        public bool Aided { get; set; }

        public bool Binaural { get; set; }

        public bool IgnoreMouseOverTouchSwitch { get; set; }

        public InputChannel InputChannel1 { get; set; } = InputChannel.CD1;

        public InputChannel InputChannel2 { get; set; } = InputChannel.SN;

        public bool Masking { get; set; } = true;

        public int NumberOfWords { get; set; } = 1000;

        public OutputChannel OutputChannel1 { get; set; } = OutputChannel.Right;

        public OutputChannel OutputChannel2 { get; set; } = OutputChannel.Off;

        public bool PhonemScoreScheme { get; set; }

        public PresentationState PresentationStateChannel1 { get; set; } = PresentationState.Interrupted;

        public PresentationState PresentationStateChannel2 { get; set; } = PresentationState.Manual;

        public PulseType PulseTypeChannel1 { get; set; } = PulseType.Continuous;

        public bool ResetScoreOnHLtoUCLChange { get; set; }

        public bool ResetSpeechScoreOnIntensityChange { get; set; }

        /// <summary>
        /// The three stimulus lists are saved as Item elements. On load, each stored list replaces
        /// the current one instead of being merged with it.
        /// </summary>
        public List<WaveSpeechStimulusType> SelectedSpeechStimulusSDS1 { get; set; } = new List<WaveSpeechStimulusType>();

        public List<WaveSpeechStimulusType> SelectedSpeechStimulusSDS2 { get; set; } = new List<WaveSpeechStimulusType>();

        public List<WaveSpeechStimulusType> SelectedSpeechStimulusSDS3 { get; set; } = new List<WaveSpeechStimulusType>();

        public SpeechMeasurementTypes SpeechMeasurementTypes { get; set; } = SpeechMeasurementTypes.SRT;

        public SubMeasurementTypes SpeechSubMeasurementTypes { get; set; } = SubMeasurementTypes.None;

        public bool SpeechTableMode { get; set; }

        public bool StopWhenNumberOfWordsIsReached { get; set; }

        public bool Synchrone { get; set; }

        public bool TalkBack { get; set; }

        /// <summary>
        /// Strings are written as plain text, so an empty string saves as an empty element and
        /// reads back as an empty string.
        /// </summary>
        public string TextWR1 { get; set; } = string.Empty;

        public string TextWR2 { get; set; } = string.Empty;

        public string TextWR3 { get; set; } = string.Empty;

        /// <summary>
        /// Reads speech settings stored with a speech test's data; they replace the protocol's.
        /// </summary>
        public void LoadSettingsFromDevice(XmlNode node)
        {
            // Property-named children are looked up directly under node, so callers pass the group
            // element itself, not the parent node that LoadSettings takes.
            LoadValues(node);
        }
    }
}
