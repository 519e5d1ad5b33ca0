/*
 * Keeps every calibration section of the device in one XML settings document and moves it to and
 * from slot 0 of the hardware data storage as a compressed record with a 12-byte header.
 * RegisterNodes fills the ordered node list, loads the stored record and then applies the output
 * calibration. Reload, Save, Import and Export walk that same list, and each node reads or writes
 * its own element, found by its XPath. Until RegisterNodes runs the list is empty, so these
 * methods touch no node.
 */
using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HardwareCalibration;
using App.Calibration;
using App.AttenuatorCalibration;
using App.HitRemCalibration;
using HardwareDriver;

namespace CalibrationManagement
{
    class CalibrationManager : ICalibrationManager
    {
        /// <summary>
        /// Registered like the other nodes, so its settings are loaded and saved with the rest.
        /// </summary>
        internal readonly CalibrationInfo outputNode = new CalibrationInfo();

        private readonly AttenuatorCalibrationSet attenuatorCalibration;
        private readonly HitRemCalibrationNode hitRemCalibration;
        private readonly ZenveNo.AudiometerCore.Calibration.CalibrationValues calibrationValues;
        private readonly ZenveNo.GeneralHardware.Audiometer.Calibration.IFreeFieldSetup freeFieldSetup;
        private readonly ZenveNo.HardwareControl.Hardware.IDataStorage dataStorage;
        private readonly ZenveNo.HardwareControl.IHardwareControl hardwareControl;
        private readonly ZenveNo.AudiometerCore.Calibration.CustomFreeFieldStandard customFreeField;
        private readonly ZenveNo.AudiometerCore.Calibration.CalibrationConditions conditions;
        /// <summary>
        /// List order is the order in which nodes are loaded, imported and saved.
        /// </summary>
        private readonly List<ICalibrationNode> calibrationNodes = new List<ICalibrationNode>();

        private System.Xml.XmlDocument settingsDocument = new System.Xml.XmlDocument();
        private static System.Version assemblyVersion;
        private CalibrationLoadFailed calibrationLoadFailed;

        static CalibrationManager()
        {
            // Read once per type; Export writes it into every document as the version attribute.
            assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }

        public CalibrationManager(ZenveNo.HardwareControl.IHardwareControl hardwareControl, ZenveNo.HitRemCore.IMainHitRemLogic logic, ZenveNo.AudiometerCore.Calibration.CalibrationValues calibrationValues, ZenveNo.AudiometerCore.Calibration.CustomFreeFieldStandard customFF, ZenveNo.AudiometerCore.Calibration.CalibrationConditions conditions)
        {
            this.hardwareControl = hardwareControl;

            this.calibrationValues = calibrationValues;
            // Slot 0 of this storage holds the compressed settings record that Reload reads and
            // Save writes.
            dataStorage = hardwareControl.GetControlInterface<ZenveNo.HardwareControl.Hardware.IDataStorage>();
            customFreeField = customFF;
            this.conditions = conditions;

            attenuatorCalibration = new AttenuatorCalibrationSet(hardwareControl);
            // The HitRem node wraps the attenuator set, and the same instance is handed to the
            // logic below, so the logic sees whatever Reload loads into it.
            hitRemCalibration = new HitRemCalibrationNode(attenuatorCalibration);
            freeFieldSetup = calibrationValues.FreeFieldSetup;
            logic.Calibration = hitRemCalibration;
        }

        public void RegisterNodes()
        {
            // Clearing first keeps a repeated call from registering each node twice.
            calibrationNodes.Clear();
            calibrationNodes.Add(attenuatorCalibration);
            calibrationNodes.Add(hitRemCalibration);
            calibrationNodes.Add(calibrationValues);
            calibrationNodes.Add(freeFieldSetup);
            calibrationNodes.Add(customFreeField);
            calibrationNodes.Add(outputNode);
            calibrationNodes.Add(conditions);

            // The output calibration is applied only after Reload has loaded the stored attenuator
            // values.
            Reload();
            attenuatorCalibration.ApplyOutputCalibration();
        }
        
        public AttenuatorCalibrationSet GetHardwareNode()
        {
            return attenuatorCalibration;
        }

        public void SetCalibrationMode(bool on)
        {
            return;
        }

        public void Import(System.Xml.XmlElement element, ImportExportOption options)
        {
            foreach (ICalibrationNode plugin in calibrationNodes)
            {
                // A node takes part only if its Options share at least one flag with the requested
                // options. A node whose element is missing from the source is left unchanged.
                if ((plugin.Options & options) != ImportExportOption.None)
                {
                    System.Xml.XmlElement pluginElement =
                        ZenveNo.XmlTools.XmlHelper.SelectSingleNode( element, plugin.XPath );

                    if (pluginElement != null) {
                        plugin.Import(pluginElement, options);
                    }
                }
            }
        }

