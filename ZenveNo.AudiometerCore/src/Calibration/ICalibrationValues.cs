using System;
using System.Xml;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// Writes calibration points, one element for each output, signal, frequency and filter.
    /// </summary>
    public interface ICalibrationValues
    {
        object GetCalibrationElement(OutputTransducer output, SignalType signal, int frequency, FilterType filter);

        double GetCalibrationValue(object element);

        void SetCalibrationValue(object element, double value);

        void ApplyTransducerSetup();

        IFreeFieldSetup FreeFieldSetup { get; }

        event Action<XmlElement> CalibrationChanged;
    }
}
