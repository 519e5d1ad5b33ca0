using ZenveNo.HardwareControl.HitRem;
using HitRemMeasurement;

namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// One curve measurement of a measurement sequence. It runs on its own hardware measurement
    /// (ControlMeasurement) with the settings of the measurement that owns the sequence.
    /// </summary>
    internal abstract class LinearizedMeasurementBase
    {
        protected readonly HitRemMeasurementBase Settings;
        protected readonly MainHitRemLogic MainLogic;
        private double referenceLevel;

        protected LinearizedMeasurementBase(HitRemMeasurementBase settings, MainHitRemLogic mainLogic)
        {
            Settings = settings;
            MainLogic = mainLogic;
        }

        public abstract MeasurementFlags Type { get; }

        public abstract IMeasurement ControlMeasurement { get; }

        public virtual void ConfigureMeasurement()
        {
        }

        /// <summary>The level the sequence is prepared with; it is the reference level of the curve.</summary>
        public void SetMeasurementTime(double level)
        {
            referenceLevel = level;
        }

        public virtual double ReferenceLevel()
        {
            return referenceLevel;
        }

        public virtual double GetSignalLevel()
        {
            return referenceLevel;
        }

        /// <summary>The measured level of a calibration curve.</summary>
        public virtual double Level()
        {
            return referenceLevel;
        }

        /// <summary>The output linearization this curve measured, or null.</summary>
        public virtual LinearizationCurve GetLinearization()
        {
            return null;
        }

        public virtual LinearizationCurve Linearization()
        {
            return GetLinearization();
        }

        public virtual LinearizationCurve GetCombinedCurve()
        {
            return GetLinearization() ?? new LinearizationCurve();
        }

        public virtual LinearizationCurve GetInterpolatedCurve()
        {
            return null;
        }

        public virtual double GetReferenceOffset()
        {
            return 0;
        }

        public virtual void ResetCache()
        {
        }
    }
}
