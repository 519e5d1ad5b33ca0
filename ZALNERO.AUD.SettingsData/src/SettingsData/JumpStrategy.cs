/*
 * Two jump strategies, stored by name in ToneSettings' XML.
 */
namespace ZALNERO.AUD.SettingsData
{
    public enum JumpStrategy
    {
        Linear,
        Directional
    }
}
