using ZenveNo.HardwareControl.Hardware;

namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>Creates the hardware measurements and assigns the microphone inputs to channels.</summary>
    public interface IMeasurementControl
    {
        T CreateMeasurement<T>() where T : IMeasurement;
        int[] AssignInputs(params MicrophoneInput[] microphoneInputs);
        double LinearizationFrequencyStep { get; }
        double GeneralReferenceLevel { get; }
        void SetBatteryHardwareCalibration(int frequency, double magnitude, int phaseFrequency, double phase);
    }
}
