/*
 * Drives one numbered hardware output for the attenuator test. Frequency, attenuator level,
 * calibration level and extended range read and write straight through to that output. Outputs
 * numbered at or above the audiometer's channel count have no tone switch or pulse; for them
 * ToneSwitch and Pulse read false and ignore writes. Pulse changes reported by the audiometer are
 * forwarded as SoundChange. Signal maps the test signal onto the output's signal type.
 */
namespace App.Calibration.Attenuator
{
    using System;
    using ZenveNo.GeneralHardware.Audiometer;
    using ZenveNo.GeneralHardware.HardwareCalibration;
    using ZenveNo.HardwareControl;
    using ZenveNo.HardwareControl.Audiometer;
    using ZenveNo.HardwareControl.Hardware;
    using SignalType = ZenveNo.HardwareControl.Hardware.SignalType;
    using OutputTransducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;

    /// <summary>
    /// One output of the attenuator test: the hardware output of the same number, with the tone
    /// switch and pulse of the audiometer channel of that number.
    /// </summary>
    internal class OutputAttenuator : IOutputAttenuator
    {
        private readonly IOutput output;
        private readonly IToneSwitch toneSwitch;
        private readonly IPulse pulse;
        /// <summary>
        /// Starts as Open until Output is assigned.
        /// </summary>
        private DirectOutputTransducer transducer = DirectOutputTransducer.Open;
        /// <summary>
        /// Holds the enum's default value until Signal is first set.
        /// </summary>
        private TestSignal testSignal;

        public OutputAttenuator(IHardwareControl hardwareControl, int outputNumber)
        {
            output = hardwareControl.GetControlInterface<IOutputControl>()[outputNumber];
            IAudiometerControl audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
            // The audiometer has fewer channels than outputs; the others have no switch or pulse.
            if (outputNumber < audiometerControl.NumberOfAudiometerChannels)
            {
                toneSwitch = audiometerControl[outputNumber].ToneSwitch;
                pulse = audiometerControl[outputNumber].Pulse;
                // Subscribed once, and only for outputs that have an audiometer channel.
                pulse.ToneSwitchPulseChange += OnPulseChange;
            }
        }

        public DirectOutputTransducer Output
        {
            get { return transducer; }
            set
            {
                transducer = value;
                output.Output = OutputTransducer.None;
            }
        }

        public TestSignal Signal
        {
            get { return testSignal; }
            set
            {
                // The conversion runs before the field is stored. An unmapped signal therefore
                // throws and leaves both the hardware and Signal as they were.
                output.Signal.SignalType = ToSignalType(value);
                testSignal = value;
            }
        }

        public int Frequency
        {
            get { return output.Signal.Frequency; }
            set { output.Signal.Frequency = value; }
        }

        public double AttenuatorLevel
        {
            get { return output.AttenuatorLevel; }
            set { output.AttenuatorLevel = value; }
        }

        public double CalibrationLevel
        {
            get { return output.CalibrationLevel; }
            set { output.CalibrationLevel = value; }
        }

        public bool ExtentedRange
        {
            get { return output.ExtentedRange; }
            set { output.ExtentedRange = value; }
        }

        public bool ToneSwitch
        {
            // Reads false when the output has no tone switch.
            get { return toneSwitch != null && toneSwitch.ToneSwitch; }
            set
            {
                if (toneSwitch != null)
                    toneSwitch.ToneSwitch = value;
            }
        }

        public bool Pulse
        {
            get { return pulse != null && pulse.PulseMode == PulseMode.ToneSwitch; }
            set
            {
                if (pulse == null)
                    return;
                // The on and off times are written as 500 each time, even when pulsing is turned
                // off. Apply runs after the times and the mode are all set.
                pulse.PulseOnTime = 500;
                pulse.PulseOffTime = 500;
                pulse.PulseMode = value ? PulseMode.ToneSwitch : PulseMode.Off;
                pulse.Apply();
            }
        }

        public event SoundChangeDelegate SoundChange;

        private void OnPulseChange(bool on)
        {
            // With no subscriber, the change is dropped.
            if (SoundChange != null)
                SoundChange(on);
        }

        private static SignalType ToSignalType(TestSignal value)
        {
            switch (value)
            {
                // Several test signals collapse onto one signal type. For example, Sinewave1000Hz
                // becomes Sine; the 1000 Hz is not set here and comes only from Frequency.
                case TestSignal.Silence:
                    return SignalType.Zero;
                case TestSignal.STBBN:
                case TestSignal.LTBBN:
                case TestSignal.BroadbandNoise100Hz_12kHz:
                case TestSignal.BroadbandNoise125Hz_20kHz:
                case TestSignal.Noise:
                case TestSignal.White:
                    return SignalType.WhiteNoise;
                case TestSignal.Sine:
                case TestSignal.SinewaveLow:
                case TestSignal.SinewaveHigh:
                case TestSignal.Sinewave1000Hz:
                    return SignalType.Sine;
                case TestSignal.FmChirp1000Hz:
                case TestSignal.FmChirpVariableFs:
                case TestSignal.FrequencyResponse0Hz_50kHz:
                case TestSignal.Sweep:
                    return SignalType.SineSweepingFrequency;
                default:
                    // Any test signal not listed above throws rather than falling back to a signal
                    // type.
                    throw new ArgumentException("Illegal TestSignal value " + value);
            }
        }
    }
}
