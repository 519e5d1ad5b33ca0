/*
 * Weber test group of three flags, all false by default.
 */
namespace ZALNERO.AUD.SettingsData
{
    public class WeberSettings : SettingsGroup
    {
        public bool MonitorChannel1 { get; set; }

        public bool MonitorChannel2 { get; set; }

        public bool TalkBack { get; set; }
    }
}
