/*
 * Calibration handling: a calibration mode switch, XML import and export filtered by
 * ImportExportOption flags, reload and save, and the save result.
 */
using System.Xml;

namespace ZenveNo.GeneralHardware
{
    public interface ICalibrationManager
    {
        void SetCalibrationMode(bool on);
        void Import(XmlElement element, ImportExportOption options);
        XmlDocument Export(ImportExportOption options);
        /// <summary>
        /// This overload fills a given parent element instead of returning a document.
        /// </summary>
        void Export(XmlElement parentElement, ImportExportOption options);
        void Reload();
        void Save();
        ErrorCodeSave ErrorCodeSave { get; }
        CalibrationLoadFailed CalibrationLoadFailed { get; set; }
        event ExternalDataSaveDelegate ExternalDataSave;
    }
}
