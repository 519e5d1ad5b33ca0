/*
 * Names of the sound devices used for monitoring and talk forward, each with a change event.
 */
using System;

namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface ISoundDeviceSetup
    {
        String MonitorDevice { get; set; }
        String TalkForwardDevice { get; set; }
        event DeviceChangedDelegate MonitorDeviceChanged;
        event DeviceChangedDelegate TalkForwardDeviceChanged;
    }
}
