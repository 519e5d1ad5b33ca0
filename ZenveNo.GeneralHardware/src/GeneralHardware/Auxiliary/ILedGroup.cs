/*
 * Marker interface for an LED group that ILedControl returns by index.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface ILedGroup
    {
    }
}
