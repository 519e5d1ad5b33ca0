/*
 * Current power source, battery or external, with a change event.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IPower
    {
        PowerStatus PowerStatus { get; }
        event PowerStatusChangedDelegate PowerStatusChanged;
    }
}
