/*
 * Runs a two-step sequenced measurement: first a signal reading from a single-frequency or
 * triple-frequency measurement, chosen by EqInputNoiseType, then a silent FFT reading whose bins
 * between 200 and 5000 Hz are summed into one noise level. The EqInputNoiseType setter must have
 * run before Start and Frequencies, because they use the parts it selects; SetDefaults makes it
 * DacToAdc. Start copies this object's settings into both parts and lists their control
 * measurements as the sequence. SetupMeasurement then configures the device for whichever step is
 * current. Readings from the parts are relayed through NewSignalMeasurement and
 * NewSilentMeasurement, the latter together with the lowest noise level seen since Start.
 */
namespace HitRem.EqInputNoise
{
    using ZenveNo.GeneralHardware.HitRem;
    using ZenveNo.HardwareControl.Hardware;
    using ZenveNo.HardwareControl.HitRem;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using ITripleFrequencyMeasurement = ZenveNo.GeneralHardware.HitRem.ITripleFrequencyMeasurement;
    using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;
    using HardwareOutput = ZenveNo.HardwareControl.Hardware.OutputTransducer;
    using IFftMeasurement = ZenveNo.HardwareControl.HitRem.IFftMeasurement;

    internal class EqInputNoiseMeasurement : Measurement.Sequencing.SequencedMeasurement, IEqInputNoiseMeasurement, IHitRemBase, ZenveNo.GeneralHardware.IMeasurement, ITripleFrequencyMeasurement
    {
        private EqInputNoiseType eqInputNoiseType;
        /// <summary>
        /// Length of the silent step. SetupMeasurement divides it by the FFT's
        /// SingleMeasurementTime to get the measurement count, and SetDefaults sets it to 5000.
        /// </summary>
        private int silentTime;
        private Measurement.SingleFrequency.SingleFrequencyMeasurement singleFrequencyMeasurement;
        private App.HitRem.TripleFrequency.TripleFrequencyMeasurement tripleFrequencyMeasurement;
        private FftMeasurementDevice.HitRemFftMeasurement fftMeasurement;
        /// <summary>
        /// Lowest noise level since the last Start. Start resets it to double.MaxValue, so the
        /// first FFT result always replaces it.
        /// </summary>
        private double minimumNoiseLevel;
        /// <summary>
        /// Set only by the EqInputNoiseType setter: silentMeasurement is always the FFT part, and
        /// signalMeasurement is the single- or triple-frequency part.
        /// </summary>
        private HitRemMeasurement.HitRemMeasurementBase signalMeasurement;
        private HitRemMeasurement.HitRemMeasurementBase silentMeasurement;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EqInputNoiseMeasurement(ZenveNo.HitRemCore.MainHitRemLogic o) : base(o)
        {
            // All three parts are built before SetDefaults runs, because SetDefaults sets
            // EqInputNoiseType and the setter copies these references. If it ran earlier,
            // signalMeasurement and silentMeasurement would stay null.
            this.singleFrequencyMeasurement = new Measurement.SingleFrequency.SingleFrequencyMeasurement(o);
            this.tripleFrequencyMeasurement = new App.HitRem.TripleFrequency.TripleFrequencyMeasurement(o);
            this.fftMeasurement = new FftMeasurementDevice.HitRemFftMeasurement(o);
            this.fftMeasurement.CorrectionMethod = FftCorrectionMethod.TwoPointAverage;
            this.SetDefaults();
            // Both signal parts are subscribed, but Start puts only the one selected by
            // EqInputNoiseType into the sequence. Either handler forwards to NewSignalMeasurement.
            this.singleFrequencyMeasurement.NewMeasurement += new FrequencyMeasurementDelegate(this.OnSingleFrequencyMeasurement);
            this.tripleFrequencyMeasurement.NewMeasurement += new SimpleMeasurementDelegate(this.OnTripleFrequencyMeasurement);
            this.fftMeasurement.Linearization = false;
            this.fftMeasurement.NewMeasurement += new FftMeasurementDelegate(this.OnFftMeasurement);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetFeatureSupported(string o)
        {
            return base.GetFeatureSupported(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDefaults()
        {
            base.SetDefaults();
            this.SignalKind = SignalType.Sine;
            this.silentTime = 0x1388;
            this.EqInputNoiseType = EqInputNoiseType.DacToAdc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetupMeasurement()
        {
            base.SetupMeasurement();
            this.MeasurementDevice.AverageTime = 50;
            this.MeasurementDevice.AverageCycles = 10;
            // CurrentIndex 0 is the signal step and 1 is the silent FFT step, matching the order
            // in which Start places them in Measurements.
            if (this.CurrentIndex == 0)
            {
                // The selected signal part receives the current FrequencyHz before its own
                // SpecificSetup runs. The Adc type then settles for 200 instead of 50.
                this.signalMeasurement.Frequency = this.FrequencyHz;
                this.signalMeasurement.SpecificSetup();
                if (this.eqInputNoiseType == EqInputNoiseType.Adc)
                {
                    this.MeasurementDevice.SettleTime = 200;
                }
                else
                {
                    this.MeasurementDevice.SettleTime = 50;
                }
                this.MeasurementDevice.SettleCycles = 5;
            }
            else if (this.CurrentIndex == 1)
            {
                (this.MeasurementDevice as IFftMeasurement).FftWindow = FftWindow.Rectangular;
                this.MeasurementDevice.SettleTime = 10;
                this.MeasurementDevice.SettleCycles = 5;
                this.MeasurementDevice.PreconditionTime = 0;
                // The count is silentTime / SingleMeasurementTime, but never below the averaging
                // count 500 / SingleMeasurementTime. With SingleMeasurementTime 50, the default
                // 5000 gives 100 measurements and an average count of 10. A silentTime of 300
                // gives 6, which is raised to 10.
                this.MeasurementDevice.MeasurementCount = this.silentTime / this.fftMeasurement.SingleMeasurementTime;
                this.fftMeasurement.AverageCount = 500 / this.fftMeasurement.SingleMeasurementTime;
                if (this.MeasurementDevice.MeasurementCount < this.fftMeasurement.AverageCount)
                {
                    this.MeasurementDevice.MeasurementCount = this.fftMeasurement.AverageCount;
                }
                IReferenceControl referenceControl = this.MeasurementDevice.ReferenceControl;
                referenceControl.ReferenceLevel = 0.0;
                referenceControl.ReferenceMethod = ZenveNo.GeneralHardware.HitRem.ReferenceMethod.A_PeakValue;
                // The reference output moves to the other speaker: Speaker0 and Speaker1 swap, the
                // enum's default value is left as it is, and any other value becomes Speaker1.
                switch (referenceControl.Output.Output)
                {
                    case default(HardwareOutput):
                        break;

                    case HardwareOutput.Speaker0:
                        referenceControl.Output.Output = HardwareOutput.Speaker1;
                        break;

                    case HardwareOutput.Speaker1:
                        referenceControl.Output.Output = HardwareOutput.Speaker0;
                        break;

                    default:
                        referenceControl.Output.Output = HardwareOutput.Speaker1;
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start()
        {
            // Resetting here makes the minimum reported by NewSilentMeasurement cover only this
            // run.
            this.minimumNoiseLevel = double.MaxValue;
            // The sequence uses the parts selected by EqInputNoiseType at this moment. Both parts
            // get this object's settings before base.Start begins the sequence.
            this.Measurements = new IMeasurement[] { this.signalMeasurement.ControlMeasurement, this.silentMeasurement.ControlMeasurement };
            this.signalMeasurement.CopySettingsFrom(this);
            this.silentMeasurement.CopySettingsFrom(this);
            base.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSingleFrequencyMeasurement(int frequency, double level, double value)
        {
            if (this.NewSignalMeasurement != null)
            {
                this.NewSignalMeasurement(level, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTripleFrequencyMeasurement(double level, double value)
        {
            if (this.NewSignalMeasurement != null)
            {
                this.NewSignalMeasurement(level, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFftMeasurement(double[] frequencies, double[] levels)
        {
            // Each FFT result gives one noise level. The running minimum is updated before the
            // event is raised, so the event carries both the current and the lowest value.
            double noiseLevel = this.CalculateNoiseLevel(levels);
            if (noiseLevel < this.minimumNoiseLevel)
            {
                this.minimumNoiseLevel = noiseLevel;
            }
            if (this.NewSilentMeasurement != null)
            {
                this.NewSilentMeasurement(noiseLevel, this.minimumNoiseLevel);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double CalculateNoiseLevel(double[] levels)
        {
            double frequencyStep = this.fftMeasurement.FrequencyStep;
            int firstIndex = (int)((200.0 / frequencyStep) + 1.0);
            int lastIndex = (int)(5000.0 / frequencyStep);
            double sum = 0.0;
            int index = firstIndex;
            double upperBound = lastIndex;
            while (index <= upperBound)
            {
                double amplitude = Math.Pow(10.0, levels[index] / 20.0);
                sum += amplitude * amplitude;
                index++;
            }
            return (10.0 * Math.Log10(sum));
        }

        public override IEnumerable<int> Frequencies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reports the frequencies of whichever signal part EqInputNoiseType selected.
                return this.signalMeasurement.Frequencies;
            }
        }

        public EqInputNoiseType EqInputNoiseType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.eqInputNoiseType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is stored before the switch, so a type other than DacToAdc or Adc is
                // kept even though the setter then throws and leaves both part references
                // unchanged.
                this.eqInputNoiseType = value;
                switch (this.eqInputNoiseType)
                {
                    case EqInputNoiseType.DacToAdc:
                        this.signalMeasurement = this.singleFrequencyMeasurement;
                        this.silentMeasurement = this.fftMeasurement;
                        break;

                    case EqInputNoiseType.Adc:
                        this.signalMeasurement = this.tripleFrequencyMeasurement;
                        this.silentMeasurement = this.fftMeasurement;
                        break;

                    default:
                        throw new Exception(ResourceText.StringTable.GVby3HcRis(0x492));
                }
            }
        }

        internal override ZenveNo.GeneralHardware.HitRem.MeasurementType MeasurementType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (ZenveNo.GeneralHardware.HitRem.MeasurementType) 0x70003;
            }
        }

        public override Type GetInterfaceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(ZenveNo.GeneralHardware.HitRem.IEqInputNoiseMeasurement);
            }
        }

        public event SimpleMeasurementDelegate NewSignalMeasurement;

        public event EqInputNoiseMeasurementDelegate NewSilentMeasurement;

        /// <summary>
        /// SetupMeasurement reads this at the silent step, so a change takes effect at the next
        /// setup.
        /// </summary>
        public int SilentTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.silentTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.silentTime = value;
            }
        }

        /// <summary>
        /// Frequency2 and Frequency3 are stored on the triple-frequency part, so they reach a run
        /// only when EqInputNoiseType is Adc.
        /// </summary>
        public int Frequency2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.tripleFrequencyMeasurement.Frequency2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.tripleFrequencyMeasurement.Frequency2 = value;
            }
        }

        public int Frequency3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.tripleFrequencyMeasurement.Frequency3;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.tripleFrequencyMeasurement.Frequency3 = value;
            }
        }

        event SimpleMeasurementDelegate ITripleFrequencyMeasurement.NewMeasurement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }
    }
}
