/*
 * Kind of change to speech data; Added, as member zero, is the default.
 */
namespace ZALNERO.AUD.AUDData
{
    public enum SpeechDataChangeType
    {
        Added,
        Changed,
        Removed
    }
}
