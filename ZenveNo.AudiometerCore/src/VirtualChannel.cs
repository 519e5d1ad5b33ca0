/*
 * Turns what the test logic sets on one channel into hardware settings. Each setter for
 * output-related values stores the value and calls Apply, which recomputes the level range (info)
 * and the output's calibration level, routes the output, sets the generator and input, and ends in
 * ApplyLevel. Level and the sound switches touch less: Level only reruns ApplyLevel against the
 * info from the last Apply, and the tone switch and mute only drive the hardware tone switch and
 * the sound-on event. While a talk forward holds this channel, values are still stored and info is
 * still recomputed, but nothing is written to the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// One audiometer channel: what the test logic sets (output, signal, frequency, level in dB HL,
    /// tone switch) turned into the hardware channel's routing, generator and attenuation. The
    /// attenuation is the output's calibration level less the wanted level in dB SPL, which is the
    /// hearing level plus the standard's reference level.
    /// </summary>
    internal class VirtualChannel : IVirtualChannel
    {
        /// <summary>
        /// Full attenuation silences the output; it also sets the lowest level as this far below
        /// the calibration level.
        /// </summary>
        private const double AttenuatorRange = 120.0;
        /// <summary>
        /// Example: a standard maximum of 120 dB HL on a transducer with an extended range mode
        /// gives 100 dB HL while the extended range is off.
        /// </summary>
        private const double ExtendedRangeHeadroom = 20.0;
        private readonly Audiometer audiometer;
        private readonly int index;
        private readonly IAudiometerChannel channel;
        private readonly IOutput output;
        private readonly HardwareChannel hardwareChannel;
        private readonly AudiometerPulse pulse;
        private SignalType signalType = SignalType.Tone;
        private FilterType filterType = FilterType.Standard;
        private LevelMode levelMode = LevelMode.Db_HL;
        private int frequency = 1000;
        private double level;
        private bool extendedRange;
        private bool toneSwitch;
        private bool mute;
        private bool soundOn;
        private CalibrationInfo info;
        private IVuMeter vuMeter;
        /// <summary>
        /// Stays NaN while the output is unknown or uncalibrated, and ApplyLevel then keeps full
        /// attenuation.
        /// </summary>
        private double calibrationLevel = double.NaN;

        public VirtualChannel(Audiometer audiometer, int index, IAudiometerChannel channel, IOutput output)
        {
            this.audiometer = audiometer;
            this.index = index;
            this.channel = channel;
            this.output = output;
            hardwareChannel = new HardwareChannel(this);
            pulse = new AudiometerPulse(channel.Pulse);
            // A pulse from the hardware tone switch sounds the channel only while the tone switch
            // is held and the channel is not muted.
            channel.Pulse.ToneSwitchPulseChange += on => SetSoundOn(on && toneSwitch && !mute);
        }

        public IHardwareChannel HardwareChannel1
        {
            get { return hardwareChannel; }
        }

        public IAudiometerPulse Pulse
        {
            get { return pulse; }
        }

        public SignalType SignalType
        {
            get { return signalType; }
            set
            {
                signalType = value;
                Apply();
            }
        }

        public int Frequency
        {
            get { return frequency; }
            set
            {
                frequency = value;
                Apply();
            }
        }

        public FilterType FilterType
        {
            get { return filterType; }
            set
            {
                filterType = value;
                Apply();
            }
        }

        public LevelMode LevelMode
        {
            get { return levelMode; }
            set
            {
                levelMode = value;
                Apply();
            }
        }

        public bool ExtendedRange
        {
            get { return extendedRange; }
            set
            {
                extendedRange = value;
                // Apply follows so the range and attenuation match the new mode.
                output.ExtentedRange = value;
                Apply();
            }
        }

        /// <summary>
        /// The level is kept inside the channel's range: a level above the maximum gives the
        /// maximum.
        /// </summary>
        public double Level
        {
            get { return level; }
            set
            {
                // The stored level is not clamped, so the getter returns what was set; clamping
                // happens only when the attenuation is computed.
                level = value;
                ApplyLevel();
            }
        }

        public bool Mute
        {
            get { return mute; }
            set
            {
                mute = value;
                channel.ToneSwitch.Mute = value;
                // Muting reports the sound off at once, and unmuting reports it on again if the
                // tone switch is held.
                SetSoundOn(toneSwitch && !mute);
            }
        }

        public bool ToneSwitch
        {
            get { return toneSwitch; }
            set
            {
                toneSwitch = value;
                // The hardware switch is pressed only while the audiometer runs; the field keeps
                // the wanted state so that Restart can press it later.
                channel.ToneSwitch.ToneSwitch = value && audiometer.Running;
                SetSoundOn(value && !mute && audiometer.Running);
            }
        }

        public ToneSwitchMode ToneSwitchMode
        {
            get { return channel.ToneSwitch.Mode; }
            set { channel.ToneSwitch.Mode = value; }
        }

        internal ExtendedRangeMode ExtendedRangeMode
        {
            get { return audiometer.Standard.GetExtendedRangeMode(TransducerType); }
        }

        internal double MinLevel
        {
            get { return info.MinLevelHL; }
        }

        /// <summary>
        /// A transducer with an extended range reaches its full maximum only while the extended range
        /// is on.
        /// </summary>
        internal double MaxLevel
        {
            get
            {
                double max = info.MaxLevelHL;
                // Only the headroom is taken off here, so switching the extended range changes
                // MaxLevel at once.
                if (ExtendedRangeMode != ExtendedRangeMode.NoExtendedRange && !extendedRange)
                    max -= ExtendedRangeHeadroom;
                return max;
            }
        }

        private OutputTransducer CalibrationOutput
        {
            get { return OutputMapping.ToCalibrationOutput(hardwareChannel.Output); }
        }

        /// <summary>
        /// An output the calibration does not know has no transducer.
        /// </summary>
        private TransducerType TransducerType
        {
            get { return audiometer.GetTransducerType(CalibrationOutput); }
        }

        private int CalibrationFrequency
        {
            // Broad-band signals are looked up at frequency 0, so their calibration does not
            // change with the frequency setting.
            get { return SignalMapping.IsFrequencySpecific(signalType) ? frequency : 0; }
        }

        /// <summary>
        /// Routes the output, sets the generator and recomputes the level range and attenuation.
        /// </summary>
        internal void Apply()
        {
            // Recomputed before the talk-forward check, so the range is already right when the
            // output comes back.
            info = GetCalibrationInfo(CalibrationFrequency, out calibrationLevel);
            // While a talk forward has the channel's output, its settings wait for it to give the
            // output back.
            if (audiometer.TalkForwardHas(index))
                return;
            // Routing and the transducer filter are set only for an output the calibration knows;
            // the generator is set either way.
            if (CalibrationOutput != OutputTransducer.None)
            {
                OutputMapping.Route(audiometer.OutputControl, output, hardwareChannel.Output);
                channel.Filter.TransducerType = TransducerType;
                channel.Filter.Apply();
            }
            SignalMapping.Apply(output.Signal, signalType);
            output.Signal.Frequency = frequency;
            ApplyInput();
            ApplyLevel();
        }

        /// <summary>
        /// A signal from an input is taken from that input, and the channel's VU meter shows it.
        /// </summary>
        private void ApplyInput()
        {
            // The VU meter is made on the first external signal and kept; a later non-external
            // signal only switches it off.
            IInput input = audiometer.GetInput(signalType);
            bool external = input != null && SignalMapping.IsExternal(signalType);
            if (external)
                output.Signal.InputChannel = input;
            if (vuMeter == null && external)
            {
                vuMeter = audiometer.AudiometerControl.NewVuMeter();
                vuMeter.VuMeterData += vu => hardwareChannel.RaiseVuMeterData(vu);
            }
            if (vuMeter == null)
                return;
            if (external)
                vuMeter.SetAnalogInput(input, output);
            vuMeter.Active = external;
        }

        private CalibrationInfo GetCalibrationInfo(int calibrationFrequency, out double calibration)
        {
            // NaN spreads through the sum below and through the standard's Math.Min, so an
            // uncalibrated point gives a NaN range and a silent output.
            calibration = double.NaN;
            OutputTransducer transducer = CalibrationOutput;
            if (transducer != OutputTransducer.None)
            {
                try
                {
                    calibration = audiometer.Reader.GetCalibrationValue(transducer,
                        FreeFieldConfigurationStandard.GetCalibrationSignal(signalType), calibrationFrequency, filterType);
                }
                catch (NotCalibratedException)
                {
                    // An uncalibrated point keeps the output silent.
                }
                catch (System.NotSupportedException)
                {
                    // So does an output the device does not have.
                }
                // Speech levels add the selected input's own calibration to the output's.
                if (AudiometerStandard.IsSpeech(signalType))
                    calibration += audiometer.GetInputCalibration(signalType);
            }
            CalibrationInfo result = audiometer.Standard.GetCalibrationInfo(TransducerType, signalType, calibrationFrequency, filterType,
                calibration, AttenuatorRange, audiometer.FreeFieldMode, index);
            // In a dB SPL mode the conversion is 0 and the SPL limits stand in for the HL ones, so
            // ApplyLevel works with the level directly as dB SPL.
            if (levelMode != LevelMode.Db_HL)
                result = new CalibrationInfo(result.Signal, result.Frequency, result.Filter, 0.0,
                    result.MinLevelSPL, result.MaxLevelSPL, result.MinLevelSPL, result.MaxLevelSPL);
            return result;
        }

        private void ApplyLevel()
        {
            if (audiometer.TalkForwardHas(index))
                return;
            double attenuation = AttenuatorRange;
            // Before the first Apply, calibrationLevel is NaN, and the && stops MaxLevel, which
            // reads info, from being evaluated.
            if (!double.IsNaN(calibrationLevel) && !double.IsNaN(MaxLevel))
            {
                // Example: with a minimum of -10 and a maximum of 80 dB HL, a level of 95 is
                // presented as 80 and a level of -20 as -10.
                double presented = Math.Max(Math.Min(level, MaxLevel), info.MinLevelHL);
                // Example: calibration level 100 dB SPL, level 40 dB HL and reference 7.5 give 100
                // - 47.5 = 52.5 dB attenuation; the result is kept between 0 and 120.
                attenuation = Math.Max(0.0, Math.Min(AttenuatorRange, calibrationLevel - (presented + info.HlSplConversion)));
            }
            output.AttenuatorLevel = attenuation;
        }

        /// <summary>
        /// The level limit at each calibrated frequency of the current signal.
        /// </summary>
        internal IEnumerable<LevelInfo> GetMaxLevels()
        {
            if (CalibrationOutput == OutputTransducer.None)
                return new LevelInfo[0];
            // Each frequency gets its own calibration lookup, and the current info and calibration
            // level are left unchanged. The limit is the standard's maximum, without the extended
            // range headroom.
            return audiometer.GetCalibratedFrequencies(hardwareChannel.Output, signalType, filterType)
                .Select(f =>
                {
                    double calibration;
                    CalibrationInfo point = GetCalibrationInfo(f, out calibration);
                    return new LevelInfo(signalType, f, point.MaxLevelHL);
                }).ToList();
        }

        /// <summary>
        /// Switches the channel's tone on the hardware again, when the audiometer starts or stops.
        /// </summary>
        internal void Restart()
        {
            // Setting the property to its own value repeats the hardware switch and the sound-on
            // check, which depend on whether the audiometer is running.
            ToneSwitch = toneSwitch;
        }

        private void SetSoundOn(bool on)
        {
            // The event fires only on a change, so repeated calls with the same state raise
            // nothing.
            if (soundOn == on)
                return;
            soundOn = on;
            hardwareChannel.RaiseSoundChange(on);
        }

        internal void SetWarbleFrequency(double warbleFrequency)
        {
            output.Signal.WarbleFrequency = warbleFrequency;
            // The warble frequency is written first and then applied to the signal generator.
            output.Signal.ApplyWarble();
        }
    }
}
