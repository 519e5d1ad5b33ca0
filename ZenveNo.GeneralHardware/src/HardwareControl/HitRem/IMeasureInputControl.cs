using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.Hardware;

namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>One hardware input used for measuring, with its calibration and level range.</summary>
    public interface IMeasureInputControl
    {
        IInput Input { get; set; }
        void SendCalibration(CorrectionCurve correction);
        void SetMaxLevel(MaxLevels maxLevels);
    }
}
