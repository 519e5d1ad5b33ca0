namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IRecorder
    {
    }
}
