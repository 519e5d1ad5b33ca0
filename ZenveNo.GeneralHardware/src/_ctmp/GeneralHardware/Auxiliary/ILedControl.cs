namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface ILedControl
    {
        void SetSingleColoredDiode(int index, LedState state, int color);
    }
}
