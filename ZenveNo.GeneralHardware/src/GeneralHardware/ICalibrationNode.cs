using System.Xml;

namespace ZenveNo.GeneralHardware
{
    /// <summary>One part of the calibration data, stored under its XPath in the calibration file.</summary>
    public interface ICalibrationNode
    {
        string XPath { get; }
        ImportExportOption Options { get; }
        void Load(XmlElement element);
        void Save(XmlElement element);
        void Export(XmlElement element, ImportExportOption options);
        void Import(XmlElement element, ImportExportOption options);
    }
}
