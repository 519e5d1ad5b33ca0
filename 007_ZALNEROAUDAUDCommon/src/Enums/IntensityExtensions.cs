using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    public static class IntensityExtensions
    {
        /// <summary>
        /// Gets a list with all the Intensities.
        /// </summary>
        /// <param name="I">IntensityLevels.</param>
        /// <returns>List with IntensityLevels</returns>
        public static List<IntensityLevels> GetList(this IntensityLevels I)
        {
            return new List<IntensityLevels>
                {
                    IntensityLevels.MinusTen,
                    IntensityLevels.MinusFive,
                    IntensityLevels.Zero,
                    IntensityLevels.Five,
                    IntensityLevels.Ten,
                    IntensityLevels.Fifteen,
                    IntensityLevels.Twenty,
                    IntensityLevels.TwentyFive,
                    IntensityLevels.Thirty,
                    IntensityLevels.ThirtyFive,
                    IntensityLevels.Fourty,
                    IntensityLevels.FourtyFive,
                    IntensityLevels.Fifty,
                    IntensityLevels.FiftyFive,
                    IntensityLevels.Sixty,
                    IntensityLevels.Off,
                };
        }

        /// <summary>
        /// Gets a list with all the Starting Intensities.
        /// </summary>
        public static List<IntensityLevels> GetStartIntensityList(this IntensityLevels I)
        {
            // Same levels as GetList but without Off, so Off is never offered as a starting level.
            return new List<IntensityLevels>
                {
                    IntensityLevels.MinusTen,
                    IntensityLevels.MinusFive,
                    IntensityLevels.Zero,
                    IntensityLevels.Five,
                    IntensityLevels.Ten,
                    IntensityLevels.Fifteen,
                    IntensityLevels.Twenty,
                    IntensityLevels.TwentyFive,
                    IntensityLevels.Thirty,
                    IntensityLevels.ThirtyFive,
                    IntensityLevels.Fourty,
                    IntensityLevels.FourtyFive,
                    IntensityLevels.Fifty,
                    IntensityLevels.FiftyFive,
                    IntensityLevels.Sixty,
                };
        }

        /// <summary>
        /// Gets the new Intensity level from Int value in String.
        /// </summary>
        /// <param name="I">IntensityLevels.</param>
        /// <param name="NewValue">The new value to compare to.</param>
        public static IntensityLevels GetNewIntensityLevelFromValueString(this IntensityLevels I, string NewValue)
        {
            // Returns the first declared member whose integer text equals NewValue exactly. Null,
            // " 15", "015" or any unmatched text gives Off.
            foreach (IntensityLevels Levels in Enum.GetValues(typeof(IntensityLevels)))
            {
                if (Levels.CompareWithString(NewValue))
                {
                    return Levels;
                }
            }
            return IntensityLevels.Off;
        }

        /// <summary>
        /// Compares the Int with an string.
        /// </summary>
        /// <param name="I">IntensityLevels.</param>
        /// <param name="Value">The value to compare to.</param>
        /// <returns>boolean True if Compared string is the same</returns>
        public static bool CompareWithString(this IntensityLevels I, string Value)
        {
            // Compares decimal text from int.ToString, which uses the current culture, so a
            // negative level such as "-10" matches only where that culture's negative sign is "-".
            return (I.AsInt()).ToString() == Value;
        }

        /// <summary>
        /// Return the Intensity Level as a double.
        /// </summary>
        /// <param name="I">IntensityLevels.</param>
        /// <returns>the Level as a double</returns>
        public static double AsDouble(this IntensityLevels I)
        {
            return (int)I;
        }

        /// <summary>
        /// Return the Intensity Level as a int.
        /// </summary>
        /// <param name="I">IntensityLevels.</param>
        /// <returns>the Level as a int</returns>
        public static int AsInt(this IntensityLevels I)
        {
            return (int) I;
        }
    }
}
