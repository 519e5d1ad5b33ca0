/*
 * Runs an attenuator test on audiometer hardware. The constructor creates one FFT multi-input
 * measurement configured for calibration and shares it among four input attenuators, builds five
 * output attenuators, and caches the audiometer's Monitor1 and talkback controls. Start unmutes
 * every channel, routes it to the monitor, sets input defaults and normal output range, switches
 * monitor and talkback on, and then syncs the FFT state. Stop mutes the channels, opens the
 * inputs, opens the outputs if the test was operational, and stops the FFT. UpdateFftState starts
 * the FFT while any input asks for it and stops it otherwise, and FFT results are forwarded to
 * NewFft subscribers.
 */
namespace App.Calibration.Attenuator
{
    using System;
    using System.Collections.Generic;

    using ZenveNo.GeneralHardware;
    using ZenveNo.GeneralHardware.Audiometer;
    using ZenveNo.GeneralHardware.HardwareCalibration;
    using ZenveNo.GeneralHardware.HitRem;
    using ZenveNo.HardwareControl;
    using ZenveNo.HardwareControl.Hardware;
    using ZenveNo.HardwareControl.HitRem;
    using ZenveNo.HardwareControl.Audiometer;
    using IFftMultiInputsMeasurement = ZenveNo.HardwareControl.HitRem.IFftMultiInputsMeasurement;

    /// <summary>
    /// Implements both IAttenuatorTest and the general IMeasurement, but GetInterfaceType reports
    /// only IAttenuatorTest.
    /// </summary>
    internal class AttenuatorCalibrationTest : MeasurementBase, IAttenuatorTest, ZenveNo.GeneralHardware.IMeasurement
    {
        private readonly IInputControl inputControl;
        /// <summary>
        /// Fixed at four entries; each entry's array index is passed to it as its channel index.
        /// </summary>
        private readonly IInputAttenuator[] inputs;
        private readonly IOutputControl outputControl;
        /// <summary>
        /// Fixed at five entries, filled the same way as the inputs.
        /// </summary>
        private readonly IOutputAttenuator[] outputs;
        private readonly IAudiometerControl ac;
        /// <summary>
        /// Created once in the constructor and shared by every input attenuator, so there is a
        /// single analyzer whichever inputs request FFT data.
        /// </summary>
        private readonly IFftMultiInputsMeasurement fft;

        private readonly IMonitorControl mc;
        private readonly ITalkBackControl tbc;

        /// <summary>
        /// Records whether fft.Start was the last call made; only UpdateFftState and Stop change
        /// it.
        /// </summary>
        private bool fftActive;

        internal AttenuatorCalibrationTest(IMeasurementLogic l, IHardwareControl hc)
            : base(l, hc)
        {
            inputs = new IInputAttenuator[4];
            outputs = new IOutputAttenuator[5];

            // This local mc shadows the field of the same name; the field is assigned later
            // through this.mc from the audiometer's Monitor1.
            IMeasurementControl mc = hc.GetControlInterface<IMeasurementControl>();
            fft = mc.CreateMeasurement<IFftMultiInputsMeasurement>();

            // The manual reference value only takes effect because ReferenceMethod is set to
            // Manual on the next line.
            fft.ReferenceControl.ManualReferenceValue = (int)(12000.0);
            fft.ReferenceControl.ReferenceMethod = ReferenceMethod.Manual;
            // Results reach subscribers of NewFft through NewFftMeasurement.
            fft.NewMeasurement = NewFftMeasurement;
            fft.CalibrationMode = true;
            fft.AverageCount = 50;
            fft.ReadOutTime = 60;
            fft.AverageTime = 100;
            fft.AverageCycles = 5;
            fft.ReadOutTime = 40;
            fft.FftWindow = FftWindow.Rectangular;

            inputControl = hc.GetControlInterface<IInputControl>();
            outputControl = hc.GetControlInterface<IOutputControl>();

            for (int i = 0; i < inputs.Length; i++)
            {
                // Each input gets this test object, the hardware control, its index and the shared
                // FFT measurement.
                inputs[i] = new InputAttenuator(this, hc, i, fft);
            }

            for (int i = 0; i < outputs.Length; i++)
            {
                outputs[i] = new OutputAttenuator(hc, i);
            }

            ac = hc.GetControlInterface<IAudiometerControl>();
            // The monitor control is Monitor1; MonitorLevel and Start work only on this monitor.
            this.mc = ac.Monitor1;
            tbc = ac.TalkBack;
        }

