using System;

namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>Port bits the output transducers own: pins, pin bank, switch and light routes.</summary>
    [Flags]
    internal enum PortMask
    {
        None = 0,
        Pin1 = 0x01,
        Pin2 = 0x02,
        Bank = 0x04,
        Switch = 0x08,
        RouteAB = 0x10,
        RouteCD = 0x20
    }
}
