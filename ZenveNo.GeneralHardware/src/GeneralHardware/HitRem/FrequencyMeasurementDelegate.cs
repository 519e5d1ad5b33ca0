/*
 * Signature of per-frequency events: frequency, level and value of one result.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void FrequencyMeasurementDelegate(int frequency, double level, double value);
}
