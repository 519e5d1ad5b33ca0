using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.HitRem;

namespace AudiometerHardwareAdapter
{
    /// <summary>
    /// The HitRem hardware settings of a Thor device: it has no recorded wave files and no fixed
    /// HitRem outputs, so no HitRem suite version is supported on it.
    /// </summary>
    internal class HitRemSettings : IHardwareSettings
    {
        public IEnumerable<string> AvailableWaveFiles
        {
            get { return new string[0]; }
        }

        public OutputTransducer LeftOutput
        {
            get { return OutputTransducer.None; }
        }

        public OutputTransducer RightOutput
        {
            get { return OutputTransducer.None; }
        }

        public bool IsSupportedSuiteVersion(out Version supportedVersion)
        {
            supportedVersion = null;
            return false;
        }
    }
}
