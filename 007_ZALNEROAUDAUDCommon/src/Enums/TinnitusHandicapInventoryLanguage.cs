/*
 * Seven numbered language slots valued 0 to 6, then Unassigned as 7.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum TinnitusHandicapInventoryLanguage
    {
        Language1,
        Language2,
        Language3,
        Language4,
        Language5,
        Language6,
        Language7,
        Unassigned
    }
}
