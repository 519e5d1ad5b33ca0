/*
 * An enumeration with a single value, UnknownStandard.
 */
namespace ZALNERO.AUD.AUDLogic
{
    public enum StandardType
    {
        UnknownStandard
    }
}
