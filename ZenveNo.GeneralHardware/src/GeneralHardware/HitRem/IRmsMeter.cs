using System.Collections.Generic;

namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Levels of extra transducers measured beside a measurement.</summary>
    public interface IRmsMeter
    {
        IList<InputTransducer> MeasuringTransducers { get; set; }
        event RmsMeterMeasurementDelegate RmsMeterMeasurement;
    }
}
