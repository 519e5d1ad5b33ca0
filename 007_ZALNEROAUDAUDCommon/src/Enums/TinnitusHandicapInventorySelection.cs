/*
 * Answer choices valued in order: Yes is 0, Sometimes 1, No 2.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum TinnitusHandicapInventorySelection
    {
        Yes,
        Sometimes,
        No
    }
}
