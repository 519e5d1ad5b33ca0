/*
 * Drives one auxiliary audio channel of the measurement hardware. The constructor fetches the
 * wave-file gain control, the audiometer analog input for the given input channel and a new VU
 * meter. The properties store the requested level, signal type, input damping and active flag.
 * Hardware is only written between Start, which sets isSetUp, and Stop, which clears it. Before
 * Start the setters only remember values, and Start replays them in the order output, level, type,
 * input. SetupOutput derives the level ceiling from the current reference output transducer, and
 * SetupLevel turns the requested level into attenuation below that ceiling.
 */
using System;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;
using HitRemMeasurement;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;
using OutputTransducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;
namespace AuxiliarySignal
{
    class AuxiliarySignalController : RGcISo0peWOKE2NTT8.IAuxiliaryChannel, ZenveNo.GeneralHardware.HitRem.IAuxiliarySignal
    {
        private readonly HitRemMeasurementBase hitRem;
        private readonly IInput inputChannel;
        private readonly IOutput outputChannel;
        private readonly ZenveNo.HardwareControl.IHardwareControl hardwareControl;
        private readonly ZenveNo.HardwareControl.Hardware.IWaveFileControl waveFileControl;
        private readonly ZenveNo.HardwareControl.Audiometer.IAudiometerInput audiometerInput;
        private ZenveNo.HardwareControl.Audiometer.IVuMeter vuMeter;
        private double inputDamping;
        private double level;
        private SignalType signalType;
        private bool isSetUp;
        private bool active;
        /// <summary>
        /// Upper limit for Level. It starts at 125 and SetupOutput replaces it with a value taken
        /// from the pre-recorded level of the selected output transducer.
        /// </summary>
        private int maxLevel = 125;

        public AuxiliarySignalController(HitRemMeasurementBase hitRem, ZenveNo.HardwareControl.IHardwareControl hardwareControl, IInput inputChannel, IOutput outputChannel )
        {
            this.hitRem = hitRem;
            this.hardwareControl = hardwareControl;
            this.inputChannel = inputChannel;
            this.outputChannel = outputChannel;
            // Only when hardware control is given are these obtained: the wave-file control, the
            // analog input at inputChannel.Index and a VU meter bound to this input and output
            // pair.
            if (hardwareControl != null)
            {
                waveFileControl = hardwareControl.GetControlInterface<IWaveFileControl>();
                var audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
                audiometerInput = audiometerControl.AnalogInputs[inputChannel.Index];
                vuMeter = audiometerControl.NewVuMeter();
                vuMeter.VuMeterData += VuMeter_Data;
                vuMeter.SetAnalogInput(inputChannel, outputChannel);

            }
        }

        public bool Active
        {
            set
            {
                // The value is kept even before Start, so Start can apply it later; until then no
                // hardware is touched.
                active = value;
                if (!isSetUp)
                    return;

                if (active)
                {
                    // Output comes first because SetupOutput refreshes maxLevel and calls
                    // SetupLevel itself, so no separate level step is needed here.
                    SetupOutput();
                    SetupType();
                    SetupInput();
                    return;
                }
                SwitchOffChannels();
                return;
            }
            get
            {
                return active;
            }
 
        }

        public double InputDamping
        {
            get
            {
                return inputDamping;
            }
            set
            {
                // The field is stored first so the value survives while inactive; SetupInput
                // returns early unless the channel is started and active.
                inputDamping = value;
                SetupInput();
            }
        }

        public double Level
        {
            get
            {
                return level;
            }
            set
            {
                // The field is updated before SetupLevel runs, so a level above maxLevel is kept
                // even though SetupLevel throws while the channel is started and active.
                level = value;
                SetupLevel();
            }
        }

        public SignalType SignalType
        {
            get
            {
                return signalType;
            }
            set
            {
                signalType = value;
                SetupType();
            }
        }

        public event VuMeterDelegate VuMeterData;

        #region IAuxiliaryChannel implementation
        public void Setup()
        {
             
        }

        public void Start()
        {
            // Without a measurement object Start does nothing, so isSetUp stays false and the
            // setters keep only storing values.
            if (hitRem == null)
                return;
            isSetUp = true;
            if (active)
            {
                SetupOutput();
                SetupLevel();
                SetupType();
                SetupInput();
            }
                
        }

        public void AfterStart()
        {
             
        }

        public void Stop()
        {
            // This is cleared before switching off, so later property changes do not reach the
            // hardware until the next Start.
            isSetUp = false;
            SwitchOffChannels();
        }
        #endregion

