/*
 * Kinds of delay result, chosen through IDelayMeasurement.MeasureType; Time is 0.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public enum DelayMeasureType
    {
        Time = 0,
        TimeLinear,
        Phase,
        Unit,
    }
}
