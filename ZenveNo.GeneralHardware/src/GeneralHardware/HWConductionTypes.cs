/*
 * Conduction paths of a test, with none as the default value.
 */
namespace ZenveNo.GeneralHardware
{
    public enum HWConductionTypes
    {
        none,
        air,
        bone,
        freeField,
        insert,
    }
}
