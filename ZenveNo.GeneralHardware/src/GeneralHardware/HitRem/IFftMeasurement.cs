namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IFftMeasurement : IHitRemBase
    {
    }
}
