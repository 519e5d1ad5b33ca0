/*
 * Standard selection with two members; Ansi is 0, the default.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum Standard
    {
        Ansi,
        Ice
    }
}
