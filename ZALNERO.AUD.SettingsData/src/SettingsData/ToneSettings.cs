/*
 * Holds the tone-audiometry part of a protocol as a SettingsGroup, including integer lists saved
 * as Item elements. FletcherFrequencies_AC and _BC default to 500, 1000 and 2000.
 * ToneAudiometriHLMCL and ToneAudiometriUCL default to the same eleven values, from 125 up to
 * 8000.
 */
using System.Collections.Generic;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.SettingsData
{
    public class ToneSettings : SettingsGroup
    {
        public bool Binaural { get; set; }

        public ButterflyReturnToValue ButterflyReturnToValue { get; set; }

        public List<int> FletcherFrequencies_AC { get; set; } = new List<int> { 500, 1000, 2000 };

        public List<int> FletcherFrequencies_BC { get; set; } = new List<int> { 500, 1000, 2000 };

        public bool IgnoreMouseOverTouchSwitch { get; set; }

        public InputChannel InputChannel1 { get; set; } = InputChannel.Tone;

        public InputChannel InputChannel2 { get; set; } = InputChannel.NB;

        public IntensityDecreseFrequencySteps IntensityDecreseFrequencySteps { get; set; }

        public JumpStrategy JumpStrategy { get; set; }

        public bool JumpToOneKHzByOutputChange { get; set; }

        public bool MonitorChannel1 { get; set; }

        public bool MonitorChannel2 { get; set; }

        public OutputChannel OutputChannel1 { get; set; } = OutputChannel.Right;

        public OutputChannel OutputChannel2 { get; set; } = OutputChannel.Off;

        public PresentationState PresentationStateChannel1 { get; set; } = PresentationState.Manual;

        public PresentationState PresentationStateChannel2 { get; set; } = PresentationState.Continuous;

        /// <summary>
        /// This double is written as invariant-culture text, so its decimal separator survives a
        /// machine with another locale.
        /// </summary>
        public double PTAAddition { get; set; }

        public PulseType PulseTypeChannel1 { get; set; } = PulseType.Continuous;

        public bool ShowFletcherACIndexOnAudiogram { get; set; }

        public bool SwapArrowsOnIntensityButtons { get; set; }

        public bool SwapIntensityKeysOnPCKeyboard { get; set; }

        public bool SwitchOffMaskingAtFrequencyChanged { get; set; }

        public bool SwitchOffMaskingAtStore { get; set; }

        public bool Synchrone { get; set; }

        public bool TalkBack { get; set; }

        /// <summary>
        /// A stored list replaces this whole default on load; it is not added to it.
        /// </summary>
        public List<int> ToneAudiometriHLMCL { get; set; } = new List<int> { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        public List<int> ToneAudiometriUCL { get; set; } = new List<int> { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>
        /// The default of 5 matches the value Audiometer gives its own warble frequency at start,
        /// but nothing in this class ties the two together.
        /// </summary>
        public double WarbleFrequency { get; set; } = 5;
    }
}
