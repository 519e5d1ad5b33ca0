/*
 * Runs an input/output level measurement that steps the stimulus from StartLevel to StopLevel and
 * reports a measured value paired with each level. Start and stop levels live on the hardware
 * measurement object. Resolution and stimulus speed are kept here and turned into the point count
 * and read-out time in SetupMeasurement. The constructor creates the hardware measurement, hooks
 * its callback and loads defaults. Results flow from the hardware callback through
 * OnNewMeasurement to NewMeasurement subscribers.
 */
using ZenveNo.GeneralHardware.HitRem;
using System;
using System.Runtime.CompilerServices;
using HitRemMeasurement;

namespace App.Measurements.SimpleInputOutput {
    using ZenveNo.HitRemCore;
    using ZenveNo.GeneralHardware;
    using ZenveNo.HardwareControl.Hardware;
    using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;
    internal class InputOutputMeasurement : HitRemMeasurementBase, IInputOutputMeasurement {
        private ZenveNo.HardwareControl.HitRem.IInputOutputMeasurement measurement;
        private double stimulusSpeed;
        /// <summary>
        /// Level step between points, in the same units as StartLevel and StopLevel. Together with
        /// StimulusSpeed it sets the read-out time per point.
        /// </summary>
        public double resolutionStep = 0;
        public double Resolution {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return resolutionStep; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { resolutionStep = value; }
        }
        public double StartLevel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.measurement.StartLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.measurement.StartLevel = value; }
        }
        public double StopLevel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.measurement.StopLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.measurement.StopLevel = value; }
        }
        /// <summary>
        /// Rate of level change used to derive the per-point read-out time in milliseconds,
        /// computed as resolution / speed * 1000.
        /// </summary>
        public double StimulusSpeed {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return stimulusSpeed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { stimulusSpeed = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InputOutputMeasurement(MainHitRemLogic logic) : base(logic) {
            // Created before SetDefaults because the defaults write StartLevel and StopLevel to
            // this object.
            this.MeasurementDevice = this.measurement = MeasurementControl.CreateMeasurement<ZenveNo.HardwareControl.HitRem.IInputOutputMeasurement>();
            this.measurement.NewMeasurement = OnNewMeasurement;
            this.SetDefaults();
        }
        internal override MeasurementType MeasurementType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return MeasurementType.HitRem_InputOutput; }
        }
        #region Measurements
        private SimpleMeasurementDelegate newMeasurement;
        public event SimpleMeasurementDelegate NewMeasurement {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { SimpleMeasurementDelegate current = this.newMeasurement; SimpleMeasurementDelegate previous; do { previous = current; SimpleMeasurementDelegate combined = (SimpleMeasurementDelegate)Delegate.Combine(previous, value); current = System.Threading.Interlocked.CompareExchange(ref this.newMeasurement, combined, previous); } while ((object)current != (object)previous); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { SimpleMeasurementDelegate current = this.newMeasurement; SimpleMeasurementDelegate previous; do { previous = current; SimpleMeasurementDelegate combined = (SimpleMeasurementDelegate)Delegate.Remove(previous, value); current = System.Threading.Interlocked.CompareExchange(ref this.newMeasurement, combined, previous); } while ((object)current != (object)previous); }
        }
        #endregion
        public override Type GetInterfaceType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return typeof(IInputOutputMeasurement); }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetFeatureSupported(string feature) {
            return base.GetFeatureSupported(feature);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetupMeasurement() {
            base.SetupMeasurement();
            // The point count includes both end levels: adding 1.5 before truncation rounds the
            // quotient to the nearest integer and adds one. With the defaults, (80 - 40) / 1 + 1.5
            // = 41.5, which gives 41 points.
            int pointCount = (int)((this.measurement.StopLevel - this.measurement.StartLevel) / resolutionStep + 1.5);
            this.measurement.MeasurePoints = pointCount;
            ((ZenveNo.HardwareControl.HitRem.IMeasurement)this.measurement).ReadOutTime = Convert.ToInt32(resolutionStep / stimulusSpeed * 1000);
            switch (SignalKind) {
                case SignalType.Sine:
                    this.MeasurementDevice.AverageTime = 100;
                    this.MeasurementDevice.AverageCycles = 10;
                    // For sine, the averaging time may not exceed the per-point read-out time;
                    // with the defaults, 100 is clamped to 50.
                    if (this.MeasurementDevice.AverageTime > ((ZenveNo.HardwareControl.HitRem.IMeasurement)this.measurement).ReadOutTime) 
                        this.MeasurementDevice.AverageTime = ((ZenveNo.HardwareControl.HitRem.IMeasurement)this.measurement).ReadOutTime;
                    break;
                // Narrow-band noise gets double the averaging time and cycles, and its averaging
                // time is not clamped to the read-out time.
                case SignalType.NarrowBandNoise:
                    this.MeasurementDevice.AverageTime = 200;
                    this.MeasurementDevice.AverageCycles = 20;
                    break;
                default:
                    this.MeasurementDevice.AverageTime = 100;
                    this.MeasurementDevice.AverageCycles = 10;
                    break;
            }
            // Settling values are the same for every signal kind.
            this.MeasurementDevice.SettleTime = 1;
            this.MeasurementDevice.SettleCycles = 2;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDefaults() {
            base.SetDefaults();
            SignalKind = SignalType.Sine;
            FrequencyHz = 1000;
            measurement.StartLevel = 40.0;
            measurement.StopLevel = 80.0;
            resolutionStep = 1.0;
            stimulusSpeed = 20.0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNewMeasurement(double level, double value) {
            // The hardware callback is forwarded only when a handler is subscribed.
            if (newMeasurement != null) {
                newMeasurement(level, value);
            }
        }
    }
}
