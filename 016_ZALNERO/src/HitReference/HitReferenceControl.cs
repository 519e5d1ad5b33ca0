/*
 * Runs a reference-level measurement on one output channel. Settings are kept in fields. Apply
 * builds the sampler that ReferenceMethod selects, gives it those settings and the output, and
 * sets up the tone switch for that output's index. Begin clears the local error, listens for
 * clipping reports from the sound-wave stream and starts the sampler. TryFeed then hands each
 * block of data to the sampler until it reports completion, and Stop detaches, resets the
 * generator and mutes the tone switch. SetOutput must come before Apply, and Apply must come
 * before Begin, TryFeed, ChangeFrequency or a SubstitutionData read, because these use the sampler
 * and output that Apply wires up.
 */
using System;
using System.IO;
using Audio.Players;
using Audiometer.Pulsing;
using Averaging;
using HitRemMeasurements;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using MagnumOutputs;
using MeasureInputControls;
using App.Measurement.Settling;
using Sampling;
using SettlingLevel;
using SignalAcquisition;
using SignalStreaming;
using SubstitutionLevel;
using TimedSettleMeasurement;
using Tones;
using ErrorCode = ZenveNo.GeneralHardware.HitRem.ErrorCode;
using ReferenceMethod = ZenveNo.GeneralHardware.HitRem.ReferenceMethod;
using ToneSwitchMode = ZenveNo.GeneralHardware.Audiometer.ToneSwitchMode;

namespace HitReference
{
    internal class HitReferenceControl : MeasureInputControl, IReferenceControl, IMeasureInputControl, IToneGenerator
    {
        private double _ReferenceLevel;
        private double _ReferenceTolerance;
        private ReferenceMethod _ReferenceMethod;
        private int _ManualReferenceValue;
        private MagnumOutputChannel _ReferenceGenerator;
        private MagnumOutputChannel _SecondaryOutput;
        private double[] _OutputLinearization;
        /// <summary>
        /// Held here until Apply passes it to the sampler; the SubstitutionData getter reads the
        /// sampler instead of this field.
        /// </summary>
        private byte[] _SubstitutionData;
        private readonly ZALNERO.Magnum.Hardware.MagnumHardwareControl.HardwareControl _Hardware;
        private readonly SignalDataStream _ReferenceControlDevice;
        private readonly MeasurementBase _ExchangeManagement;
        private PulseToneSwitch _TonesController;
        private ISampler _ReferenceControl;
        private bool _IgnoreNoise;
        /// <summary>
        /// Set by the clipping handler and read by TryFeed and GetErrorCode; volatile so those
        /// reads see the handler's latest write rather than a cached value.
        /// </summary>
        private volatile ErrorCode _ReferenceErrorCode;
        /// <summary>
        /// Clipping level above which a noise signal counts as failed, fixed at construction.
        /// </summary>
        private readonly int _ExceedThreshold;
        private int _SettleTime;
        private int _SettleCycles;

        internal MagnumOutputChannel GetOutput()
        {
            return this._ReferenceGenerator;
        }

        internal void SetOutput(MagnumOutputChannel output)
        {
            this._ReferenceGenerator = output;
        }

        internal int GetSettleTime()
        {
            return this._SettleTime;
        }

        internal void SetSettleTime(int value)
        {
            this._SettleTime = value;
        }

        internal int GetSettleCycles()
        {
            return this._SettleCycles;
        }

        internal void SetSettleCycles(int value)
        {
            this._SettleCycles = value;
        }

        internal bool GetIgnoreNoise()
        {
            return this._IgnoreNoise;
        }

        /// <summary>
        /// The value is also copied in Apply, so a setting made before the sampler exists is not
        /// lost.
        /// </summary>
        internal void SetIgnoreNoise(bool value)
        {
            this._IgnoreNoise = value;
            if (this._ReferenceControl != null)
            {
                this._ReferenceControl.IgnoreNoise = this._IgnoreNoise;
            }
        }

        /// <summary>
        /// Forwards the base class's Averager to the current sampler, so it needs a sampler from
        /// Apply.
        /// </summary>
        public override IAverager AverageMethod
        {
            set
            {
                base.AverageMethod = value;
                _ReferenceControl.AverageMethod = Averager;
            }
        }

        public double ReferenceLevel
        {
            get
            {
                return _ReferenceLevel;
            }
            // Besides storing the level, this switches the generator to extended range with a zero
            // calibration level, and updates an existing sampler's threshold so a change after
            // Apply takes effect at once.
            set
            {
                _ReferenceLevel = value;
                if (_ReferenceGenerator != null)
                {
                    _ReferenceGenerator.ExtentedRange = true;
                    _ReferenceGenerator.CalibrationLevel = 0;
                }
                if (_ReferenceControl != null)
                {
                    _ReferenceControl.Threshold(_ReferenceLevel);
                }
            }
        }

