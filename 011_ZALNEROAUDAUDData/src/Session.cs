/*
 * Holds one hearing-test session: either a live session being recorded now, or a session saved in
 * the database whose data is read lazily. Every data property goes through LoadData(), which reads
 * the stored XML the first time it is needed and then sets _dataLoaded so it never runs again.
 * SaveToISession writes two things into an ISession: a session-level XML document (report, guid,
 * module id, optional protocol, tester) stored as Protocol.Settings, and one ITest per non-empty
 * test data set. LoadData(ISession) reverses this, rebuilding the report, tester, guid and
 * protocol and sending each ITest to the matching TestDataSet loader by its test name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZenveNo.XmlTools;
using System.Xml;
using System.Drawing;
using SELDAVEX.Common.DatabaseInterface;
using Common = ZenveNo;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZALNERO.AUD.AUDCommon;
using GeneralSuiteAndModuleInterface = ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Stores a session which is the same as a hearing protocol.
    /// <para>
    /// A session is created either from the current audiogram or from a saved database session.
    /// It stores the testres and protocol as a seperate entael and lowers the memoryconsumption.
    /// </para>
    /// <para>A session loaded from the database reads its data the first time it is accessed.</para>
    /// </summary>
    public class Session {
        /// <summary>
        /// Protocol in use; stays null for a live session until the Protocol setter runs, and is
        /// rebuilt from the database by LoadData(ISession).
        /// </summary>
        private SettingsData.Protocol _protocol;
        private DateTime _createDateTime;
        /// <summary>
        /// Written into the AlienData element's "id" attribute on save; read back from the db
        /// session's "id" property on load, with 0 when that value is null.
        /// </summary>
        private int _alienModuleID;
        /// <summary>
        /// True for the live session. While true, LoadData(ISession) refuses to run and only the
        /// live session may replace the Protocol.
        /// </summary>
        private bool _isCurrentSession;
        private TestDataSet _testDataSet;
        private Guid _guid;

        /// <summary>
        /// Plain report text; it is Base64-encoded only inside the saved XML.
        /// </summary>
        private string _report;
        private string _tester;
        private Color _overrideColor;
        public event DataChangedDelegate ReportHasChanged;
        /// <summary>
        /// Lazy-load flag. It starts true for live sessions and for a null db session, so only a
        /// non-null database session ever triggers a load.
        /// </summary>
        private bool _dataLoaded;
        /// <summary>
        /// Source for the lazy load; it is replaced by Save so that the object then points at the
        /// session it was written to.
        /// </summary>
        private ISession _dbSession;
        
        /// <summary>
        /// This constructor has to be called when creating an input session, a new session waiting to be registered to
        /// audiogram data.
        /// </summary>
        /// <param name="iTester">tester as a name to identify tester when loaded from database</param>
        /// <param name="emptyTester">not used.</param>
        public Session(String iTester, bool emptyTester) {
            // Fields are reset to defaults first, then the live-session values overwrite the
            // tester and guid below.
            _testDataSet = new TestDataSet();
            _guid = System.Guid.Empty;
            _report = string.Empty;
            _tester = string.Empty;
            _overrideColor = Color.Transparent;
            _tester = iTester;
            _isCurrentSession = true;
            _createDateTime = DateTime.Now;
            _guid = Guid.NewGuid();
            // Nothing is lazy for a live session, so LoadData() becomes a no-op and the
            // LoadData(ISession) guards are never reached.
            _dataLoaded = true;
        }

        /// <summary>
        /// Creates a session from a database session. The data is loaded when first accessed.
        /// </summary>
        /// <param name="session"> db session. </param>
        public Session(ISession session) {
            _testDataSet = new TestDataSet();
            _guid = System.Guid.Empty;
            _report = string.Empty;
            _tester = string.Empty;
            _overrideColor = Color.Transparent;
            // A null db session gives an empty, already-"loaded" object that is not current; no
            // later access touches the database.
            if (session == null) { _dataLoaded = true; return; }
            _isCurrentSession = false;
            _dbSession = session;
            _createDateTime = session.CreateDate;
            // Falls back to the db session's own Report when it has one; LoadData(ISession) only
            // overwrites this if the stored XML report is non-empty.
            _report = "";
            // A fresh guid is only a placeholder; LoadData(ISession) replaces it when the stored
            // XML has a Guid element.
            _guid = Guid.NewGuid();
            if (session.Report != null)
                _report = session.Report;
        }

        /// <summary>
        /// In automated tests, different module types are identified by an id-number.
        /// </summary>
        public int AlienModuleID
        {
            // Reading or writing forces the lazy load first, so a later load cannot overwrite a
            // value set earlier.
            get
            {
                LoadData();
                return _alienModuleID;
            }
            set
            {
                LoadData();
                _alienModuleID = value;
            }
        }

        /// <summary>
        /// When the session was created.
        /// </summary>
        public DateTime CreateDateTime { 
            get { return _createDateTime; } 
        }

        /// <summary>
        /// For automated tests, some data is colored to denote not passed criterias (red), or
        /// significantive improvement (green).
        /// </summary>
        public Color OverrideColor {
            get { return _overrideColor; }
            set {
                _overrideColor = value;
            }
        }

        /// <summary>
        /// Identifier of the session, stored with the session data.
        /// </summary>
        public Guid Guid {
            // Unlike most data properties, the guid does not trigger a load, so for an unloaded db
            // session it returns the placeholder from the constructor.
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Name of the tester.
        /// </summary>
        public string Tester { 
            get {
                LoadData();
                return _tester; 
            }
            set {
                LoadData();
                _tester = value;
            } 
        }

        /// <summary>
        /// Hearing test protocol.
        /// </summary>
        public SettingsData.Protocol Protocol { 
            // Returns null for a live session whose protocol was never assigned.
            get {
                LoadData();
                return _protocol; 
            }
            // For a db session, LoadData() runs first and the setter then always throws, because
            // the loaded protocol is read-only there.
            set {
                LoadData();
                if (!_isCurrentSession) throw new InvalidOperationException("Can not set protocol when loading from database");
                _protocol = value;

                // The protocol's Fletcher AC/BC frequencies are pushed into both the tone and the
                // Bekesy data sets, so value must not be null.
                _testDataSet.ToneDataSet.SetFletcherFrequencies_AC = _protocol.ToneSettings.FletcherFrequencies_AC;
                _testDataSet.ToneDataSet.SetFletcherFrequencies_BC = _protocol.ToneSettings.FletcherFrequencies_BC;
                _testDataSet.BekesyDataSet.SetFletcherFrequencies_AC = _protocol.ToneSettings.FletcherFrequencies_AC;
                _testDataSet.BekesyDataSet.SetFletcherFrequencies_BC = _protocol.ToneSettings.FletcherFrequencies_BC;
            }
        }

        /// <summary>
        /// A session contains audiogram data, or report text, or both.
        /// </summary>
        public bool HasData {
            // Both checks go through properties, so asking a db session whether it has data loads
            // it completely. An empty report together with an empty TestDataSet gives false.
            get {
                bool hasData = false;

                if (TestDataSet.ContainData)
                    hasData = true;

                if (Report != "")
                    hasData = true;

                return hasData;
            }
        }

        /// <summary>
        /// Access session audiogram data.
        /// </summary>
        public TestDataSet TestDataSet { 
            // Replacing the set does not reapply the Protocol's Fletcher frequencies; those are
            // only copied when Protocol is assigned.
            get {
                LoadData();
                return _testDataSet; 
            }
            set {
                LoadData();
                _testDataSet = value;
            }
        }

        /// <summary>
        /// Access session report text.
        /// </summary>
        public string Report {
            get {
                LoadData();
                return _report;
            }
            // The event fires on every assignment, even when the text is unchanged.
            set {
                LoadData();
                _report = value;
                if (ReportHasChanged != null)
                    ReportHasChanged();
            }
        }

        /// <summary>
        /// Checks if the session belongs to the current test in the application.
        /// </summary>
        public bool IsCurrentSession {
            // The setter changes only the flag. It does not load or drop data, but it does change
            // what ToString shows and whether the Protocol setter throws.
            get { return _isCurrentSession; }
            set { _isCurrentSession = value; }
        }

        public ISession DbSession {
            get => _dbSession;
        }

        /// <summary>
        /// Saves the session to an instance of ISession - used by legacy to save sessions after each fitting.
        /// </summary>
        /// <param name="session">The session object to save in.</param>
        public void Save(ISession session) {
            // The load must happen before the flag change below, because once _isCurrentSession is
            // false an unloaded session could otherwise still be read lazily.
            LoadData();
            // Always writes the protocol and uses no override, so _protocol must be set.
            SaveToISession(session, true, null);
            // After saving, the object acts as a stored session: ToString shows its date and the
            // Protocol setter throws. _dataLoaded is already true, so it is not reloaded from the
            // new _dbSession.
            _isCurrentSession = false;
            _dbSession = session;
            _createDateTime = session.CreateDate;
        }

        /// <summary>
        /// Saves the session to an instance of ISession - used by legacy to save sessions after each fitting.
        /// </summary>
        /// <param name="session">The session object to save in.</param>
        /// <param name="saveSettings">Whether or not to also save the settings (the protocol) in the ISession object. This should only be done when the session is first saved as a fitting, not on every subsequent save (from changing reports for instance).</param>
        public void SaveToISession(ISession session, bool saveSettings, SettingsData.Protocol overrideProtocol) {
            // Report, AlienModuleID and the data sets below must reflect stored data before
            // anything is written.
            LoadData();

            // First document: the session-level record stored as session.Protocol.Settings and
            // read back by LoadData(ISession).
            var Doc = ZenveNo.XmlTools.XmlHelper.CreateDocument("session");
            XmlElement RootElement = Doc.DocumentElement;

            // Base64 keeps arbitrary report text intact inside the element; LoadData decodes it
            // with the matching helper.
            ZenveNo.XmlTools.XmlHelper.AddElement(RootElement, "Report").InnerText = ZenveNo.XmlTools.XmlHelper.Base64Encode(Report);
            ZenveNo.XmlTools.XmlHelper.AddElement(RootElement, "Guid").InnerText = Guid.ToString();
            XmlElement moduleId = ZenveNo.XmlTools.XmlHelper.AddElement(RootElement, "AlienData");

            if (moduleId != null) {
                moduleId.SetAttribute("module", "AutomatedTest");
                // The id is written through the AlienModuleID property, and the "module" attribute
                // is always the fixed text "AutomatedTest".
                moduleId.SetAttribute("id", Convert.ToString(AlienModuleID));
            }

            // When saveSettings is false, no Protocol element is written, which leaves the stored
            // protocol to any earlier save; overrideProtocol is passed through to the protocol's
            // own serializer.
            if (saveSettings) {
                var SettingsElement = ZenveNo.XmlTools.XmlHelper.AddElement(RootElement, "Protocol");
                _protocol.GetSettingsAsXml(SettingsElement, false, overrideProtocol);
            }

            // Tester is written without encoding; on load it is optional, so older records without
            // it keep the default tester.
            ZenveNo.XmlTools.XmlHelper.AddElement(RootElement, "Tester").InnerText = _tester;

            //Sparar sessionen på session-nivån
            var mem = new System.IO.MemoryStream();
            Doc.Save(mem);
            session.Protocol.Settings = mem.ToArray();

            //Sparar datan som hör till denna sessionen
            Doc = ZenveNo.XmlTools.XmlHelper.CreateDocument(typeof(TestDataSet).Name);
            // One ITest is created per non-empty data set. Its Name must match a case in the
            // LoadData switch, or that data is skipped on load.
            if (_testDataSet.ToneDataSet.Count > 0) {
                _testDataSet.SaveToneData(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = Common.AudiogramSuiteAndModuleInterface.TestType.Tone.ToString();
                // EarSideId is a numeric code from DetermineEarSide, derived from the points
                // actually present in this data set.
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.Tone);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            if (_testDataSet.SpeechDataSet.Count > 0) {
                Doc.DocumentElement.RemoveAll();
                _testDataSet.SaveSpeechData(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = Common.AudiogramSuiteAndModuleInterface.TestType.Speech.ToString();
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.Speech);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            if (_testDataSet.MLDDataSet.Count > 0) {
                Doc.DocumentElement.RemoveAll();
                _testDataSet.SaveMLDData(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = Common.AudiogramSuiteAndModuleInterface.TestType.MLD.ToString();
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.MLD);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            if (_testDataSet.SisiDataSet.Count > 0) {
                Doc.DocumentElement.RemoveAll();
                _testDataSet.SaveSISIData(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = Common.AudiogramSuiteAndModuleInterface.TestType.SISI.ToString();
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.SISI);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            if (_testDataSet.WeberDataSet.Count > 0) {
                Doc.DocumentElement.RemoveAll();
                _testDataSet.SaveWeberData(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = Common.AudiogramSuiteAndModuleInterface.TestType.Weber.ToString();
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.Weber);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            if (_testDataSet.QuickSinDataList.Count > 0) {
                Doc.DocumentElement.RemoveAll();
                _testDataSet.SaveQuickSinData(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = Common.AudiogramSuiteAndModuleInterface.TestType.QuickSIN.ToString();
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.QuickSIN);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            if (_testDataSet.HoertechOldenburgerDataSet.DataSet.Count > 0) {
                Doc.DocumentElement.RemoveAll();
                _testDataSet.SaveHoertechOldenburgerData(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = Common.AudiogramSuiteAndModuleInterface.TestType.HoertechOldenburger.ToString();
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.HoertechOldenburger);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            if (_testDataSet.HughsonWestlakeDataSet.Count > 0) {
                Doc.DocumentElement.RemoveAll();
                _testDataSet.SaveHughsonWestlake(Doc);
                var Test = session.GetInstance<ITest>();
                // HughsonWestlake data is stored under the name "Bekesy"; on load that name goes
                // to LoadHughsonWestlakeAndBekesy, which reads both kinds.
                Test.Name = "Bekesy";
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.HughsonWestlake);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            // Unlike the other sets, tone decay is measured through GetList(), and tinnitus uses
            // HasData() rather than a count.
            if (_testDataSet.ToneDecayData.GetList().Count > 0) {
                Doc.DocumentElement.RemoveAll();
                _testDataSet.SaveToneDecayData(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = Common.AudiogramSuiteAndModuleInterface.TestType.ToneDecay.ToString();
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.ToneDecay);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            if (_testDataSet.TinnitusData.HasData()) {
                Doc.DocumentElement.RemoveAll();
                _testDataSet.SaveTinnitusData(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = Common.AudiogramSuiteAndModuleInterface.TestType.Tinnitus.ToString();
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.Tinnitus);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
            // Also stored under the name "Bekesy", so a session holding both sets produces two
            // ITests with that name.
            if (_testDataSet.BekesyDataSet.Count > 0) {
                _testDataSet.SaveBekesy(Doc);
                var Test = session.GetInstance<ITest>();
                Test.Name = "Bekesy";
                Test.EarSideId = this.DetermineEarSide(this._testDataSet, TestType.Bekesy);
                var mem2 = new System.IO.MemoryStream();
                Doc.Save(mem2);
                Test.Data = mem2.ToArray();
            }
        }
        
        /// <summary>
        /// Has no effect.
        /// </summary>
        /// <param name="xmlSession">Database session object.</param>
        public void Load(ZenveNo.GeneralHardware.DeviceSync.IXmlSession xmlSession) {

        }


        /// <summary>
        /// Text shown for the session.
        /// </summary>
        /// <returns> session as string representation of date and time, or if current session a string indicating so. </returns>
        public override string ToString() {
            // A stored session shows its creation date and short time in the current culture; the
            // live session shows a fixed resource text instead.
            if (!_isCurrentSession)
                return CreateDateTime.ToShortDateString() + " " + CreateDateTime.ToShortTimeString();
            else
                return Resource.textCurrentSession;
        }

        /// <summary>
        /// Loads the data from the database session if it is not loaded yet.
        /// </summary>
        private void LoadData() {
            // Reads _dbSession at most once. After that, _dataLoaded stays true and every later
            // call returns immediately.
            if (!_dataLoaded)
                LoadData(_dbSession);
        }

        /// <summary>
        /// Read session from database.
        /// </summary>
        /// <param name="m">db-session.</param>
        private void LoadData(ISession m) {
            // These guards stop the live session from being overwritten with database data, and
            // stop a second load from doubling the entries in _testDataSet.
            if (_isCurrentSession) {
                throw new InvalidOperationException("Laddar inte data, detta ï¿œr dataobjekt fï¿œr den aktuella sessionen");
            }
            if (_dataLoaded) {
                throw new InvalidOperationException("Laddar dubbelt, hur frukan lyckades du med det?");
            }

            // Set before any reading because the AlienModuleID setter below calls LoadData()
            // again; with the flag already true that nested call returns instead of throwing the
            // double-load error.
            _dataLoaded = true;

            var newDocument = new System.Xml.XmlDocument();  //Detta skapar ett tomt xmldokument
            // m.Protocol.Settings holds the session-level XML written by SaveToISession.
            var mem = new System.IO.MemoryStream(m.Protocol.Settings);  //Skapar en mem med data från db
            newDocument.Load(mem); //Laddar med data in i xmldocu
            XmlElement root = newDocument.DocumentElement;

            this._createDateTime = m.CreateDate;
            // The module id comes from the db session's "id" property, not from the AlienData
            // element in the XML; a null value gives 0.
            if (m.PropertyExists("id"))
                this.AlienModuleID = m["id"] != null ? (int)m["id"] : 0;

            IEnumerable<ITest> tests = m.Tests;

            this._protocol = new SettingsData.Protocol();
            // LoadSettings(m) returns the protocol that is kept; the new instance is only used to
            // make that call.
            _protocol = _protocol.LoadSettings(m);
            _isCurrentSession = false;

            // Report is read without a null check, but Tester and Guid are optional. An empty
            // report leaves _report as set by the constructor.
            string report = ZenveNo.XmlTools.XmlHelper.SelectSingleNode(root, "Report").InnerText;
            if (ZenveNo.XmlTools.XmlHelper.SelectSingleNode(root, "Tester") != null)
                _tester = ZenveNo.XmlTools.XmlHelper.SelectSingleNode(root, "Tester").InnerText;
            if (ZenveNo.XmlTools.XmlHelper.SelectSingleNode(root, "Guid") != null)
                _guid = new Guid(ZenveNo.XmlTools.XmlHelper.SelectSingleNode(root, "Guid").InnerText);

            if (report != string.Empty)
                _report = ZenveNo.XmlTools.XmlHelper.Base64Decode(report);

            // Each test's Data is its own XML document. The data sits in the document element's
            // last child, and its TestDataSet child is what the loaders read.
            foreach (ITest test in tests) {
                XmlDocument Doc = new XmlDocument();
                MemoryStream mem2 = new MemoryStream(test.Data);
                Doc.Load(mem2);
                XmlNode data = Doc.DocumentElement.LastChild;
                string name = test.Name;
                XmlElement testDataSetNode = ZenveNo.XmlTools.XmlHelper.SelectSingleNode((XmlElement)data, "TestDataSet");
                // Tests without a TestDataSet node or without a name are skipped, as are any names
                // the switch does not list.
                if (testDataSetNode != null && name != null) {
                    switch (name) {
                        case "Tone":
                            _testDataSet.LoadToneData(testDataSetNode);
                            break;
                        case "Speech":
                            _testDataSet.LoadSpeechData(testDataSetNode);
                            // Speech data may carry its own SpeechAudiometry settings, which are
                            // written into the loaded protocol's speech settings.
                            if (ZenveNo.XmlTools.XmlHelper.SelectSingleNode(testDataSetNode, "SpeechAudiometry") != null)
                                _protocol.SpeechSettings.LoadSettingsFromDevice(ZenveNo.XmlTools.XmlHelper.SelectSingleNode(testDataSetNode, "SpeechAudiometry"));
                            break;
                        case "MLD":
                            _testDataSet.LoadMLDData(testDataSetNode);
                            break;
                        case "SISI":
                            _testDataSet.LoadSISIData(testDataSetNode);
                            break;
                        case "Weber":
                            _testDataSet.LoadWeberData(testDataSetNode);
                            break;
                        // Two spellings are accepted because the enum names produced by
                        // SaveToISession may differ from names found in stored data.
                        case "QuickSIN":
                        case "QuickSin":
                            _testDataSet.LoadQuickSinData(testDataSetNode);
                            break;
                        // The same applies here: an alternate stored name and the current enum
                        // name both load as Hoertech/Oldenburger data.
                        case "Hoertech60Sentences":
                        case nameof(TestType.HoertechOldenburger):
                            _testDataSet.LoadHoertechOldenburgerData(testDataSetNode);
                            break;
                        case "Bekesy":
                            _testDataSet.LoadHughsonWestlakeAndBekesy(testDataSetNode);
                            break;
                        case "ToneDecay":
                            _testDataSet.LoadToneDecayData(testDataSetNode);
                            break;
                        case "Tinnitus":
                            _testDataSet.LoadTinnitusData(testDataSetNode);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Analyses the supplied TestDataSet of a certain type to determ if it is earside independend.
        /// Does obviously only work for fixed test types.
        /// </summary>
        /// <param name="dataSet">Test data set.</param>
        /// <param name="testType">Type of test.</param>
        /// <returns>Earside.</returns>
        private int DetermineEarSide(TestDataSet dataSet, TestType testType) {
            // For each data point, the flags record whether the left ear, the right ear or both
            // were tested. Some test types set both flags for any data at all.
            bool containsLeft = false;
            bool containsRight = false;
            switch (testType) {
                case Common.AudiogramSuiteAndModuleInterface.TestType.Tone:
                    foreach (ToneData data in dataSet.ToneDataSet) {
                        if (data.Earside == GeneralSuiteAndModuleInterface.EarSide.Left || data.Earside == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsLeft = true;
                        if (data.Earside == GeneralSuiteAndModuleInterface.EarSide.Right || data.Earside == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsRight = true;
                    }
                    break;
                case TestType.Speech:
                    foreach (SpeechData data in dataSet.SpeechDataSet) {
                        if (data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Left || data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsLeft = true;
                        if (data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Right || data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsRight = true;
                    }
                    break;
                case TestType.MLD:
                    // MLD, Hoertech/Oldenburger and tinnitus data count as both ears as soon as
                    // they hold any entry.
                    foreach (MLDData data in dataSet.MLDDataSet) {
                        containsLeft = true;
                        containsRight = true;
                    }
                    break;
                case TestType.SISI:
                    foreach (SisiData data in dataSet.SisiDataSet) {
                        if (data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Left || data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsLeft = true;
                        if (data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Right || data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsRight = true;
                    }
                    break;
                case TestType.Weber:
                    foreach (WeberData data in dataSet.WeberDataSet) {
                        if (data.Earside == GeneralSuiteAndModuleInterface.EarSide.Left || data.Earside == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsLeft = true;
                        if (data.Earside == GeneralSuiteAndModuleInterface.EarSide.Right || data.Earside == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsRight = true;
                    }
                    break;
                case TestType.QuickSIN:
                    foreach (QuickSinData data in dataSet.QuickSinDataList) {
                        if (data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Left || data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsLeft = true;
                        if (data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Right || data.EarSide == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsRight = true;
                    }
                    break;
                case TestType.HoertechOldenburger:
                    foreach (HoertechOldenburgerData data in dataSet.HoertechOldenburgerDataSet.DataSet) {
                        containsLeft = true;
                        containsRight = true;
                    }
                    break;
                case TestType.ToneDecay:
                    foreach (ToneDecayPoint data in dataSet.ToneDecayData.GetList()) {
                        // Int32.MinValue marks a side with no tone decay value. For example, a
                        // point with Left = 20 and Right = Int32.MinValue sets only containsLeft.
                        if (data.Left != Int32.MinValue)
                            containsLeft = true;
                        if (data.Right != Int32.MinValue)
                            containsRight = true;
                    }
                    break;
                case TestType.Tinnitus:
                    if (dataSet.TinnitusData.HasData()) {
                        containsLeft = true;
                        containsRight = true;
                    }
                    break;
                case TestType.Bekesy:
                    foreach (ToneData data in dataSet.BekesyDataSet) {
                        if (data.Earside == GeneralSuiteAndModuleInterface.EarSide.Left || data.Earside == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsLeft = true;
                        if (data.Earside == GeneralSuiteAndModuleInterface.EarSide.Right || data.Earside == GeneralSuiteAndModuleInterface.EarSide.Both)
                            containsRight = true;
                    }
                    break;
            }
            // Both sides gives 4, left only gives 3, right only gives 2, and no data or a test
            // type not listed gives 1. For example, tone data with one Left point and one Right
            // point returns 4.
            if (containsLeft && containsRight)
                return 4;
            else if (containsLeft)
                return 3;
            else if (containsRight)
                return 2;

            return 1;
        }

        /// <summary>
        /// Removes the references to the event-method in the AudiogramData.
        /// <para>If this is not done, the AudiogramData-object and all its subobjects will not be garbage collected
        /// and thus a memorylacke will occur</para>
        /// </summary>
        public void ResetEvents() {
            // Clears this object's own subscribers and then asks the data set to drop its
            // handlers, so neither side keeps the other reachable.
            this.ReportHasChanged = null;
            this._testDataSet.ResetEvets();
        }

        /// <summary>
        /// Writes the report, guid and current protocol into the caller's XML document and stores
        /// the result on destinationISession.
        /// </summary>
        public void Update(XmlDocument temporaryXmlDoc, ISession destinationISession) {
            UpdateReportAndProtocol(temporaryXmlDoc, destinationISession);
        }

        private void UpdateReportAndProtocol(XmlDocument m, ISession n) {
            // Elements are added to the document that is passed in, so the caller controls what
            // else the stored record contains.
            XmlElement root = m.DocumentElement;
            System.Globalization.CultureInfo ic = new System.Globalization.CultureInfo("sv");
            ZenveNo.XmlTools.XmlHelper.AddElement(root, "Report").InnerText = ZenveNo.XmlTools.XmlHelper.Base64Encode(Report);
            ZenveNo.XmlTools.XmlHelper.AddElement(root, "Guid").InnerText = Guid.ToString();
            XmlElement settingsElement = ZenveNo.XmlTools.XmlHelper.AddElement(root, "Protocol");
            // Serializes the protocol with itself as the override, so the current protocol is
            // written as-is.
            _protocol.GetSettingsAsXml(settingsElement, false, _protocol);
            var mem = new System.IO.MemoryStream();
            m.Save(mem);
            // This replaces the whole Settings blob of n with the contents of the passed document.
            n.Protocol.Settings = mem.ToArray();
        }

    }
}
