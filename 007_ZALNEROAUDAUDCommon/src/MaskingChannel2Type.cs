/*
 * Masking modes; NotAvalible is 0, so an unset value reads NotAvalible.
 */
namespace ZALNERO.AUD.AUDCommon
{
    public enum MaskingChannel2Type
    {
        NotAvalible,
        Manual,
        Reverse,
        Simultaneous,
        Alternated
    }
}
