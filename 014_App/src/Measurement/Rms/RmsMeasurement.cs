/*
 * Wraps a hardware RMS measurement device as the base's measurement device and republishes each
 * pair of values it reports through this object's own NewMeasurement event. Defaults select a
 * white-noise signal and a read-out time of 100.
 */
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware;
using HitRemMeasurement;

namespace Measurement.Rms
{
    internal class RmsMeasurement : HitRemMeasurementBase, ZenveNo.GeneralHardware.HitRem.IRmsMeasurement, IHitRemBase, ZenveNo.GeneralHardware.IMeasurement
    {
        private ZenveNo.HardwareControl.HitRem.IRmsMeasurement rmsMeasurement;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RmsMeasurement(ZenveNo.HitRemCore.MainHitRemLogic hitRemLogic)
            : base(hitRemLogic)
        {
            // The chained assignment makes the typed field and the base's MeasurementDevice the
            // same object.
            MeasurementDevice = rmsMeasurement = MeasurementControl.CreateMeasurement<ZenveNo.HardwareControl.HitRem.IRmsMeasurement>();
            // Uses += so any handlers already on the device stay subscribed alongside this one.
            rmsMeasurement.NewMeasurement += new SimpleMeasurementDelegate(OnNewMeasurement);
            // SetDefaults writes ReadOutTime through MeasurementDevice, so it is called only after
            // the device is assigned above.
            SetDefaults();
        }

        internal override ZenveNo.GeneralHardware.HitRem.MeasurementType MeasurementType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ZenveNo.GeneralHardware.HitRem.MeasurementType.Rms;
            }
        }

        public override System.Type GetInterfaceType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return typeof(ZenveNo.GeneralHardware.HitRem.IRmsMeasurement);
            }
        }

        public event SimpleMeasurementDelegate NewMeasurement;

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
            SignalKind = ZenveNo.GeneralHardware.HitRem.SignalType.WhiteNoise;
            // Runs after the base defaults, so if the base sets ReadOutTime it is overridden here.
            MeasurementDevice.ReadOutTime = 100;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnNewMeasurement(double value, double secondValue)
        {
            // With no subscribers, the values from the device are discarded.
            if (NewMeasurement != null)
            {
                NewMeasurement(value, secondValue);
            }
        }
    }
}
