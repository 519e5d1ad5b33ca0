/*
 * Translates between the hardware enums, the audiometer transducer and signal enums and the
 * module's own channel, type and command enums, each method being one static switch with no shared
 * state, so calls can come in any order. Input without a case mostly throws
 * ArgumentOutOfRangeException, but HwInputType2InputChannel falls back to InputChannel.Undefined
 * and HwSubMeasurementType2SubMeasurmentType to a raw -1. Several methods also return the value -1
 * cast to their result enum for an undefined or empty input, so callers have to test for that raw
 * value. Some methods chain: HLSOutputChannel2RealOutputChannel picks a transducer that
 * OutputTransducer2OutputChannel turns back into a channel.
 */
using System;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDCommon
{
    /// <summary>
    /// Collect all converter functions to convert one enumerate into another one.
    /// </summary>
    public class EnumConverter
    {
        /// <summary>
        /// Convert Horos Output transducers into Layers Output channels.
        /// </summary>
        /// <param name="outputTransducer">The input transducer.</param>
        /// <returns>The correct output channel.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static OutputChannel OutputTransducer2OutputChannel(OutputTransducer outputTransducer)
        {
            // Headphones and inserts keep their side (ot_H_TDH50 gives Left, ot_H_TDH39 gives
            // Right), which matches HLSOutputChannel2RealOutputChannel picking TDH39 for the right
            // ear and TDH50 for the left. IP30, HF and external TDH39 transducers become
            // OutputChannel.Undefined instead of throwing, so callers get a value to check rather
            // than an exception. ot_External_FF1 gives FF2 and ot_External_FF2 gives FF1, the same
            // pairing as the right ear giving FF1 in HwConduction2OutputChannel and
            // ot_External_FF2 in HLSOutputChannel2RealOutputChannel.
            switch (outputTransducer)
            {
                case OutputTransducer.ot_Off:
                    return OutputChannel.Off;
                case OutputTransducer.ot_H_TDH50:
                    return OutputChannel.Left;
                case OutputTransducer.ot_H_TDH39:
                    return OutputChannel.Right;
                case OutputTransducer.ot_Insert_EAR_ER_3A_EarLeft:
                    return OutputChannel.InsertLeft;
                case OutputTransducer.ot_Insert_EAR_ER_3A_EarRight:
                    return OutputChannel.InsertRight;
                case OutputTransducer.ot_H_IP30_EarLeft:                //not supported at the moment
                    return OutputChannel.Undefined;
                case OutputTransducer.ot_H_IP30_EarRight:               //not supported at the moment
                    return OutputChannel.Undefined;
                case OutputTransducer.ot_Bone_GRASON:				
                    return OutputChannel.Bone;
                case OutputTransducer.ot_Insert_EAR_ER_3A_Mask:
                    return OutputChannel.Insert_Mask;
                case OutputTransducer.ot_External_FF1:
                    return OutputChannel.FF2;
                case OutputTransducer.ot_External_FF2:
                    return OutputChannel.FF1;
                case OutputTransducer.ot_HF_PTA:                        //not supported at the moment	
                    return OutputChannel.Undefined;
                case OutputTransducer.ot_EXT_TDH39_EarLeft:             //not supported at the moment
                    return OutputChannel.Undefined;
                case OutputTransducer.ot_EXT_TDH39_EarRight:            //not supported at the moment
                    return OutputChannel.Undefined;
                case OutputTransducer.ot_HF_SPH65:                      //not supported at the moment
                    return OutputChannel.Undefined;
                default:
                    // Any OutputTransducer value without a case above, including an out-of-range
                    // integer cast to the enum, throws here rather than mapping to Undefined.
                    throw new ArgumentOutOfRangeException("Unknown output transducer");
            }
        }

        /// <summary>
        /// Converts the Siganl type of Horos into the input channel of layers.
        /// </summary>
        /// <param name="signalType">The signal type</param>
        /// <returns>the input channel</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static InputChannel SignalType2InputChannel(SignalType signalType)
        {
            // st_Off and the four external ear-side signals all give InputChannel.Undefined, so
            // the result alone cannot tell a switched-off signal from an unmapped one.
            switch (signalType)
            {
                case SignalType.st_Off:
                    return InputChannel.Undefined;
                case SignalType.st_Tone:
                    return InputChannel.Tone;
                case SignalType.st_WabbleTone:
                    return InputChannel.Wable_tone;
                case SignalType.st_NarrowBand:
                    return InputChannel.NB;
                case SignalType.st_WhiteNoise:
                    return InputChannel.WN;
                case SignalType.st_SpeechNoise:
                    return InputChannel.SN;
                case SignalType.st_CD1:
                    return InputChannel.CD1;
                case SignalType.st_CD2:
                    return InputChannel.CD2;
                case SignalType.st_Mic1:
                    return InputChannel.Mic1;
                case SignalType.st_Mic2:
                    return InputChannel.Mic2;
                case SignalType.st_CD_EXT_2:
                    // st_CD_EXT_2 goes to Wavefile2 and st_Wav1 to Wavefile1, giving two numbered
                    // wave file channels here, apart from the plain Wavefile that
                    // HwInputType2InputChannel returns.
                    return InputChannel.Wavefile2;
                case SignalType.st_Wav1:
                    return InputChannel.Wavefile1;

                //not supported at the moment
                case SignalType.st_Ext_EarLeft:
                    return InputChannel.Undefined;
                case SignalType.st_Ext_EarRight:
                    return InputChannel.Undefined;
                case SignalType.st_UpperAir_External_EarLeft:
                    return InputChannel.Undefined;
                case SignalType.st_UpperAirExternal_EarRight:
                    return InputChannel.Undefined;
                //This is no input
                case SignalType.st_TEN_Noise_MaskSignal:
                    // TEN masking noise and pediatric noise still get their own channels, and
                    // st_SoundField_Mic1AndMic2 is given Mic3.
                    return InputChannel.TEN_Noise;
                case SignalType.st_SoundField_Mic1AndMic2:
                    return InputChannel.Mic3;
                case SignalType.st_PediatricNoise:
                    return InputChannel.PediatricNoise;

                default:
                    // Any SignalType without a case throws, unlike the unmapped external signals
                    // above, which return Undefined.
                    throw new ArgumentOutOfRangeException("The input channel is not supported");
            }
        }

        /// <summary>
        /// Convert a pulse type into pulse presentation
        /// </summary>
        /// <param name="value">the pulse type</param>
        /// <returns>The pulse presentation</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PulsePresentation PulseType2PulsePresentation(PulseType value)
        {
            // With HwPulsType2PulsType this turns a hardware pulse setting into a presentation in
            // two steps. Both throw on anything outside the listed values. Single and multi pulses
            // are both pulsed; they differ in the off time the logic sets.
            switch (value)
            {
                case PulseType.Continuous:
                    return PulsePresentation.Continuous;
                case PulseType.SinglePulse:
                case PulseType.MultiPulse:
                    return PulsePresentation.Pulse;
                case PulseType.Warble:
                    return PulsePresentation.Warble;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Convert the hw input type into an input channel
        /// </summary>
        /// <param name="hwInputType">The hw input type</param>
        /// <returns>The input channel</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static InputChannel HwInputType2InputChannel(ZenveNo.GeneralHardware.HWInputTypes hwInputType)
        {
            // Unlike HwInputTypes2InputType, any value without a case, including
            // HWInputTypes.Undefined, gives InputChannel.Undefined instead of throwing. Warble
            // becomes Wable_tone here but InputTypes.WAVE there, and Wavefile becomes the single
            // Wavefile channel, not Wavefile1 or Wavefile2.
            switch (hwInputType) {
                case ZenveNo.GeneralHardware.HWInputTypes.Tone:
                    return InputChannel.Tone;
                case ZenveNo.GeneralHardware.HWInputTypes.Warble:
                    return InputChannel.Wable_tone;
                case ZenveNo.GeneralHardware.HWInputTypes.NarrowBand:
                    return InputChannel.NB;
                case ZenveNo.GeneralHardware.HWInputTypes.WhiteNoise:
                    return InputChannel.WN;
                case ZenveNo.GeneralHardware.HWInputTypes.SpeechNoise:
                    return InputChannel.SN;
                case ZenveNo.GeneralHardware.HWInputTypes.CD1:
                    return InputChannel.CD1;
                case ZenveNo.GeneralHardware.HWInputTypes.Mic1:
                    return InputChannel.Mic1;
                case ZenveNo.GeneralHardware.HWInputTypes.Wavefile:
                    return InputChannel.Wavefile;
                default:
                    return InputChannel.Undefined;
            }
        }

        /// <summary>
        /// Convert the hw sub measurement types into the sub measurement type
        /// </summary>
        /// <param name="hwSubMeasurementType">the hw sub measurement type</param>
        /// <returns>The sub measurement type</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SubMeasurementTypes HwSubMeasurementType2SubMeasurmentType(ZenveNo.GeneralHardware.HWSubMeasurementTypes hwSubMeasurementType)
        {
            // Only HL, MCL and UCL are mapped; every other hardware value falls through to the raw
            // -1 below without an exception.
            switch (hwSubMeasurementType) {
                case ZenveNo.GeneralHardware.HWSubMeasurementTypes.HL:
                    return SubMeasurementTypes.HL;
                case ZenveNo.GeneralHardware.HWSubMeasurementTypes.MCL:
                    return SubMeasurementTypes.MCL;
                case ZenveNo.GeneralHardware.HWSubMeasurementTypes.UCL:
                    return SubMeasurementTypes.UCL;
            }

            // The -1 is cast, not taken from a case above, so a caller has to compare against -1
            // to tell an unmapped value apart from HL, MCL or UCL.
            return (SubMeasurementTypes) (-1);
        }

        /// <summary>
        /// Convert the hw pulse type into the puls type
        /// </summary>
        /// <param name="presentation">the hw pulse type</param>
        /// <returns>the pulse type</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PulseType HwPulsType2PulsType(ZenveNo.GeneralHardware.HWPulseType presentation)
        {
            // Hardware Pulse always becomes SinglePulse, so MultiPulse is never produced here;
            // traced on through PulseType2PulsePresentation, HWPulseType.Pulse gives SinglePulse
            // and then PulsePresentation.Pulse, and Warble stays Warble in both steps.
            switch (presentation) {
                case ZenveNo.GeneralHardware.HWPulseType.Continuous:
                    return PulseType.Continuous;
                case ZenveNo.GeneralHardware.HWPulseType.Pulse:
                    return PulseType.SinglePulse;
                case ZenveNo.GeneralHardware.HWPulseType.Warble:
                    return PulseType.Warble;
                default:
                    throw new ArgumentOutOfRangeException("The pulse type is out of range!");
            }
        }

        /// <summary>
        /// Convert the layers output channel to the horos output channel
        /// </summary>
        /// <param name="conduction">the conduction</param>
        /// <param name="side">the side</param>
        /// <returns>The horos output channel</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static OutputChannel HwConduction2OutputChannel(ZenveNo.GeneralHardware.HWConductionTypes conduction, ZenveNo.GeneralHardware.HWEarSide side)
        {
            // The side only chooses between a right and a left channel: HWEarSide.Right gives the
            // right one, while Left, Bilateral, Undefined or any other side give the left one, so
            // bone with Bilateral yields Bone_Left. Free field uses FF1 for the right side and FF2
            // for the left, and none ignores the side and yields Off.
            switch (conduction) {
                case ZenveNo.GeneralHardware.HWConductionTypes.air:
                    return  (side == ZenveNo.GeneralHardware.HWEarSide.Right ? OutputChannel.Right : OutputChannel.Left);
                case ZenveNo.GeneralHardware.HWConductionTypes.bone:
                    return (side == ZenveNo.GeneralHardware.HWEarSide.Right ? OutputChannel.Bone_Right : OutputChannel.Bone_Left);
                case ZenveNo.GeneralHardware.HWConductionTypes.freeField:
                    return (side == ZenveNo.GeneralHardware.HWEarSide.Right ? OutputChannel.FF1 : OutputChannel.FF2);
                case ZenveNo.GeneralHardware.HWConductionTypes.insert:
                    return  (side == ZenveNo.GeneralHardware.HWEarSide.Right ? OutputChannel.InsertRight  : OutputChannel.InsertLeft);
                case ZenveNo.GeneralHardware.HWConductionTypes.none:
                    return OutputChannel.Off;
                default:
                    throw new ArgumentOutOfRangeException("The conduction is out of range!");
            }
            
        }

        /// <summary>
        /// Convert the hw threshold into the threshold status.
        /// </summary>
        /// <param name="status">the hw threshold status</param>
        /// <returns>the threshold satus</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ThresholdStatus HwThresholdStatus2ThresholdStatus(ZenveNo.GeneralHardware.HWThresholdStatus status)
        {
            // Undefined becomes the raw -1 cast to ThresholdStatus instead of throwing, the
            // generic Response becomes Other, and any hardware value without a case throws.
            switch (status) {
                case HWThresholdStatus.Undefined:
                    return (ThresholdStatus) (-1);
                case HWThresholdStatus.No_Response_At_Maximum:
                    return ThresholdStatus.NoResponseAtMaximum;
                case HWThresholdStatus.Response_At_Threshold:
                    return ThresholdStatus.ResponseAtThreshold;
                case HWThresholdStatus.Response_Below_Threshold:
                    return ThresholdStatus.ResponseBelowThresholdD;
                case HWThresholdStatus.Response_Below_Hearing_Level:
                    return ThresholdStatus.ResponseBelowHearingLevelA;
                case HWThresholdStatus.Response_Below_Frequency_Range:
                    return ThresholdStatus.ResponseBelowFrequencyRangeE;
                case HWThresholdStatus.No_Response_Above_Frequency_Range:
                    return ThresholdStatus.NoResponseAboveFrequencyRange;
                case HWThresholdStatus.Response:
                    return ThresholdStatus.Other;
                default:
                    throw new ArgumentOutOfRangeException("The threshold status is out of range!");
            }
        }

        /// <summary>
        /// Convert the hw conductions into the conductions
        /// </summary>
        /// <param name="conduction">the hw conduction</param>
        /// <returns>the conductions</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ConductionTypes HwConduction2Conduction(ZenveNo.GeneralHardware.HWConductionTypes conduction)
        {
            switch (conduction) {
                case ZenveNo.GeneralHardware.HWConductionTypes.air:
                    return ConductionTypes.Air;
                case ZenveNo.GeneralHardware.HWConductionTypes.bone:
                    return ConductionTypes.Bone;
                case ZenveNo.GeneralHardware.HWConductionTypes.freeField:
                    return ConductionTypes.FreeField;
                case ZenveNo.GeneralHardware.HWConductionTypes.insert:
                    // Insert conduction is reported as External here, while the side-aware
                    // HwConduction2OutputChannel keeps it as InsertLeft or InsertRight.
                    return ConductionTypes.External;
                case ZenveNo.GeneralHardware.HWConductionTypes.none:
                    return ConductionTypes.None;
                default:
                    throw new ArgumentOutOfRangeException("The conduction is out of range!");
            }
        }

        /// <summary>
        /// Convert the hw ear side into the ear side
        /// </summary>
        /// <param name="side">the hw ear side</param>
        /// <returns>the ear side</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static EarSide HwEarSide2EarSide(ZenveNo.GeneralHardware.HWEarSide side)
        {
            // Undefined becomes the raw -1 cast to EarSide and Bilateral becomes Both; passing
            // either result to HLSOutputChannel2RealOutputChannel selects the left transducer,
            // because only Right is tested there.
            switch (side) {
                case ZenveNo.GeneralHardware.HWEarSide.Undefined:
                    return (EarSide) (-1);
                case ZenveNo.GeneralHardware.HWEarSide.Left:
                    return EarSide.Left;
                case ZenveNo.GeneralHardware.HWEarSide.Right:
                    return EarSide.Right;
                case ZenveNo.GeneralHardware.HWEarSide.Bilateral:
                    return EarSide.Both;
                default:
                    throw new ArgumentOutOfRangeException("the ear side is out of range!");
            }
        }

        /// <summary>
        /// Convert the hw input type to the input types
        /// </summary>
        /// <param name="signalCh1">The hw input type</param>
        /// <returns>The input type</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static InputTypes HwInputTypes2InputType(ZenveNo.GeneralHardware.HWInputTypes signalCh1)
        {
            // Unlike HwInputType2InputChannel this throws for values without a case, and only
            // Undefined gets the raw -1. Warble maps to InputTypes.WAVE, which is a different
            // member from the InputTypes.WaveFile used for Wavefile.
            switch (signalCh1) {
                case ZenveNo.GeneralHardware.HWInputTypes.Undefined:
                    return (InputTypes) (-1);
                case ZenveNo.GeneralHardware.HWInputTypes.Tone:
                    return InputTypes.Tone;
                case ZenveNo.GeneralHardware.HWInputTypes.NarrowBand:
                    return InputTypes.NB;
                case ZenveNo.GeneralHardware.HWInputTypes.Warble:
                    return InputTypes.WAVE;
                case ZenveNo.GeneralHardware.HWInputTypes.WhiteNoise:
                    return InputTypes.WN;
                case ZenveNo.GeneralHardware.HWInputTypes.SpeechNoise:
                    return InputTypes.SN;
                case ZenveNo.GeneralHardware.HWInputTypes.CD1:
                    return InputTypes.CD;
                case ZenveNo.GeneralHardware.HWInputTypes.Mic1:
                    return InputTypes.MIC;
                case ZenveNo.GeneralHardware.HWInputTypes.Wavefile:
                    return InputTypes.WaveFile;
                default:
                    throw new ArgumentOutOfRangeException("The input type is out ouf range!");
            }
        }

        /// <summary>
        /// Convert the hw speech measurement types into the speech measurement types
        /// </summary>
        /// <param name="speechMeasurement">The hw speech measruement type</param>
        /// <returns>The speech measurement type</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SpeechMeasurementTypes HwSpeechMeasurementTypes2SpeechMEasurementTypes(ZenveNo.GeneralHardware.HWSpeechMeasurementTypes speechMeasurement)
        {
            // NONE turns into the raw -1 cast to SpeechMeasurementTypes, the four measurement
            // types keep their names, and anything else throws.
            switch (speechMeasurement) {
                case ZenveNo.GeneralHardware.HWSpeechMeasurementTypes.NONE:
                    return (SpeechMeasurementTypes) (-1);
                case ZenveNo.GeneralHardware.HWSpeechMeasurementTypes.SRT:
                    return SpeechMeasurementTypes.SRT;
                case ZenveNo.GeneralHardware.HWSpeechMeasurementTypes.MCL_BUL:
                    return SpeechMeasurementTypes.MCL_BUL;
                case ZenveNo.GeneralHardware.HWSpeechMeasurementTypes.MCL_UCL_BUL:
                    return SpeechMeasurementTypes.MCL_UCL_BUL;
                case ZenveNo.GeneralHardware.HWSpeechMeasurementTypes.TMLU:
                    return SpeechMeasurementTypes.TMLU;
                default:
                    throw new ArgumentOutOfRangeException("Your measurement type ist not allowed");
            }
        }

        /// <summary>
        /// Convert the HLS output in the based on the ear side the real channel
        /// </summary>
        /// <param name="earSide">the ear side</param>
        /// <param name="outputChannel">the hld output channel</param>
        /// <returns>the real channel</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static OutputTransducer HLSOutputChannel2RealOutputChannel(EarSide earSide, OutputChannel outputChannel)
        {
            // Picks the physical transducer for a logical output and ear: Right selects the
            // right-ear transducer and every other side, including Both and a cast -1, the left
            // one. Traced back through OutputTransducer2OutputChannel, AudiometricHeadPhones with
            // Right gives ot_H_TDH39 and then OutputChannel.Right, while HF_HLS_Sockets gives an
            // IP30 transducer that maps to Undefined.
            switch (outputChannel)
            {
                case OutputChannel.AudiometricHeadPhones:
                    return earSide == EarSide.Right
                               ? OutputTransducer.ot_H_TDH39
                               : OutputTransducer.ot_H_TDH50;
                case OutputChannel.HF_HLS_Sockets:
                    return earSide == EarSide.Right
                               ? OutputTransducer.ot_H_IP30_EarRight
                               : OutputTransducer.ot_H_IP30_EarLeft;
                case OutputChannel.FF:
                    return earSide == EarSide.Right
                               ? OutputTransducer.ot_External_FF2
                               : OutputTransducer.ot_External_FF1;
                default:
                    // Only the three logical outputs above are accepted; any other channel throws.
                    throw new ArgumentOutOfRangeException("The oputput channel is not allowed!");
            }
        }

        /// <summary>
        /// Convert sub measurement type into command id
        /// </summary>
        /// <param name="measurementTypes">The sub measurement type</param>
        /// <returns>The command id</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static CommandIds SubMeasurementType2CommandId(ZenveNo.AudiogramSuiteAndModuleInterface.SubMeasurementTypes measurementTypes)
        {
            // Each sub measurement selects its speech-measurement command; Tinnitus is handled
            // here although HwSubMeasurementType2SubMeasurmentType only yields HL, MCL, UCL or -1,
            // and any value without a case throws.
            switch (measurementTypes)
            {
                case SubMeasurementTypes.HL:
                    return CommandIds.SelectSpeechMeasurementTypeHL;
                case SubMeasurementTypes.MCL:
                    return CommandIds.SelectSpeechMeasurementTypeMCL;
                case SubMeasurementTypes.UCL:
                    return CommandIds.SelectSpeechMeasurementTypeUCL;
                case SubMeasurementTypes.Tinnitus:
                    return CommandIds.SelectSpeechMeasurementTypeTinitus;
                default:
                    throw new ArgumentOutOfRangeException("The sub measurement type is out of range!");
            }
        }
    }
}
