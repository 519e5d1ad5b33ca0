/*
 * Level meter fed from an analog input or from a wave-file signal, reporting levels through
 * VuMeterData.
 */
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;

namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IVuMeter
    {
        void SetAnalogInput(IInput input, IOutput output);
        void SetWaveFileInput(SignalType type, IOutput output);
        bool Active { get; set; }
        event VuMeterDataDelegate VuMeterData;
    }
}
