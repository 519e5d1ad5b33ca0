namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum FilterType
    {
        Undefined = 0,
        FFEquiv = 1,
        FreeField = 2,
        Hearingloss = 3,
        Linear = 4,
        NonLinear = 5,
        Standard = 6,
        Unweighted = 7,
        FlatLinear = 8,
        FlatNonLinear = 9,
        AboveHFLimitLinear = 10,
        AboveHFLimitNonLinear = 11,
    }
}
