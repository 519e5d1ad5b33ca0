/*
 * Page selector; All is 2, after the two single pages.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum TinnitusFunctionIndexPage
    {
        Page1,
        Page2,
        All
    }
}
