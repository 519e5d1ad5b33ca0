namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>A hardware measurement that sends the reference data it recorded (RMS substitution).</summary>
    public interface ISubstitutionReferenceControl
    {
        bool SendsReferenceData { get; }
    }
}
