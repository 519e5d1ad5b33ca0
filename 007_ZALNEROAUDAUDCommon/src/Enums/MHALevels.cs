/*
 * Level choices valued 0 to 4; Lin is 0 and so the default.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum MHALevels
    {
        Lin,
        Minus6,
        Minus12,
        Minus18,
        MinusHFE
    }
}
