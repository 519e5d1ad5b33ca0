namespace ZenveNo.GeneralSuiteAndModuleInterface
{
    public enum EarSide
    {
        Undefined = -1,
        Left,
        Right,
        Both,
        None,
        Bilateral,
        Binaural,
        LeftEar,
        RightEar,
        NA,
        NotInitializated,
        RightLeft,
        Stereo,
    }
}
