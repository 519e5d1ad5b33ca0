/*
 * Holds one tone audiometry measurement: its ear, condition, conduction, sub-measurement, signal,
 * masking and presentation types, plus a ToneCurve of TonePoints matched by frequency. An instance
 * is built empty, from arguments, or from an XML element whose child names are the ones SaveData
 * writes under TonalAudiometry. Add and delete methods merge into, clear or remove the point at a
 * given frequency and raise ToneDataChanged with the kind of change. Clone variants copy the enum
 * fields and rebuild the curve from cloned points.
 */
using ZenveNo;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.XmlTools;
using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace ZALNERO.AUD.AUDData
{
    public class ToneData : TestData, IComparable, ICloneable
    {
        protected EarSide earside;
        protected THCondidtion thCondition;
        protected ConductionTypes conduction;
        protected SubMeasurementTypes subMeasurementtype;
        protected InputTypes signalType;
        protected InputTypes signalTypeMasking;
        protected PulseType presentationType;
        protected ToneCurve curve;

        public ToneData(bool readOnly)
            : base(readOnly)
        {
            earside = EarSide.Undefined;
            thCondition = THCondidtion.Unknown;
            conduction = ConductionTypes.Undefined;
            subMeasurementtype = SubMeasurementTypes.Undefined;
            signalType = InputTypes.Undefined;
            signalTypeMasking = InputTypes.Undefined;
            presentationType = PulseType.Undefined;
            curve = new ToneCurve();
        }

        public ToneData(EarSide side, THCondidtion thCondition, ConductionTypes conduction, SubMeasurementTypes subMeasurementtype, bool readOnly)
            : base(readOnly)
        {
            earside = EarSide.Undefined;
            this.thCondition = THCondidtion.Unknown;
            this.conduction = ConductionTypes.Undefined;
            this.subMeasurementtype = SubMeasurementTypes.Undefined;
            // The signal and presentation types stay Undefined until they are set through
            // their properties.
            signalType = InputTypes.Undefined;
            signalTypeMasking = InputTypes.Undefined;
            presentationType = PulseType.Undefined;
            curve = new ToneCurve();
            // The arguments are assigned after the defaults above, so they are the values that
            // remain; the this. qualifier is needed because the parameters share the fields'
            // names.
            earside = side;
            this.thCondition = thCondition;
            this.conduction = conduction;
            this.subMeasurementtype = subMeasurementtype;
        }

        public ToneData(XmlElement root, bool readOnly)
            : base(readOnly)
        {
            earside = EarSide.Undefined;
            thCondition = THCondidtion.Unknown;
            conduction = ConductionTypes.Undefined;
            subMeasurementtype = SubMeasurementTypes.Undefined;
            signalType = InputTypes.Undefined;
            signalTypeMasking = InputTypes.Undefined;
            presentationType = PulseType.Undefined;
            curve = new ToneCurve();
            // The same fixed en-US culture is passed to TonePoint here and in SaveData, so numbers
            // read back the same way they were written whatever the machine's culture.
            CultureInfo language = new CultureInfo("en-US");

            // Enum.Parse is case-sensitive here and throws ArgumentException when the text is not
            // a member name or number, so a malformed element aborts construction.
            earside = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode(root, "EarSide").InnerText);
            thCondition = (THCondidtion)Enum.Parse(typeof(THCondidtion), XmlHelper.SelectSingleNode(root, "THCondidtion").InnerText);
            conduction = (ConductionTypes)Enum.Parse(typeof(ConductionTypes), XmlHelper.SelectSingleNode(root, "Conduction").InnerText);
            subMeasurementtype = (SubMeasurementTypes)Enum.Parse(typeof(SubMeasurementTypes), XmlHelper.SelectSingleNode(root, "SubMeasurementtype").InnerText);
            signalType = (InputTypes)Enum.Parse(typeof(InputTypes), XmlHelper.SelectSingleNode(root, "SignalType").InnerText);
            signalTypeMasking = (InputTypes)Enum.Parse(typeof(InputTypes), XmlHelper.SelectSingleNode(root, "SignalTypeMasking").InnerText);
            presentationType = (PulseType)Enum.Parse(typeof(PulseType), XmlHelper.SelectSingleNode(root, "PresentationType").InnerText);

            // The descendant axis finds TonePoint elements at any depth, and they are added in
            // document order; unlike AddThreshold, no Sort call follows.
            foreach (XmlNode node in XmlHelper.SelectNodes(root, "descendant::TonePoint"))
                curve.Add(new TonePoint(node, language));
        }

        public EarSide Earside
        {
            get
            {
                return earside;
            }
            set
            {
                // The event is raised only on a real change, with a null point because no single
                // point is affected.
                if (earside == value)
                    return;
                earside = value;
                if (ToneDataChanged != null)
                    ToneDataChanged(this, ToneDataChangeType.Earside, null);
            }
        }

        public ConductionTypes Conduction
        {
            get
            {
                return conduction;
            }
        }

        public SubMeasurementTypes SubMeasurementtype
        {
            get
            {
                return subMeasurementtype;
            }
        }

        public THCondidtion THCondition
        {
            get
            {
                return thCondition;
            }
        }

        public virtual ToneCurve Curve
        {
            get
            {
                return curve;
            }
        }

        public InputTypes SignalTypeMasking
        {
            get
            {
                return signalTypeMasking;
            }
			// Unlike Earside, this setter and the SignalType and PresentationType setters raise no
			// ToneDataChanged event.
			set
			{
				signalTypeMasking = value;
			}
        }

        public InputTypes SignalType
        {
            get
            {
                return signalType;
            }
			set
			{
				signalType = value;
			}
        }

        public PulseType PresentationType
        {
            get
            {
                return presentationType;
            }
			set
			{
				presentationType = value;
			}
        }

        public override TestType TestType
        {
            get
            {
                return TestType.Tone;
            }
        }

        public event ToneDataChangedDelegate ToneDataChanged;

        /// <summary>
        /// Returns the index of the first point whose frequency equals the given point's exactly,
        /// and hands that point back through foundThreshold; with no match it returns -1 and sets
        /// foundThreshold to null, which AddThreshold relies on.
        /// </summary>
        public int FindThreshold(TonePoint tofindThreshold, ref TonePoint foundThreshold)
        {
            for (int i = 0; i < curve.Count; i++)
            {
                foundThreshold = curve[i];
                if (foundThreshold.Frequency == tofindThreshold.Frequency)
                    return i;
            }
            foundThreshold = null;
            return -1;
        }

        /// <summary>
        /// Merges by frequency: an existing point at that frequency receives copies of the new
        /// values, while a new frequency stores the passed object itself in the curve.
        /// </summary>
        public void AddThreshold(TonePoint threshold)
        {
            TonePoint foundThreshold = null;
            FindThreshold(threshold, ref foundThreshold);
            if (foundThreshold != null)
            {
                // A value other than int.MinValue in MaskedThresholdIntensityMasked marks the
                // incoming point as a masked measurement, so only the masked fields are copied and
                // the existing unmasked values are kept; otherwise only the unmasked fields are
                // copied.
                if (threshold.MaskedThresholdIntensityMasked != int.MinValue)
                {
                    foundThreshold.MaskedThersholdIntensity = threshold.MaskedThersholdIntensity;
                    foundThreshold.MaskedThresholdIntensityMasked = threshold.MaskedThresholdIntensityMasked;
                    foundThreshold.MaskedThresholdStatus = threshold.MaskedThresholdStatus;
                }
                else
                {
                    foundThreshold.UnmaskedIntensity = threshold.UnmaskedIntensity;
                    foundThreshold.UmaskedThresholdStatus = threshold.UmaskedThresholdStatus;
                }
                if (ToneDataChanged != null)
                    ToneDataChanged(this, ToneDataChangeType.Changed, foundThreshold);
            }
            else
            {
                curve.Add(threshold);
                // Sorting after each insertion keeps the curve in the order ToneCurve.Sort
                // defines, whatever order points arrive in.
                curve.Sort();
                if (ToneDataChanged != null)
                    ToneDataChanged(this, ToneDataChangeType.Added, threshold);
            }
        }

        /// <summary>
        /// Only the first point at the frequency is examined, and whichever of its intensities
        /// equals the given value is cleared to int.MinValue. Example: a 1000 Hz point with masked
        /// 50 and unmasked 30 given (1000, 30) keeps masked 50 and raises Changed; given a point
        /// with both at 40, (1000, 40) clears both and removes it.
        /// </summary>
        public bool DeleteThreshold(double frequency, double intensity)
        {
            bool found = false;
            for (int i = 0; i < curve.Count; i++)
            {
                TonePoint threshold = curve[i];
                if (threshold.Frequency == frequency)
                {
					if (threshold.MaskedThersholdIntensity == intensity)
						threshold.MaskedThersholdIntensity = int.MinValue;
					if (threshold.UnmaskedIntensity == intensity)
						threshold.UnmaskedIntensity = int.MinValue;
					// A point with both intensities cleared holds nothing, so it leaves the curve;
					// RemoveAt is safe inside the loop because the break follows at once.
					if (threshold.MaskedThersholdIntensity == int.MinValue && threshold.UnmaskedIntensity == int.MinValue)
					{
						curve.RemoveAt(i);
						if (ToneDataChanged != null)
							ToneDataChanged(this, ToneDataChangeType.Removed, threshold);
					}
					else
						if (ToneDataChanged != null)
							ToneDataChanged(this, ToneDataChangeType.Changed, threshold);
                    // True is returned whenever the frequency matched, even if the intensity
                    // matched neither value and only Changed was raised.
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Delete a point, also if it exists an unMasked/Masked point
        /// is converted in a simple point
        /// </summary>
        public bool DeleteThreshold(double frequency, double intensity, bool masked)
        {
            bool found = false;
            for (int i = 0; i < curve.Count; i++)
            {
                TonePoint threshold = curve[i];
                if (threshold.Frequency == frequency)
                {
                    // Deleting one kind keeps the point when it still has the other kind, clearing
                    // just this intensity; a point without the other kind is removed entirely.
                    if (masked)
                    {
                        if (threshold.HasUnmaskedThreshold)
                        {
                            threshold.MaskedThersholdIntensity = int.MinValue;
                            if (ToneDataChanged != null)
                                ToneDataChanged(this, ToneDataChangeType.Changed, threshold);
                        }
                        else
                        {
                            curve.RemoveAt(i);
                            if (ToneDataChanged != null)
                                ToneDataChanged(this, ToneDataChangeType.Removed, threshold);
                        }                            
                    }
                    else
                    {
                        if (threshold.HasMaskedThreshold)
                        {
                            threshold.UnmaskedIntensity = int.MinValue;
                            if (ToneDataChanged != null)
                                ToneDataChanged(this, ToneDataChangeType.Changed, threshold);
                        }
                        else
                        {
                            curve.RemoveAt(i);
                            if (ToneDataChanged != null)
                                ToneDataChanged(this, ToneDataChangeType.Removed, threshold);
                        }
                    }
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Lets callers that change a TonePoint directly notify listeners, since edits made on the
        /// point itself raise no event.
        /// </summary>
        public void TriggerEvent(TonePoint tp)
        {
            if (ToneDataChanged != null)
                ToneDataChanged(this, ToneDataChangeType.Changed, tp);            
        }

        /// <summary>
        /// Exact frequency match; returns the first such point or null.
        /// </summary>
        public TonePoint FindThreshold(int frequency)
        {
            for (int i = 0; i < curve.Count; i++)
            {
                if (frequency == curve[i].Frequency)
                    return curve[i];
            }
            return null;
        }

        public TonePoint FindThreshold(XYPoint frequencyIntensity)
        {
            // A point matches when the X value equals its frequency and the Y value equals either
            // its masked or its unmasked intensity; the first match is returned, or null.
            return curve.FirstOrDefault(t => frequencyIntensity.X == t.Frequency && (frequencyIntensity.Y == t.MaskedThersholdIntensity || frequencyIntensity.Y == t.UnmaskedIntensity));
        }

        public TonePoint FindThreshold(double frequency, double intensity)
        {
            return FindThreshold(new XYPoint(frequency, intensity));
        }

        public override void LoadData(XmlElement root)
        {
        }

        /// <summary>
        /// The enum values are written by name, which is what the XmlElement constructor parses
        /// back; the returned element is the parent passed in, not the new TonalAudiometry child.
        /// </summary>
        public override XmlElement SaveData(XmlElement measuredElement)
        {
            CultureInfo language = new CultureInfo("en-US");

			XmlElement toneElement = XmlHelper.AddElement(measuredElement, "TonalAudiometry");
			XmlHelper.AddElement(toneElement,"EarSide",Earside.ToString());
			XmlHelper.AddElement(toneElement, "THCondidtion", THCondition.ToString());
            XmlHelper.AddElement(toneElement, "Conduction", Conduction.ToString());
            XmlHelper.AddElement(toneElement, "SubMeasurementtype", SubMeasurementtype.ToString());
			XmlHelper.AddElement(toneElement,"SignalType",signalType.ToString());
			XmlHelper.AddElement(toneElement,"SignalTypeMasking",signalTypeMasking.ToString());
			XmlHelper.AddElement(toneElement, "PresentationType", presentationType.ToString());

			foreach (TonePoint tp in curve)
			{
				tp.SaveAsXML(toneElement, language);
			}
			
			return measuredElement;
        }
        /// <summary>
        /// Reset all event handlers
        /// </summary>
        public void ResetEvent()
        {
            // An event's backing delegate can only be assigned inside its declaring class, so
            // outside code drops every subscriber through this method.
            ToneDataChanged = null;
        }

        /// <summary>
        /// Returns 0 when all seven enum fields agree and 1 otherwise, never a negative value; the
        /// curve is not compared. A non-ToneData argument throws InvalidCastException and null
        /// throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (Earside == ((ToneData) obj).Earside && thCondition == ((ToneData) obj).thCondition && conduction == ((ToneData) obj).conduction &&
                subMeasurementtype == ((ToneData) obj).subMeasurementtype && signalType == ((ToneData) obj).signalType && signalTypeMasking == ((ToneData) obj).signalTypeMasking && presentationType == ((ToneData) obj).presentationType)
                return 0;
            return 1;
        }

        public object Clone()
        {
            // MemberwiseClone copies every field, including readOnly and the event's delegate, so
            // the copy notifies the same subscribers as the original.
            ToneData newData = MemberwiseClone() as ToneData;
            // The shared curve reference is replaced with a new curve of cloned points, so editing
            // the copy's points leaves this instance's points untouched.
            newData.curve = new ToneCurve();
            foreach (TonePoint tp in curve)
                newData.curve.Add((TonePoint)tp.Clone());
            return newData;
        }

        /// <summary>
        /// A copy that can be edited, whatever this instance's read-only state.
        /// </summary>
        public ToneData CloneAsWriteable()
        {
            ToneData newData = (ToneData)Clone();
            newData.readOnly = false;
            return newData;
        }

        public object CloneWithNoMasking()
        {
            // As in Clone, readOnly and event subscribers are copied with the fields.
            ToneData newData = MemberwiseClone() as ToneData;
            newData.curve = new ToneCurve();
            foreach (TonePoint tp in curve)
            {
                // Points with no unmasked threshold are dropped; the rest are kept with their
                // masked intensities set to int.MinValue and their masked status set to Undefined.
                if (tp.HasUnmaskedThreshold)
                {
                    TonePoint ntp = (TonePoint) tp.Clone();
                    ntp.MaskedThersholdIntensity = ntp.MaskedThresholdIntensityMasked= int.MinValue;
                    ntp.MaskedThresholdStatus = ThresholdStatus.Undefined;
                    newData.curve.Add(ntp);
                }
            }
            return newData;
        }

        internal ToneData Thaw()
        {
            // Same result as CloneAsWriteable: a deep copy of the curve whose readOnly flag is
            // cleared.
            ToneData tmp = (ToneData)Clone();
            tmp.readOnly = false;
            return tmp;
        }
    }
}
