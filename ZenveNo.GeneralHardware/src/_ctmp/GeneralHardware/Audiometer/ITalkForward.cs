namespace ZenveNo.GeneralHardware.Audiometer
{
    public interface ITalkForward
    {
    }
}
