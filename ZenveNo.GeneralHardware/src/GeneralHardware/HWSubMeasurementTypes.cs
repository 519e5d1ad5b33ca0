/*
 * Sub-measurements of a test, with HL as the default value.
 */
namespace ZenveNo.GeneralHardware
{
    public enum HWSubMeasurementTypes
    {
        HL,
        MCL,
        UCL,
    }
}
