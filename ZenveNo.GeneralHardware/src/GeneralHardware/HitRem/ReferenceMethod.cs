/*
 * Set through IHitRemBase.ReferenceMethod; None is 0 and the rest count up from 1 in order, so
 * inserting or moving a member renumbers every later one.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>How the reference level of a measurement is set.</summary>
    public enum ReferenceMethod
    {
        None = 0,
        A_PeakValue,
        Battery,
        CalibratedMicrophone,
        CalibratedTrueRms,
        Electrical,
        Equalization,
        EstimatedMaximum,
        External,
        FluctuatingLinearization,
        Manual,
        NoOutput,
        OnValue,
        Own,
        RmsSubstitution,
        SessionBased,
        Sound,
        SplAutoCal,
        Ear,
        RealEarUnoccludedAcuCoup,
        Coupler2Cc,
        Coupler2CcSubstitution,
        FirmwareCorrected,
    }
}
