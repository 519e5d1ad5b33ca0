namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IFftMultiInputsMeasurement : IHitRemBase
    {
    }
}
