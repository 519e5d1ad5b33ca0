namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IVersionInfo
    {
    }
}
