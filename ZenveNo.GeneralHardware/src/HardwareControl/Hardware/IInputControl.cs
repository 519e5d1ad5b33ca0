/*
 * Lists the hardware inputs, by index or in sequence, with the supported signals and microphone
 * inputs.
 */
using System.Collections.Generic;

namespace ZenveNo.HardwareControl.Hardware
{
    public interface IInputControl
    {
        IInput this[int index] { get; }
        IEnumerable<IInput> Inputs { get; }
        IEnumerable<SignalType> SupportedSignals { get; }
        MicrophoneInput[] SupportedInputs { get; }
        int NumberOfInputChannels { get; }
    }
}
