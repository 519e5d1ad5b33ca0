/*
 * Translates the InputChannel enum into the other vocabularies the audiometer suite uses: command
 * IDs for switching a channel's input, SignalType and InputTypes. It also offers yes-or-no
 * groupings (microphone, wave file, noise, live voice) and EnumWrapper helpers for display text.
 * Each method is a pure lookup on its arguments with no shared state. The one exception is the
 * static constructor, which hands the resource manager to EnumWrapper<InputChannel> once, before
 * any member here first runs. Unknown values are handled differently per mapping: GetAsCommandId
 * falls back to CommandIds.Undefined, while GetAsSignalType and GetAsInputType throw
 * ArgumentOutOfRangeException.
 */
using System;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.Logic.Tools;
using ZALNERO.AUD.AUDCommon.Properties;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    public static class InputChannelExtensions
    {
        /// <summary>
        /// Runs once, before the first use of any member of this class, so the wrappers built by
        /// EnumWrapperString and GetEnumWrapper are created after the resource manager has been
        /// set.
        /// </summary>
        static InputChannelExtensions()
        {
            EnumWrapper<InputChannel>.SetResourceManager(Resources.ResourceManager);
        }

        /// <summary>
        /// Gets the Command ID, used to switch input channels on the audiometer, corresponding with this input channel.
        /// </summary>
        /// <param name="inputChannel">The input channel.</param>
        /// <param name="channel">The channel.</param>
        /// <returns>The Commandd ID corresponding with a command for switching to this input channel.</returns>
        public static CommandIds GetAsCommandId(this InputChannel inputChannel, Channel channel)
        {
            // Each input has a pair of command IDs, one per audiometer channel; only Channel.Ch1
            // picks the first of the pair, so any other Channel value, not just Ch2, gets the
            // channel-2 command.
            switch (inputChannel)
            {
                case InputChannel.Tone:
                    // For example, (Tone, Ch1) gives InputChannel1Tone and (Tone, Ch2) gives
                    // InputChannel2Tone.
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1Tone : CommandIds.InputChannel2Tone;
                case InputChannel.Wable_tone:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1WarbleTone : CommandIds.InputChannel2WarbleTone;
                case InputChannel.NB:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1NB : CommandIds.InputChannel2NB;
                case InputChannel.WN:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1WN : CommandIds.InputChannel2WN;
                case InputChannel.TEN_Noise:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1Ten : CommandIds.InputChannel2Ten;
                case InputChannel.Mic1:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1Mic1 : CommandIds.InputChannel2Mic1;
                case InputChannel.Mic2:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1Mic2 : CommandIds.InputChannel2Mic2;
                case InputChannel.CD1:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1CD1 : CommandIds.InputChannel2CD1;
                case InputChannel.CD2:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1CD2 : CommandIds.InputChannel2CD2;
                case InputChannel.SN:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1SN : CommandIds.InputChannel2SN;
                case InputChannel.Wavefile:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1Wavefile : CommandIds.InputChannel2Wavefile;
                case InputChannel.Wavefile1:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1Wavefile1 : CommandIds.InputChannel2Wavefile1;
                case InputChannel.Wavefile2:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1Wavefile2 : CommandIds.InputChannel2Wavefile2;
                case InputChannel.KnasterNoise:
                    // KnasterNoise has a command only on channel 2; asking for it on Ch1 returns
                    // Undefined, the same result as an unmapped input, so the return value alone
                    // cannot tell the two apart.
                    return channel == Channel.Ch1 ? CommandIds.Undefined : CommandIds.InputChannel2KnasterNoise;
                case InputChannel.Mic3:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1Mic3 : CommandIds.InputChannel2Mic3;
                case InputChannel.PediatricNoise:
                    return channel == Channel.Ch1 ? CommandIds.InputChannel1Pen : CommandIds.InputChannel2Ped;
                // Undefined and any value not listed above give CommandIds.Undefined rather than
                // an exception.
                default:
                    return CommandIds.Undefined;
            }
        }

        /// <summary>
        /// Gets whether the input channel is a microphone.
        /// </summary>
        /// <param name="inputChannel">The input channel.</param>
        /// <returns>Whether the input channel is a microphone.</returns>
        public static bool IsMic(this InputChannel inputChannel)
        {
            // True for exactly the three microphone inputs; IsLiveVoice below tests the same three
            // values.
            return inputChannel == InputChannel.Mic1 ||
                   inputChannel == InputChannel.Mic2 ||
                   inputChannel == InputChannel.Mic3;
        }

        /// <summary>
        /// Gets whether the input channel is a wav file.
        /// </summary>
        /// <param name="inputChannel">The input channel.</param>
        /// <returns>Whether the input channel is a wav file.</returns>
        public static bool IsWave(this InputChannel inputChannel)
        {
            // Covers the three wave-file inputs, the same group that GetAsInputType maps to
            // InputTypes.WaveFile.
            return inputChannel == InputChannel.Wavefile || inputChannel == InputChannel.Wavefile1 || inputChannel == InputChannel.Wavefile2;
        }

        /// <summary>
        /// Gets whether the input channel is a noise.
        /// </summary>
        /// <param name="inputChannel">The input channel.</param>
        /// <returns>Whether the input channel is a noise.</returns>
        public static bool IsNoise(this InputChannel inputChannel)
        {
            // Tone, warble tone, mic, CD, wave-file and PediatricNoise inputs all fall to the
            // default and return false, while KnasterNoise counts as noise here.
            switch (inputChannel)
            {
                case InputChannel.NB:
                case InputChannel.WN:
                case InputChannel.TEN_Noise:
                case InputChannel.SN:
                case InputChannel.KnasterNoise:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for Mic1, Mic2 and Mic3 and false for everything else, the same set IsMic
        /// checks.
        /// </summary>
        public static bool IsLiveVoice(this InputChannel inputChannel)
        {
            if (inputChannel == InputChannel.Mic1 || inputChannel == InputChannel.Mic2 || inputChannel == InputChannel.Mic3)
                return true;

            return false;
        }

        /// <summary>
        /// Gets the String wrapped by the EnumWrapper.
        /// </summary>
        /// <param name="inputChannel">The input channel.</param>
        /// <returns>The enum (as string) wrapped by the EnumWrapper.</returns>
        public static string EnumWrapperString(this InputChannel inputChannel)
        {
            // Builds a throwaway wrapper just to read its text; that text comes from
            // EnumWrapper<InputChannel>, which the static constructor has given this assembly's
            // resource manager.
            return new EnumWrapper<InputChannel>(inputChannel).ToString();
        }

        /// <summary>
        /// Gets an object of EnumWrapper that is wrapped around a given InputChannel.
        /// </summary>
        /// <param name="inputChannel">The input channel.</param>
        /// <returns>An EnumWrapper with the given InputChannel.</returns>
        public static EnumWrapper<InputChannel> GetEnumWrapper(this InputChannel inputChannel)
        {
            // Returns a new wrapper on each call, so two calls give two separate objects.
            return new EnumWrapper<InputChannel>(inputChannel);
        }

        /// <summary>
        /// Gets this Input Channel as a SignalType.
        /// </summary>
        /// <param name="inputChannel">The input channel.</param>
        /// <param name="primaryWaveFile">The primary wave file.</param>
        /// <returns>This Input Channel as a SignalType.</returns>
        public static SignalType GetAsSignalType(this InputChannel inputChannel, EarSide primaryWaveFile)
        {
            // Most inputs map one to one; the wave-file cases below depend on primaryWaveFile, and
            // KnasterNoise shares SpeechNoise with SN.
            switch (inputChannel)
            {
                case InputChannel.Undefined:
                    return SignalType.None;
                case InputChannel.Tone:
                    return SignalType.Tone;
                case InputChannel.Wable_tone:
                    return SignalType.WarbleTone;
                case InputChannel.NB:
                    return SignalType.NarrowBandNoise;
                case InputChannel.WN:
                    return SignalType.WhiteNoise;
                case InputChannel.TEN_Noise:
                    return SignalType.Ten;
                case InputChannel.Mic1:
                    return SignalType.Mic1;
                case InputChannel.Mic2:
                    return SignalType.Mic2;
                case InputChannel.CD1:
                    return SignalType.CD1;
                case InputChannel.CD2:
                    return SignalType.CD2;
                case InputChannel.SN:
                    return SignalType.SpeechNoise;
                // When the primary side is EarSide.Left the numbering is swapped: Wavefile and
                // Wavefile1 give WaveFile2, and Wavefile2 gives WaveFile1. For any other side they
                // map straight across, e.g. Wavefile1 with EarSide.Right gives WaveFile1.
                case InputChannel.Wavefile:
                case InputChannel.Wavefile1:
                    return primaryWaveFile == EarSide.Left
                               ? SignalType.WaveFile2
                               : SignalType.WaveFile1;
                case InputChannel.Wavefile2:
                    return primaryWaveFile == EarSide.Left
                               ? SignalType.WaveFile1
                               : SignalType.WaveFile2;
                // KnasterNoise has no SignalType of its own and is reported as SpeechNoise, so the
                // result alone cannot tell it from SN.
                case InputChannel.KnasterNoise:
                    return SignalType.SpeechNoise;
                case InputChannel.Mic3:
                    return SignalType.Mic3;
                case InputChannel.PediatricNoise:
                    return SignalType.Ped;
                default:
                    // Unlike GetAsCommandId, a value outside the listed cases throws; the string
                    // passed becomes the exception's parameter name.
                    throw new ArgumentOutOfRangeException("InputChannelExtensions_EnumWrapper");
            }
        }

        /// <summary>
        /// Gets this Input Channel as an InputType.
        /// </summary>
        /// <param name="inputChannel">The input channel.</param>
        /// <returns>This Input Channel as an InputType.</returns>
        public static InputTypes GetAsInputType(this InputChannel inputChannel)
        {
            // Several inputs collapse onto one InputTypes value: all three mics give MIC, both CDs
            // give CD and the three wave-file inputs give WaveFile, so this mapping cannot be
            // reversed.
            switch (inputChannel)
            {
                case InputChannel.Undefined:
                    return InputTypes.Undefined;
                case InputChannel.Tone:
                    return InputTypes.Tone;
                case InputChannel.Wable_tone:
                    return InputTypes.WAVE;
                case InputChannel.NB:
                    return InputTypes.NB;
                case InputChannel.WN:
                    return InputTypes.WN;
                case InputChannel.TEN_Noise:
                    return InputTypes.TENNoise;
                case InputChannel.Mic1:
                    return InputTypes.MIC;
                case InputChannel.Mic2:
                    return InputTypes.MIC;
                case InputChannel.CD1:
                    return InputTypes.CD;
                case InputChannel.CD2:
                    return InputTypes.CD;
                case InputChannel.SN:
                    return InputTypes.SN;
                case InputChannel.Wavefile:
                    return InputTypes.WaveFile;
                case InputChannel.Wavefile1:
                    return InputTypes.WaveFile;
                case InputChannel.Wavefile2:
                    return InputTypes.WaveFile;
                // KnasterNoise maps to InputTypes.Undefined, the same as InputChannel.Undefined,
                // although GetAsSignalType gives it SpeechNoise.
                case InputChannel.KnasterNoise:
                    return InputTypes.Undefined;
                case InputChannel.Mic3:
                    return InputTypes.MIC;
                case InputChannel.PediatricNoise:
                    return InputTypes.PEDNoise;
                default:
                    // Only values outside the enum's listed members reach this throw, e.g. an
                    // integer cast to InputChannel.
                    throw new ArgumentOutOfRangeException("InputChannelExtensions_EnumWrapper");
            }
        }
    }
}
