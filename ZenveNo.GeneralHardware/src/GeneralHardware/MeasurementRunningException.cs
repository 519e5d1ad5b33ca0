using System;

namespace ZenveNo.GeneralHardware
{
    /// <summary>Thrown when a measurement asks to start while another one holds the device.</summary>
    public class MeasurementRunningException : Exception
    {
        public MeasurementRunningException(IMeasurement runningMeasurement, IMeasurement requestingMeasurement)
        {
            RunningMeasurement = runningMeasurement;
            RequestingMeasurement = requestingMeasurement;
        }

        public IMeasurement RunningMeasurement { get; private set; }

        public IMeasurement RequestingMeasurement { get; private set; }
    }
}
