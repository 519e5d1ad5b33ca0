/*
 * Ways a signal is presented, valued 0 to 12 in declaration order; Manual is 0 and so the default.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum PresentationState
    {
        Manual,
        Reverse,
        Simultanious,
        Alternate,
        Continuous,
        Interrupted,
        Pulse,
        Warble,
        Off,
        ExternaOnChannel1,
        ExternaOnChannel2,
        InternaOnChannel1,
        InternaOnChannel2
    }
}
