namespace Calibration
{
    using Audiometry.Calibration;
    using AudiometerHardwareAdapter;
    using CalibrationNodes;
    using CalibrationStore;
    using HitRemCalibration;
    using ZenveNo.AudiometerCore.Calibration;
    using ZenveNo.GeneralHardware;
    using ZenveNo.HardwareControl;
    using ZenveNo.HardwareControl.Hardware;
    using ZenveNo.HitRemCore;
    using ZenveNo.XmlTools;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml;
                    
    /// <summary>
    /// Owns the list of calibration nodes and moves them, as one XML document, between compressed
    /// device storage, the nodes themselves, and imported or exported XML.
    /// </summary>
    internal class CalibrationManager : ICalibrationManager
    {
        readonly HardwareCalibrationNode hardwareNode;
        readonly XmlCalibrationNode calibrationNode;
        readonly XmlCalibrationStore calibrationStore;
        readonly IDataStorage dataStorage;
        readonly IHardwareControl hardwareControl;
        readonly IDockedControl dockedControl;
        readonly CalibrationCorrection correction;
        readonly CalibrationConditions conditions;
        readonly CalibrationInformation information;
        readonly List<ICalibrationNode> nodes;
        
        /// <summary>
        /// The version of this class.
        /// </summary>
        private static Version version;

        /// <summary>
        /// The actual calibration xml file.
        /// </summary>
        private XmlDocument calibrationDocument;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationManager" /> class.
        /// </summary>
        /// <param name="hardwareControl">The hardware controller instance.</param>
        /// <param name="mainLogic">The MainHitRem instance</param>
        /// <param name="calibrationStore">The calibration value store.</param>
        /// <param name="correction">The calibration correction.</param>
        /// <param name="conditions">Calibration control data.</param>
        /// <param name="isAmdController">flag passed on to the calibration node.</param>
        public CalibrationManager(IHardwareControl hardwareControl, IMainHitRemLogic mainLogic, XmlCalibrationStore calibrationStore, CalibrationCorrection correction, CalibrationConditions conditions, bool isAmdController)
        {
            this.nodes = new List<ICalibrationNode>();
            this.calibrationDocument = new XmlDocument();
            this.hardwareControl = hardwareControl;
            this.dataStorage = hardwareControl.GetControlInterface<IDataStorage>();
            this.correction = correction;
            this.conditions = conditions;
            this.ErrorCodeSave = ErrorCodeSave.SUCCESS;

            this.dockedControl = hardwareControl.GetControlInterface<IDockedControl>();
            this.hardwareNode = new CalibrationNodes.HardwareCalibrationNode(hardwareControl);
            this.calibrationNode = new HitRemCalibration.XmlCalibrationNode(this.hardwareNode, isAmdController);
            this.calibrationStore = calibrationStore;
            this.information = new CalibrationInformation(true);
            // The main logic gets the calibration node at construction, before Initialize has
            // loaded any values into it.
            mainLogic.Calibration = this.calibrationNode;
        }

        /// <summary>
        /// Initializes the manager, call this after AMD Hardware is established !
        /// </summary>
        public void Initialize()
        {
            // The docked control is connected before Reload reads slot 0 of the device storage.
            this.dockedControl.Connect();
            this.information.XPath = ResourceStrings.StringTable.GetString(0);
            // List order sets the order of loading, saving, importing and exporting. Each call
            // lists the six nodes afresh.
            this.nodes.Clear();
            this.nodes.Add(this.hardwareNode);
            this.nodes.Add(this.calibrationNode);
            this.nodes.Add(this.calibrationStore);
            this.nodes.Add(this.correction);
            this.nodes.Add(this.information);
            this.nodes.Add(this.conditions);
            this.Reload();
            // Runs after Reload so the hardware receives the freshly loaded values.
            this.hardwareNode.ApplyCalibration();
        }

        /// <summary>
        /// Gets the hardware calibration node.
        /// </summary>
        /// <returns>the hardware calibration node</returns>
        public HardwareCalibrationNode HardwareNode()
        {
            return this.hardwareNode;
        }

