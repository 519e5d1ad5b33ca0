/*
 * Builds two lookup tables of codec filter chains keyed by transducer type from an embedded XML
 * resource: plain filters and equivalent free-field filters. The constructor parses the resource
 * once, turning each coefficient element into a filter through setFilter, so later lookups only
 * read the dictionaries. A free-field gain is stored as a leading gain-only filter, which
 * GetEquivalentFreeFieldFilter splits back out from the coefficient sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZenveNo.FilterTools;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.XmlTools;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Properties;
using GainFilters;

namespace CodecFilterLoading
{
	internal class CodecFilterRegistry
	{
		/// <summary>
		/// One filter array per transducer type, in the order the coefficient elements appear in
		/// the resource; only the constructor fills it.
		/// </summary>
		private readonly Dictionary<TransducerType, ICodecFilter[]> _dictionary;
		private readonly Dictionary<TransducerType, ICodecFilter[]> _equivalentFFDictionary;

		public CodecFilterRegistry()
		{
			_dictionary = new Dictionary<TransducerType, ICodecFilter[]>();
			_equivalentFFDictionary = new Dictionary<TransducerType, ICodecFilter[]>();
			XmlDocument node = new XmlDocument();
			node.LoadXml(Resources.GetStringResource3());
			foreach (XmlElement element in XmlHelper.SelectNodes(node.DocumentElement, "Filter"))
			{
				XmlNodeList nodes = XmlHelper.SelectNodes(element, "FilterCoefficients");
				ICodecFilter[] filters = new ICodecFilter[nodes.Count];
				int i = 0;
				foreach (XmlElement element2 in nodes)
				{
					filters[i++] = setFilter(element2);
				}
				TransducerType key = XmlHelper.ReadValue<TransducerType>(element, "TransducerType", default(TransducerType));
				// Add throws on a repeated key, so each transducer type may appear at most once
				// per section.
				_dictionary.Add(key, filters);
			}
			foreach (XmlElement element in XmlHelper.SelectNodes(node.DocumentElement, "EquivalentFreeField"))
			{
				List<ICodecFilter> filters = new List<ICodecFilter>();
				double value = XmlHelper.ReadValue(element, "Gain", 1D);
				// A gain of exactly 1 adds no filter; any other value, say 0.5, becomes the first
				// element of the chain.
				if (value != 1D)
				{
					filters.Add(new GainOnlyCodecFilter(value));
				}
				filters.AddRange(
					from XmlElement element4 in XmlHelper.SelectElements(element, "FilterCoefficients")
					select this.setFilter(element4));
				TransducerType type2 = XmlHelper.ReadValue(element, "TransducerType", default(TransducerType));
				_equivalentFFDictionary.Add(type2, filters.ToArray());
			}
		}

		private ICodecFilter setFilter(XmlElement element)
		{
			// The Type attribute picks the filter class; any value other than the two handled here
			// throws.
			string attribute = element.GetAttribute("Type");
			if (attribute == "RBJFilter")
			{
				return new CodecFilters.BiquadCodecFilter(new double[4])
				{
					FeedbackCoefficient1 = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(element, "a1").InnerText),
					FeedforwardCoefficient0 = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(element, "b0").InnerText),
					FeedforwardCoefficient1 = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(element, "b1").InnerText)
				};
			}
			if (attribute == "FilterCoefficients")
			{
				// Missing coefficient elements read as 0 instead of failing.
				return new CodecFilters.BiquadFilter(new double[6])
				{
					a1 = XmlHelper.ReadValue(element, "a1", 0D),
					a2 = XmlHelper.ReadValue(element, "a2", 0D),
					b0 = XmlHelper.ReadValue(element, "b0", 0D),
					b1 = XmlHelper.ReadValue(element, "b1", 0D),
					b2 = XmlHelper.ReadValue(element, "b2", 0D)
				};
			}
			throw new ArgumentOutOfRangeException("filterType");
		}

		public ICodecFilter[] GetFilters(TransducerType transducerType)
		{
			try
			{
				// An unknown type makes the indexer throw, and the catch turns that into an
				// ArgumentException naming the type.
				return _dictionary[transducerType];
			}
			catch (Exception)
			{
				throw new ArgumentException("There are not a filter for Transducer " + transducerType);
			}
		}

		public EquivalentFreeFieldFilter GetEquivalentFreeFieldFilter(TransducerType transducerType)
		{
			// Unlike GetFilters, an unknown type here surfaces as the dictionary's own
			// KeyNotFoundException.
			ICodecFilter[] fil = _equivalentFFDictionary[transducerType];
			List<double[]> coefs = new List<double[]>();
			// Stays 1 when the chain has no gain-only filter, which matches the constructor
			// leaving out a gain of 1.
			double gain = 1;
			foreach (ICodecFilter filter in fil)
			{
				GainOnlyCodecFilter cast = filter as GainOnlyCodecFilter;
				if (cast != null)
				{
					gain = cast.Gain;
				}
				else
				{
					coefs.Add(filter.GetCoefficients());
				}
			}
			return new EquivalentFreeFieldFilter(coefs.ToArray(), gain);
		}
	}
}
