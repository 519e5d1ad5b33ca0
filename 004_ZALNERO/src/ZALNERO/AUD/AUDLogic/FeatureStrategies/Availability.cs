/*
 * Answers which features the connected hardware has and which outputs and inputs a test starts
 * from on a channel. Feature answers are read from the audiometer's supported signals and the
 * hardware's interfaces each time they are asked. The channel lists are fixed static arrays, and
 * the same arrays are returned on every call. The constructor is private, so instances come only
 * from CreateInstance.
 */
using System.Collections.Generic;
using System.Linq;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Auxiliary;

namespace ZALNERO.AUD.AUDLogic.FeatureStrategies
{
    /// <summary>
    /// Features of the connected hardware, judged from its audiometer's signals and interfaces,
    /// and the base outputs and inputs of each test in the order the selection steps through them.
    /// </summary>
    public class Availability : IAvailability
    {
        /// <summary>
        /// Channel 1 tone outputs include bone conduction and the high-frequency outputs.
        /// </summary>
        private static readonly OutputChannel[] ToneOutputsChannel1 = { OutputChannel.Right, OutputChannel.Left, OutputChannel.Bone_Right, OutputChannel.Bone_Left, OutputChannel.InsertRight, OutputChannel.InsertLeft, OutputChannel.FF1, OutputChannel.FF2, OutputChannel.FF, OutputChannel.FF1L, OutputChannel.HfRight, OutputChannel.HfLeft, OutputChannel.HfHlsRight, OutputChannel.HfHlsLeft };
        /// <summary>
        /// Channel 2 uses one list for tone and speech alike. It starts with Off so that channel 2
        /// can be switched off, adds Both, and has no bone outputs.
        /// </summary>
        private static readonly OutputChannel[] OutputsChannel2 = { OutputChannel.Off, OutputChannel.Right, OutputChannel.Left, OutputChannel.InsertRight, OutputChannel.InsertLeft, OutputChannel.FF1, OutputChannel.FF2, OutputChannel.HfRight, OutputChannel.HfLeft, OutputChannel.HfHlsRight, OutputChannel.HfHlsLeft, OutputChannel.Both };
        /// <summary>
        /// This is the channel 1 tone list without FF1L and the four high-frequency outputs.
        /// </summary>
        private static readonly OutputChannel[] SpeechOutputsChannel1 = { OutputChannel.Right, OutputChannel.Left, OutputChannel.Bone_Right, OutputChannel.Bone_Left, OutputChannel.InsertRight, OutputChannel.InsertLeft, OutputChannel.FF1, OutputChannel.FF2, OutputChannel.FF };
        /// <summary>
        /// Channel 1 tone carries only tone signals and narrow band.
        /// </summary>
        private static readonly InputChannel[] ToneInputsChannel1 = { InputChannel.Tone, InputChannel.Wable_tone, InputChannel.NB };
        /// <summary>
        /// Channel 2 tone adds the noises used on the second channel ahead of the tone signals.
        /// </summary>
        private static readonly InputChannel[] ToneInputsChannel2 = { InputChannel.NB, InputChannel.WN, InputChannel.TEN_Noise, InputChannel.SN, InputChannel.Tone, InputChannel.Wable_tone };
        private static readonly InputChannel[] SpeechInputsChannel1 = { InputChannel.CD1, InputChannel.CD2, InputChannel.Mic1, InputChannel.Mic2, InputChannel.Mic3, InputChannel.Wavefile1, InputChannel.Wavefile2, InputChannel.Tone };
        /// <summary>
        /// Channel 2 speech puts the noises first, then the same speech sources as channel 1, but
        /// without Tone.
        /// </summary>
        private static readonly InputChannel[] SpeechInputsChannel2 = { InputChannel.SN, InputChannel.WN, InputChannel.NB, InputChannel.CD1, InputChannel.CD2, InputChannel.Mic1, InputChannel.Mic2, InputChannel.Mic3, InputChannel.Wavefile1, InputChannel.Wavefile2 };

        /// <summary>
        /// Either field may be null; FeatureSupported checks both before using them.
        /// </summary>
        private readonly IGeneralHardware hardware;
        private readonly IAudiometer audiometer;

        private Availability(IGeneralHardware hardware, IAudiometer audiometer)
        {
            this.hardware = hardware;
            this.audiometer = audiometer;
        }

        /// <summary>
        /// Both arguments may be null. The instance still answers, reporting only FixedInputLevel
        /// as supported when there is no audiometer.
        /// </summary>
        public static IAvailability CreateInstance(IGeneralHardware hardware, IAudiometer audiometer)
        {
            return new Availability(hardware, audiometer);
        }

        /// <summary>
        /// Without an audiometer only a fixed input level is supported. DdB275 (extended range
        /// only on external power) belongs to hardware with a power interface.
        /// </summary>
        public bool FeatureSupported(FeatureType featureType)
        {
            // With no audiometer, even the four features that are otherwise always supported
            // report false.
            if (audiometer == null)
                return featureType == FeatureType.FixedInputLevel;

            switch (featureType)
            {
                // These four are reported as supported for any audiometer, whatever its signals.
                case FeatureType.AUD:
                case FeatureType.SignalSwitching:
                case FeatureType.HFToneOutputMatrix:
                case FeatureType.MultifrequencyTest:
                    return true;
                case FeatureType.SpeechWave:
                    // A speech wave on either side is enough.
                    return audiometer.SupportedSignals.Any(n => n == SignalType.SpeechWaveLeft || n == SignalType.SpeechWaveRight);
                case FeatureType.ExternalInput:
                    return audiometer.SupportedSignals.Contains(SignalType.ExternalInput);
                case FeatureType.DdB275:
                    // A null hardware reports false, even when an audiometer is present.
                    return hardware != null && hardware.GetInterface<IPower>() != null;
                // Catches FixedInputLevel once an audiometer exists, so that feature is true only
                // without an audiometer.
                default:
                    return false;
            }
        }

        public IEnumerable<OutputChannel> BaseOutputs(TestType testType, Channel channel)
        {
            // Any channel other than Ch1 gets the channel 2 list, whatever the test type.
            if (channel != Channel.Ch1)
                return OutputsChannel2;

            // Any test type other than Tone gets the speech list.
            return testType == TestType.Tone ? ToneOutputsChannel1 : SpeechOutputsChannel1;
        }

        public IEnumerable<InputChannel> BaseInputs(TestType testType, Channel channel)
        {
            // Only Tone picks the tone lists; every other test type falls through to the speech
            // lists.
            if (testType == TestType.Tone)
                return channel == Channel.Ch1 ? ToneInputsChannel1 : ToneInputsChannel2;

            return channel == Channel.Ch1 ? SpeechInputsChannel1 : SpeechInputsChannel2;
        }
    }
}
