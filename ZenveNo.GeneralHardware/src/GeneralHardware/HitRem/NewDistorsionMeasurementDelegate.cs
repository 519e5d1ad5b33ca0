/*
 * Signature of the distortion events: two band values and the distortion.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void NewDistorsionMeasurementDelegate(double bandWithoutDistortion, double bandAll, double distortion);
}
