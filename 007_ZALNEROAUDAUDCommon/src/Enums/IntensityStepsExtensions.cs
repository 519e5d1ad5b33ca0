/*
 * Gives each intensity step size (1, 2 or 5 dB) three forms: a resource label, a step-size command
 * id and a plain dB number. AsString and CompareToString work together, because a string matches a
 * step only when it equals that step's resource text exactly. Unknown values are handled
 * differently per method: an empty string, CommandIds.Undefined, or an exception from GetAsInt.
 */
using System;
using ZALNERO.AUD.AUDCommon.Properties;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    public static class IntensityStepsExtensions
    {
        public static string AsString(this IntensitySteps I)
        {
            switch (I)
            {
                case IntensitySteps.One_dB:
                    return Resource.textOneDB;
                case IntensitySteps.Two_dB:
                    return Resource.textTwoDB;
                case IntensitySteps.Five_dB:
                    return Resource.textFiveDB;
                // Values outside the three steps give an empty label rather than throwing, so
                // CompareToString with an empty string matches them too.
                default:
                    return "";
            }
        }
        public static CommandIds GetAsCommandId(this IntensitySteps intensitySteps)
        {
            switch (intensitySteps)
            {
                case IntensitySteps.One_dB:
                    return CommandIds.StepSize1;
                case IntensitySteps.Two_dB:
                    return CommandIds.StepSize2;
                case IntensitySteps.Five_dB:
                    return CommandIds.StepSize5;
                // Unmapped steps return CommandIds.Undefined, so callers can send or skip a
                // command without catching an exception.
                default:
                    return CommandIds.Undefined;
            }
        }
        public static int GetAsInt(this IntensitySteps intensityStep)
        {
            switch (intensityStep)
            {
                case IntensitySteps.One_dB:
                    return 1;
                case IntensitySteps.Two_dB:
                    return 2;
                case IntensitySteps.Five_dB:
                    return 5;
                // This throws for unmapped values because no dB number can be assumed; e.g.
                // Five_dB gives 5, which callers can add to or subtract from a level.
                default:
                    throw new ArgumentOutOfRangeException("intensityStep");
            }
        }
        /// <summary>
        /// Compares the resource label by ordinal, case-sensitive string equality, so Two_dB
        /// matches only the exact text of Resource.textTwoDB and not a differently cased or trimmed
        /// form.
        /// </summary>
        public static bool CompareToString(this IntensitySteps I, string StringValue)
        {
            return I.AsString() == StringValue;
        }
    }
}