        /// <summary>
        /// Gets the calibration node.
        /// </summary>
        /// <returns>the calibration node</returns>
        public XmlCalibrationNode Calibration()
        {
            return this.calibrationNode;
        }

        /// <summary>
        /// Gets the calibration value store.
        /// </summary>
        /// <returns>the calibration value store</returns>
        public XmlCalibrationStore ValueStore()
        {
            return this.calibrationStore;
        }

        /// <summary>
        /// Gets the calibration values.
        /// </summary>
        /// <returns>the calibration values</returns>
        public ICalibrationValues CalibrationValues()
        {
            return this.calibrationStore;
        }

        /// <summary>
        /// Gets the calibration info.
        /// </summary>
        /// <returns>the calibration info</returns>
        public ZenveNo.GeneralHardware.HardwareCalibration.ICalibrationInformation Information()
        {
            return this.information;
        }

        /// <summary>
        /// Sets the CalibrationMode. You must recalibrate after changing the calibration mode, since the weighting at 6000 Hz is dependent on the calibration mode.
        /// </summary>
        /// <param name="o">if set to <c>true</c> [o].</param>
        public void SetCalibrationMode(bool o)
        {
        }

        /// <summary>
        /// Imports the calibration data with the specific options.
        /// </summary>
        /// <param name="o">the root xml element of the calibration data</param>
        /// <param name="s">the import export options</param>
        public void Import(XmlElement o, ImportExportOption s)
        {
            foreach (ICalibrationNode node in this.nodes)
            {
                // A node takes part if any of its option flags is among the requested ones. A node
                // whose element is absent from the source keeps its current values.
                if ((node.Options & s) != 0)
                {
                    XmlElement element = XmlHelper.SelectSingleNode(o, node.XPath);
                    if (element != null)
                    {
                        node.Import(element, s);
                    }
                }
            }
        }

        /// <summary>
        /// Exports all calibration data to a new xml document
        /// </summary>
        /// <param name="o">the data to export</param>
        /// <returns>A new document containing the calibration data.</returns>
        public XmlDocument Export(ImportExportOption o)
        {
            XmlDocument document = XmlHelper.CreateDocument(ResourceStrings.StringTable.GetString(34), ResourceStrings.StringTable.GetString(72), ResourceStrings.StringTable.GetString(118));
            this.Export(document.DocumentElement, o);
            return document;
        }

        /// <summary>
        /// Export all calibration data to the given node with the given options.
        /// </summary>
        /// <param name="o">the node to export to</param>
        /// <param name="s">the export options</param>
        public void Export(XmlElement o, ImportExportOption s)
        {
            this.WriteVersion(o);
            // The options are not consulted here, so every node is written.
            foreach (ICalibrationNode node in this.nodes)
            {
                XmlElement element = XmlHelper.AutoGetElement(o, node.XPath);
                node.Save(element);
            }
        }

        /// <summary>
        /// Load the calibration data from the device storage, invokes the load methods of all child nodes.
        /// </summary>
        public void Reload()
        {
            MemoryStream stream = new MemoryStream(this.dataStorage[0]);
            BinaryReader reader = new BinaryReader(stream);
            // The first Int32 of the record is its length. A value of -1 is treated as no stored
            // calibration.
            int length = reader.ReadInt32();

            if (length == -1)
            {
                this.calibrationDocument = XmlHelper.CreateDocument(ResourceStrings.StringTable.GetString(34), ResourceStrings.StringTable.GetString(72), ResourceStrings.StringTable.GetString(118));
            }
            else
            {
                try
                {
                    // The length counts the 12-byte header. A memory stream over a byte array
                    // cannot grow, so a length beyond the stored bytes throws here and ends in the
                    // fallback below.
                    stream.SetLength(length);
                    // These two header fields are read only to move the stream past them, so
                    // decompression starts at the compressed payload.
                    int formatVersion = reader.ReadInt32();
                    int uncompressedLength = reader.ReadInt32();
                    MemoryStream decompressed = new MemoryStream();
                    AudiometerDevice.Compressor.Decompress(stream, decompressed);
                    if (length >= 65535)
                    {
                        throw new FormatException(ResourceStrings.StringTable.GetString(124));
                    }

                    decompressed.Position = 0;
                    StreamReader textReader = new StreamReader(decompressed);
                    string xml = textReader.ReadToEnd();
                    // No resolver, so external entities and DTDs are not fetched while parsing
                    // data read from the device.
                    this.calibrationDocument.XmlResolver = null;
                    this.calibrationDocument.LoadXml(xml);
                }
                catch (DllNotFoundException)
                {
                    throw;
                }
                catch (Exception)
                {
                    this.calibrationDocument = XmlHelper.CreateDocument(ResourceStrings.StringTable.GetString(34), ResourceStrings.StringTable.GetString(72), ResourceStrings.StringTable.GetString(118));
                }
            }

            // Runs on both the loaded and the fallback document. The value store rebuilds its
            // supported types only after its own Load.
            foreach (ICalibrationNode node in this.nodes)
            {
                XmlElement element = XmlHelper.AutoGetElement(this.calibrationDocument.DocumentElement, node.XPath);
                node.Load(element);
                if (node is XmlCalibrationStore)
                {
                    ((XmlCalibrationStore)node).RefreshSupportedTypes();
                }
            }
        }

