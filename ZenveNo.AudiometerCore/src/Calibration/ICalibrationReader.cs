using System.Collections.Generic;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using HardwareOutputTransducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// Reads the stored calibration: the level in dB SPL that an output gives at 0 dB attenuation.
    /// </summary>
    public interface ICalibrationReader
    {
        double GetCalibrationValue(OutputTransducer output, SignalType signal, int frequency, FilterType filter);

        IEnumerable<int> GetFrequencies(OutputTransducer output, SignalType signal, FilterType filter);

        TransducerType GetTransducerType(OutputTransducer output);

        ITransducerSetup GetTransducerSetup(OutputTransducer output);

        HardwareOutputTransducer GetOutputTransducer(OutputTransducer output);

        int GetFreeFieldAngle(OutputTransducer output);

        IFreeFieldSetup FreeFieldSetup { get; }
    }
}
