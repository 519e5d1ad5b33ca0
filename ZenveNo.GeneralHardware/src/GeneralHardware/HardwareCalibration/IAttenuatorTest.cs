/*
 * Production attenuator test run as a measurement. It lists the supported test signals, input
 * transducers and output transducers; exposes arrays of input and output attenuators, monitor and
 * talk back levels, and the monitor and assistant monitor outputs; and reports FFT results through
 * NewFft, together with the FFT frequency step, point count and active state.
 */
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    /// <summary>The attenuator test of the production calibration.</summary>
    public interface IAttenuatorTest : IMeasurement
    {
        IEnumerable<TestSignal> SupportedSignals { get; }
        DirectInputTransducer[] SupportedInputs { get; }
        DirectOutputTransducer[] SupportedOutputs { get; }
        IInputAttenuator[] Inputs { get; }
        IOutputAttenuator[] Outputs { get; }
        double MonitorLevel { get; set; }
        double TalkBackLevel { get; set; }
        IMonitorOutput MonitorOutput { get; }
        IMonitorOutput AssistantMonitorOutput { get; }
        double FftFrequencyStep { get; }
        int FftPoints { get; }
        bool FftActive { get; }
        event FftMultiInputsMeasurementDelegate NewFft;
    }
}
