namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IIntermodulatedDistortionMeasurement : IHitRemBase
    {
    }
}
