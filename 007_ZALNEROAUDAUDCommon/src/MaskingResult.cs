/*
 * Three-way result valued in order: No 0, Yes 1, Maybe 2.
 */
namespace ZALNERO.AUD.AUDCommon
{
    public enum MaskingResult
    {
        No,
        Yes,
        Maybe
    }
}
