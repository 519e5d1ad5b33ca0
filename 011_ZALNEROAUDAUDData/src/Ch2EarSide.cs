/*
 * Ear side with an explicit None as member zero, so None is the default.
 */
namespace ZALNERO.AUD.AUDData
{
    public enum Ch2EarSide
    {
        None,
        Left,
        Right
    }
}
