namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Level over time after a step between a low and a high input level.</summary>
    public interface IAttackReleaseMeasurement : IHitRemBase
    {
        double LowLevel { get; set; }
        double HighLevel { get; set; }
        int PreStimulusTime { get; set; }
        int MeasurementTime { get; set; }
        int Resolution { get; set; }
        event AttackReleaseMeasurementDelegate NewMeasurement;
    }
}
