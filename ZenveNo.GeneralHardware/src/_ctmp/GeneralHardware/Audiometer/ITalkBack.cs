namespace ZenveNo.GeneralHardware.Audiometer
{
    public interface ITalkBack
    {
    }
}
