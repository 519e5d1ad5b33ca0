namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IInputOutputMeasurement : IHitRemBase
    {
    }
}
