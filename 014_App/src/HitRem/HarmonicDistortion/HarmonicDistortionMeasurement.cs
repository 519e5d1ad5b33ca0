/*
 * Measures harmonic distortion of a sine signal from an FFT. Each spectrum the device delivers is
 * first passed on unchanged. Then the levels at the fundamental, second-harmonic and
 * third-harmonic bins are read and turned into distortion figures. The FFT device is created in
 * the constructor and also serves as the base's MeasurementDevice. Three events give the same
 * three bins in different forms: raw dB levels, percentages relative to the fundamental, and
 * percentages relative to the sum of all three powers. Each calculation runs only when its event
 * has a subscriber.
 */
namespace HitRem.HarmonicDistortion
{
    using ZenveNo.GeneralHardware.HitRem;
    using ZenveNo.HardwareControl.HitRem;
    using System;
    using System.Runtime.CompilerServices;
    using IFftMeasurement = ZenveNo.HardwareControl.HitRem.IFftMeasurement;

    internal class HarmonicDistortionMeasurement : HitRemMeasurement.HitRemMeasurementBase, IHarmonicDistortionMeasurement, IHitRemBase, ZenveNo.GeneralHardware.IMeasurement
    {
        protected IFftMeasurement fftMeasurement;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HarmonicDistortionMeasurement(ZenveNo.HitRemCore.MainHitRemLogic o) : base(o)
        {
            // One FFT device is both MeasurementDevice and fftMeasurement, so settings made
            // through either reach the same object. The handler is assigned rather than added, so
            // it replaces any earlier one. SetDefaults follows because it writes to this device.
            this.MeasurementDevice = this.fftMeasurement = this.MeasurementControl.CreateMeasurement<IFftMeasurement>();
            this.fftMeasurement.NewMeasurement = new FftMeasurementDelegate(this.OnFftMeasurement);
            this.SetDefaults();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetFeatureSupported(string o)
        {
            return base.GetFeatureSupported(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFftMeasurement(double[] frequencies, double[] levels)
        {
            // The raw spectrum is forwarded before the range check, so subscribers get it even
            // when no distortion can be worked out.
            if (this.NewFftMeasurement != null)
            {
                this.NewFftMeasurement(frequencies, levels);
            }
            // Each harmonic is read from the single nearest bin; Convert.ToInt32 rounds half to
            // even. With FrequencyHz 1000 and FrequencyStep 10 the bins are 100, 200 and 300.
            // Three times FrequencyHz must lie inside the spectrum, or no distortion is worked out.
            int fundamentalIndex = Convert.ToInt32((double)(this.FrequencyHz / this.fftMeasurement.FrequencyStep));
            int secondHarmonicIndex = Convert.ToInt32((double)((this.FrequencyHz * 2) / this.fftMeasurement.FrequencyStep));
            int thirdHarmonicIndex = Convert.ToInt32((double)((this.FrequencyHz * 3) / this.fftMeasurement.FrequencyStep));
            if (thirdHarmonicIndex >= levels.Length)
            {
                return;
            }
            // Levels are treated as dB power values, so 10^(L/10) gives linear power.
            double fundamentalPower = Math.Pow(10.0, levels[fundamentalIndex] / 10.0);
            double secondHarmonicPower = Math.Pow(10.0, levels[secondHarmonicIndex] / 10.0);
            double thirdHarmonicPower = Math.Pow(10.0, levels[thirdHarmonicIndex] / 10.0);
            if (this.NewMeasurementAlternateCalculationIndB != null)
            {
                // The dB event gets the three bin levels unchanged, before any percentage is
                // computed.
                this.NewMeasurementAlternateCalculationIndB(levels[fundamentalIndex], levels[secondHarmonicIndex], levels[thirdHarmonicIndex]);
            }
            // Percentages are relative to the fundamental power. With the fundamental at 0 dB and
            // both harmonics at -40 dB, the powers are 1, 0.0001 and 0.0001. That gives 1.414 %
            // total and 1 % for each harmonic.
            if (this.NewMeasurement != null)
            {
                double totalDistortion = 100.0 * Math.Sqrt((secondHarmonicPower + thirdHarmonicPower) / fundamentalPower);
                double secondHarmonicDistortion = 100.0 * Math.Sqrt(secondHarmonicPower / fundamentalPower);
                double thirdHarmonicDistortion = 100.0 * Math.Sqrt(thirdHarmonicPower / fundamentalPower);
                this.NewMeasurement(totalDistortion, secondHarmonicDistortion, thirdHarmonicDistortion);
            }
            if (this.NewMeasurementAlternateCalculation != null)
            {
                // These are the same ratios taken against the summed power of all three bins, so
                // they come out slightly lower. In the example above they are 1.41407 % total and
                // 0.99990 % for each harmonic.
                double totalDistortion = 100.0 * Math.Sqrt((secondHarmonicPower + thirdHarmonicPower) / ((fundamentalPower + secondHarmonicPower) + thirdHarmonicPower));
                double secondHarmonicDistortion = 100.0 * Math.Sqrt(secondHarmonicPower / ((fundamentalPower + secondHarmonicPower) + thirdHarmonicPower));
                double thirdHarmonicDistortion = 100.0 * Math.Sqrt(thirdHarmonicPower / ((fundamentalPower + secondHarmonicPower) + thirdHarmonicPower));
                this.NewMeasurementAlternateCalculation(totalDistortion, secondHarmonicDistortion, thirdHarmonicDistortion);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDefaults()
        {
            base.SetDefaults();
            // Defaults: a sine at 1000 (0x3e8) repeated 50 times, with 50 FFT averages.
            this.SignalKind = SignalType.Sine;
            this.RepeatCount = 50;
            this.FrequencyHz = 0x3e8;
            this.fftMeasurement.AverageCount = 50;
            this.fftMeasurement.ReadOutTime = 60;
            this.fftMeasurement.AverageTime = 100;
            this.fftMeasurement.AverageCycles = 5;
            this.fftMeasurement.ReadOutTime = 40;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetupMeasurement()
        {
            base.SetupMeasurement();
            // The Hamming window is set after base setup, on every setup.
            this.fftMeasurement.FftWindow = FftWindow.Hamming;
        }

        /// <summary>
        /// These pass through to the FFT device, so callers can work out bin indexes and timing the
        /// same way the distortion calculation does.
        /// </summary>
        public int SingleMeasurementTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.fftMeasurement.SingleMeasurementTime;
            }
        }

        public double FrequencyStep
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.fftMeasurement.FrequencyStep;
            }
        }

        internal override ZenveNo.GeneralHardware.HitRem.MeasurementType MeasurementType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (ZenveNo.GeneralHardware.HitRem.MeasurementType) 0x70002;
            }
        }

        public override Type GetInterfaceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(ZenveNo.GeneralHardware.HitRem.IHarmonicDistortionMeasurement);
            }
        }

        public event FftMeasurementDelegate NewFftMeasurement;

        public event NewDistorsionMeasurementDelegate NewMeasurement;

        public event NewDistorsionMeasurementDelegate NewMeasurementAlternateCalculation;

        public event NewDistorsionMeasurementDelegate NewMeasurementAlternateCalculationIndB;
    }
}
