/*
 * Hardware and firmware versions, plus further named versions listed by AdditionalVersions and
 * read by name.
 */
using System;
using System.Collections.Generic;

namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IVersionInfo
    {
        Version HardwareVersion { get; }
        Version FirmwareVersion { get; }
        IEnumerable<string> AdditionalVersions { get; }
        Version ReadAdditionalVersion(string name);
    }
}
