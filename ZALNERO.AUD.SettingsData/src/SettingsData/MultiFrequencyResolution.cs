/*
 * Resolution choices stored by name; the leading underscores let the names begin with digits.
 */
namespace ZALNERO.AUD.SettingsData
{
    public enum MultiFrequencyResolution
    {
        _1Hz,
        _4Hz,
        _10Hz,
        _20Hz,
        _40Hz
    }
}
