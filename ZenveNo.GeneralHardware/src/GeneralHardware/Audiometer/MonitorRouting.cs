/*
 * The two routings a monitor output can be switched between.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum MonitorRouting
    {
        Routing1,
        Routing2,
    }
}
