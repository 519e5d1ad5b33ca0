/*
 * Line index L1 to L4, valued 0 to 3 in declaration order.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum TinnitusFunctionIndexLine
    {
        L1,
        L2,
        L3,
        L4
    }
}
