/*
 * How the hardware is reached: over USB or simulated.
 */
namespace ZenveNo.GeneralHardware
{
    public enum ConnectionType
    {
        Usb,
        Simulated,
    }
}
