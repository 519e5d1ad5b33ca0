using System.Xml;

namespace ZenveNo.GeneralHardware
{
    /// <summary>The settings file kept on this computer for the device.</summary>
    public interface ILocalSettings
    {
        string LocalSettingsDirectory { get; }
        XmlElement Root { get; }
        void Reload();
        void Save();
        void Export(XmlElement element);
        event ReloadedDelegate SettingsReloaded;
    }
}
