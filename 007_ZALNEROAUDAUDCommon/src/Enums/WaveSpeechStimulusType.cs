/*
 * Stimulus kinds; Unknown is 0, so an unset value reads Unknown.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum WaveSpeechStimulusType
    {
        Unknown,
        SingleSyllabicWord,
        MultiSyllabicWord,
        SingleSyllabicNumber,
        MultiSyllabicNumber,
        Sentence
    }
}
