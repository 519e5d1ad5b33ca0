using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface IFftMultiInputsMeasurement : IMeasurement
    {
        FftMultiInputsMeasurementDelegate NewMeasurement { get; set; }
        FftMultiInputsMeasurementDelegate NewRawMeasurement { get; set; }
    }
}
