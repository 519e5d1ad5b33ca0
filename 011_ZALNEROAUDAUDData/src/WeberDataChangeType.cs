/*
 * Kind of change to Weber data; Added, as member zero, is the default.
 */
namespace ZALNERO.AUD.AUDData
{
    public enum WeberDataChangeType
    {
        Added,
        Changed,
        Removed
    }
}
