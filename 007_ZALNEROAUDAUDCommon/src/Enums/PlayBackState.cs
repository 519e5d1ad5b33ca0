/*
 * Playback states; Stopped is 0 and so the default value.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum PlayBackState
    {
        Stopped,
        Playing,
        Pausing
    }
}