        /// <summary>
        /// Interface for which this performer is instantiated.
        /// </summary>
        public override System.Type GetInterfaceType
        {
            get
            {
                return typeof(IAttenuatorTest);
            }
        }

        /// <summary>
        /// Returns individual feature support states.
        /// </summary>
        /// <param name="feature">Feature name.</param>
        /// <returns>Indication whether a given feature is supported or not.</returns>
        public override bool GetFeatureSupported(string feature)
        {
            if (feature == "FftMeasurement")
            {
                // Support is decided only by whether CreateMeasurement returned an object.
                return (fft != null);
            }
            else
            {
                return base.GetFeatureSupported(feature);
            }
        }

        /// <summary>
        /// Prepares the device (and the instance) for doing calibration steps.
        /// </summary>
        public override void Start()
        {
            // If any step fails, the test is marked not operational and Stop undoes the partial
            // setup. The bare throw then rethrows the original exception with its stack trace.
            try
            {
                base.Start();

                // Both levels are set to 0.0 before monitor and talkback are switched on at the
                // end of Start.
                mc.Level = 0.0;
                tbc.Level = 0.0;

                // Every audiometer channel is unmuted and routed to the monitor by its index.
                for (int i = 0; i < ac.NumberOfAudiometerChannels; ++i)
                {
                    ac[i].ToneSwitch.Mute = false;
                    mc[i] = true;
                }

                foreach (IInputAttenuator ia in inputs)
                {
                    // The cast relies on the arrays holding only the concrete classes built in the
                    // constructor.
                    InputAttenuator aip = (InputAttenuator)ia;
                    aip.DefaultInputState();
                }
                foreach (IOutputAttenuator oa in outputs)
                {
                    OutputAttenuator aop = (OutputAttenuator)oa;
                    aop.ExtentedRange = false;
                }

                mc.On = true;
                tbc.SoundOn = true;


                // Called last so the FFT is started only if an input already requests it. It acts
                // only if isOperational is true at this point.
                UpdateFftState();
            }
            catch (Exception)
            {
                isOperational = false;
                Stop();
                throw;
            }
        }

        /// <summary>
        /// Finishing operations after calibration procedure.
        /// </summary>
        public override void Stop()
        {
            // isOperational is read before base.Stop runs, because the output reset below depends
            // on the earlier state. A failed Start sets it to false first, so the outputs are then
            // left untouched.
            bool oper = isOperational;
            base.Stop();

            // When the hardware is disconnected, nothing else runs, including fft.Stop, so
            // fftActive keeps its value.
            if (!hardwareControl.Connected)
            {
                return;
            }

            for (int i = 0; i < ac.NumberOfAudiometerChannels; ++i)
            {
                ac[i].ToneSwitch.Mute = true;
            }

            // Inputs are reset and opened whether or not the test was operational.
            foreach (IInputAttenuator ia in inputs)
            {
                InputAttenuator aip = (InputAttenuator)ia;
                aip.ResetInputState();
                aip.Input = DirectInputTransducer.Open;
            }

            if (oper)
            {
                foreach (IOutputAttenuator oa in outputs)
                {
                    OutputAttenuator aop = (OutputAttenuator)oa;
                    aop.Output = DirectOutputTransducer.Open;
                    aop.ExtentedRange = false;
                    aop.ToneSwitch = false;
                }
            }

            // The FFT is stopped unconditionally and the flag cleared. A later UpdateFftState with
            // any input requesting FFT will start it again.
            fft.Stop();
            fftActive = false;
        }

