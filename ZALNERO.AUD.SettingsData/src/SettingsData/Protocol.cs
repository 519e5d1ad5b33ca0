using System;
using System.Xml;
using SELDAVEX.Common.DatabaseInterface;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// The test protocol: its name and region and the settings of each test.
    /// </summary>
    public class Protocol
    {
        public Guid Guid { get; set; }

        public string ProtocolName { get; set; } = string.Empty;

        public RegionCode Market { get; set; }

        public CommonSettings CommonSettings { get; private set; } = new CommonSettings();

        public ToneSettings ToneSettings { get; private set; } = new ToneSettings();

        public SpeechSettings SpeechSettings { get; private set; } = new SpeechSettings();

        public WaveSpeechSettings WaveSpeechSettings { get; private set; } = new WaveSpeechSettings();

        public WeberSettings WeberSettings { get; private set; } = new WeberSettings();

        public MultifrequencySettings MultifrequencySettings { get; private set; } = new MultifrequencySettings();

        private SettingsGroup[] Groups
        {
            get { return new SettingsGroup[] { CommonSettings, ToneSettings, SpeechSettings, WaveSpeechSettings, WeberSettings, MultifrequencySettings }; }
        }

        /// <summary>
        /// Writes the settings of overrideProtocol, or of this protocol when it is null. With
        /// settingsOnly the groups go straight into parent; otherwise ProtocolName (with its guid),
        /// Region and a Settings element holding the groups are written, as LoadSettings reads them.
        /// </summary>
        public void GetSettingsAsXml(XmlElement parent, bool settingsOnly, Protocol overrideProtocol)
        {
            Protocol source = overrideProtocol ?? this;
            XmlElement settingsElement = parent;
            if (!settingsOnly)
            {
                XmlHelper.AddElement(parent, "ProtocolName", source.ProtocolName).SetAttribute("guid", source.Guid.ToString());
                XmlHelper.AddElement(parent, "Region", source.Market.ToString());
                settingsElement = XmlHelper.AddElement(parent, "Settings");
            }
            foreach (SettingsGroup group in source.Groups)
            {
                group.GetSettingsAsXml(settingsElement);
            }
        }

        /// <summary>
        /// Reads a Protocol element: ProtocolName and its guid, Region and the groups below
        /// Settings. Values missing from the element keep their current value.
        /// </summary>
        public Protocol LoadSettings(XmlNode node)
        {
            XmlElement name = XmlHelper.SelectSingleNode(node, "ProtocolName");
            if (name != null)
            {
                ProtocolName = name.InnerText;
                if (name.HasAttribute("guid"))
                {
                    Guid = new Guid(name.GetAttribute("guid"));
                }
            }
            XmlElement region = XmlHelper.SelectSingleNode(node, "Region");
            if (region != null)
            {
                Market = (RegionCode)Enum.Parse(typeof(RegionCode), region.InnerText);
            }
            XmlElement settings = XmlHelper.SelectSingleNode(node, "Settings");
            if (settings != null)
            {
                foreach (SettingsGroup group in Groups)
                {
                    group.LoadSettings(settings);
                }
            }
            return this;
        }

        /// <summary>
        /// Reads the Protocol element that a saved session keeps in its session-level document.
        /// </summary>
        public Protocol LoadSettings(ISession session)
        {
            XmlDocument document = XmlHelper.Load(session.Protocol.Settings);
            XmlElement protocolElement = XmlHelper.SelectSingleNode(document.DocumentElement, "Protocol");
            if (protocolElement != null)
            {
                LoadSettings(protocolElement);
            }
            return this;
        }
    }
}
