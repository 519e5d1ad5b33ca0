/*
 * Holds tone decay results per frequency, where each point keeps a left and a right ear value, and
 * converts them to and from XML. Points live in a dictionary keyed by frequency. AddValueType
 * fills one ear at a time and notifies subscribers of both events. AddToneDacayPoint, LoadData and
 * UpdatePropertiesFrom replace points without raising any event. GetList returns the points sorted
 * by frequency, and SaveData writes each point as Frequency, Left and Right child elements
 * formatted with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using ZALNERO.AUD.AUDData.DataSets;
using ZenveNo;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.AUDData
{
	public class ToneDecayData : TestData
	{
		/// <summary>
		/// The key is the frequency as passed in, while the point stores it truncated to int.
		/// AddValueType(1000.5, …) therefore files a point whose Frequency reads 1000 under the key
		/// 1000.5.
		/// </summary>
		private Dictionary<double, ToneDecayPoint> _toneDecayPoints;

		private ToneDecayDataChangedDelegate m_ToneDecayeDataChanged;

		private DataSetChangedDelegate m_DataSetChangedDelegate;

		public override TestType TestType => TestType.ToneDecay;

		public event ToneDecayDataChangedDelegate ToneDecayDataChanged
		{
			add
			{
				ToneDecayDataChangedDelegate toneDecayDataChangedDelegate = m_ToneDecayeDataChanged;
				ToneDecayDataChangedDelegate toneDecayDataChangedDelegate2;
				// Publishes the combined delegate only if the field still holds the snapshot
				// taken. Otherwise the loop retries with the newer value, so concurrent
				// subscriptions are not lost; the other three accessors follow the same pattern.
				do
				{
					toneDecayDataChangedDelegate2 = toneDecayDataChangedDelegate;
					ToneDecayDataChangedDelegate value2 = (ToneDecayDataChangedDelegate)Delegate.Combine(toneDecayDataChangedDelegate2, value);
					toneDecayDataChangedDelegate = Interlocked.CompareExchange(ref m_ToneDecayeDataChanged, value2, toneDecayDataChangedDelegate2);
				}
				while ((object)toneDecayDataChangedDelegate != toneDecayDataChangedDelegate2);
			}
			remove
			{
				ToneDecayDataChangedDelegate toneDecayDataChangedDelegate = m_ToneDecayeDataChanged;
				ToneDecayDataChangedDelegate toneDecayDataChangedDelegate2;
				do
				{
					toneDecayDataChangedDelegate2 = toneDecayDataChangedDelegate;
					ToneDecayDataChangedDelegate value2 = (ToneDecayDataChangedDelegate)Delegate.Remove(toneDecayDataChangedDelegate2, value);
					toneDecayDataChangedDelegate = Interlocked.CompareExchange(ref m_ToneDecayeDataChanged, value2, toneDecayDataChangedDelegate2);
				}
				while ((object)toneDecayDataChangedDelegate != toneDecayDataChangedDelegate2);
			}
		}

		public event DataSetChangedDelegate DataSetChanged
		{
			add
			{
				DataSetChangedDelegate dataSetChangedDelegate = m_DataSetChangedDelegate;
				DataSetChangedDelegate dataSetChangedDelegate2;
				do
				{
					dataSetChangedDelegate2 = dataSetChangedDelegate;
					DataSetChangedDelegate value2 = (DataSetChangedDelegate)Delegate.Combine(dataSetChangedDelegate2, value);
					dataSetChangedDelegate = Interlocked.CompareExchange(ref m_DataSetChangedDelegate, value2, dataSetChangedDelegate2);
				}
				while ((object)dataSetChangedDelegate != dataSetChangedDelegate2);
			}
			remove
			{
				DataSetChangedDelegate dataSetChangedDelegate = m_DataSetChangedDelegate;
				DataSetChangedDelegate dataSetChangedDelegate2;
				do
				{
					dataSetChangedDelegate2 = dataSetChangedDelegate;
					DataSetChangedDelegate value2 = (DataSetChangedDelegate)Delegate.Remove(dataSetChangedDelegate2, value);
					dataSetChangedDelegate = Interlocked.CompareExchange(ref m_DataSetChangedDelegate, value2, dataSetChangedDelegate2);
				}
				while ((object)dataSetChangedDelegate != dataSetChangedDelegate2);
			}
		}

		public ToneDecayData(bool ReadOnly)
			: base(ReadOnly)
		{
			_toneDecayPoints = new Dictionary<double, ToneDecayPoint>();
		}

		/// <summary>
		/// Returns a new list holding the same point instances, so changes made to a returned point
		/// alter the stored data.
		/// </summary>
		public List<ToneDecayPoint> GetList()
		{
			List<ToneDecayPoint> list = new List<ToneDecayPoint>();
			foreach (KeyValuePair<double, ToneDecayPoint> toneDecayPoint in _toneDecayPoints)
			{
				list.Add(toneDecayPoint.Value);
			}
			// Sorting is needed because dictionary enumeration order is not defined.
			list = list.OrderBy((ToneDecayPoint q) => q.Frequency).ToList();
			return list;
		}

		/// <summary>
		/// Clears only ToneDecayDataChanged; DataSetChanged subscribers stay attached.
		/// </summary>
		public void ResetEvents()
		{
			m_ToneDecayeDataChanged = null;
		}

		/// <summary>
		/// A new point starts with all values at int.MinValue. AddValueType(500, Left, 10) on empty
		/// data yields {500, 10, int.MinValue}, and a later call for Right fills the other ear of
		/// that same point. An EarSide other than Left or Right changes no ear value but still
		/// raises both events.
		/// </summary>
		public void AddValueType(double Frequency, EarSide Earside, int Value)
		{
			if (!_toneDecayPoints.ContainsKey(Frequency))
			{
				_toneDecayPoints.Add(Frequency, new ToneDecayPoint());
			}
			_toneDecayPoints[Frequency].Frequency = (int)Frequency;
			if (Earside == EarSide.Left)
			{
				_toneDecayPoints[Frequency].Left = Value;
			}
			if (Earside == EarSide.Right)
			{
				_toneDecayPoints[Frequency].Right = Value;
			}
			if (m_ToneDecayeDataChanged != null)
			{
				m_ToneDecayeDataChanged(this);
			}
			if (m_DataSetChangedDelegate != null)
			{
				m_DataSetChangedDelegate();
			}
		}

		/// <summary>
		/// Stores the given instance itself under the key, overwriting any existing point, and
		/// raises no event.
		/// </summary>
		public void AddToneDacayPoint(ToneDecayPoint point, double Frequency)
		{
			if (!_toneDecayPoints.ContainsKey(Frequency))
			{
				_toneDecayPoints.Add(Frequency, point);
			}
			_toneDecayPoints[Frequency] = point;
		}

		public override void LoadData(XmlElement root)
		{
			CultureInfo invariantCulture = CultureInfo.InvariantCulture;
			XmlNodeList xmlNodeList = XmlHelper.SelectNodes(root, "ToneDacay");
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				ToneDecayPoint toneDecayPoint = new ToneDecayPoint();
				// Values are parsed as double with the invariant culture, so "." is always the
				// decimal separator. They are then truncated toward zero, so "2.7" becomes 2.
				toneDecayPoint.Frequency = (int)double.Parse(XmlHelper.SelectSingleNode((XmlElement)xmlNodeList[i], "Frequency").InnerText, invariantCulture);
				toneDecayPoint.Left = (int)double.Parse(XmlHelper.SelectSingleNode((XmlElement)xmlNodeList[i], "Left").InnerText, invariantCulture);
				toneDecayPoint.Right = (int)double.Parse(XmlHelper.SelectSingleNode((XmlElement)xmlNodeList[i], "Right").InnerText, invariantCulture);
				AddToneDacayPoint(toneDecayPoint, toneDecayPoint.Frequency);
			}
		}

		/// <summary>
		/// Returns the element that was passed in rather than the new ToneDecayPoints child. Points
		/// are written in dictionary order, not sorted.
		/// </summary>
		public override XmlElement SaveData(XmlElement measuredElement)
		{
			CultureInfo invariantCulture = CultureInfo.InvariantCulture;
			XmlElement xmlElement = XmlHelper.AddElement(measuredElement, "ToneDecayPoints");
			foreach (ToneDecayPoint value in _toneDecayPoints.Values)
			{
				XmlElement xmlElement2 = XmlHelper.AddElement(xmlElement, "ToneDacay");
				XmlHelper.AddElement(xmlElement2, "Frequency", value.Frequency.ToString(invariantCulture));
				XmlHelper.AddElement(xmlElement2, "Left", value.Left.ToString(invariantCulture));
				XmlHelper.AddElement(xmlElement2, "Right", value.Right.ToString(invariantCulture));
			}
			return measuredElement;
		}

		/// <summary>
		/// Rebuilds the keys from each point's int Frequency and shares the source's point
		/// instances rather than copying them; no event is raised.
		/// </summary>
		internal void UpdatePropertiesFrom(ToneDecayData ToneDecay)
		{
			_toneDecayPoints.Clear();
			foreach (ToneDecayPoint item in ToneDecay.GetList())
			{
				_toneDecayPoints.Add(item.Frequency, item);
			}
		}
	}
}
