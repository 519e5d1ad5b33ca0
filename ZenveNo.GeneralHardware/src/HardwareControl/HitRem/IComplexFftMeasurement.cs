namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>An FFT measurement that reports the output and input spectra and their difference.</summary>
    public interface IComplexFftMeasurement : IFftMeasurement
    {
        new ComplexFftMeasurementDelegate NewMeasurement { get; set; }
        new ComplexFftMeasurementDelegate NewRawMeasurement { get; set; }
    }
}
