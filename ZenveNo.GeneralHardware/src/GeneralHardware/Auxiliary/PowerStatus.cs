/*
 * Power source of the device, as IPower reports it.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    public enum PowerStatus
    {
        Battery,
        External,
    }
}
