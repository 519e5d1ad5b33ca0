/*
 * Secondary filter settings: Bypass as 0, or one of four MHADamp values from 4 to 32.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum SecondaryFilterType
    {
        Bypass = 0,
        MHADamp6dBInOut = 4,
        MHADamp12dBInOut = 8,
        MHADamp18dBInOut = 16,
        MHADamp24dBInOut = 32,
    }
}
