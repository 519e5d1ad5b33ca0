using System;
using System.Collections.Generic;
using System.Linq;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using HardwareSignalType = ZenveNo.HardwareControl.Hardware.SignalType;
using SignalType = ZenveNo.GeneralHardware.Audiometer.SignalType;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The hardware generator signal that presents an audiometer signal, and which signals are
    /// calibrated per frequency. The hardware controls name their generators differently (a
    /// sine tone, a warbled sine, a third-octave noise ...), so each signal has the names it may
    /// have, in order.
    /// </summary>
    internal static class SignalMapping
    {
        public static HardwareSignalType[] ToHardware(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.Tone:
                case SignalType.PureToneContinuous:
                case SignalType.PULSE:
                case SignalType.PULSED_PT:
                case SignalType.PULSED_PT_PAIR:
                    return new[] { HardwareSignalType.SineTone, HardwareSignalType.Sine };
                case SignalType.WarbleTone:
                case SignalType.FrequencyModulatedTone:
                    return new[] { HardwareSignalType.Warble, HardwareSignalType.WarbledSine };
                case SignalType.NarrowBandNoise:
                case SignalType.Ten:
                    return new[] { HardwareSignalType.NarrowBandNoise, HardwareSignalType.ThirdOctaveBandNoise };
                case SignalType.WhiteNoise:
                case SignalType.Noise:
                    return new[] { HardwareSignalType.WhiteNoise };
                case SignalType.SpeechNoise:
                    return new[] { HardwareSignalType.SSN, HardwareSignalType.PinkNoise };
                case SignalType.Speech:
                case SignalType.CD1:
                case SignalType.CD2:
                case SignalType.Mic1:
                case SignalType.Mic2:
                case SignalType.ExternalInput:
                case SignalType.WaveFile1:
                case SignalType.WaveFile2:
                case SignalType.MicFwd:
                case SignalType.IntercomNormalized:
                case SignalType.ExternalPulseSwitch:
                case SignalType.InternalPulseSwitch:
                case SignalType.ExternalSignalIpsilateral:
                case SignalType.ExternalSignalContralateral:
                case SignalType.SpeechWaveRight:
                case SignalType.SpeechWaveLeft:
                    return new[] { HardwareSignalType.External, HardwareSignalType.SignalSelector, HardwareSignalType.Recordings };
                default:
                    return new[] { HardwareSignalType.None, HardwareSignalType.Zero };
            }
        }

        /// <summary>
        /// 004's speech logic names the inputs by other signals than the ones they are presented
        /// with (CD 1 is the external pulse switch, microphone 1 the internal one, CD 2 and
        /// microphone 2 the ipsi- and contralateral external signals, wave files 1 and 2 the right
        /// and left speech waves); this gives the presented signal.
        /// </summary>
        public static SignalType ToPresented(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.ExternalPulseSwitch:
                    return SignalType.CD1;
                case SignalType.InternalPulseSwitch:
                    return SignalType.Mic1;
                case SignalType.ExternalSignalIpsilateral:
                    return SignalType.CD2;
                case SignalType.ExternalSignalContralateral:
                    return SignalType.Mic2;
                case SignalType.SpeechWaveRight:
                    return SignalType.WaveFile1;
                case SignalType.SpeechWaveLeft:
                    return SignalType.WaveFile2;
                default:
                    return signal;
            }
        }

        /// <summary>
        /// Sets the first of the signal's hardware names that the signal control takes.
        /// </summary>
        public static void Apply(ISignalControl control, SignalType signal)
        {
            HardwareSignalType[] names = ToHardware(signal);
            for (int i = 0; ; i++)
            {
                try
                {
                    control.SignalType = names[i];
                    return;
                }
                catch (Exception e) when ((e is NotSupportedException || e is ArgumentOutOfRangeException) && i + 1 < names.Length)
                {
                }
            }
        }

        public static bool IsExternal(SignalType signal)
        {
            return ToHardware(signal).Contains(HardwareSignalType.External);
        }

        /// <summary>
        /// Tones and narrow-band noises are calibrated at each frequency, broad-band signals once
        /// (frequency 0).
        /// </summary>
        public static bool IsFrequencySpecific(SignalType signal)
        {
            HardwareSignalType name = ToHardware(signal)[0];
            return name == HardwareSignalType.SineTone || name == HardwareSignalType.Warble || name == HardwareSignalType.NarrowBandNoise;
        }
    }
}
