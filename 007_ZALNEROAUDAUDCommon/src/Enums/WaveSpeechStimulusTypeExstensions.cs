/*
 * Sorts each WaveSpeechStimulusType into a speech material (numbers, words or sentences) and a
 * syllable count (single or multi). GetWaveSpeechType and GetWaveSpeechSyllabicType return these
 * as WaveSpeechType and WaveSpeechSyllabicTypes. The two SRT methods return them as SpeechMaterial
 * and Syllabic. The four methods are independent switches with no shared state or call order. The
 * first pair sends unlisted values to Numbers and Single, while the SRT pair sends them to
 * Undefined.
 */
using System;
using ZenveNo.Logic.Tools;
using ZALNERO.AUD.AUDCommon.Properties;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using System.Runtime.CompilerServices;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    /// <summary>
    /// Extensions the WaveSpeechType enumeration 
    /// </summary>
    public static class WaveSpeechStimulusTypeExstensions
    {
        /// <summary>
        /// Gets the wave speech type.
        /// </summary>
        /// <param name="value">The value.</param>
        public static WaveSpeechType GetWaveSpeechType(this WaveSpeechStimulusType value)
        {
            // Stimuli are grouped by material only, so MultiSyllabicNumber and
            // SingleSyllabicNumber both give Numbers; the syllable count must be read separately
            // through GetWaveSpeechSyllabicType.
            switch (value)
            {
                case WaveSpeechStimulusType.MultiSyllabicNumber:
                    return WaveSpeechType.Numbers;

                case WaveSpeechStimulusType.MultiSyllabicWord:
                    return WaveSpeechType.Words;

                case WaveSpeechStimulusType.Sentence:
                    return WaveSpeechType.Sentences;

                case WaveSpeechStimulusType.SingleSyllabicNumber:
                    return WaveSpeechType.Numbers;

                case WaveSpeechStimulusType.SingleSyllabicWord:
                    return WaveSpeechType.Words;

                // Unknown is not listed in this switch, so it and any other unlisted value land
                // here as Numbers, indistinguishable from a real number stimulus.
                default:
                    return WaveSpeechType.Numbers;
            }
        }

        /// <summary>
        /// Converts to sbyllabic type.
        /// </summary>
        /// <param name="value">The value.</param>
        public static WaveSpeechSyllabicTypes GetWaveSpeechSyllabicType(this WaveSpeechStimulusType value)
        {
            switch (value)
            {
                case WaveSpeechStimulusType.MultiSyllabicNumber:
                    return WaveSpeechSyllabicTypes.Multi;

                case WaveSpeechStimulusType.MultiSyllabicWord:
                    return WaveSpeechSyllabicTypes.Multi;

                // A sentence counts as multi-syllabic here and in the SRT syllabic mapping below.
                case WaveSpeechStimulusType.Sentence:
                    return WaveSpeechSyllabicTypes.Multi;

                case WaveSpeechStimulusType.SingleSyllabicNumber:
                    return WaveSpeechSyllabicTypes.Single;

                case WaveSpeechStimulusType.SingleSyllabicWord:
                    return WaveSpeechSyllabicTypes.Single;

                // Unlisted values, Unknown included, read as Single rather than as a separate
                // undefined state.
                default:
                    return WaveSpeechSyllabicTypes.Single;
            }
        }

        /// <summary>
        /// Gets the wave speech syllabic type for SRT.
        /// </summary>
        /// <param name="value">The wave speech type.</param>
        public static Syllabic GetWaveSpeechSyllabicTypeForSRT(this WaveSpeechStimulusType value)
        {
            switch (value)
            {
                // Unlike the two methods above, the SRT mappings keep Unknown distinct by
                // returning Undefined, and their defaults do the same.
                case WaveSpeechStimulusType.Unknown:
                    return Syllabic.Undefined;

                case WaveSpeechStimulusType.MultiSyllabicNumber:
                    return Syllabic.MultiSyllabic;

                case WaveSpeechStimulusType.MultiSyllabicWord:
                    return Syllabic.MultiSyllabic;

                case WaveSpeechStimulusType.Sentence:
                    return Syllabic.MultiSyllabic;

                case WaveSpeechStimulusType.SingleSyllabicNumber:
                    return Syllabic.SingleSyllabic;

                case WaveSpeechStimulusType.SingleSyllabicWord:
                    return Syllabic.SingleSyllabic;

                default:
                    return Syllabic.Undefined;
            }
        }

        /// <summary>
        /// Gets the wave speech type for SRT.
        /// </summary>
        /// <param name="value">The wave speech type.</param>
        public static SpeechMaterial GetWaveSpeechTypeForSRT(this WaveSpeechStimulusType value)
        {
            // Uses the same material grouping as GetWaveSpeechType but in SpeechMaterial terms,
            // with Undefined in place of the Numbers fallback.
            switch (value)
            {
                case WaveSpeechStimulusType.Unknown:
                    return SpeechMaterial.Undefined;

                case WaveSpeechStimulusType.MultiSyllabicNumber:
                    return SpeechMaterial.Numbers;

                case WaveSpeechStimulusType.MultiSyllabicWord:
                    return SpeechMaterial.Words;

                case WaveSpeechStimulusType.Sentence:
                    return SpeechMaterial.Sentences;

                case WaveSpeechStimulusType.SingleSyllabicNumber:
                    return SpeechMaterial.Numbers;

                case WaveSpeechStimulusType.SingleSyllabicWord:
                    return SpeechMaterial.Words;

                default:
                    return SpeechMaterial.Undefined;
            }
        }
    }
}
