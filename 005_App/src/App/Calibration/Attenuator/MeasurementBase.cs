/*
 * Base for calibration measurements that share one measurement logic. Start asks the logic for
 * leave. If refused, it throws MeasurementRunningException naming the active measurement;
 * otherwise it marks itself running. Stop clears the flag and then tells the logic. MeasurementId
 * is the subclass's MeasurementType cast to an integer.
 */
namespace App.Calibration.Attenuator
{
    using System;
    using ZenveNo.GeneralHardware;
    using ZenveNo.HardwareControl;
    using MeasurementType = ZenveNo.GeneralHardware.HitRem.MeasurementType;

    /// <summary>
    /// A calibration measurement on the hardware control: started only when the measurement logic
    /// grants it, operational from then until it is stopped.
    /// </summary>
    internal abstract class MeasurementBase : IMeasurement
    {
        protected readonly IMeasurementLogic measurementLogic;
        protected readonly IHardwareControl hardwareControl;
        protected bool isOperational;

        protected MeasurementBase(IMeasurementLogic logic, IHardwareControl hardwareControl)
        {
            measurementLogic = logic;
            this.hardwareControl = hardwareControl;
        }

        public int MeasurementId
        {
            get { return (int)MeasurementType; }
        }

        public abstract Type GetInterfaceType { get; }

        protected abstract MeasurementType MeasurementType { get; }

        /// <summary>
        /// A subclass reports no features unless it overrides this.
        /// </summary>
        public virtual bool GetFeatureSupported(string feature)
        {
            return false;
        }

        public bool Running
        {
            get { return isOperational; }
        }

        public virtual void Start()
        {
            // A refusal leaves isOperational unchanged, so a refused Start does not make Running
            // true.
            if (!measurementLogic.RequestStart(this))
                throw new MeasurementRunningException(measurementLogic.ActiveMeasurement, this);
            isOperational = true;
        }

        public virtual void Stop()
        {
            // Running is already false before the logic hears of the stop.
            isOperational = false;
            measurementLogic.StopMeasurement(this);
        }

        public event EndMeasurementDelegate EndMeasurement;
    }
}
