/*
 * Syllable kinds, valued in order: Single is 0, Multi is 1.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum WaveSpeechSyllabicTypes
    {
        Single,
        Multi
    }
}
