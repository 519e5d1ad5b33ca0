/*
 * Wraps a hardware single-frequency measurement device as the base's measurement device and
 * republishes each index, frequency and value it reports through this object's NewMeasurement
 * event. Defaults select a white-noise signal and a read-out time of 100.
 */
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware;
using HitRemMeasurement;


namespace Measurement.SingleFrequency
{
    internal class SingleFrequencyMeasurement : HitRemMeasurementBase, ZenveNo.GeneralHardware.HitRem.ISingleFrequencyMeasurement, IHitRemBase, ZenveNo.GeneralHardware.IMeasurement
    {
        private ZenveNo.HardwareControl.HitRem.ISingleFrequencyMeasurement frequencyMeasurement;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SingleFrequencyMeasurement(ZenveNo.HitRemCore.MainHitRemLogic hitRemLogic)
            : base(hitRemLogic)
        {
            // The chained assignment makes the typed field and the base's MeasurementDevice the
            // same object.
            MeasurementDevice = frequencyMeasurement = MeasurementControl.CreateMeasurement<ZenveNo.HardwareControl.HitRem.ISingleFrequencyMeasurement>();
            // Plain assignment replaces any handler already on the device, so this object becomes
            // its only receiver.
            frequencyMeasurement.NewMeasurement = new FrequencyMeasurementDelegate(OnNewMeasurement);
            // SetDefaults writes ReadOutTime through frequencyMeasurement, so the device must be
            // assigned before this call.
            SetDefaults();
        }

        public event FrequencyMeasurementDelegate NewMeasurement;

        internal override ZenveNo.GeneralHardware.HitRem.MeasurementType MeasurementType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ZenveNo.GeneralHardware.HitRem.MeasurementType.SingleFrequency;
            }
        }

        public override System.Type GetInterfaceType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return typeof(ZenveNo.GeneralHardware.HitRem.ISingleFrequencyMeasurement);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetFeatureSupported(string feature)
        {
            // Defers entirely to the base; this class adds no features of its own.
            return base.GetFeatureSupported(feature);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void SetDefaults()
        {
            base.SetDefaults();
            // Runs after the base defaults, so if the base sets the signal kind or read-out time
            // they are overridden here.
            SignalKind = ZenveNo.GeneralHardware.HitRem.SignalType.WhiteNoise;
            ((ZenveNo.HardwareControl.HitRem.IMeasurement)frequencyMeasurement).ReadOutTime = 100;
        }

        /// <summary>
        /// Virtual so a derived class can change or extend how device results are relayed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnNewMeasurement(int index, double frequency, double value)
        {
            // With no subscribers, the values from the device are discarded.
            if (NewMeasurement != null)
            {
                NewMeasurement(index, frequency, value);
            }
        }
    }
}
