/*
 * Running modes for wave speech, stored by name in WaveSpeechSettings.
 */
namespace ZALNERO.AUD.SettingsData
{
    public enum WaveSpeechRunningMode
    {
        PcMode,
        DeviceMode
    }
}
