using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.HardwareControl.Audiometer
{
    /// <summary>The hearing-loss and transducer filter of one audiometer channel.</summary>
    public interface IFilter
    {
        FilterType Filter { get; set; }
        TransducerType TransducerType { get; set; }
        Coupler Coupler { get; set; }
        void SetHearingLossLevel(int index, double level);
        void Apply();
    }
}
