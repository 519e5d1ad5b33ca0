/*
 * Keeps one record's test results in eleven containers, one for each kind of test: pure tone,
 * speech, MLD, SISI, Weber, QuickSIN, Hoertech/Oldenburger, Hughson-Westlake, Bekesy, tone decay
 * and tinnitus. It also moves each kind to and from XML. The constructor creates each container
 * once and hooks its DataSetChanged to one shared handler that raises DataChanged, so one listener
 * on this object hears a change in any container. Property setters copy data into the existing
 * containers rather than swapping them, so those hooks stay in place. Most LoadX methods append
 * entries read from an element the caller chooses, and every SaveX method adds its own
 * TestResult/TonePTA branch under the document element it is given. Clone and CloneAsWritable
 * build a fresh instance and fill it with copies of each entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZALNERO.AUD.AUDData.DataSets;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Implements ICloneable through Clone, which returns Object; CloneAsWritable is the typed
    /// variant that asks each entry for a writable copy.
    /// </summary>
    public class TestDataSet : ICloneable
    {
        /// <summary>
        /// The tone decay container is built with a false flag here, while LoadToneDecayData and
        /// Clone build their temporary ones with true; the loaded values reach this field only
        /// through the ToneDecayData setter.
        /// </summary>
        ToneDecayData toneDecayData;

        ToneDataSet toneDataSet;
        /// <summary>
        /// Raised with no arguments, so a listener learns that something changed but not which
        /// test's data changed.
        /// </summary>
        public event DataChangedDelegate DataChanged;

        SpeechDataSet speechDataSet;
        MldDataSet mldDataSet;
        SisiDataSet sisiDataSet;
        WeberDataSet weberDataSet;
        QuickSinDataSet quickSinDataSet;
        HoertechOldenburgerDataSet hoertechOldenburgerDataSet;
        /// <summary>
        /// Hughson-Westlake and Bekesy results share the AutoDataSet type;
        /// LoadHughsonWestlakeAndBekesy routes each loaded AutoData to one of these two fields by
        /// its IsBekesy flag.
        /// </summary>
        AutoDataSet hughsonWestlakeDataSet;
        AutoDataSet bekesyDataSet;
        TinnitusDataSet tinnitusData;

        /// <summary>
        /// Every container is created before any handler is attached, so all eleven subscriptions
        /// below point at live objects; a new container assigned to a field later does not get this
        /// subscription.
        /// </summary>
        public TestDataSet()
        {
            toneDecayData = new ToneDecayData(false);
            toneDataSet = new ToneDataSet();
            speechDataSet = new SpeechDataSet();
            mldDataSet = new MldDataSet();
            sisiDataSet = new SisiDataSet();
            weberDataSet = new WeberDataSet();
            quickSinDataSet = new QuickSinDataSet();
            hoertechOldenburgerDataSet = new HoertechOldenburgerDataSet();
            hughsonWestlakeDataSet = new AutoDataSet();
            bekesyDataSet = new AutoDataSet();
            tinnitusData = new TinnitusDataSet();

            //事件响应，只要有任何一个Data的成员发生改变，则将原来的Dataset发生改变的时间传递
            toneDecayData.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
            toneDataSet.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
            speechDataSet.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
            mldDataSet.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
            sisiDataSet.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
            weberDataSet.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
            quickSinDataSet.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
            hoertechOldenburgerDataSet.DataSetChanged+=new DataSetChangedDelegate(DataSet_DataChanged);
            hughsonWestlakeDataSet.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
            bekesyDataSet.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
            // All eleven containers share the same handler, so a change in any one of them
            // surfaces as the same DataChanged call.
            tinnitusData.DataSetChanged += new DataSetChangedDelegate(DataSet_DataChanged);
        }

        /// <summary>
        /// Forwards a container's DataSetChanged to this object's DataChanged; when nobody has
        /// subscribed, the null check makes the call do nothing.
        /// </summary>
        void DataSet_DataChanged()
        {
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        /// <summary>
        /// 是否含有测试数据
        /// </summary>
        public bool ContainData
        {
            // Checks the containers in a fixed order and returns on the first one that holds data,
            // so the cost grows only when earlier containers are empty. Hoertech/Oldenburger is
            // tested through its inner DataSet, tone decay through GetList and tinnitus through
            // HasData().
            get
            {
                if (this.ToneDataSet.Count != 0)
                {
                    return true;
                }
                if (this.SpeechDataSet.Count != 0)
                {
                    return true;
                }
                if (this.MLDDataSet.Count != 0)
                {
                    return true;
                }
                if (this.SisiDataSet.Count != 0)
                {
                    return true;
                }
                if (this.WeberDataSet.Count != 0)
                {
                    return true;
                }
                if (this.HoertechOldenburgerDataSet.DataSet.Count != 0)
                {
                    return true;
                }
                if (this.hughsonWestlakeDataSet.Count != 0)
                {
                    return true;
                }
                if (this.bekesyDataSet.Count != 0)
                {
                    return true;
                }
                if (this.toneDecayData.GetList().Count != 0)
                {
                    return true;
                }
                if(this.tinnitusData.HasData())
                {
                    return true;
                }
                // For QuickSIN a non-zero Count is not enough, because GetQuickSinData can add an
                // empty entry for an ear; only an entry whose HasData is true makes this return
                // true.
                if (this.quickSinDataSet.Count != 0)
                {
                    foreach (QuickSinData qd in quickSinDataSet)
                    {
                        if (qd.HasData)
                        {
                            return true;
                        }
                    }
                }
                // Reached only when every container is empty, or when QuickSIN holds entries none
                // of which has data.
                return false;
            }
        }

        #region 数据类属性

        /// <summary>
        /// The getter always returns the instance created in the constructor; the setter copies the
        /// given set into it through SetData instead of replacing the field.
        /// </summary>
        public TinnitusDataSet TinnitusData
        {
            get { return tinnitusData; }
            set { tinnitusData.SetData(value); }
        }

        /// <summary>
        /// The setter pulls values from the given object through UpdatePropertiesFrom, so the field
        /// keeps the same instance and its DataSetChanged subscription.
        /// </summary>
        public ToneDecayData ToneDecayData
        {
            get { return toneDecayData; }
            set { toneDecayData.UpdatePropertiesFrom(value); }
        }
        /// <summary>
        /// 测试数据集
        /// </summary>
        public ToneDataSet ToneDataSet
        {
            // Getter hands out the live set, so adding to it from outside changes this record
            // directly.
            get { return toneDataSet; }
            // RestoreData copies the given set's content into the existing set; the object passed
            // in is not stored.
            set { toneDataSet.RestoreData(value); }
        }
        /// <summary>
        /// 测试数据集
        /// </summary>
        public MldDataSet MLDDataSet
        {
            get { return mldDataSet; }
            // Same pattern as the tone set: the setter restores into the existing MLD set rather
            // than replacing it.
            set { mldDataSet.RestoreData(value); }
        }
        /// <summary>
        /// 测试数据集
        /// </summary>
        public SisiDataSet SisiDataSet
        {
            get { return sisiDataSet; }
            set { sisiDataSet.RestoreData(value); }
        }
        /// <summary>
        /// 测试数据集
        /// </summary>
        public SpeechDataSet SpeechDataSet
        {
            get { return speechDataSet; }
            set { speechDataSet.RestoreData(value); }
        }
        /// <summary>
        /// 测试数据集
        /// </summary>
        public WeberDataSet WeberDataSet
        {
            get { return weberDataSet; }
            set { weberDataSet.RestoreData(value); }
        }

        public QuickSinDataSet QuickSinDataList
        {
            get { return quickSinDataSet; }
            // Note the property name QuickSinDataList differs from the type name; the setter
            // restores into the existing QuickSinDataSet.
            set { quickSinDataSet.RestoreData(value); }
        } 	

        /// <summary>
        /// Has no setter; Hoertech/Oldenburger results are changed through the DataSet collection
        /// it exposes.
        /// </summary>
        public HoertechOldenburgerDataSet HoertechOldenburgerDataSet
        {
            get { return hoertechOldenburgerDataSet; }
        }

        public AutoDataSet HughsonWestlakeDataSet
        {
            get { return hughsonWestlakeDataSet; }
            // Restores into the existing Hughson-Westlake set; the Bekesy property below follows
            // the same pattern.
            set { hughsonWestlakeDataSet.RestoreData(value); }        
        }

        public AutoDataSet BekesyDataSet
        {
            get { return bekesyDataSet; }
            set { bekesyDataSet.RestoreData(value); }
        }

        #endregion

        /// <summary>
        /// 返回测试集合
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IEnumerable DataList(TestType type)
        {
            // Only eight test types are mapped. Any other value, including HughsonWestlake,
            // Bekesy, Tinnitus, TEN, STG and CELL, falls to default and returns null, so callers
            // must check for null.
            switch (type)
            {
                case TestType.ToneDecay:
                    // Tone decay has no enumerable set of its own, so its point list from GetList
                    // is returned instead.
                    return toneDecayData.GetList();
                case TestType.Tone:
                    return toneDataSet;
                case TestType.MLD:
                    return mldDataSet;
                case TestType.SISI:
                    return sisiDataSet;
                case TestType.Speech:
                    return speechDataSet;
                case TestType.Weber:
                    return weberDataSet;
                case TestType.QuickSIN:
                    return quickSinDataSet;
                case TestType.HoertechOldenburger:
                    // Returns the inner collection, not the HoertechOldenburgerDataSet wrapper, so
                    // callers enumerate the data entries directly.
                    return hoertechOldenburgerDataSet.DataSet;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获得音频数据
        /// </summary>
        /// <param name="side"></param>
        /// <param name="condition"></param>
        /// <param name="conduction"></param>
        /// <param name="measurementtype"></param>
        /// <returns></returns>
        public ToneData GetToneData(EarSide side, THCondidtion condition, ConductionTypes conduction, SubMeasurementTypes measurementtype)
        {
            // Linear scan that returns the first entry matching all four keys in set order; if
            // several entries match, later ones are never returned, and null means no match.
            foreach (ToneData td in toneDataSet)
            {
                if (td.Earside == side && td.THCondition == condition && td.Conduction == conduction && td.SubMeasurementtype == measurementtype)
                {
                    return td;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取音频数据列表
        /// </summary>
        /// <param name="earside"></param>
        /// <param name="frequency"></param>
        /// <param name="intensity"></param>
        /// <returns></returns>
        public IList<ToneData> GetToneData(EarSide earside, double frequency, double intensity)
        {
            XYPoint pt = new XYPoint(frequency, intensity);
            // Ear rule: an entry qualifies if its side equals the requested one, if the entry
            // itself is Both, or if the caller asks for Both. For example, a request for Left
            // returns Left and Both entries but not Right ones. FindThreshold must then find the
            // point built from frequency and intensity. ToList gives an empty list, never null,
            // when nothing matches.
            return toneDataSet.Where(td => (td.Earside == earside || td.Earside == EarSide.Both || earside == EarSide.Both) && td.FindThreshold(pt) != null).ToList();
        }

        /// <summary>
        /// 加载纯音数据
        /// </summary>
        /// <param name="recordedElement"></param>
        public void LoadToneData(XmlElement recordedElement)
        {
            // The XPath picks every child element of each ItemPath element under the given
            // element, so each item's inner element becomes one ToneData. Entries are appended;
            // existing tone data is not cleared first.
            foreach (XmlNode xn in XmlHelper.SelectNodes(recordedElement, AudXml.ItemPath + "/*"))
            {
                // Each ToneData is built straight from its element, with the flag set to true.
                this.ToneDataSet.Add(new ToneData((System.Xml.XmlElement)xn,true));
            }
        }

        /// <summary>
        /// 保存纯音数据
        /// </summary>
        /// <param name="xmlDoc"></param>
        public void SaveToneData(XmlDocument xmlDoc)
        {
            // Items are added directly under the TonePTA element, as siblings of the Records
            // element, not inside it. Each SaveData writes its own element inside the item, and the
            // loaders take that element (AudXml.ItemPath + "/*") relative to the element they receive.
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDoc.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordedsElement, AudXml.Records);
            // One ItemPath element is added per tone entry, in set order, so a later LoadToneData
            // reads them back in the same order.
            foreach (ToneData td in toneDataSet)
            {
                XmlElement recordedElement = XmlHelper.AddElement(recordedsElement,AudXml.ItemPath);
                td.SaveData(recordedElement);
            }
        }

        /// <summary>
        /// 是否含有特定的测试数据
        /// </summary>
        /// <param name="testType"></param>
        /// <returns></returns>
        public bool ContainTestData(TestType testType)
        {
            switch (testType)
            {
                case TestType.Tone:
                    return this.ToneDataSet.Count > 0;
                case TestType.Speech:
                    return this.SpeechDataSet.Count > 0;
                case TestType.MLD:
                    return this.MLDDataSet.Count > 0;
                case TestType.Weber:
                    return this.WeberDataSet.Count > 0;
                case TestType.SISI:
                    return this.SisiDataSet.Count > 0;
                case TestType.TEN:
                    return true;
                case TestType.STG:
                    return true;
                case TestType.CELL:
                    return true;
                case TestType.QuickSIN:
                    return this.QuickSinDataList.Count > 0;
                case TestType.ToneDecay:
                    return this.ToneDecayData.GetList().Count > 0;
                case TestType.HughsonWestlake:
                    return hughsonWestlakeDataSet.Count > 0;
                case TestType.Tinnitus:
                    return true;
                case TestType.Bekesy:
                    return bekesyDataSet.Count > 0;
                default:
                    return true;
            }
        }

        /// <summary>
        /// 给出特定频率的MLD数据
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public MLDData GetMLDData(double frequency)
        {
            // Unlike the tone and speech lookups, this loop does not stop at the first match, so
            // when several entries share a frequency the last one wins. The comparison is exact
            // double equality, so 1000.0 matches only an entry stored as exactly 1000.0.
            MLDData mldData = null;
            foreach (MLDData mld in mldDataSet)
            {
                if (mld.Frequency == frequency)
                {
                    mldData = mld;
                }
            }
            return mldData;
        }

        /// <summary>
        /// 加载MLD数据
        /// </summary>
        /// <param name="recordedElement"></param>
        public void LoadMLDData(XmlElement recordedElement)
        {
            // Each child of an ItemPath element becomes one MLDData, built with true and then
            // filled by LoadData before it is appended.
            foreach (XmlNode xn in XmlHelper.SelectNodes(recordedElement, AudXml.ItemPath + "/*"))
            {
                MLDData mldData = new MLDData(true);
                mldData.LoadData((XmlElement)xn);
                this.MLDDataSet.Add(mldData);
            }
        }

        /// <summary>
        /// 保存MLD数据
        /// </summary>
        /// <param name="xmlDoc"></param>
        public void SaveMLDData(XmlDocument xmlDoc)
        {
            // Writes the same TestResult/TonePTA layout as SaveToneData, so LoadMLDData can read
            // it with the same ItemPath-relative path.
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDoc.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordedsElement, AudXml.Records);
            foreach (MLDData mldData in mldDataSet)
            {
                XmlElement recordedElement = XmlHelper.AddElement(recordedsElement,AudXml.ItemPath);
                mldData.SaveData(recordedElement);
            }
        }

        /// <summary>
        /// 给出最主要的一条记录 
        /// </summary>
        /// <param name="side"></param>
        /// <param name="conduction"></param>
        /// <param name="measurementtype"></param>
        /// <param name="measurementsubtype"></param>
        /// <returns></returns>
        /// <remarks>用于GM表</remarks>
        public SpeechData GetSpeechDataForTableUse(EarSide side, ConductionTypes conduction, SpeechMeasurementTypes measurementtype, SubMeasurementTypes measurementsubtype)
        {
            // Matches on ear, conduction, measurement type and sub-type but ignores THCondition,
            // so the first entry in set order wins whatever its condition.
            foreach (SpeechData sd in speechDataSet)
            {
                if (sd.EarSide == side && sd.Conduction == conduction && sd.Measurementtype == measurementtype && sd.SubMeasurementType == measurementsubtype)
                {
                    return sd;
                }
            }
            return null;
        }


        /// <summary>
        /// 语言数据中查找特定的数据(用于NU-6打印)
        /// </summary>
        /// <param name="side"></param>
        /// <param name="condition"></param>
        /// <param name="conduction"></param>
        /// <param name="measurementtype"></param>
        /// <param name="measurementsubtype"></param>
        /// <returns></returns>
        public SpeechData GetSpeechData(EarSide side, THCondidtion condition, ConductionTypes conduction, SpeechMeasurementTypes measurementtype, SubMeasurementTypes measurementsubtype)
        {
            // Same scan as GetSpeechDataForTableUse but also requires THCondition to match;
            // returns the first hit or null.
            foreach (SpeechData sd in speechDataSet)
            {
                if (sd.EarSide == side && sd.THCondition == condition && sd.Conduction == conduction && sd.Measurementtype == measurementtype && sd.SubMeasurementType == measurementsubtype)
                {
                    return sd;
                }
            }
            return null;
        }


        /// <summary>
        /// 获取特定耳的数据
        /// </summary>
        /// <param name="earside"></param>
        /// <param name="intensity"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public IList<SpeechData> GetSpeechData(EarSide earside, double intensity, int score)
        {
            // Intensity is cast to int before the search, so it is truncated: 42.7 is looked up as
            // 42. FindPoint signals a miss with int.MinValue. The ear must match exactly; unlike
            // the tone overload, Both is not treated as a wildcard.
            var sds = from sd in speechDataSet
                      where (sd.EarSide == earside && sd.FindPoint((int)intensity, score) != int.MinValue)
                      select sd;
            // The list is only created when the first match appears, so the method returns null,
            // not an empty list, when no entry matches; callers must test for null.
            List<SpeechData> result = null;
            foreach (SpeechData sd in sds)
            {
                if (result == null)
                {
                    result = new List<SpeechData>();
                }
                result.Add(sd);
            }
            return result;
        }


        /// <summary>
        /// 获取特定的语言数据(容差也可以设置)
        /// </summary>
        /// <param name="intensity"></param>
        /// <param name="score"></param>
        /// <param name="intensityMargin"></param>
        /// <param name="scoreMargin"></param>
        /// <returns></returns>
        public IList<SpeechData> GetSpeechData(double intensity, int score, int intensityMargin, int scoreMargin)
        {
            // Searches entries for every ear and passes the two margins to FindPoint, which
            // decides how far a point may lie from the requested intensity and score; intensity is
            // truncated to int as in the overload above.
            var sds = from sd in speechDataSet
                      where (sd.FindPoint((int)intensity, score, intensityMargin, scoreMargin) != int.MinValue)
                      select sd;

            // As in the overload above, the result stays null when nothing matches.
            List<SpeechData> result = null;
            foreach (SpeechData sd in sds)
            {
                if (result == null)
                {
                    result = new List<SpeechData>();
                }
                result.Add(sd);
            }
            return result;

        }
        /// <summary>
        /// 加载语言数据
        /// </summary>
        /// <param name="recordedElement"></param>
        public void LoadSpeechData(XmlElement recordedElement)
        {
            // Each child of an ItemPath element is one speech entry; the constructor needs several
            // keys, so they are read from named child nodes before LoadData fills in the rest.
            foreach (XmlNode xn in XmlHelper.SelectNodes(recordedElement, AudXml.ItemPath + "/*"))
            {
                EarSide earside = (EarSide)Enum.Parse(typeof(EarSide),XmlHelper.SelectSingleNode((XmlElement)xn, "EarSide").InnerText);
                // The XPath union accepts either THCondition or THConditionTest, so both node
                // names load; if both exist, the first in document order is used. Conduction below
                // works the same way.
                THCondidtion condition = (THCondidtion)Enum.Parse(typeof(THCondidtion), XmlHelper.SelectSingleNode((XmlElement)xn, "THCondition|THConditionTest").InnerText);
                ConductionTypes conduction = (ConductionTypes)Enum.Parse(typeof(ConductionTypes), XmlHelper.SelectSingleNode((XmlElement)xn, "Conduction|ConductionTest").InnerText);
                // When NoiseTotype is absent the value stays at the cast of -1; LCondition and
                // RCondition below use the same default for EarSide.
                Ch2EarSide noiseTotype = (Ch2EarSide)(-1);
                if (XmlHelper.SelectSingleNode((XmlElement)xn, "NoiseTotype") != null)
                {
                    noiseTotype = (Ch2EarSide)Enum.Parse(typeof(Ch2EarSide), XmlHelper.SelectSingleNode((XmlElement)xn, "NoiseTotype").InnerText);
                }
                EarSide leftEarside = (EarSide)(-1);
                if (XmlHelper.SelectSingleNode((XmlElement)xn, "LCondition") != null)
                {
                    leftEarside = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode((XmlElement)xn, "LCondition").InnerText);
                }
                EarSide rightEarside = (EarSide)(-1);
                if (XmlHelper.SelectSingleNode((XmlElement)xn, "RCondition") != null)
                {
                    rightEarside = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode((XmlElement)xn, "RCondition").InnerText);
                }
                // Without a MirrorConduction node the mirror conduction defaults to Bone rather
                // than -1, unlike the optional fields above.
                ConductionTypes mirrorConduction = ConductionTypes.Bone;
                if (XmlHelper.SelectSingleNode((XmlElement)xn, "MirrorConduction") != null)
                {
                    mirrorConduction = (ConductionTypes)Enum.Parse(typeof(ConductionTypes), XmlHelper.SelectSingleNode((XmlElement)xn, "MirrorConduction").InnerText);
                }
                // Both measurement types start as the enum value 0 and are passed as such to the
                // constructor; LoadData then reads the same element.
                SpeechMeasurementTypes measurementtype = (SpeechMeasurementTypes)0;
                SubMeasurementTypes submeasurementtype = (SubMeasurementTypes)0;
                SpeechData speechData = new SpeechData(earside, leftEarside, rightEarside, noiseTotype, condition, conduction,mirrorConduction, measurementtype,submeasurementtype,true);
                speechData.LoadData((XmlElement)xn);
                // Entries are appended in document order to whatever speech data is already
                // present.
                this.SpeechDataSet.Add(speechData);
            }
        }

        /// <summary>
        /// 保存语言数据
        /// </summary>
        /// <param name="xmlDoc"></param>
        public void SaveSpeechData(XmlDocument xmlDoc)
        {
            // Same branch layout as the other savers, one ItemPath element per speech entry, which
            // LoadSpeechData reads back as item children.
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDoc.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordedsElement, AudXml.Records);
            foreach (SpeechData sd in speechDataSet)
            {
                XmlElement recordedElement = XmlHelper.AddElement(recordedsElement, AudXml.ItemPath);
                sd.SaveData(recordedElement);
            }
        }

        /// <summary>
        /// 返回SISi对象
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="side"></param>
        /// <returns></returns>
        public SisiData GetSISIData(double frequency,EarSide side)
        {
            // Every entry with the given frequency and ear is enumerated and the last one is kept,
            // so with duplicates the most recently added entry is returned; null when none match.
            var sds = from sd in sisiDataSet
                      where sd.Frequency == frequency && sd.EarSide == side
                      select sd;
            SisiData result = null;
            foreach (SisiData sd in sds)
            {
                result = sd;
            }
            return result;
        }

        /// <summary>
        /// 准备用于打印数据
        /// </summary>
        /// <returns></returns>
        public List<string> GetSISIDataForPrint()
        {
            // Eleven fixed frequencies give 22 strings: indexes 0 to 10 are the left ear and 11 to
            // 21 the right ear in the same order. For example, index 4 is left 1000 Hz and index
            // 15 is right 1000 Hz.
            int[] frequencys = new int[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
            List<string> result = new List<string>();
            foreach (int freq in frequencys)
            {
                SisiData sd = sisiDataSet.FirstOrDefault(q => q.Frequency == freq && q.EarSide == EarSide.Left);
                // A frequency with no left-ear SISI entry yields an empty string, so every slot is
                // present and the layout keeps its 22 positions.
                result.Add(sd!=null?sd.Result.ToString() : String.Empty);
            }
            foreach (int freq in frequencys)
            {
                SisiData sd = sisiDataSet.FirstOrDefault(q => q.Frequency == freq && q.EarSide == EarSide.Right);
                result.Add(sd!=null?sd.Result.ToString() : String.Empty);
            }
            return result;
        }

        /// <summary>
        /// 删除某一频率的SISi数据
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public bool RemoveSISIData(double frequency)
        {
            // Removes only the first entry with that frequency, whichever ear it belongs to; a
            // second entry at the same frequency, such as the other ear, stays and needs another
            // call.
            SisiData sdm = sisiDataSet.FirstOrDefault(sd=>sd.Frequency==frequency);
            if (sdm == null)
            {
                return false;
            }
            this.SisiDataSet.Remove(sdm);
            return true;
        }

        /// <summary>
        /// 加载SISi数据
        /// </summary>
        /// <param name="recordedElement"></param>
        public void LoadSISIData(XmlElement recordedElement)
        {
            // Each child of an ItemPath element becomes one SisiData appended to the set.
            foreach (XmlNode xn in XmlHelper.SelectNodes(recordedElement, AudXml.ItemPath + "/*"))
            {
                // Unlike the tone, MLD and speech loaders, SISI entries are constructed with
                // false.
                SisiData sisiData = new SisiData(false);
                sisiData.LoadData((XmlElement)xn);
                this.SisiDataSet.Add(sisiData);
            }
        }

        /// <summary>
        /// 保存SISi数据
        /// </summary>
        /// <param name="xmlDoc"></param>
        public void SaveSISIData(XmlDocument xmlDoc)
        {
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDoc.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordedsElement, AudXml.Records);
            foreach (SisiData sisiData in sisiDataSet)
            {
                XmlElement recordedElement = XmlHelper.AddElement(recordedsElement,AudXml.ItemPath);
                sisiData.SaveData(recordedElement);
            }
        }

        /// <summary>
        /// 加载Weber数据
        /// </summary>
        /// <param name="recordedElement"></param>
        public void LoadWeberData(XmlElement recordedElement)
        {
            // All matching children are gathered first so the empty case can be handled before any
            // object is created.
            XmlNodeList xnl = XmlHelper.SelectNodes(recordedElement, AudXml.ItemPath + "/*");
            if (xnl.Count == 0)
            {
                // With no items nothing is added, so loading an empty record leaves the Weber set
                // unchanged.
                return;
            }
            // Every child element is loaded into this one WeberData, so all saved Weber items
            // merge into a single entry.
            WeberData weberData = new WeberData(true);
            foreach (XmlNode xn in xnl)
            {
                weberData.LoadData((XmlElement)xn);
            }
            // Exactly one entry is appended per call that finds items, however many ItemPath
            // elements were read.
            this.WeberDataSet.Add(weberData);
        }

        /// <summary>
        /// 保存Weber数据
        /// </summary>
        /// <param name="xmlDoc"></param>
        public void SaveWeberData(XmlDocument xmlDoc)
        {
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDoc.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordedsElement, AudXml.Records);
            // Each Weber entry is saved under its own ItemPath element, while LoadWeberData merges
            // all of them back into one entry.
            foreach (WeberData wd in weberDataSet)
            {
                XmlElement recordedElement = XmlHelper.AddElement(recordedsElement,AudXml.ItemPath);
                wd.SaveData(recordedElement);
            }
        }

        /// <summary>
        /// 是否有QuickSin数据
        /// </summary>
        /// <returns></returns>
        public bool HasQuickSinData()
        {
            // Same test as the QuickSIN branch of ContainData: an entry only counts when its
            // HasData is true.
            foreach (QuickSinData qd in quickSinDataSet)
            {
                if (qd.HasData)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when an entry for that ear both exists and has data; an empty entry added by
        /// GetQuickSinData does not count.
        /// </summary>
        public bool HasQuickSin(EarSide earSide)
        {
            foreach (QuickSinData qsd in quickSinDataSet)
            {
                if (qsd.EarSide == earSide && qsd.HasData)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 某一个轨道上的
        /// </summary>
        /// <param name="earside"></param>
        /// <param name="trackName"></param>
        /// <returns></returns>
        public bool HasQuickSinTrack(EarSide earside, string trackName)
        {
            // Delegates the track test to each entry's Has; only entries for the given ear are
            // asked, and the first true answer ends the scan.
            foreach (QuickSinData qd in quickSinDataSet)
            {
                if (qd.EarSide == earside && qd.Has(trackName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 取得QuickSin的数据
        /// </summary>
        /// <param name="earSide"></param>
        /// <returns></returns>
        public QuickSinData GetQuickSinData(EarSide earSide)
        {
            // Get-or-create: returns the first entry for the ear if one exists.
            foreach (QuickSinData qd in quickSinDataSet)
            {
                if (qd.EarSide == earSide)
                    return qd;
            }

            // Side effect: a missing ear gets a new entry, built with false, added to the set.
            // Count then rises by one, so ContainTestData(QuickSIN) turns true even though
            // HasQuickSinData stays false until data is recorded.
            QuickSinData result = new QuickSinData(earSide, false);
            this.quickSinDataSet.Add(result);
            return result;
        }


        /// <summary>
        /// 加载QuickSin数据
        /// </summary>
        /// <param name="recordedElement"></param>
        public void LoadQuickSinData(XmlElement recordedElement)
        {
            // Unlike the other loaders, this path picks the ItemPath elements themselves, not
            // their children, and each one becomes one QuickSinData.
            foreach (XmlNode xn in XmlHelper.SelectNodes(recordedElement, AudXml.ItemPath))
            {
                // The ear side is read from the item's ear side node before the object exists,
                // because the constructor needs it; LoadQuickSin then reads the rest of the
                // element.
                QuickSinData qd = new QuickSinData((EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode((XmlElement)xn, AudXml.earsideNodeName).InnerText), true);
                qd.LoadQuickSin((XmlElement)xn);
                this.QuickSinDataList.Add(qd);
            }
        }

        /// <summary>
        /// 保存QuickSin数据
        /// </summary>
        /// <param name="xmlDoc"></param>
        public void SaveQuickSinData(XmlDocument xmlDoc)
        {
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDoc.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordedsElement, AudXml.Records);
            // Only one ItemPath element and one result element are created, and all QuickSIN
            // entries write into these two shared elements.
            XmlElement recordedElement = XmlHelper.AddElement(recordedsElement, AudXml.ItemPath);
            // The result element is a sibling of the ItemPath element under TonePTA, and
            // SaveQuickSin receives both.
            XmlElement rElement = XmlHelper.AddElement(recordedsElement, AudXml.vrsn1_0_0_1.resultNodeName);
            foreach (QuickSinData qd in this.QuickSinDataList)
            {
                // Entries without data are skipped, so empty entries created by GetQuickSinData
                // are not saved; the two elements above are written even when no entry qualifies.
                if (qd.HasData)
                {
                    qd.SaveQuickSin(recordedElement, rElement);
                }
            }
        }

        /// <summary>
        /// Hughson-Westlake and Bekesy items are stored under the same item layout; the IsBekesy
        /// flag of each parsed AutoData decides which set receives it.
        /// </summary>
        public void LoadHughsonWestlakeAndBekesy(XmlElement recordedElement)
        {
            foreach (XmlNode xn in XmlHelper.SelectNodes(recordedElement, AudXml.ItemPath + "/*"))
            {
                AutoData ad = new AutoData((XmlElement)xn, true);
                if (!ad.IsBekesy)
                {
                    hughsonWestlakeDataSet.Add(ad);
                }
                else
                {
                    bekesyDataSet.Add(ad);
                }
            }
        }

        /// <summary>
        /// Writes only the Hughson-Westlake set; Bekesy results go through SaveBekesy into a
        /// separate TestResult branch, and both can be read back by the single combined loader.
        /// </summary>
        public void SaveHughsonWestlake(XmlDocument xmlDoc)
        {
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDoc.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordedsElement, AudXml.Records);
            foreach (AutoData ad in hughsonWestlakeDataSet)
            {
                XmlElement recordedElement = XmlHelper.AddElement(recordedsElement, AudXml.ItemPath);
                ad.SaveData(recordedElement);
            }
        }

        public void SaveBekesy(XmlDocument xmlDoc)
        {
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDoc.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordedsElement, AudXml.Records);
            foreach (AutoData ad in bekesyDataSet)
            {
                XmlElement recordedElement = XmlHelper.AddElement(recordedsElement, AudXml.ItemPath);
                ad.SaveData(recordedElement);
            }
        }

        public void LoadHoertechOldenburgerData(XmlElement xmlElement)
        {
            // The XPath union accepts direct children named either by the Hoertech/Oldenburg
            // result name or by ItemPath, so both names load the same way.
            foreach (XmlNode xn in XmlHelper.SelectNodes(xmlElement, AudXml.HOERTECH_OLDENBURG_RESULT + "|" + AudXml.ItemPath))
            {
                HoertechOldenburgerData hod = new HoertechOldenburgerData(true);
                hod.LoadData((XmlElement)xn);
                // Entries are appended to the inner collection, since this wrapper exposes no
                // setter of its own.
                this.HoertechOldenburgerDataSet.DataSet.Add(hod);
            }
        }

        public void SaveHoertechOldenburgerData(XmlDocument xmlDocument)
        {
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDocument.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordedsElement, AudXml.Records);
            foreach (HoertechOldenburgerData hod in HoertechOldenburgerDataSet.DataSet)
            {
                XmlElement recordedElement = XmlHelper.AddElement(recordedsElement, AudXml.ItemPath);
                hod.SaveData(recordedElement);
            }
        }

        public void LoadToneDecayData(XmlElement xmlElement)
        {
            // A temporary object built with true reads the element, then the setter copies its
            // values into the existing field.
            ToneDecayData tdd = new ToneDecayData(true);
            tdd.LoadData(xmlElement);
            // Assigning through the property rather than the field keeps the original instance and
            // its event subscription.
            this.ToneDecayData = tdd;
        }

        public void SaveToneDecayData(XmlDocument xmlDocument)
        {
            // Unlike the other savers, no Records element is added; the ItemPath element sits
            // directly under TonePTA and the whole tone decay object writes into it.
            XmlElement recordedsElement = XmlHelper.AddElement(XmlHelper.AddElement(XmlHelper.AddElement(xmlDocument.DocumentElement, AudXml.TestResult), AudXml.TonePTA), AudXml.ItemPath);
            this.ToneDecayData.SaveData(recordedsElement);
        }

        public void LoadTinnitusData(XmlElement xmlElement)
        {
            TinnitusDataSet tds = new TinnitusDataSet();
            // Only the first ItemPath element is read. The result is copied in through the setter,
            // which calls SetData.
            XmlElement itemPath = XmlHelper.SelectSingleNode(xmlElement, AudXml.ItemPath);
            tds.ReadXml(itemPath);
            this.TinnitusData = tds;
        }

        public void SaveTinnitusData(XmlDocument xmlDocument)
        {
            XmlElement recordsElement = XmlHelper.AddElement(XmlHelper.AddElement(xmlDocument.DocumentElement, AudXml.TestResult), AudXml.TonePTA);
            XmlHelper.AddElement(recordsElement, AudXml.Records);
            // A single ItemPath element holds all tinnitus data, matching LoadTinnitusData, which
            // reads only the first ItemPath.
            XmlElement recordedElement = XmlHelper.AddElement(recordsElement, AudXml.ItemPath);
            this.TinnitusData.WriteXml(recordedElement);
        }

        /// <summary>
        /// 拷贝数据 用于保存在数据库中
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            // Each element is copied through its own Clone, or for Hoertech/Oldenburger rebuilt
            // around the same blob, so the copy's entries are separate objects from this
            // instance's.
            TestDataSet retVal = new TestDataSet();

            // In Clone the copy's containers are replaced with fresh ones, and each entry is added
            // as its own Clone result cast back to the entry type.
            retVal.toneDataSet = new ToneDataSet();
            foreach (ToneData td in this.ToneDataSet)
            {
                retVal.toneDataSet.Add((ToneData)td.Clone());
            }
            retVal.speechDataSet = new SpeechDataSet();
            foreach (SpeechData td in this.SpeechDataSet)
            {
                retVal.speechDataSet.Add((SpeechData)td.Clone());
            }
            retVal.mldDataSet = new MldDataSet();
            foreach (MLDData td in this.MLDDataSet)
            {
                retVal.mldDataSet.Add((MLDData)td.Clone());
            }
            retVal.sisiDataSet = new SisiDataSet();
            foreach (SisiData td in this.SisiDataSet)
            {
                retVal.sisiDataSet.Add((SisiData)td.Clone());
            }
            retVal.weberDataSet = new WeberDataSet();
            foreach (WeberData td in WeberDataSet)
            {
                retVal.weberDataSet.Add((WeberData)td.Clone());
            }
            retVal.quickSinDataSet = new QuickSinDataSet();
            foreach (QuickSinData qd in QuickSinDataList)
            {
                retVal.quickSinDataSet.Add((QuickSinData)qd.Clone());
            }
            // Hoertech/Oldenburger entries are rebuilt with the same ReadOnly value and the same
            // Blob rather than cloned.
            foreach (HoertechOldenburgerData hod in HoertechOldenburgerDataSet.DataSet)
            {
                retVal.hoertechOldenburgerDataSet.DataSet.Add(new HoertechOldenburgerData(hod.ReadOnly) { Blob = hod.Blob });
            }
            foreach (AutoData ad in hughsonWestlakeDataSet)
            {
                retVal.hughsonWestlakeDataSet.Add((AutoData)ad.Clone());
            }
            foreach (AutoData ad in bekesyDataSet)
            {
                retVal.bekesyDataSet.Add((AutoData)ad.Clone());
            }
            // The tone decay copy is built with true and filled point by point, each point added
            // under its own frequency.
            retVal.toneDecayData = new ToneDecayData(true);
            foreach (ToneDecayPoint point in this.toneDecayData.GetList())
            {
                retVal.ToneDecayData.AddToneDacayPoint(point, point.Frequency);
            }
            // The setter calls SetData on the copy's existing tinnitus set, and MergeData
            // then copies this instance's data into it.
            retVal.TinnitusData = new TinnitusDataSet();
            // MergeData fills the copy's tinnitus set from this instance's set.
            retVal.TinnitusData.MergeData(this.tinnitusData);
            return retVal;
        }

        public TestDataSet CloneAsWritable()
        {
            // Works like Clone, but each entry comes from CloneAsWriteable, and most containers
            // are filled through the property setters so the copy's own instances are kept.
            TestDataSet retVal = new TestDataSet();

            // The setter restores an empty set first; the writable copies are gathered in a
            // separate set and restored into the existing field in one step.
            retVal.ToneDataSet = new ToneDataSet();
            ToneDataSet tds = new ToneDataSet();
            foreach (ToneData td in this.ToneDataSet)
            {
                tds.Add(td.CloneAsWriteable());
            }
            retVal.toneDataSet.RestoreData(tds);
            // For speech, MLD, SISI and Weber the setter first restores an empty set, then the
            // writable copies are added one by one.
            retVal.SpeechDataSet = new SpeechDataSet();
            foreach (SpeechData td in this.SpeechDataSet)
            {
                retVal.speechDataSet.Add(td.CloneAsWriteable());
            }
            retVal.MLDDataSet = new MldDataSet();
            foreach (MLDData td in this.MLDDataSet)
            {
                retVal.mldDataSet.Add(td.CloneAsWriteable());
            }
            retVal.SisiDataSet = new SisiDataSet();
            foreach (SisiData td in this.SisiDataSet)
            {
                retVal.sisiDataSet.Add(td.CloneAsWriteable());
            }
            retVal.WeberDataSet = new WeberDataSet();
            foreach (WeberData td in WeberDataSet)
            {
                retVal.weberDataSet.Add(td.CloneAsWriteable());
            }
            // QuickSIN entries are copied with Clone, not CloneAsWriteable, so they keep whatever
            // flag Clone gives them.
            retVal.QuickSinDataList = new QuickSinDataSet();
            foreach (QuickSinData qd in QuickSinDataList)
            {
                retVal.quickSinDataSet.Add((QuickSinData)qd.Clone());
            }
            foreach (HoertechOldenburgerData hod in HoertechOldenburgerDataSet.DataSet)
            {
                // Hoertech/Oldenburger copies are forced to ReadOnly false and share the
                // original's Blob.
                retVal.hoertechOldenburgerDataSet.DataSet.Add(new HoertechOldenburgerData(false) { Blob = hod.Blob });
            }
            // Hughson-Westlake and Bekesy copies are gathered in temporary sets and restored into
            // the copy's existing sets.
            retVal.HughsonWestlakeDataSet = new AutoDataSet();
            AutoDataSet ads = new AutoDataSet();
            foreach (AutoData ad in hughsonWestlakeDataSet)
            {
                ads.Add(ad.CloneAsWriteable());
            }
            retVal.hughsonWestlakeDataSet.RestoreData(ads);
            AutoDataSet bds = new AutoDataSet();
            foreach (AutoData ad in bekesyDataSet)
            {
                bds.Add(ad.CloneAsWriteable());
            }
            retVal.bekesyDataSet.RestoreData(bds);
            // Here the tone decay object is built with false and passed through the setter, then
            // the points are added to the copy's existing tone decay object.
            retVal.ToneDecayData = new ToneDecayData(false);
            foreach (ToneDecayPoint point in this.toneDecayData.GetList())
            {
                retVal.ToneDecayData.AddToneDacayPoint(point, point.Frequency);
            }
            // As in Clone, the tinnitus data reaches the copy through SetData and then MergeData.
            retVal.TinnitusData = new TinnitusDataSet();
            retVal.TinnitusData.MergeData(this.tinnitusData);
            return retVal;
        }

        /// <summary>
        /// 重置事件占用的空间
        /// </summary>
        public void ResetEvets()
        {
            // Calls ResetEvents on eight containers; the Hoertech/Oldenburger, Hughson-Westlake
            // and Bekesy sets are not called here.
            toneDecayData.ResetEvents();
            toneDataSet.ResetEvents();
            speechDataSet.ResetEvents();
            mldDataSet.ResetEvents();
            sisiDataSet.ResetEvents();
            weberDataSet.ResetEvents();
            quickSinDataSet.ResetEvents();
            tinnitusData.ResetEvents();
        }
    }
}
