/*
 * Wraps one numbered input for the attenuator calibration test. The input, output and audiometer
 * analog input with the same channel number are taken from the hardware control, and channel 0 is
 * also wired in as the shared FFT's reference. Setting the transducer maps it to a microphone
 * input and writes the stored damping to the audiometer input again. Damping writes go straight to
 * that input. Levels from this input's own VU meter are forwarded through VuMeterData once
 * StartMonitoring has bound the meter. DefaultInputState and ResetInputState clear the FFT flag
 * without notifying the owner.
 */
namespace App.Calibration.Attenuator
{
    using ZenveNo.GeneralHardware.Audiometer;
    using ZenveNo.GeneralHardware.HardwareCalibration;
    using ZenveNo.HardwareControl;
    using ZenveNo.HardwareControl.Audiometer;
    using ZenveNo.HardwareControl.Hardware;
    using IFftMultiInputsMeasurement = ZenveNo.HardwareControl.HitRem.IFftMultiInputsMeasurement;

    /// <summary>
    /// One input of the attenuator test: its source, damping, VU meter and whether the shared FFT
    /// measures it. Input 0 is the FFT's reference input.
    /// </summary>
    internal class InputAttenuator : IInputAttenuator
    {
        /// <summary>
        /// This zero damping is what DefaultInputState writes to the hardware.
        /// </summary>
        private const double DefaultDamping = 0.0;

        private readonly AttenuatorCalibrationTest owner;
        private readonly IInput input;
        private readonly IOutput output;
        private readonly IAudiometerInput audiometerInput;
        private readonly IVuMeter vuMeter;
        /// <summary>
        /// Starts as Open, which maps to MicrophoneInput.Silence, although the hardware is not set
        /// until Input is assigned.
        /// </summary>
        private DirectInputTransducer transducer = DirectInputTransducer.Open;
        private double damping;
        private bool measureFft;

        public InputAttenuator(AttenuatorCalibrationTest owner, IHardwareControl hardwareControl, int channel, IFftMultiInputsMeasurement fft)
        {
            this.owner = owner;
            // All three lookups use the same channel number, so the number must be valid in the
            // input, output and analog input collections.
            input = hardwareControl.GetControlInterface<IInputControl>()[channel];
            output = hardwareControl.GetControlInterface<IOutputControl>()[channel];
            IAudiometerControl audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
            audiometerInput = audiometerControl.AnalogInputs[channel];
            // Only channel 0 sets the FFT reference; every other input leaves the reference as it
            // is.
            if (channel == 0)
            {
                fft.ReferenceControl.Input = input;
                fft.ReferenceControl.Output = output;
            }
            // Each input gets a VU meter of its own, subscribed once for the life of this object.
            vuMeter = audiometerControl.NewVuMeter();
            vuMeter.VuMeterData += OnVuMeterData;
        }

        public DirectInputTransducer Input
        {
            get { return transducer; }
            set
            {
                transducer = value;
                input.Input = ToMicrophoneInput(value);
                // The damping is unchanged but is sent again after the input switch.
                audiometerInput.InputDamping = damping;
            }
        }

        public double Damping
        {
            get { return damping; }
            set
            {
                damping = value;
                audiometerInput.InputDamping = damping;
            }
        }

        public double MaximumDamping
        {
            // This constant is the same for every input.
            get { return 47.5; }
        }

        public bool MeasureFft
        {
            get { return measureFft; }
            set
            {
                measureFft = value;
                // The field is set first, so a read of MeasureFft during UpdateFftState already
                // returns the new value.
                owner.UpdateFftState();
            }
        }

        public void StartMonitoring()
        {
            // Binds the meter to this input and output before switching it on.
            vuMeter.SetAnalogInput(input, output);
            vuMeter.Active = true;
        }

        public void StopMonitoring()
        {
            // Only deactivates the meter; it stays bound to the same input and output.
            vuMeter.Active = false;
        }

        /// <summary>
        /// The state a started test gives each input: no damping and no FFT.
        /// </summary>
        internal void DefaultInputState()
        {
            // Writes the field directly rather than through MeasureFft, so UpdateFftState is not
            // called. Damping goes through its property, so zero reaches the hardware.
            measureFft = false;
            Damping = DefaultDamping;
        }

        /// <summary>
        /// The state a stopped test leaves: monitoring off, no FFT.
        /// </summary>
        internal void ResetInputState()
        {
            // Like DefaultInputState, this clears the flag without telling the owner.
            measureFft = false;
            StopMonitoring();
        }

        public event VuMeterDelegate VuMeterData;

        private void OnVuMeterData(double level)
        {
            // With no subscriber, the level is dropped.
            if (VuMeterData != null)
                VuMeterData(level);
        }

        private static MicrophoneInput ToMicrophoneInput(DirectInputTransducer value)
        {
            switch (value)
            {
                // None and Open both give Silence, A1 gives Line1 and A2 gives Line2. Every other
                // transducer gives MicrophoneInput.One.
                case DirectInputTransducer.None:
                case DirectInputTransducer.Open:
                    return MicrophoneInput.Silence;
                case DirectInputTransducer.A1:
                    return MicrophoneInput.Line1;
                case DirectInputTransducer.A2:
                    return MicrophoneInput.Line2;
                default:
                    return MicrophoneInput.One;
            }
        }
    }
}
