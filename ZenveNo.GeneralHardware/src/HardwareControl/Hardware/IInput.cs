/*
 * One numbered hardware input with a selectable microphone input and calibration entries.
 */
namespace ZenveNo.HardwareControl.Hardware
{
    public interface IInput
    {
        int Index { get; }
        MicrophoneInput Input { get; set; }
        void SetHardwareCalibration(short channel, double calibrationLevel, short value);
    }
}
