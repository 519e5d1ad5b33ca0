/*
 * Modules a session can belong to, with None as the default.
 */
namespace ZenveNo.GeneralHardware.DeviceSync
{
    public enum ModuleId
    {
        None,
        Audiometry,
    }
}
