using System.Collections.Generic;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// Maximum levels set by the user for one transducer type, used instead of the standard's.
    /// </summary>
    public interface ICustomStandard
    {
        bool Active { get; set; }

        void SetMaximumLevels(TransducerType transducerType, IEnumerable<LevelInfo> maximumLevels);

        IEnumerable<LevelInfo> GetMaxLevels(TransducerType transducerType);

        int GetSpeechReservedRange(TransducerType transducerType);
    }
}
