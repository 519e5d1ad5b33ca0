using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.Hardware;

namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>The reference channel of a hardware measurement: the output signal and its level control.</summary>
    public interface IReferenceControl : IMeasureInputControl
    {
        double ReferenceLevel { get; set; }
        double ReferenceTolerance { get; set; }
        ReferenceMethod ReferenceMethod { get; set; }
        int ManualReferenceValue { get; set; }
        IOutput Output { get; set; }
        IOutput SecondaryOutput { get; set; }
        double[] OutputLinearization { get; set; }
        byte[] SubstitutionData { get; set; }
        double ExtraLevel { get; }
        void Apply();
    }
}
