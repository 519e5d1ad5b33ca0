/*
 * One input of the attenuator test: transducer choice, damping up to MaximumDamping, an FFT
 * switch, and monitoring start and stop with VU meter data.
 */
using ZenveNo.GeneralHardware.Audiometer;

namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface IInputAttenuator
    {
        DirectInputTransducer Input { get; set; }
        double Damping { get; set; }
        double MaximumDamping { get; }
        bool MeasureFft { get; set; }
        void StartMonitoring();
        void StopMonitoring();
        event VuMeterDelegate VuMeterData;
    }
}