        public System.Xml.XmlDocument Export(ImportExportOption options)
        {
            // Create the document.
            System.Xml.XmlDocument xmlDoucument =
                ZenveNo.XmlTools.XmlHelper.CreateDocument( "MELNEDOR", "SettingsV2", "Magnum" );

            // Export everything into the document
            Export(xmlDoucument.DocumentElement, options);
            return xmlDoucument;
        }

        public void Export(System.Xml.XmlElement parentElement, ImportExportOption options)
        {
            parentElement.SetAttribute("version", assemblyVersion.ToString(4));

            // Save the rest
            foreach (ICalibrationNode plugin in calibrationNodes) 
            {
                System.Xml.XmlElement pluginElement =
                    ZenveNo.XmlTools.XmlHelper.AutoGetElement( parentElement, plugin.XPath );

                plugin.Save(pluginElement);
            }
        }

        public void Reload()
        {
            // The binary reading is wrapped in a try catch, because it throws if the stored data is broken.
            System.IO.BinaryReader binureader = null;
            // Record layout: total length including the header, a reserved int, the uncompressed
            // length, then the compressed XML.
            System.IO.MemoryStream mstream = new System.IO.MemoryStream( dataStorage[0] );

            // -1 marks empty storage. A stored first int of -1 is treated the same way, and both
            // start from a new empty document.
            int checksum = -1;
            if (mstream.Length > 0) {
                binureader = new System.IO.BinaryReader( mstream );
                checksum = binureader.ReadInt32();
            }
            
            if (checksum == -1) {
                settingsDocument =
                    ZenveNo.XmlTools.XmlHelper.CreateDocument( "MELNEDOR", "SettingsV2", "Magnum" );
            }
            else {
                try {
                    // Cuts the stream to the recorded length so that trailing bytes are not
                    // decompressed. A negative length throws here and ends up in the catch below.
                    // Example: a 500-byte payload is stored as 512, so decompression reads bytes
                    // 12 to 511.
                    mstream.SetLength( checksum );

                    binureader.ReadInt32(); // Reserved.
                    // After these reads the stream position is 12, where the compressed data
                    // begins.
                    binureader.ReadInt32(); // no way to check this yet.

                    System.IO.MemoryStream dcstream = new System.IO.MemoryStream();

                    AudiometerDevice.Compressor.Decompress( mstream, dcstream );

                    // A length of 65535 or more is rejected by throwing, which takes the same path
                    // as any other broken record.
                    if (checksum >= ushort.MaxValue) {
                        throw new System.FormatException( "EEPROM is out of bounds." );
                    }

                    dcstream.Position = 0;
                    string text = new System.IO.StreamReader( dcstream ).ReadToEnd();

                    settingsDocument.LoadXml( text );
                }
                catch (Exception) {
                    // On any failure the settings restart empty and the callback is raised. The
                    // nodes are still loaded below, from empty elements.
                    settingsDocument =
                        ZenveNo.XmlTools.XmlHelper.CreateDocument( "MELNEDOR", "SettingsV2", "Magnum" );
                    if (calibrationLoadFailed != null) {
                        calibrationLoadFailed();
                    }
                }
            }

            // Call the notification for all.
            foreach (ICalibrationNode plugin in calibrationNodes) 
            {
                System.Xml.XmlElement pluginElement =
                    ZenveNo.XmlTools.XmlHelper.AutoGetElement(settingsDocument.DocumentElement, plugin.XPath );

                plugin.Load(pluginElement);
            }
        }

        public void Save()
        {
            // Export as usual.
            Export( settingsDocument.DocumentElement, ImportExportOption.All );

            System.IO.MemoryStream mstream = new System.IO.MemoryStream();
            ZenveNo.XmlTools.XmlHelper.Save( settingsDocument, mstream );

            mstream.Position = 0;
            System.IO.MemoryStream cstream = new System.IO.MemoryStream();
            AudiometerDevice.Compressor.Compress( mstream, cstream );

            cstream.Position = 0;

            // The 12 extra bytes hold the three header ints. Example: a 500-byte compressed
            // payload gives a 512-byte record whose first int is 512.
            byte[] eepromCache = new byte[cstream.Length + 12];
            System.IO.BinaryWriter binwriter = new System.IO.BinaryWriter( new System.IO.MemoryStream( eepromCache ) );
            binwriter.Write( (int)cstream.Length + 12 );
            binwriter.Write( (int)1 ); // Reserved
            binwriter.Write( (int)mstream.Length );
            // GetBuffer can return a backing array larger than the data, so only Length bytes are
            // written.
            binwriter.Write( cstream.GetBuffer(), 0, (int)cstream.Length );

            dataStorage[0] = eepromCache;
            if ( ExternalDataSave != null )
            {
                // Raised only after the new record has been assigned to storage.
                ExternalDataSave();
            }
        }

        public ErrorCodeSave ErrorCodeSave
        {
            // Both accessors throw NotSupportedException, so callers must not use this property.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public CalibrationLoadFailed CalibrationLoadFailed
        {
            get
            {
                return calibrationLoadFailed;
            }
            set
            {
                calibrationLoadFailed = value;
            }
        }

        public event ExternalDataSaveDelegate ExternalDataSave;
    }
}
