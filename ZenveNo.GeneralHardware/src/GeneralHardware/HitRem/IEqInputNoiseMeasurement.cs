namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IEqInputNoiseMeasurement : IHitRemBase
    {
    }
}
