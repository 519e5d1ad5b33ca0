/*
 * Positions P0 to P10, each valued by its own number.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum TinnitusFunctionIndexPosition
    {
        P0,
        P1,
        P2,
        P3,
        P4,
        P5,
        P6,
        P7,
        P8,
        P9,
        P10
    }
}
