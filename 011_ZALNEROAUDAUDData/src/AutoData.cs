/*
 * Stores an automatic tone-audiometry run, moves it to and from XML, and supplies a fixed lookup
 * table of computed phoneme test scores. The XML constructor of AutoData reads the ear side,
 * conduction, signal, presentation and Bekesy flag. It then turns each Tone element into an
 * AutoPoint in the inherited curve, and SaveData writes the same fields before each point writes
 * itself. Both directions use en-US, so numbers written by one parse in the other. CPT_AMA stands
 * alone and maps a frequency and intensity pair onto one table cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZenveNo.XmlTools;
using System.Globalization;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData
{
    public class AutoData : ToneData
    {
        /// <summary>
        /// Backing field of IsBekesy; false after the settings constructor, and read from the
        /// IsBekesy element by the XML constructor.
        /// </summary>
        bool _isBekesy;

        /// <summary>
        /// Passes the settings straight to ToneData; IsBekesy starts false, so TestType reports
        /// HughsonWestlake until it is set.
        /// </summary>
        public AutoData(EarSide side, THCondidtion thCondition, ConductionTypes conduction,SubMeasurementTypes subMeasurementtype, bool readOnly)
            : base(side, thCondition, conduction, subMeasurementtype, readOnly)
        {
        }

        public AutoData(XmlElement root, bool readOnly)
            : base(readOnly)
        {
            // en-US matches the culture SaveData writes with, so decimal points in Tone values
            // parse the same on any machine.
            CultureInfo ci = new CultureInfo("en-US");
            // Enum.Parse expects the names that ToString wrote in SaveData; an unknown name throws
            // ArgumentException.
            earside = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode(root, ".//Earside").InnerText);
            conduction = (ConductionTypes)Enum.Parse(typeof(ConductionTypes), XmlHelper.SelectSingleNode(root, ".//ConductionType").InnerText);
            signalType = (InputTypes)Enum.Parse(typeof(InputTypes), XmlHelper.SelectSingleNode(root, ".//SignalType").InnerText);
            presentationType = (PulseType)Enum.Parse(typeof(PulseType), XmlHelper.SelectSingleNode(root, ".//PresentationType").InnerText);
            IsBekesy = bool.Parse(XmlHelper.SelectSingleNode(root, ".//IsBekesy").InnerText);
            XmlNodeList nl = XmlHelper.SelectNodes(root, ".//Tone");
            

            // No sub-measurement type is read from the XML, and SaveData writes none, so every run
            // built here is Manual.
            subMeasurementtype = SubMeasurementTypes.Manual;

            foreach (XmlNode node in nl)
            {
                // Each Tone element becomes one AutoPoint, appended in document order.
                curve.Add(new AutoPoint(node, ci));
            }
        }

        public override System.Xml.XmlElement SaveData(XmlElement measuredElement)
        {
            CultureInfo ci = new CultureInfo("en-US");

            // The fields go into a new Data child; the loader finds them by descendant search, so
            // their order does not matter.
            XmlElement result = XmlHelper.AddElement(measuredElement, "Data");
            XmlHelper.AddElement(result, "Earside", Earside.ToString());
            XmlHelper.AddElement(result, "ConductionType", Conduction.ToString());
            XmlHelper.AddElement(result, "SignalType", signalType.ToString());
            XmlHelper.AddElement(result, "PresentationType", presentationType.ToString());

            XmlHelper.AddElement(result, "IsBekesy", IsBekesy.ToString());
            foreach (AutoPoint tp in curve)
            {
                tp.SaveAsXML(result, ci);
            }
            // Returns the parent element passed in, not the Data element just added.
            return measuredElement;
        }


        public override TestType TestType
        {
            get
            {
                // Anything not flagged as Bekesy is a Hughson-Westlake run, the set TestDataSet
                // files it in.
                return (IsBekesy) ? TestType.Bekesy : TestType.HughsonWestlake;
            }
        }

        public bool IsBekesy
        {
            get { return _isBekesy; }
            set { _isBekesy = value; }
        }

        public override ToneCurve Curve
        {
            get
            {
                ToneCurve result = new ToneCurve();
                // Drops points whose unmasked status is ManuallyExcluded; the list is new on each
                // call but holds the same AutoPoint objects, so editing a point changes the stored
                // curve while adding or removing items does not.
                result.AddRange(curve.Where(Q => Q.UmaskedThresholdStatus != ZenveNo.AudiogramSuiteAndModuleInterface.ThresholdStatus.ManuallyExcluded).ToList());
                return result;
            }
        }



        /// <summary>
        /// A copy that can be edited, whatever this instance's read-only state.
        /// </summary>
        public new AutoData CloneAsWriteable()
        {
            // Only the copy's readOnly flag is cleared; this instance keeps its own.
            AutoData newData = (AutoData)Clone();
            newData.readOnly = false;
            return newData;
        }
    }

    public class AutoPoint : TonePoint
    {
        /// <summary>
        /// Extra readings for one tone, filled from the Data child of a Tone element and written
        /// back there by SaveAsXML.
        /// </summary>
        private readonly List<double> _subMeasurement;

        public AutoPoint(XmlNode tonePointNode, CultureInfo cu)
            : base(tonePointNode, cu)
        {
            _subMeasurement = new List<double>();
            // Only child elements named Data feed the list; each of their children is parsed as
            // one double in the given culture, so a Data element holding one child with text 3.5
            // adds 3.5.
            foreach (XmlElement n in tonePointNode)
            {
                if (n.Name == "Data")
                {
                    foreach (XmlElement subnode in n)
                    {
                        _subMeasurement.Add(double.Parse(subnode.InnerText, cu));
                    }
                }
            }
        }


        public override void SaveAsXML(XmlElement autoElement, CultureInfo cu)
        {
            XmlElement result = XmlHelper.AddElement(autoElement, "Tone");
            XmlHelper.AddElement(result, "Frequency", Frequency.ToString(cu));
            XmlHelper.AddElement(result, "Intensity", MaskedThersholdIntensity.ToString(cu));
            XmlHelper.AddElement(result, "TresholdIntensityCorrected", MaskedThresholdIntensityMasked.ToString(cu));
            XmlHelper.AddElement(result, "ThresholdStatus", MaskedThresholdStatus.ToString());
            XmlHelper.AddElement(result, "UnmaskedIntensity", UnmaskedIntensity.ToString(cu));
            XmlHelper.AddElement(result, "UnmaskedThresholdStatus", UmaskedThresholdStatus.ToString());
            XmlHelper.AddElement(result, "Comment", Comment);
            XmlHelper.AddElement(result, "Transducer", Transducer ?? "");
            XmlElement Data = XmlHelper.AddElement(result, "Data");
            // One d element per value, in list order; the loader accepts any child of Data, so the
            // name d is not checked when it is read back.
            foreach (double d in _subMeasurement)
            {
                XmlHelper.AddElement(Data, "d", d.ToString(cu));
            }
        }
        /// <summary>
        /// Returns the live list, so a caller's changes are written by the next SaveAsXML.
        /// </summary>
        public List<double> SubMeasurement
        {
            get { return this._subMeasurement; }
        }
    }


    // Computed Phoneme testscore for AMA
    public class CPT_AMA
    {
        /// <summary>
        /// Rows step by 5 dB from 10 to 100, and columns follow 500, 1000, 2000 and 4000 Hz; the
        /// two index methods must keep these same orders.
        /// </summary>
        private double[,] AMA_CPT =
            //                          Frequencies
            // ->500    1k    2k     4k
            {{ 0.2,  0.3,  0.4,   0.1 },    //CPT for intensity = 10
             { 0.5,  0.9,  1.3,   0.3 },    //CPT for intensity = 15
             { 1.1,  2.1,  2.9,   0.9 },    //CPT for intensity = 20
             { 1.8,  3.6,  4.9,   1.7 },    //CPT for intensity = 25
             { 2.6,  5.4,  7.3,   2.7 },    //CPT for intensity = 30
             { 3.7,  7.7,  9.8,   3.8 },    //CPT for intensity = 35
             { 4.9, 10.2, 12.9,   5.0 },    //CPT for intensity = 40
             { 6.3, 13.0, 17.3,   6.4 },    //CPT for intensity = 45
             { 7.9, 15.7, 22.4,   8.0 },    //CPT for intensity = 50
             { 9.6, 19.0, 25.7,   9.7 },    //CPT for intensity = 55
             {11.3, 21.5, 28.0,  11.2 },    //CPT for intensity = 60
             {12.8, 23.5, 30.2,  12.5 },    //CPT for intensity = 65
             {13.8, 25.5, 32.2,  13.5 },    //CPT for intensity = 70
             {14.6, 27.2, 34.0,  14.2 },    //CPT for intensity = 75
             {14.8, 28.8, 35.8,  14.6 },    //CPT for intensity = 80
             {14.9, 29.8, 37.5,  14.8 },    //CPT for intensity = 85
             {15.0, 29.9, 39.2,  14.9 },    //CPT for intensity = 90
             {15.0, 30.0, 40.0,  15.0 },    //CPT for intensity = 95
             {15.0, 30.0, 40.0,  15.0 } };  //CPT for intensity = 100


        /// <summary>
        /// Only exact multiples of 5 from 10 to 100 map to a row; a value such as 12 or 105 gives
        /// -1.
        /// </summary>
        private int GetIntensityIndex(int intensity)
        {
            switch (intensity)
            {
                case  10: return 0;
                case  15: return 1;
                case  20: return 2;
                case  25: return 3;
                case  30: return 4;
                case  35: return 5;
                case  40: return 6;
                case  45: return 7;
                case  50: return 8;
                case  55: return 9;
                case  60: return 10;
                case  65: return 11;
                case  70: return 12;
                case  75: return 13;
                case  80: return 14;
                case  85: return 15;
                case  90: return 16;
                case  95: return 17;
                case 100: return 18;
                default: return -1;    //Error
            }
        }

        private int GetFrequencyIndex(int frequency)
        {
            switch (frequency)
            {
                case   500: return 0;
                case  1000: return 1;
                case  2000: return 2;
                case  4000: return 3;
                default: return -1;        //Error
            }
        }

        /// <summary>
        /// Both arguments are truncated to int, not rounded, so GetIndex(1000, 55.9) reads the 55
        /// row and returns 19.0, while GetIndex(1000, 57) finds no row and returns 0. Intensities
        /// above 100 are clamped first, so GetIndex(2000, 130) returns 40.0.
        /// </summary>
        public double GetIndex(double frequency, double intensity)
        {
            if (intensity > 100) intensity = 100;   //CPT's are specified up to 100 dB
            int int_index = GetIntensityIndex((int)intensity);
            int freq_index = GetFrequencyIndex((int)frequency);
            if ((int_index != -1) && (freq_index != -1))
                return AMA_CPT[int_index, freq_index];
            else
                return 0;  //Not found
        }   
    }


}
