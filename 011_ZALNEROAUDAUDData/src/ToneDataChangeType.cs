/*
 * Kind of tone data change passed to ToneDataChangedDelegate; Earside is a fourth kind besides
 * add, change and remove.
 */
namespace ZALNERO.AUD.AUDData
{
    public enum ToneDataChangeType
    {
        Added,
        Changed,
        Removed,
        Earside
    }
}
