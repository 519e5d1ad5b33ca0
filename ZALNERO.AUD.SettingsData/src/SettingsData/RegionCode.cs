/*
 * Protocol region values; Protocol reads the Region element back with Enum.Parse.
 */
namespace ZALNERO.AUD.SettingsData
{
    public enum RegionCode
    {
        NonChina,
        China
    }
}
