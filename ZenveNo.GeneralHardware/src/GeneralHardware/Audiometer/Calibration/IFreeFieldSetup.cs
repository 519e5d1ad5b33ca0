/*
 * Calibration node describing the free-field speaker arrangement and the supported transducer
 * types, and giving the speaker angle for an output transducer.
 */
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Audiometer;

namespace ZenveNo.GeneralHardware.Audiometer.Calibration
{
    /// <summary>How the free-field speakers are set up.</summary>
    public interface IFreeFieldSetup : ICalibrationNode
    {
        FreeFieldConfiguration FreeFieldConfiguration { get; set; }
        IEnumerable<TransducerType> SupportedTypes { get; set; }
        int GetFreeFieldAngle(OutputTransducer output);
    }
}
