namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IHarmonicDistortionMeasurement : IHitRemBase
    {
    }
}
