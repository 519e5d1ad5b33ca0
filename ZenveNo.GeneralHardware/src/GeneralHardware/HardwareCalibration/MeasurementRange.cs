/*
 * Flag values, where Type3 (0x3) has both the Type1 and Type2 bits set.
 */
using System;

namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    [Flags]
    public enum MeasurementRange
    {
        Type1 = 0x0001,
        Type2 = 0x0002,
        Type3 = 0x0003,
        ReferenceReal = 0x00050000,
    }
}
