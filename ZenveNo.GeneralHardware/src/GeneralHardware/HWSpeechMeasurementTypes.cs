/*
 * Kinds of speech measurement, with NONE as the default value.
 */
namespace ZenveNo.GeneralHardware
{
    public enum HWSpeechMeasurementTypes
    {
        NONE,
        SRT,
        MCL_BUL,
        MCL_UCL_BUL,
        TMLU,
    }
}
