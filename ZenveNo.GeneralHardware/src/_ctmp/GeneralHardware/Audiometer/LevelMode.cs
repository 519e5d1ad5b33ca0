namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum LevelMode
    {
        HL,
    }
}
