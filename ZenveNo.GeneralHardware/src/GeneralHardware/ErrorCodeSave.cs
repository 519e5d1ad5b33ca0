/*
 * Outcome of a save: SUCCESS (0) or FAILED.
 */
namespace ZenveNo.GeneralHardware
{
    public enum ErrorCodeSave
    {
        SUCCESS,
        FAILED,
    }
}
