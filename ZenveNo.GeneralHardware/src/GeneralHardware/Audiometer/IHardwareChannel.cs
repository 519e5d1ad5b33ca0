using System.Collections.Generic;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>The output side of a virtual channel: transducer, level range and sound state.</summary>
    public interface IHardwareChannel
    {
        OutputTransducer Output { get; set; }
        ExtendedRangeMode ExtendedRangeMode { get; }
        double MinLevel { get; }
        double MaxLevel { get; }
        IEnumerable<LevelInfo> MaxLevels { get; }
        event SoundChangeDelegate SoundChange;
        event VuMeterDelegate VuMeterData;
    }
}