        private void SetupOutput()
        {
            if (hitRem == null)
                return;            
            if (isSetUp == false)
                return;

            // The VU meter is switched on even when the method returns below because there is no
            // reference output.
            vuMeter.Active = true;
            var firstRecord = hitRem.ControlMeasurement.ReferenceControl.Output;
            if (firstRecord == null)
                return;

            // An output transducer value of zero falls back to HDA200.
            var transducer = firstRecord.Output != 0 ? firstRecord.Output : OutputTransducer.HDA200;

            // switch on channel
            outputChannel.Output = transducer;
            // The result is assigned to an int, so the division truncates; for example, a
            // pre-recorded level of 12550 gives a ceiling of 125. This must come before SetupLevel
            // so the attenuation uses the new ceiling.
            maxLevel = hitRem.GetPreRecordedLevel(transducer)/100;
            SetupLevel();
            outputChannel.Signal.InputChannel = inputChannel;
        }

        #region SetupSettings
        private void SwitchOffChannels()
        {
            if (hitRem == null)
                return;

            // Turns off metering, clears the output transducer and input selection, and sets the
            // signal to silence; both Stop and the Active setter use this.
            vuMeter.Active = false;
            outputChannel.Output = 0;
            inputChannel.Input = 0;
            outputChannel.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.Silence;                
        }

        void SetupInput()
        {
            if (!isSetUp || !active)
                return;

            // The gain is read before any change. Damping in dB becomes the linear factor
            // 10^(-dB/20) times that gain; for example, 20 dB with a gain of 1.0 gives 0.1.
            var rem = waveFileControl.Gain;
            var normalisedInputDamping = Math.Pow(10, -inputDamping / 20) * rem;

            switch (signalType)
            {
                // For the two noise types only one of the two individual gains is damped and the
                // other keeps the current gain: the first argument for PinkNoise, the second for
                // WhiteNoise.
                case SignalType.PinkNoise:
                    waveFileControl.SetIndividualGain(normalisedInputDamping, waveFileControl.Gain);
                    break;
                case SignalType.WhiteNoise:
                    waveFileControl.SetIndividualGain(waveFileControl.Gain, normalisedInputDamping);
                    break;
                // Microphone types pass the damping in dB straight to the audiometer analog input
                // instead of the wave-file gains. Other types, such as None and Noise, apply no
                // damping.
                case SignalType.LEFT_MICROPHONE:
                case SignalType.RIGHT_MICROPHONE:
                case SignalType.AXIS_X_MICROPHONE:
                case SignalType.AXIS_Y_MICROPHONE:
                    audiometerInput.InputDamping = inputDamping;
                    break;
                default:
                    break;
            }
        }



        void SetupLevel()
        {
            if (!isSetUp || !active)
                return;

            // Only the upper bound is checked. For example, maxLevel 125 and level 100 give an
            // attenuator level of 25, while level 130 throws. A negative level yields attenuation
            // above maxLevel.
            if (level > maxLevel)
                throw new ArgumentException(strings.Level_of_an_Auxiliary_signal_cannot_be_greater_than_ + maxLevel);
            outputChannel.AttenuatorLevel = maxLevel - level;
        }

        void SetupType()
        {
            if (!isSetUp || !active)
                return;
            switch (signalType)
            {
                case SignalType.None:
                    outputChannel.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.Silence;
                    break;

                case SignalType.PinkNoise:
                    outputChannel.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.PinkNoise;
                    break;

                case SignalType.WhiteNoise:
                    outputChannel.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.WhiteNoise;
                    break;

                // Each microphone type selects its numbered input (left 1, right 2, X axis 3, Y
                // axis 4) and plays the output as WaveFile.
                case SignalType.LEFT_MICROPHONE:
                    // change input
                    inputChannel.Input = MicrophoneInput.MICROPHONE1;
                    outputChannel.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.WaveFile;
                    break;
                case SignalType.RIGHT_MICROPHONE:
                    // change input
                    inputChannel.Input = MicrophoneInput.MICROPHONE2;
                    outputChannel.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.WaveFile;
                    break;

                case SignalType.AXIS_X_MICROPHONE:
                    // change input
                    inputChannel.Input = MicrophoneInput.MICROPHONE3;
                    outputChannel.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.WaveFile;
                    break;

                case SignalType.AXIS_Y_MICROPHONE:
                    // change input
                    inputChannel.Input = MicrophoneInput.MICROPHONE4;
                    outputChannel.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.WaveFile;
                    break;

                case SignalType.Noise:
                    // Noise disconnects the microphone input and outputs a 1000 Hz sine.
                    inputChannel.Input = 0;
                    outputChannel.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.Sine;
                    outputChannel.Signal.Frequency = 1000;
                    break;
                default:
                    // The rejected value is kept for the message, then signalType is reset to None
                    // so the stored type stays one this switch handles.
                    var unsupportedType = signalType;
                    signalType = SignalType.None;
                    throw new NotSupportedException(string.Format(strings.HITREM__signal__mode_is_not_supported_, unsupportedType.ToString()));
            }
        }

        private void VuMeter_Data(double amplitudedB)
        {
        }
        #endregion
    }
}