        public double ReferenceTolerance
        {
            get
            {
                return _ReferenceTolerance;
            }
            set
            {
                _ReferenceTolerance = value;
            }
        }

        public ReferenceMethod ReferenceMethod
        {
            get
            {
                return _ReferenceMethod;
            }
            set
            {
                _ReferenceMethod = value;
            }
        }

        public int ManualReferenceValue
        {
            get
            {
                return _ManualReferenceValue;
            }
            set
            {
                _ManualReferenceValue = value;
            }
        }

        #region IReferenceControl Members

        IOutput IReferenceControl.Output
        {
            get
            {
                return this._ReferenceGenerator;
            }
            // The cast means the assigned output must be a MagnumOutputChannel.
            set
            {
                this.SetOutput((MagnumOutputChannel)value);
            }
        }

        public IOutput SecondaryOutput
        {
            get
            {
                return this._SecondaryOutput;
            }
            set
            {
                this._SecondaryOutput = (MagnumOutputChannel)value;
            }
        }

        public double[] OutputLinearization
        {
            get
            {
                return _OutputLinearization;
            }
            set
            {
                _OutputLinearization = value;
            }
        }

        /// <summary>
        /// The getter returns whatever the current sampler holds, which may differ from the value
        /// set, because the sampler can rewrite its table during Validate.
        /// </summary>
        public byte[] SubstitutionData
        {
            get
            {
                return this._ReferenceControl.Samples();
            }
            set
            {
                _SubstitutionData = value;
            }
        }

        /// <summary>
        /// Recreates the sampler on each call, so settings changed afterwards, other than the level
        /// and noise flag that forward themselves, need another Apply.
        /// </summary>
        public void Apply()
        {
            // The previous tone switch gets the disconnect notice with the hardware's connection
            // state before it is replaced.
            if (this._TonesController != null)
            {
                this._TonesController.OnDisconnectCalled(this._Hardware.Connected);
            }

            this._ReferenceControl = CreateReferenceControl();
            this._ReferenceControl.Output = this._ReferenceGenerator;
            // Starts the output at 120 dB gain; a SettlingControl sampler then sets its own gain
            // when it starts or changes frequency.
            this._ReferenceGenerator.SetOutputGainDb(120);
            this._ReferenceControl.SettleTime = this.GetSettleTime();
            this._ReferenceControl.SettleCycles = this.GetSettleCycles();
            this._ReferenceControl.Tolerance(this._ReferenceTolerance);
            this._ReferenceControl.Threshold(this._ReferenceLevel);
            this._ReferenceControl.IgnoreNoise = this._IgnoreNoise;
            this._ReferenceControl.SubstitutionData = this._SubstitutionData;
            // The tone switch is bound to the generator's channel index, then unmuted and put in
            // tone-switch mode so the output sounds.
            this._TonesController = new PulseToneSwitch(this._Hardware, this._ReferenceGenerator.Index);
            this._TonesController.ApplyHardwareState();
            this._TonesController.SetMuteState(false, true);
            this._TonesController.SetToneSwitchAndMode(true, ToneSwitchMode.ToneSwitch);
        }

