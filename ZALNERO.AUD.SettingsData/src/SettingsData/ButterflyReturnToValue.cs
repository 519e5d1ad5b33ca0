/*
 * Chooses whether to return to the start intensity or to the last intensity.
 */
namespace ZALNERO.AUD.SettingsData
{
    public enum ButterflyReturnToValue
    {
        StartIntensity,
        LastIntensity
    }
}
