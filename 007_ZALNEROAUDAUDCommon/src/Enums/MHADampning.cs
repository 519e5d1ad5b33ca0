/*
 * Damping settings in declaration order, None as 0 up to Twentyfour as 4.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum MHADampning
    {
        None,
        Six,
        Twelve,
        Eighteen,
        Twentyfour
    }
}
