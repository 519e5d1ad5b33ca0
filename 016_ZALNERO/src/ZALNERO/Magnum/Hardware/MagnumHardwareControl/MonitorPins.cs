/*
 * Gives pin bit masks for monitor, input select and two ports, where three of the enums carry
 * Flags so their values can be combined with bitwise OR.
 */
using System;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl
{
    [Flags]
    public enum MonitorPins
    {
        None = 0,
        Mux1 = 1 << 0,
        Mux2 = 1 << 1,
        Mux3 = 1 << 2,
        Mux4 = 1 << 3,
        Hp1 = 1 << 4,
        Hp2 = 1 << 5,
        LedSelect = 1 << 6,
    };

    /// <summary>
    /// InputSelectPins has no Flags attribute, although each member is a single bit (6, 5, 3 and
    /// 0).
    /// </summary>
    public enum InputSelectPins
    {
        CH1_GAIN = 1 << 6,
        CH2_GAIN = 1 << 5,
        INS_R_ON = 1 << 3,
        INS_L_ON = 1 << 0,
    };

    [Flags]
    public enum PortAPins
    {
        L_AC_ENABLE = 1 << 0,
        R_AC_ENABLE = 1 << 1,
        L_FF_ENABLE = 1 << 2,
        R_FF_ENABLE = 1 << 3,
    };

    [Flags]
    public enum PortBPins
    {
        L_INSITU_ENABLE = 1 << 0,
        R_INSITU_ENABLE = 1 << 1,
        BONE_AMP_ON     = 1 << 2,
        ANALOG_ON       = 1 << 3
    };
}
