/*
 * Keeps two result stores: a function index keyed by paragraph and then line, and a handicap
 * inventory keyed by line with a selected language. It offers add, remove, merge, copy and XML
 * read and write over them. Each public add or remove goes to the matching store and then raises
 * DataSetChanged, unless notifyChanges is off; ReadXml turns it off to load entries silently.
 * MergeData goes through the same add methods, so it notifies once per entry, while SetData swaps
 * in the source's stores and notifies once. The event accessors use a compare-and-swap loop, so
 * subscriptions made from several threads do not overwrite each other.
 */
using System;
using System.Collections.Generic;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.XmlTools;
using System.Globalization;
using System.Xml;

namespace ZALNERO.AUD.AUDData.DataSets
{
    public class TinnitusDataSet : IDataSet
    {
        private TinnitusFunctionIndexData functionIndexData;
        private TinnitusHandicapInventoryData handicapInventoryData;
        /// <summary>
        /// When false, the four add and remove methods skip DataSetChanged. It is true after
        /// construction, and only ReadXml sets it to false.
        /// </summary>
        private bool notifyChanges;
        /// <summary>
        /// Backing delegate for DataSetChanged. It is null while nobody is subscribed, and
        /// ResetEvents sets it back to null.
        /// </summary>
        private DataSetChangedDelegate dataSetChanged;
        public event DataSetChangedDelegate DataSetChanged
        {
            // Reads the current delegate and builds a combined one. It swaps the result in only if
            // the field still holds the value it read. If another thread changed the field in
            // between, CompareExchange returns that newer value and the loop retries with it.
            add
            {
                DataSetChangedDelegate dataSetChangedDelegate = dataSetChanged;
                DataSetChangedDelegate dataSetChangedDelegate2;
                do
                {
                    dataSetChangedDelegate2 = dataSetChangedDelegate;
                    DataSetChangedDelegate value2 = (DataSetChangedDelegate)Delegate.Combine(dataSetChangedDelegate2, value);
                    dataSetChangedDelegate = System.Threading.Interlocked.CompareExchange(ref dataSetChanged, value2, dataSetChangedDelegate2);
                } while ((object)dataSetChangedDelegate != dataSetChangedDelegate2);
            }
            // Uses the same retry loop as add, but with Delegate.Remove. Removing a handler that
            // was never subscribed leaves the invocation list unchanged.
            remove
            {
                DataSetChangedDelegate dataSetChangedDelegate = dataSetChanged;
                DataSetChangedDelegate dataSetChangedDelegate2;
                do
                {
                    dataSetChangedDelegate2 = dataSetChangedDelegate;
                    DataSetChangedDelegate value2 = (DataSetChangedDelegate)Delegate.Remove(dataSetChangedDelegate2, value);
                    dataSetChangedDelegate = System.Threading.Interlocked.CompareExchange(ref dataSetChanged, value2, dataSetChangedDelegate2);
                } while ((object)dataSetChangedDelegate != dataSetChangedDelegate2);
            }
        }
        public TinnitusDataSet()
        {
            functionIndexData = new TinnitusFunctionIndexData();
            handicapInventoryData = new TinnitusHandicapInventoryData();
            notifyChanges = true;
        }
        public Dictionary<TinnitusFunctionIndexParagraf, Dictionary<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition>> GetTFIDictionary
        {
            get
            {
                return functionIndexData.GetDictionary;
            }
        }
        public Dictionary<TinnitusHandicapInventoryLine, TinnitusHandicapInventorySelection> GetTHIDictionary
        {
            get
            {
                return handicapInventoryData.GetDictionary;
            }
        }
        public TinnitusHandicapInventoryLanguage GetCurrentLanguageTHI
        {
            get
            {
                return handicapInventoryData.CurrentLanguage;
            }
            set
            {
                handicapInventoryData.CurrentLanguage = value;
            }
        }
        /// <summary>
        /// The event fires only after the store has changed, so handlers already see the new entry.
        /// </summary>
        public void AddDataTFI(TinnitusFunctionIndexParagraf paragraf, TinnitusFunctionIndexLine line, TinnitusFunctionIndexPosition position)
        {
            functionIndexData.AddData(paragraf, line, position);
            if (dataSetChanged != null && notifyChanges)
            {
                dataSetChanged();
            }
        }
        /// <summary>
        /// Notifies without checking what RemoveData did, so subscribers hear about it even when
        /// nothing matched.
        /// </summary>
        public void RemoveDataTFI(TinnitusFunctionIndexParagraf paragraf, TinnitusFunctionIndexLine line, TinnitusFunctionIndexPosition position)
        {
            functionIndexData.RemoveData(paragraf, line, position);
            if (dataSetChanged != null && notifyChanges)
            {
                dataSetChanged();
            }
        }
        public void AddDataTHI(TinnitusHandicapInventoryLine line, TinnitusHandicapInventorySelection selection)
        {
            handicapInventoryData.AddData(line, selection);
            if (dataSetChanged != null && notifyChanges)
            {
                dataSetChanged();
            }
        }
        public void RemoveDataTHI(TinnitusHandicapInventoryLine line, TinnitusHandicapInventorySelection selection)
        {
            handicapInventoryData.RemoveData(line, selection);
            if (dataSetChanged != null && notifyChanges)
            {
                dataSetChanged();
            }
        }
        /// <summary>
        /// Returns true when either store has entries. For the function index only the outer
        /// paragraph dictionary is counted, so a paragraph key whose inner dictionary is empty
        /// still counts as data.
        /// </summary>
        public bool HasData()
        {
            if (handicapInventoryData.GetDictionary.Count > 0)
            {
                return true;
            }
            if (functionIndexData.GetDictionary.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Drops every subscriber at once without going through the remove accessor. Later changes
        /// notify nobody until handlers are added again.
        /// </summary>
        public void ResetEvents()
        {
            dataSetChanged = null;
        }
        /// <summary>
        /// Puts the source's two stores in place of this set's own instead of copying their
        /// entries. It then raises DataSetChanged once, and unlike the add and remove methods it
        /// does this even when notifyChanges is false.
        /// </summary>
        internal void SetData(TinnitusDataSet source)
        {
            handicapInventoryData = source.handicapInventoryData;
            functionIndexData = source.functionIndexData;
            handicapInventoryData.CurrentLanguage = source.handicapInventoryData.CurrentLanguage;
            if (dataSetChanged != null)
            {
                dataSetChanged();
            }
        }
        /// <summary>
        /// Existing entries are kept, and each source entry goes through AddDataTHI or AddDataTFI,
        /// so DataSetChanged fires once per entry. For example, merging 3 handicap entries and 2
        /// function index entries raises 5 notifications. What happens to a key that is already
        /// present is decided by the stores' AddData.
        /// </summary>
        internal void MergeData(TinnitusDataSet source)
        {
            foreach (KeyValuePair<TinnitusHandicapInventoryLine, TinnitusHandicapInventorySelection> item in source.GetTHIDictionary)
            {
                AddDataTHI(item.Key, item.Value);
            }
            foreach (KeyValuePair<TinnitusFunctionIndexParagraf, Dictionary<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition>> item2 in source.GetTFIDictionary)
            {
                foreach (KeyValuePair<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition> item3 in item2.Value)
                {
                    AddDataTFI(item2.Key, item3.Key, item3.Value);
                }
            }
        }
        /// <summary>
        /// Reads the language first, then each function index item and each handicap item. Every
        /// child's text is parsed as an enum value. Notifications are off during the loops, and
        /// none is raised at the end.
        /// </summary>
        internal void ReadXml(XmlElement element)
        {
            new CultureInfo("0");
            GetCurrentLanguageTHI = (TinnitusHandicapInventoryLanguage)Enum.Parse(typeof(TinnitusHandicapInventoryLanguage), XmlHelper.SelectSingleNode(element, "290").InnerText);
            // If any Enum.Parse below throws, notifyChanges stays false, and later add and remove
            // calls on this set raise no event.
            notifyChanges = false;
            foreach (XmlElement itemElement in XmlHelper.SelectNodes(element, "300"))
            {
                // Enum.Parse takes a member name or a numeric string. A name that matches no
                // member throws ArgumentException.
                TinnitusFunctionIndexParagraf paragraf = (TinnitusFunctionIndexParagraf)Enum.Parse(typeof(TinnitusFunctionIndexParagraf), XmlHelper.SelectSingleNode(itemElement, "310").InnerText);
                TinnitusFunctionIndexLine line = (TinnitusFunctionIndexLine)Enum.Parse(typeof(TinnitusFunctionIndexLine), XmlHelper.SelectSingleNode(itemElement, "320").InnerText);
                TinnitusFunctionIndexPosition position = (TinnitusFunctionIndexPosition)Enum.Parse(typeof(TinnitusFunctionIndexPosition), XmlHelper.SelectSingleNode(itemElement, "330").InnerText);
                AddDataTFI(paragraf, line, position);
            }
            foreach (XmlElement itemElement2 in XmlHelper.SelectNodes(element, "340"))
            {
                TinnitusHandicapInventoryLine line2 = (TinnitusHandicapInventoryLine)Enum.Parse(typeof(TinnitusHandicapInventoryLine), XmlHelper.SelectSingleNode(itemElement2, "350").InnerText);
                TinnitusHandicapInventorySelection selection = (TinnitusHandicapInventorySelection)Enum.Parse(typeof(TinnitusHandicapInventorySelection), XmlHelper.SelectSingleNode(itemElement2, "360").InnerText);
                AddDataTHI(line2, selection);
            }
            notifyChanges = true;
        }
        /// <summary>
        /// Writes one item element per (paragraph, line) pair of the function index, then the
        /// language, then one item per handicap line. For example, paragraphs holding 3 lines and 1
        /// line give 4 function index items. Values are written with ToString, which gives the enum
        /// member name, or the number when the value is not a defined member.
        /// </summary>
        internal void WriteXml(XmlElement element)
        {
            new CultureInfo("0");
            XmlElement xmlElement = XmlHelper.AddElement(element, "370");
            foreach (KeyValuePair<TinnitusFunctionIndexParagraf, Dictionary<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition>> gETFIDictionary in GetTFIDictionary)
            {
                foreach (KeyValuePair<TinnitusFunctionIndexLine, TinnitusFunctionIndexPosition> item in gETFIDictionary.Value)
                {
                    XmlElement xmlElement2 = XmlHelper.AddElement(xmlElement, "380");
                    XmlHelper.AddElement(xmlElement2, "310", gETFIDictionary.Key.ToString());
                    XmlHelper.AddElement(xmlElement2, "320", item.Key.ToString());
                    XmlHelper.AddElement(xmlElement2, "330", item.Value.ToString());
                }
            }
            XmlElement xmlElement3 = XmlHelper.AddElement(element, "390");
            XmlHelper.AddElement(xmlElement3, "400", GetCurrentLanguageTHI.ToString());
            foreach (KeyValuePair<TinnitusHandicapInventoryLine, TinnitusHandicapInventorySelection> gETTHIDictionary in GetTHIDictionary)
            {
                XmlElement xmlElement4 = XmlHelper.AddElement(xmlElement3, "380");
                XmlHelper.AddElement(xmlElement4, "350", gETTHIDictionary.Key.ToString());
                XmlHelper.AddElement(xmlElement4, "360", gETTHIDictionary.Value.ToString());
            }
        }
    }
}
