/*
 * Which channels a monitor output carries: none, one or both.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum MonitorOutput
    {
        None,
        Channel1,
        Channel2,
        Both,
    }
}
