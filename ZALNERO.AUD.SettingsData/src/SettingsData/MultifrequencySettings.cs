/*
 * A group holding only the multifrequency resolution, which defaults to _10Hz.
 */
namespace ZALNERO.AUD.SettingsData
{
    public class MultifrequencySettings : SettingsGroup
    {
        public MultiFrequencyResolution MultiFrequencyResolution { get; set; } = MultiFrequencyResolution._10Hz;
    }
}