        /// <summary>
        /// Supported user selectable signals for attenuator testing.
        /// </summary>
        public IEnumerable<TestSignal> SupportedSignals
        {
            get
            {
                // An iterator: each enumeration yields the same ten signals in this order.
                yield return TestSignal.STBBN;
                yield return TestSignal.LTBBN;
                yield return TestSignal.SinewaveLow;
                yield return TestSignal.SinewaveHigh;
                yield return TestSignal.FmChirp1000Hz;
                yield return TestSignal.FmChirpVariableFs;
                yield return TestSignal.Sinewave1000Hz;
                yield return TestSignal.FrequencyResponse0Hz_50kHz;
                yield return TestSignal.BroadbandNoise125Hz_20kHz;
                yield return TestSignal.BroadbandNoise100Hz_12kHz;
            }
        }

        /// <summary>
        /// Supported input transducers for hardware test.
        /// </summary>
        public DirectInputTransducer[] SupportedInputs
        {
            get
            {
                // A new array is built on every call, so a caller can change it without affecting
                // other callers.
                return new DirectInputTransducer[]
                {
                    DirectInputTransducer.Open,
                    DirectInputTransducer.ShortCircuit,
                    DirectInputTransducer.A1,
                    DirectInputTransducer.A2,
		            DirectInputTransducer.Microphone1,
                    DirectInputTransducer.ProbeTubeIn,
                    DirectInputTransducer.ProbeTubeInCalType1,
                    DirectInputTransducer.ProbeTubeInCalType2,
                    DirectInputTransducer.ProbeTubeInCalType3,
                    DirectInputTransducer.ProbeTubeInCalType4,
                    DirectInputTransducer.ProbeTubeInCalType5,
                    DirectInputTransducer.ProbeTubeInCalType6,
                    DirectInputTransducer.ProbeTubeInCalType7,
                    DirectInputTransducer.ProbeTubeInCalType8,
                    DirectInputTransducer.ProbeTubeInCalType9
                };
            }
        }

        /// <summary>
        /// Supported output transducers for hardware test.
        /// </summary>
        public DirectOutputTransducer[] SupportedOutputs
        {
            get
            {
                // A new array is built on every call, like SupportedInputs.
                return new DirectOutputTransducer[]
                {
                    DirectOutputTransducer.Open,
                    DirectOutputTransducer.ShortCircuit,
		            DirectOutputTransducer.Speaker1,
                    DirectOutputTransducer.ProbeTubeOut,
                    DirectOutputTransducer.TympSpeaker,
                    DirectOutputTransducer.A1,
                    DirectOutputTransducer.A2,
                    DirectOutputTransducer.A3,
                    DirectOutputTransducer.A4,
		            DirectOutputTransducer.TelChannel1,
                    DirectOutputTransducer.TelChannel2,
                    DirectOutputTransducer.TelPlusBattery,
                    DirectOutputTransducer.Recording,
                    DirectOutputTransducer.MonitorOutput,
                    DirectOutputTransducer.TalkBackOutput,
                    DirectOutputTransducer.TympSpeaker100ms,
                    DirectOutputTransducer.TympSpeaker200ms,
                    DirectOutputTransducer.TympSpeaker500ms,
                    DirectOutputTransducer.TympMicrophone,
                    DirectOutputTransducer.TympMicrophone50Hz,
                    DirectOutputTransducer.ProbeTubeOutCalType1,
                    DirectOutputTransducer.ProbeTubeOutCalType2,
                    DirectOutputTransducer.ProbeTubeOutCalType3,
                    DirectOutputTransducer.ProbeTubeOutCalType4,
                    DirectOutputTransducer.ProbeTubeOutCalType5,
                    DirectOutputTransducer.ProbeTubeOutCalType6,
                    DirectOutputTransducer.ProbeTubeOutCalType7,
                    DirectOutputTransducer.ProbeTubeOutCalType8,
                    DirectOutputTransducer.ProbeTubeOutCalType9
                };
            }
        }

