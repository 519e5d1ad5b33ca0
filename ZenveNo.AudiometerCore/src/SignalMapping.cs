using System;
using ZenveNo.GeneralHardware.Audiometer;
using HardwareSignalType = ZenveNo.HardwareControl.Hardware.SignalType;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The hardware generator signal that presents an audiometer signal, and which signals are
    /// calibrated per frequency.
    /// </summary>
    internal static class SignalMapping
    {
        public static HardwareSignalType ToHardware(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.Tone:
                case SignalType.PureToneContinuous:
                case SignalType.PULSE:
                case SignalType.PULSED_PT:
                case SignalType.PULSED_PT_PAIR:
                case SignalType.InternalPulseSwitch:
                case SignalType.ExternalPulseSwitch:
                    return HardwareSignalType.Sine;
                case SignalType.WarbleTone:
                case SignalType.FrequencyModulatedTone:
                    return HardwareSignalType.WarbledSine;
                case SignalType.NarrowBandNoise:
                case SignalType.Ten:
                    return HardwareSignalType.ThirdOctaveBandNoise;
                case SignalType.WhiteNoise:
                case SignalType.Noise:
                    return HardwareSignalType.WhiteNoise;
                case SignalType.SpeechNoise:
                    return HardwareSignalType.SSN;
                case SignalType.Speech:
                case SignalType.CD1:
                case SignalType.CD2:
                case SignalType.Mic1:
                case SignalType.Mic2:
                case SignalType.ExternalInput:
                case SignalType.WaveFile1:
                case SignalType.WaveFile2:
                    return HardwareSignalType.External;
                default:
                    return HardwareSignalType.None;
            }
        }

        /// <summary>
        /// Tones and narrow-band noises are calibrated at each frequency, broad-band signals once
        /// (frequency 0).
        /// </summary>
        public static bool IsFrequencySpecific(SignalType signal)
        {
            switch (ToHardware(signal))
            {
                case HardwareSignalType.Sine:
                case HardwareSignalType.WarbledSine:
                case HardwareSignalType.ThirdOctaveBandNoise:
                    return true;
                default:
                    return false;
            }
        }
    }
}
