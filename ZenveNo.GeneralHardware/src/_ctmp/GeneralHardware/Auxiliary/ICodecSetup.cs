namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface ICodecSetup
    {
    }
}
