/*
 * Eight index codes, valued 0 to 7 in declaration order.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum TinnitusFunctionIndexParagraf
    {
        I,
        SC,
        C,
        SL,
        A,
        R,
        Q,
        E
    }
}
