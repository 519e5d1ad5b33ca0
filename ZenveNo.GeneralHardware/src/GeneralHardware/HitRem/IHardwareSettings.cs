using System;
using System.Collections.Generic;

namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Settings of the HitRem hardware set-up kept outside the device.</summary>
    public interface IHardwareSettings
    {
        IEnumerable<string> AvailableWaveFiles { get; }
        OutputTransducer LeftOutput { get; }
        OutputTransducer RightOutput { get; }
        bool IsSupportedSuiteVersion(out Version supportedVersion);
    }
}
