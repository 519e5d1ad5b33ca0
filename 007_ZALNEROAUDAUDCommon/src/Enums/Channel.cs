/*
 * Selects audiometer channel one, channel two, or several channels together.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum Channel
    {
        Ch1,
        Ch2,
        Multi
    }
}
