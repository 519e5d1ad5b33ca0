/*
 * Signature of GeneralSettings.SettingsSaved, which is handed the instance just saved.
 */
namespace ZALNERO.AUD.SettingsData
{
    public delegate void SettingsSavedDelegate(GeneralSettings generalSettings);
}
