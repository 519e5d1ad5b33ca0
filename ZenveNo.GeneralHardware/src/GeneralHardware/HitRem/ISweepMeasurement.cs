namespace ZenveNo.GeneralHardware.HitRem
{
    public interface ISweepMeasurement : IHitRemBase
    {
    }
}
