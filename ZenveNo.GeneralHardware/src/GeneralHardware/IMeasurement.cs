/*
 * What every measurement offers: an id such as a MeasurementType value, a running flag, start and
 * stop, feature queries and an end event.
 */
using System;

namespace ZenveNo.GeneralHardware
{
    public interface IMeasurement
    {
        int MeasurementId { get; }
        Type GetInterfaceType { get; }
        bool Running { get; }
        void Start();
        void Stop();
        bool GetFeatureSupported(string feature);
        event EndMeasurementDelegate EndMeasurement;
    }
}
