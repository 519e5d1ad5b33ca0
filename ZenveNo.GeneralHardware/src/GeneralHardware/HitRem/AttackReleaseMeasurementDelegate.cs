/*
 * Reports one attack/release result as a point index, time and level.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void AttackReleaseMeasurementDelegate(int point, double time, double level);
}
