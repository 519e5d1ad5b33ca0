/*
 * Filter modes, valued 0 to 2 in declaration order.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum FilterMode
    {
        Linear,
        FF_Equiv,
        Non_Linear
    }
}
