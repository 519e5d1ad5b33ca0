/*
 * Lists device command codes as 16-bit hex values, where related commands share a high byte, such
 * as codec register read at 0x0400 and write at 0x0410.
 */
namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl
{
    public enum Command
    {
        Ping                 = 0x0000,
        GetBulkBufferSizes   = 0x0001,
        GetFirmwareVersion   = 0x0100,
        SetLedState          = 0x0201,
        GetBatteryCapacity   = 0x0300,

        ReadCodecReg         = 0x0400,
        WriteCodecReg        = 0x0410,
        SetOutput            = 0x0500,
        SetInput             = 0x0510,
        SetMonitor           = 0x0520,
        SetOutputLevel       = 0x0600,
        SetFixedAttDampning  = 0x0610,
        
        SendFilterDataToCodec = 0x0700,

        /// <summary>
        /// SetFirmware and SetCalibartionData have the top bit set (0x8000, 0x8800), while
        /// GetCalibrationData uses 0x4800 without it.
        /// </summary>
        SetFirmware          = 0x8000,
        SetCalibartionData   = 0x8800,
        GetCalibrationData = 0x4800,
        TestPlay             = 0xa001
    };
}
