/*
 * Masking helper modes; Off is 0, so it is the default.
 */
namespace ZALNERO.AUD.AUDCommon
{
    public enum MaskingHelperType
    {
        Off,
        Help,
        Automatic
    }
}
