/*
 * Lists device event codes for tone switch, patient response and battery status changes.
 */
namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl
{
    public enum Event
    {
        ToneSwitchChanged    = 0x1200,
        PatientResponse      = 0x1401,
        BatteryStatusChanged = 0x1480,
    };
}
