namespace ZALNERO.AUD.AUDCommon.Enums
{
    public static class IntensityDecreseFrequencyStepsExtension
    {
        /// <summary>
        /// Return the Intensity Level as a int.
        /// </summary>
        /// <param name="levels">IntensityDecreseFrequencySteps.</param>
        /// <returns>the Level as a int</returns>
        public static int IntensityLevel(this IntensityDecreseFrequencySteps levels)
        {
            // Returns the member's declared number unchanged, so each member's numbering is its
            // intensity value.
            return (int)levels;
        }
    }
}
