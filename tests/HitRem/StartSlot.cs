using ZenveNo.GeneralHardware;

namespace Tests.HitRem
{
    /// <summary>
    /// The adapter's single start slot as it works once its connection and licence check has passed.
    /// </summary>
    internal class StartSlot : IMeasurementLogic
    {
        public IMeasurement ActiveMeasurement { get; private set; }

        public bool RequestStart(IMeasurement measurement)
        {
            if (ActiveMeasurement != null && ActiveMeasurement != measurement)
                return false;
            ActiveMeasurement = measurement;
            return true;
        }

        public bool RequestStart(IMonitorActivity activity)
        {
            return true;
        }

        public void StopMeasurement(IMeasurement measurement)
        {
            if (ActiveMeasurement == measurement)
                ActiveMeasurement = null;
        }
    }
}
