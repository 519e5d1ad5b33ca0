namespace ZenveNo.GeneralHardware.Auxiliary
{
    public enum Key
    {
        F1,
    }
}
