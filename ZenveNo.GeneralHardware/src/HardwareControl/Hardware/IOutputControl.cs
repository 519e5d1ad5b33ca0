/*
 * Hardware outputs by index or in sequence, the supported transducers, the wave-file player and a
 * map from transducer to fixed channel number.
 */
using System.Collections.Generic;

namespace ZenveNo.HardwareControl.Hardware
{
    public interface IOutputControl
    {
        IOutput this[int index] { get; }
        IEnumerable<IOutput> Outputs { get; }
        OutputTransducer[] SupportedOutputs { get; }
        int NumberOfOutputChannels { get; }
        IWaveFileControl WaveFile { get; }
        IDictionary<OutputTransducer, int> FixedChannelMapping { get; }
    }
}