        /// <summary>
        /// Saves all calibration data to the device
        /// </summary>
        public void Save()
        {
            // The error code reads FAILED until the record is written, so a save that throws
            // leaves it set.
            this.ErrorCodeSave = ErrorCodeSave.FAILED;
            // The document from the last Reload is reused, so elements that no node writes are
            // kept on save.
            XmlElement root = this.calibrationDocument.DocumentElement;
            root.SetAttribute(ResourceStrings.StringTable.GetString(188), ResourceStrings.StringTable.GetString(118));
            this.WriteVersion(root);
            foreach (ICalibrationNode node in this.nodes)
            {
                XmlElement element = XmlHelper.AutoGetElement(root, node.XPath);
                node.Save(element);
            }

            MemoryStream xmlStream = new MemoryStream();
            XmlHelper.Save(this.calibrationDocument, xmlStream);
            // Rewound so the compressor reads the XML from its start.
            xmlStream.Position = 0;
            MemoryStream compressed = new MemoryStream();
            AudiometerDevice.Compressor.Compress(xmlStream, compressed);
            compressed.Position = 0;
            // Record layout is three little-endian Int32 values followed by the payload. For a
            // 500-byte payload the buffer is 512 bytes, and the fields are 512, 1 and the XML
            // length.
            byte[] buffer = new byte[compressed.Length + 12];
            BinaryWriter writer = new BinaryWriter(new MemoryStream(buffer));
            writer.Write((int)compressed.Length + 12);
            writer.Write(1);
            writer.Write((int)xmlStream.Length);
            // GetBuffer can return a larger array than the data, so only Length bytes are copied.
            writer.Write(compressed.GetBuffer(), 0, (int)compressed.Length);
            // The whole record replaces the contents of slot 0.
            this.dataStorage[0] = buffer;
            this.ErrorCodeSave = ErrorCodeSave.SUCCESS;
            if (this.ExternalDataSave != null)
            {
                this.ExternalDataSave();
            }
        }

        /// <summary>
        /// Gets  or sets the error code of saving calibration data False: Saving OK True: Saving Error
        /// </summary>
        public ErrorCodeSave ErrorCodeSave { get; set; }

        /// <summary>
        /// Gets or sets the calibration load failed object which indicates which part of the calibration failed to load.
        /// </summary>
        public CalibrationLoadFailed CalibrationLoadFailed { get; set; }

        /// <summary>
        /// This event is invoked to allow other classes to save external calibration data too.
        /// </summary>
        public event ExternalDataSaveDelegate ExternalDataSave;

        /// <summary>
        /// Writes the version header into the given xml node.
        /// </summary>
        /// <param name="o">the node to save the version to</param>
        private void WriteVersion(XmlElement o)
        {
            o.SetAttribute(ResourceStrings.StringTable.GetString(206), CalibrationManager.version.ToString(4));
        }

        /// <summary>
        /// Initializes static members of the <see cref="CalibrationManager" /> class.
        /// </summary>
        static CalibrationManager()
        {
            // Read once per process from this assembly.
            CalibrationManager.version = Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}
