/*
 * Charging state of the battery, as IBatteryIndicator reports it.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    public enum BatteryStatus
    {
        NotChargingNorCharged,
        Charging,
        Charged,
    }
}
