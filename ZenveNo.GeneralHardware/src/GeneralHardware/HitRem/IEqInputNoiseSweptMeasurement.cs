namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IEqInputNoiseSweptMeasurement : IHitRemBase
    {
    }
}
