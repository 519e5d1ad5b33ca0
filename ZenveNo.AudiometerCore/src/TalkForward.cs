/*
 * Sends the tester's microphone input to the first two hardware outputs while its sound is on. For
 * each output it sets the routing, signal, input channel and an attenuator derived from the speech
 * calibration and the audiometer's standard. Switching off hands the outputs back through
 * audiometer.ApplyChannels, and Reapply and Has let the audiometer put the talk-forward routing
 * back and check which outputs it holds. Level changes are stored and routed only while the sound
 * is on. The VU meter is created on the first route and reused afterwards.
 */
using System;
using ZenveNo.AudiometerCore.Calibration;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using FilterType = ZenveNo.GeneralHardware.Audiometer.FilterType;
using OutputTransducer = ZenveNo.GeneralHardware.Audiometer.OutputTransducer;
using SignalType = ZenveNo.GeneralHardware.Audiometer.SignalType;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The tester's microphone to the patient on both audiometer outputs, at a level in dB HL on
    /// the speech calibration of the first output. Switching it off gives the outputs back to the
    /// audiometer channels.
    /// </summary>
    internal class TalkForward : ITalkForward
    {
        /// <summary>
        /// The attenuator runs from 0 to 120 dB, and the same range is handed to the standard as
        /// the attenuator span.
        /// </summary>
        private const double AttenuatorRange = 120.0;
        private readonly Audiometer audiometer;
        private readonly IOutputControl outputs;
        private readonly IInput input;
        private IVuMeter vuMeter;
        private double level;
        private bool soundOn;

        public TalkForward(Audiometer audiometer, IOutputControl outputs, IInput input, IAudiometerInput audiometerInput)
        {
            this.audiometer = audiometer;
            this.outputs = outputs;
            this.input = input;
            SignalType = SignalType.MicFwd;
            // Both outputs start as None, so Route leaves both hardware outputs alone until they
            // are set.
            Output1 = OutputTransducer.None;
            Output2 = OutputTransducer.None;
            // The input's damping is forwarded as MicLevelChanged and its index is dropped.
            // Without an audiometer input the event is never raised.
            if (audiometerInput != null)
                audiometerInput.InputDampningChanged += (damping, index) =>
                {
                    MicLevelChangedDelegate handler = MicLevelChanged;
                    if (handler != null)
                        handler(damping);
                };
        }

        public SignalType SignalType { get; set; }

        public OutputTransducer Output1 { get; set; }

        public OutputTransducer Output2 { get; set; }

        public bool ActivateAssitantRouting { get; set; }

        public double Level
        {
            get { return level; }
            set
            {
                level = value;
                // While the sound is off the level is only stored, and it takes effect on the next
                // switch-on.
                if (soundOn)
                    Route();
            }
        }

        /// <summary>
        /// The highest hearing level the first output's speech calibration gives.
        /// </summary>
        public double MaxLevel
        {
            get
            {
                // An uncalibrated or None Output1 gives NaN here, and that NaN is handed to the
                // standard as it is.
                double calibration = GetCalibration(Output1);
                TransducerType type = audiometer.GetTransducerType(OutputMapping.ToCalibrationOutput(Output1));
                // Speech is broadband, so frequency 0 is used, with channel 0.
                return audiometer.Standard.GetCalibrationInfo(type, SignalType.Speech, 0, FilterType.Standard, calibration,
                    AttenuatorRange, audiometer.FreeFieldMode, 0).MaxLevelHL;
            }
        }

        public bool SoundOn
        {
            get { return soundOn; }
            set
            {
                soundOn = value;
                if (value)
                    Route();
                else
                {
                    if (vuMeter != null)
                        vuMeter.Active = false;
                    // The VU meter is only deactivated and is kept for the next switch-on.
                    audiometer.ApplyChannels();
                }
            }
        }

        /// <summary>
        /// Whether its sound is on and goes to the output (0 or 1); an output it has no transducer
        /// for stays with its audiometer channel.
        /// </summary>
        internal bool Has(int output)
        {
            // Index 0 reads Output1 and every other index reads Output2.
            return soundOn && OutputMapping.ToCalibrationOutput(output == 0 ? Output1 : Output2) != OutputTransducer.None;
        }

        /// <summary>
        /// Takes its outputs back after the audiometer channels were set again while it is on.
        /// </summary>
        internal void Reapply()
        {
            if (soundOn)
                Route();
        }

        public event MicLevelChangedDelegate MicLevelChanged;

        public event VuMeterDelegate VuMeterData;

        private void Route()
        {
            // The first two outputs of the output control carry Output1 and Output2.
            RouteOutput(outputs[0], Output1);
            RouteOutput(outputs[1], Output2);
            if (vuMeter == null && audiometer.AudiometerControl != null)
            {
                vuMeter = audiometer.AudiometerControl.NewVuMeter();
                vuMeter.VuMeterData += vu =>
                {
                    VuMeterDelegate handler = VuMeterData;
                    if (handler != null)
                        handler(vu);
                };
            }
            if (vuMeter != null)
            {
                // The meter measures the input on the first hardware output even when Output1 is
                // None.
                vuMeter.SetAnalogInput(input, outputs[0]);
                vuMeter.Active = true;
            }
        }

        private void RouteOutput(IOutput output, OutputTransducer transducer)
        {
            // Returning here leaves an output with no transducer untouched, so it keeps whatever
            // its audiometer channel set.
            if (OutputMapping.ToCalibrationOutput(transducer) == OutputTransducer.None)
                return;
            OutputMapping.Route(outputs, output, transducer);
            SignalMapping.Apply(output.Signal, SignalType);
            output.Signal.InputChannel = input;
            // The output's speech calibration plus the input's own calibration for the signal
            // type.
            double calibration = GetCalibration(transducer) + audiometer.GetInputCalibration(SignalType);
            CalibrationInfo info = audiometer.Standard.GetCalibrationInfo(audiometer.GetTransducerType(OutputMapping.ToCalibrationOutput(transducer)), SignalType.Speech, 0,
                FilterType.Standard, calibration, AttenuatorRange, audiometer.FreeFieldMode, output.Index);
            // Attenuation = calibration − (level capped at MaxLevelHL + HlSplConversion), clamped
            // to 0..120. For example, with calibration 110, conversion 20 and maxima 90: level 50
            // gives 110 − 70 = 40 dB, and level 100 is capped to 90, giving 0 dB. A NaN
            // calibration gives the full 120 dB.
            output.AttenuatorLevel = double.IsNaN(calibration)
                ? AttenuatorRange
                : Math.Max(0.0, Math.Min(AttenuatorRange, calibration - (Math.Min(level, info.MaxLevelHL) + info.HlSplConversion)));
        }

        private double GetCalibration(OutputTransducer transducer)
        {
            // Both sides of a transducer read one shared calibration, and Off or None has none.
            transducer = OutputMapping.ToCalibrationOutput(transducer);
            if (transducer == OutputTransducer.None)
                return double.NaN;
            // Missing calibration or an unsupported output gives NaN, while any other exception
            // reaches the caller.
            try
            {
                return audiometer.Reader.GetCalibrationValue(transducer, SignalType.Speech, 0, FilterType.Standard);
            }
            catch (NotCalibratedException)
            {
                return double.NaN;
            }
            catch (NotSupportedException)
            {
                return double.NaN;
            }
        }
    }
}