        /// <summary>
        /// Only a SettlingControl sampler gives a non-zero value, the reference level minus the
        /// calibrated level plus 1 dB. Example: reference 90 and table level 80 give 10 + 1 = 11; a
        /// level at or above the reference gives 0, and a gap of 15 or more also gives 0.
        /// </summary>
        public double ExtraLevel
        {
            get
            {
                if (this._ReferenceControl is SettlingControl)
                {
                    double diff = ReferenceLevel - (this._ReferenceControl as SettlingControl).Level();
                    if (diff <= 0)
                        return 0;
                    if (diff < 15)
                        return diff + 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Carrier signals keep their frequency; other signal types send the new frequency to the
        /// sampler.
        /// </summary>
        public void ChangeFrequency(int frequency)
        {
            if (this._ReferenceGenerator.GetSignalControl().SignalType != SignalType.Carrier)
                _ReferenceControl.ChangeFrequency(frequency);
        }
        #endregion

        #region Private section

        public HitReferenceControl(
            ZALNERO.Magnum.Hardware.MagnumHardwareControl.HardwareControl hardware,
            MeasurementBase exchange,
            ChannelSynchronizer synchronizer)
            : base(synchronizer)
        {
            this._Hardware = hardware;
            this._ReferenceControlDevice = hardware.GetSoundWave();
            this._ExchangeManagement = exchange;
            // Cast to int, so the result is truncated: a BlockSize of 1000 would give 110.
            this._ExceedThreshold = (int)(0.11 * DirectSoundWavePlayer.BlockSize);
        }

        /// <summary>
        /// Writes each double as a 4-byte float, so 3 values give a 12-byte stream. The position is
        /// rewound to 0 so a reader starts at the first value.
        /// </summary>
        internal Stream ToFloatStream(double[] array)
        {
            Stream s = new MemoryStream(4 * array.Length);
            BinaryWriter w = new BinaryWriter(s);

            foreach (double d in array)
                w.Write((float)d);
            s.Position = 0;
            return s;

        }

        /// <summary>
        /// Once the clipping handler has set an error, every block is refused until Begin resets
        /// it. Otherwise the sampler decides whether the measurement is complete.
        /// </summary>
        internal bool TryFeed(double[] data, bool newValue)
        {
            if (this._ReferenceErrorCode != ErrorCode.Success)
                return false;
            return this._ReferenceControl.Validate(data, newValue);
        }

        /// <summary>
        /// A local clipping error takes precedence over the sampler's own last error.
        /// </summary>
        internal ErrorCode GetErrorCode()
        {
            if (this._ReferenceErrorCode == ErrorCode.Success)
                return this._ReferenceControl.LastError();
            return this._ReferenceErrorCode;
        }

        /// <summary>
        /// Each Begin adds the handler again, so it should be paired with Stop, or a second Begin
        /// would make the handler run twice per report.
        /// </summary>
        internal void Begin()
        {
            _ReferenceErrorCode = ErrorCode.Success;
            this._ReferenceControlDevice.ClippingDetected += ReferenceControlOnExceedLevelOccurred;
            this._ReferenceControl.Start();
        }

        /// <summary>
        /// Only noise signal types Noise1 through Noise12 are checked; for other signals, clipping
        /// reports are ignored here.
        /// </summary>
        private void ReferenceControlOnExceedLevelOccurred(double level)
        {
            if (this._ReferenceGenerator.Signal.SignalType == SignalType.Noise1 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise2 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise3 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise4 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise5 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise6 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise7 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise8 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise9 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise10 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise11 ||
                this._ReferenceGenerator.Signal.SignalType == SignalType.Noise12
                )
            {
                if (level > this._ExceedThreshold)
                {
                    this._ReferenceErrorCode = ErrorCode.ToneNotPresent;
                }
            }
        }

        /// <summary>
        /// Detaches the clipping handler first so no error can be set after stopping. The tone
        /// switch is read into a local before being muted, switched off and told about the
        /// disconnect.
        /// </summary>
        internal void Stop()
        {
            this._ReferenceControlDevice.ClippingDetected -= ReferenceControlOnExceedLevelOccurred;

            if (this._ReferenceGenerator != null && this._ReferenceGenerator.GetSignalControl() != null)
            {
                this._ReferenceGenerator.GetSignalControl().ResetGenerator();
            }

            PulseToneSwitch ht = this._TonesController;
            if (ht != null)
            {
                ht.Mute = true;
                ht.SetToneSwitchAndMode(false, ToneSwitchMode.ToneSwitch);
                ht.OnDisconnectCalled(this._Hardware.Connected);
            }
        }


        /// <summary>
        /// Maps each ReferenceMethod to a sampler type, and Manual and RealEarUnoccludedAcuCoup
        /// both build on SettlingMeasurement2. Any other value throws ArgumentException, which
        /// leaves Apply with no new sampler.
        /// </summary>
        private ISampler CreateReferenceControl()
        {
            switch (this._ReferenceMethod)
            {
                case ReferenceMethod.Manual:
                    return new SettlingMeasurement2(
                        this._Hardware, 
                        this._ExchangeManagement);
                case ReferenceMethod.RealEarUnoccludedAcuCoup:
                    return new SubstitutionLevelControl(
                        this._Hardware,
                        this._ExchangeManagement, 
                        this._ReferenceGenerator.GetSignalControl());
                case ReferenceMethod.Coupler2Cc:
                    return new SettlingControl(
                        this._Hardware,
                        this._ReferenceGenerator.GetSignalControl());
                case ReferenceMethod.Coupler2CcSubstitution:
                    return new TimedSettleMeasurementImpl(this._ManualReferenceValue);
                default:
                    throw new ArgumentException("Invalid value: " + this._ReferenceMethod);
            }
        }
        #endregion
    }
}
