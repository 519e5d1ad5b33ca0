namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Equivalent input noise: the signal level with a tone and the noise level in silence.</summary>
    public interface IEqInputNoiseMeasurement : IHitRemBase
    {
        EqInputNoiseType EqInputNoiseType { get; set; }
        int SilentTime { get; set; }
        event SimpleMeasurementDelegate NewSignalMeasurement;
        event EqInputNoiseMeasurementDelegate NewSilentMeasurement;
    }
}
