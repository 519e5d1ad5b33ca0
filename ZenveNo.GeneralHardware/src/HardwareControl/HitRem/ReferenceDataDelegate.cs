/*
 * Callback receiving raw reference data bytes, the type of IMeasurement.NewReferenceData.
 */
namespace ZenveNo.HardwareControl.HitRem
{
    public delegate void ReferenceDataDelegate(byte[] data);
}
