/*
 * Adds extension helpers for display and input checks: string tests for numbers, HTML, RTF and
 * null-or-empty, a whole-number formatter for doubles, and lookups that turn ear side, input,
 * conduction, threshold and test-type enum values into localized strings from Resource. The
 * helpers are independent of each other and keep no state. Each GetAsText overload maps the values
 * it lists through a switch and returns an empty string for any other value.
 */
using System;
using ZenveNo;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDCommon
{
	/// <summary>
	/// Members are extension methods, so callers invoke them on the value itself, for example
	/// text.IAStringIsNumber().
	/// </summary>
	public static class IAExtensions {

        public static bool IAStringIsNumber(this string S) {
            try {
                Convert.ToDouble(S);
            } catch {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The search ignores case and looks at the whole string, so an opening html tag anywhere
        /// in the text counts, not only at the start.
        /// </summary>
        public static bool IAStringIsHTMLFormat(this string S) {
            return S != null && S.ToLower().Contains("<html");
        }

        /// <summary>
        /// The length check keeps Substring(0, 6) in range, and the six-character prefix is lowered
        /// before comparing, so {\RTF1 also matches.
        /// </summary>
        public static bool IAStringIsRTFFormat(this string S) {
            return S != null && S.Length > 5 && S.Substring(0, 6).ToLower() == @"{\rtf1";
        }

        public static bool IAStringIsSameAs(this string S1, string S2) {
            return S1 == S2;
        }

        public static bool IAStringIsNotSameAs(this string S1, string S2) {
            return S1 != S2;
        }

        /// <summary>
        /// Null and empty both give true here, the same test as IAStringIsEmpty; the NotNull and
        /// NotEmpty forms are its negation.
        /// </summary>
        public static bool IAStringIsNull(this string S) {
            return string.IsNullOrEmpty(S);
        }

        public static bool IAStringIsEmpty(this string S) {
            return string.IsNullOrEmpty(S);
        }

        public static bool IAStringIsNotNull(this string S) {
            return !string.IsNullOrEmpty(S);
        }

        public static bool IAStringIsNotEmpty(this string S) {
            return !string.IsNullOrEmpty(S);
        }

        /// <summary>
        /// Rounds half to even before formatting, so 2.5 gives "2" and 3.5 gives "4"; the text
        /// comes from ToString under the current culture.
        /// </summary>
        public static string IAToStringHoleRoundNumber(this double D) {
			return Math.Round(D, MidpointRounding.ToEven).ToString();
        }
		
		/// <summary>
		/// Returns an empty string for any EarSide value other than Right, Left or Both.
		/// </summary>
		public static string GetAsText(this EarSide earSide) {
			switch (earSide) {
				case EarSide.Right:
					return Resource.textRight;
                case EarSide.Left:
					return Resource.textLeft;
                case EarSide.Both:
					return Resource.textBoth;
			}

			// Reached for any value the switch does not list.
			return "";
		}

        public static string GetAsText(this InputTypes input) {
            switch (input) {
                case InputTypes.Tone:
                    return Resource.textTone;
                case InputTypes.WAVE:
                    return Resource.textWable;
                case InputTypes.NB:
                    return Resource.textNB;
                case InputTypes.WN:
                    return Resource.textWN;
                case InputTypes.SN:
                    return Resource.textSN;
                case InputTypes.CD:
                    return Resource.textCD;
                case InputTypes.MIC:
                    return Resource.textMic;
                case InputTypes.WaveFile:
                    return Resource.textWaveFile;
                case InputTypes.TENNoise:
                    return Resource.textTENNoise;
                case InputTypes.PEDNoise:
                    return Resource.textPED;
            }
            return "";
        }

        public static string GetAsText(this ConductionTypes conduction) {
            switch (conduction) {
                case ConductionTypes.Air:
                    return Resource.textPhone;
                case ConductionTypes.Bone:
                    return Resource.textBone;
                case ConductionTypes.FreeField:
                    return Resource.OutputChannel_FF;
                case ConductionTypes.External:
                    return Resource.textInsertCmd;
            }

            return "";
        }

        public static string GetAsText(this ThresholdStatus threshold) {
            switch (threshold) {
                case ThresholdStatus.Heard:
                    return Resource.textHeard;
                case ThresholdStatus.NotHeard:
                    return Resource.textNotHeard;
                case ThresholdStatus.NoResponse:
                    return Resource.textNoReaction;
                case ThresholdStatus.HeardCenter:
                    return Resource.textHeardCenter;
                case ThresholdStatus.HeardRight:
                    return Resource.textHeardRight;
                case ThresholdStatus.HeardLeft:
                    return Resource.textHeardLeft;
                case ThresholdStatus.CouldNotTest:
                    return Resource.textCouldNotTest;
                case ThresholdStatus.DidNotTest:
                    return Resource.textDidNotTest;
            }
            return "";
        }

        public static string GetAsText(this TestType testType) {
            switch (testType) {
                case TestType.Tone:
                    return Resource.textTone;
                case TestType.Speech:
                    return Resource.textSpeech;
                case TestType.MLD:
                    return Resource.textMLD;
                case TestType.Weber:
                    return Resource.textWeber;
                case TestType.SISI:
                    return Resource.textSISI;
                case TestType.HighLevelSpeech:
                    return Resource.textHLS;
                case TestType.MinimumHearingAidStrength:
                    return Resource.textMHA;
                case TestType.Knaster:
                    return Resource.textKnaster;
                case TestType.QuickSIN:
                    return Resource.textQuickSin;
                case TestType.BadEarDetectorBone:
                    // This case returns the enum member's own name rather than a Resource text, so
                    // it is not localized.
                    return TestType.BadEarDetectorBone.ToString();
                case TestType.ToneDecay:
                    return Resource.textToneDecay;
            }
            return "";
        }

	}
}
