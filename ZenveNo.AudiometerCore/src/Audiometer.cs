using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZenveNo.AudiometerCore.Calibration;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using FilterType = ZenveNo.GeneralHardware.Audiometer.FilterType;
using OutputTransducer = ZenveNo.GeneralHardware.Audiometer.OutputTransducer;
using SignalType = ZenveNo.GeneralHardware.Audiometer.SignalType;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The audiometer measurement: two channels, talk back, talk forward and the monitor, driving
    /// the hardware control's audiometer channels and outputs. It runs only after the device grants
    /// the start.
    /// </summary>
    internal class Audiometer : IAudiometer
    {
        /// <summary>
        /// Group 0x0007 of the measurement ids: threshold audiometry.
        /// </summary>
        private const int AudiometerMeasurementId = 0x00070001;
        private static readonly SignalType[] GeneratorSignals =
        {
            SignalType.Tone, SignalType.WarbleTone, SignalType.NarrowBandNoise, SignalType.Noise, SignalType.SpeechNoise
        };
        private readonly IMeasurementLogic measurementLogic;
        private readonly IHardwareControl hardwareControl;
        private readonly IAudiometerControl audiometerControl;
        private readonly IInputControl inputControl;
        private readonly IOutputControl outputControl;
        private readonly ManualResetEvent waveEnded = new ManualResetEvent(true);
        private readonly VirtualChannel[] channels;
        private readonly Dictionary<SignalType, double> inputCalibration = new Dictionary<SignalType, double>();
        private FreeFieldMode freeFieldMode = FreeFieldMode.NoFreeField;
        private double warbleFrequency = 5.0;
        private bool running;

        public Audiometer(IMeasurementLogic measurementLogic, IHardwareControl hardwareControl, ICalibrationReader reader, AudiometerStandard standard)
        {
            this.measurementLogic = measurementLogic;
            this.hardwareControl = hardwareControl;
            Reader = reader;
            Standard = standard;
            audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
            outputControl = hardwareControl.GetControlInterface<IOutputControl>();
            inputControl = hardwareControl.GetControlInterface<IInputControl>();
            channels = new[]
            {
                new VirtualChannel(this, 0, audiometerControl[0], outputControl[0]),
                new VirtualChannel(this, 1, audiometerControl[1], outputControl[1])
            };
            IInput microphone = inputControl == null ? null : inputControl.Inputs.LastOrDefault();
            IAudiometerInput analogInput = audiometerControl.AnalogInputs == null ? null : audiometerControl.AnalogInputs.FirstOrDefault();
            TalkBack = new TalkBack(audiometerControl.TalkBack);
            TalkForward = new TalkForward(this, outputControl, microphone, analogInput);
            TalkForwardIntercom = new TalkForward(this, outputControl, microphone, null) { SignalType = SignalType.IntercomNormalized };
            Monitor1 = new AudiometerMonitor(audiometerControl.Monitor1);
            audiometerControl.OnPatientResponse += response =>
            {
                PatientResponseDelegate handler = OnPatientResponse;
                if (handler != null)
                    handler(response);
            };
        }

        internal ICalibrationReader Reader { get; private set; }

        internal AudiometerStandard Standard { get; private set; }

        internal IOutputControl OutputControl
        {
            get { return outputControl; }
        }

        internal IAudiometerControl AudiometerControl
        {
            get { return audiometerControl; }
        }

        public IVirtualChannel VirtualChannel1
        {
            get { return channels[0]; }
        }

        public IVirtualChannel VirtualChannel2
        {
            get { return channels[1]; }
        }

        public ITalkBack TalkBack { get; private set; }

        public ITalkForward TalkForward { get; private set; }

        public ITalkForward TalkForwardIntercom { get; private set; }

        public IAudiometerMonitor Monitor1 { get; private set; }

        public IMonitorOutput AssistantMonitorOutput
        {
            get { return audiometerControl.AssistantMonitorOutput; }
        }

        public event PatientResponseDelegate OnPatientResponse;

        public event EndMeasurementDelegate EndMeasurement;

        public int MeasurementId
        {
            get { return AudiometerMeasurementId; }
        }

        public Type GetInterfaceType
        {
            get { return typeof(IAudiometer); }
        }

        public bool Running
        {
            get { return running; }
        }

        public bool GetFeatureSupported(string feature)
        {
            return false;
        }

        /// <summary>
        /// The device decides: it throws when it is not connected or the measurement is not
        /// licensed, and refuses while another measurement runs.
        /// </summary>
        public void Start()
        {
            if (running)
                return;
            if (!measurementLogic.RequestStart(this))
                throw new MeasurementRunningException(measurementLogic.ActiveMeasurement, this);
            running = true;
            ApplyChannels();
            foreach (VirtualChannel channel in channels)
                channel.Restart();
        }

        public void Stop()
        {
            if (!running)
                return;
            running = false;
            foreach (VirtualChannel channel in channels)
                channel.Restart();
            measurementLogic.StopMeasurement(this);
            EndMeasurementDelegate handler = EndMeasurement;
            if (handler != null)
                handler(0);
        }

        /// <summary>
        /// The outputs the test logic offers for the hardware's sockets.
        /// </summary>
        public IEnumerable<OutputTransducer> SupportedOutputs
        {
            get { return OutputMapping.ToTestOutputs(audiometerControl.SupportedOutputs); }
        }

        /// <summary>
        /// The transducer set up on a calibrated output; None where the calibration does not know
        /// the output.
        /// </summary>
        internal ZenveNo.GeneralHardware.Audiometer.Calibration.TransducerType GetTransducerType(OutputTransducer calibrationOutput)
        {
            if (calibrationOutput == OutputTransducer.None)
                return ZenveNo.GeneralHardware.Audiometer.Calibration.TransducerType.None;
            try
            {
                return Reader.GetTransducerType(calibrationOutput);
            }
            catch (NotSupportedException)
            {
                return ZenveNo.GeneralHardware.Audiometer.Calibration.TransducerType.None;
            }
        }

        /// <summary>
        /// The generator's signals, TEN noise where its data has bands, the signals of the
        /// hardware's inputs (CDs and microphones) and the wave files where it has a player, named
        /// as 004's logic reads them (see SignalMapping.ToPresented).
        /// </summary>
        public IEnumerable<SignalType> SupportedSignals
        {
            get
            {
                List<SignalType> signals = new List<SignalType>(GeneratorSignals);
                if (TenNoiseFiles.Frequencies.Any())
                    signals.Add(SignalType.Ten);
                int inputs = inputControl == null ? 0 : inputControl.Inputs.Count();
                if (inputs > 0)
                    signals.AddRange(new[] { SignalType.ExternalPulseSwitch, SignalType.InternalPulseSwitch });
                if (inputs > 1)
                    signals.AddRange(new[] { SignalType.ExternalSignalIpsilateral, SignalType.ExternalSignalContralateral });
                if (WaveFilePlayer != null)
                    signals.AddRange(new[] { SignalType.SpeechWaveRight, SignalType.SpeechWaveLeft });
                return signals;
            }
        }

        /// <summary>
        /// The output control's wave-file player, else the hardware control's (Thor's output control
        /// has none, its DAC control hands it out); an output control that refuses one (Magnum) has none.
        /// </summary>
        private IWaveFileControl WaveFilePlayer
        {
            get
            {
                try
                {
                    return outputControl.WaveFile ?? hardwareControl.GetControlInterface<IWaveFileControl>();
                }
                catch (NotSupportedException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The calibrated frequencies of a signal on an output that the standard gives a level
        /// range for; TEN noise only at the frequencies its data covers.
        /// </summary>
        public IEnumerable<int> GetCalibratedFrequencies(OutputTransducer output, SignalType signalType, FilterType filterType)
        {
            output = OutputMapping.ToCalibrationOutput(output);
            IEnumerable<int> frequencies = GetFrequencies(output, signalType, filterType);
            if (signalType == SignalType.Ten)
                frequencies = frequencies.Intersect(TenNoiseFiles.Frequencies);
            if (!SignalMapping.IsFrequencySpecific(signalType))
                return frequencies.ToList();
            ZenveNo.GeneralHardware.Audiometer.Calibration.TransducerType type = GetTransducerType(output);
            return frequencies.Where(f => !double.IsNaN(Standard.GetCalibrationInfo(type, signalType, f, filterType, 0.0, 0.0, freeFieldMode, 0).HlSplConversion)).ToList();
        }

        /// <summary>
        /// The calibration's frequencies of a signal on an output; none on an output the device
        /// does not have or for a signal its calibration does not know.
        /// </summary>
        private IEnumerable<int> GetFrequencies(OutputTransducer calibrationOutput, SignalType signalType, FilterType filterType)
        {
            try
            {
                return Reader.GetFrequencies(calibrationOutput, FreeFieldConfigurationStandard.GetCalibrationSignal(signalType), filterType);
            }
            catch (Exception e) when (e is NotSupportedException || e is NotCalibratedException)
            {
                return new int[0];
            }
        }

        public bool GetSupportsLinear(OutputTransducer output, SignalType signalType)
        {
            return GetFrequencies(OutputMapping.ToCalibrationOutput(output), signalType, FilterType.Linear).Any();
        }

        public bool GetSupportsEquivalentFreeField(OutputTransducer output, SignalType signalType)
        {
            return GetFrequencies(OutputMapping.ToCalibrationOutput(output), signalType, FilterType.FFEquiv).Any();
        }

        /// <summary>
        /// The level in dB that an input's signal has at its reference (0 VU); speech from that input
        /// is presented relative to it.
        /// </summary>
        public void SetInputCalibration(SignalType signalType, double level)
        {
            inputCalibration[SignalMapping.ToPresented(signalType)] = level;
            ApplyChannels();
        }

        /// <summary>
        /// The hardware input a signal comes from: the first input for CD 1 and wave file 1, the
        /// second for CD 2 and wave file 2, the last (the microphone) for the rest.
        /// </summary>
        internal IInput GetInput(SignalType signalType)
        {
            if (inputControl == null)
                return null;
            List<IInput> inputs = inputControl.Inputs.ToList();
            if (inputs.Count == 0)
                return null;
            switch (signalType)
            {
                case SignalType.CD1:
                case SignalType.WaveFile1:
                case SignalType.Speech:
                    return inputs[0];
                case SignalType.CD2:
                case SignalType.WaveFile2:
                    return inputs[Math.Min(1, inputs.Count - 1)];
                default:
                    return inputs[inputs.Count - 1];
            }
        }

        internal double GetInputCalibration(SignalType signalType)
        {
            double level;
            return inputCalibration.TryGetValue(signalType, out level) ? level : 0.0;
        }

        public FreeFieldMode FreeFieldMode
        {
            get { return freeFieldMode; }
            set
            {
                freeFieldMode = value;
                ApplyChannels();
            }
        }

        public double WarbleFrequency
        {
            get { return warbleFrequency; }
            set
            {
                warbleFrequency = value;
                foreach (VirtualChannel channel in channels)
                    channel.SetWarbleFrequency(value);
            }
        }

        /// <summary>
        /// Feeds the wave data (a RIFF file: its data chunk) to the hardware's wave-file player,
        /// which presents it on the channels whose signal is a wave file; returns when all of it has
        /// been requested or StopWave ends it.
        /// </summary>
        public void PlayWave(byte[] waveData)
        {
            IWaveFileControl player = WaveFilePlayer;
            int position = GetDataOffset(waveData);
            waveEnded.Reset();
            player.RequestSound = buffer =>
            {
                int count = Math.Max(0, Math.Min(buffer.Length, waveData.Length - position));
                Array.Copy(waveData, position, buffer, 0, count);
                Array.Clear(buffer, count, buffer.Length - count);
                position += count;
                if (count < buffer.Length)
                    waveEnded.Set();
            };
            player.Start();
            waveEnded.WaitOne();
            player.Stop();
            player.WaitForEnd();
        }

        public void StopWave()
        {
            waveEnded.Set();
        }

        private static int GetDataOffset(byte[] wave)
        {
            for (int i = 12; i + 8 <= wave.Length; i += 8 + BitConverter.ToInt32(wave, i + 4))
                if (wave[i] == 'd' && wave[i + 1] == 'a' && wave[i + 2] == 't' && wave[i + 3] == 'a')
                    return i + 8;
            return Math.Min(44, wave.Length);
        }

        /// <summary>
        /// Whether the talk forward or the intercom presents on the output (0 or 1).
        /// </summary>
        internal bool TalkForwardHas(int output)
        {
            return ((TalkForward)TalkForward).Has(output) || ((TalkForward)TalkForwardIntercom).Has(output);
        }

        /// <summary>
        /// Sets both channels on the hardware again from their settings.
        /// </summary>
        internal void ApplyChannels()
        {
            foreach (VirtualChannel channel in channels)
                channel.Apply();
            ((TalkForward)TalkForward).Reapply();
            ((TalkForward)TalkForwardIntercom).Reapply();
        }
    }
}
