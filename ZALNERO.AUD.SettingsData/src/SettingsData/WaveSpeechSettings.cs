/*
 * Wave speech timing group with 2 and 5 second defaults plus a running mode.
 */
namespace ZALNERO.AUD.SettingsData
{
    public class WaveSpeechSettings : SettingsGroup
    {
        public int SecondsBeforePlayingNextWord { get; set; } = 2;

        public int SecondsWaitForAnswar { get; set; } = 5;

        public WaveSpeechRunningMode WaveSpeechRunningMode { get; set; }
    }
}