        /// <summary>
        /// Supported input attenuator interfaces.
        /// </summary>
        public IInputAttenuator[] Inputs
        {
            get
            {
                // Returns the internal array itself, not a copy; elements placed here are later
                // cast to the concrete classes by Start, Stop and UpdateFftState.
                return inputs;
            }
        }

        /// <summary>
        /// Supported output attenuator interfaces.
        /// </summary>
        public IOutputAttenuator[] Outputs
        {
            get
            {
                return outputs;
            }
        }

        /// <summary>
        /// Audiometers monitor level.
        /// </summary>
        public double MonitorLevel
        {
            get
            {
                // Passes straight through to the audiometer's Monitor1 level, the same value Start
                // sets to 0.0.
                return mc.Level;
            }
            set
            {
                mc.Level = value;
            }
        }

        /// <summary>
        /// Audiometers talkback level.
        /// </summary>
        public double TalkBackLevel
        {
            get
            {
                // Passes straight through to the talkback control's level.
                return tbc.Level;
            }
            set
            {
                tbc.Level = value;
            }
        }

        /// <summary>
        /// Monitor output interface.
        /// </summary>
        public IMonitorOutput MonitorOutput
        {
            get
            {
                // Attenuator test has no transducers.
                return null;
            }
        }

        /// <summary>
        /// Assistant monitor output interface.
        /// </summary>
        public IMonitorOutput AssistantMonitorOutput
        {
            get
            {
                // Attenuator test has no transducers.
                return null;
            }
        }

        /// <summary>
        /// Fast Fourier analyzers frequency step value.
        /// </summary>
        public double FftFrequencyStep
        {
            get
            {
                // Read from the shared FFT measurement, so it follows that object's configuration.
                return fft.FrequencyStep;
            }
        }

        /// <summary>
        /// Number of points in Fast Fourier analysis measurements.
        /// </summary>
        public int FftPoints
        {
            get
            {
                // A fixed count, independent of the FFT measurement's settings.
                return 512;
            }
        }

        /// <summary>
        /// Indication if a FFT measurement is active.
        /// </summary>
        public bool FftActive
        {
            get
            {
                // Reflects the last transition made by UpdateFftState or Stop, not a state queried
                // from the hardware.
                return fftActive;
            }
        }

        /// <summary>
        /// Fast Fourier analyzer measurements.
        /// </summary>
        public event FftMultiInputsMeasurementDelegate NewFft;

        /// <summary>
        /// Supported measurements types.
        /// </summary>
        protected override MeasurementType MeasurementType
        {
            get
            {
                // Both FFT kinds are combined as flags into one value.
                return (MeasurementType.FftForAttenuatorTest |
                        MeasurementType.FftMultiInputForAttenuatorTest);
            }
        }

        /// <summary>
        /// Called by measurements, handles active FFT logic.
        /// </summary>
        internal void UpdateFftState()
        {
            // Does nothing while the test is not operational, so calls made before a successful
            // Start or after a failed one leave the FFT as it is.
            if (isOperational)
            {
                bool measureFft = false;
                // The loop stops at the first input whose MeasureFft is true. For example, if only
                // input 2 requests FFT, measureFft becomes true there and inputs 3 and 4 are never
                // checked.
                foreach (IInputAttenuator ia in Inputs)
                {
                    if (((InputAttenuator)ia).MeasureFft)
                    {
                        measureFft = true;
                        break;
                    }
                }
                // Start or Stop is issued only on a change. If input 2 turns MeasureFft on while
                // fftActive is false, fft.Start runs once and the flag becomes true. When all
                // inputs are off again, fft.Stop runs and the flag becomes false.
                if (fftActive != measureFft)
                {
                    if (measureFft)
                    {
                        fft.Start();
                    }
                    else
                    {
                        fft.Stop();
                    }
                    fftActive = measureFft;
                }
            }
        }

        /// <summary>
        /// Relays the measurement callback to the public NewFft event.
        /// </summary>
        private void NewFftMeasurement(double[][] data)
        {
            // With no subscribers, the data is dropped instead of invoking a null delegate.
            if (NewFft != null)
            {
                NewFft(data);
            }
        }
    }
}
