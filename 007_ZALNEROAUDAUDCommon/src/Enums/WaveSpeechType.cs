/*
 * Speech material kinds, Numbers through Unsynch, valued 0 to 3.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum WaveSpeechType
    {
        Numbers,
        Words,
        Sentences,
        Unsynch
    }
}
