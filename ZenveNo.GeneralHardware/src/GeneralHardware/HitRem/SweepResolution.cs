namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Steps per octave of a sweep; the value is the resolution given to OctaveFrequencies.GetStep.</summary>
    public enum SweepResolution
    {
        NormalSweep = 1,
        PerThird = 3,
        OctaveStep1_6 = 6,
        OctaveStep1_12 = 12,
        OctaveStep1_24 = 24,
    }
}
