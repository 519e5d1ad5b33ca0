using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.XmlTools;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// The tone and speech standards: for each transducer type the reference level (the dB SPL that
    /// is 0 dB HL) and the maximum hearing level at each frequency, with the corrections applied in
    /// order.
    /// </summary>
    public class AudiometerStandard : IAudiometerStandard
    {
        private readonly XmlDocument document;
        private readonly CalibrationConditions conditions;

        public AudiometerStandard(XmlDocument document, CalibrationConditions conditions)
        {
            this.document = document;
            this.conditions = conditions;
            StandardCorrections = new IStandardCorrection[0];
            CustomExtRangeModes = new KeyValuePair<TransducerType, ExtendedRangeMode>[0];
        }

        /// <summary>
        /// The standard data shipped with the engine.
        /// </summary>
        public static XmlDocument LoadAudiometerStandard()
        {
            using (Stream stream = typeof(AudiometerStandard).Assembly.GetManifestResourceStream("ZenveNo.AudiometerCore.Standards.xml"))
                return XmlHelper.Load(stream);
        }

        public IEnumerable<IStandardCorrection> StandardCorrections { get; set; }

        public IEnumerable<KeyValuePair<TransducerType, ExtendedRangeMode>> CustomExtRangeModes { get; set; }

        public IEnumerable<string> ToneStandards
        {
            get { return XmlHelper.SelectElements(document.DocumentElement, "ToneStandard").Select(e => e.GetAttribute("name")).ToList(); }
        }

        public IEnumerable<string> SpeechStandards
        {
            get { return XmlHelper.SelectElements(document.DocumentElement, "SpeechStandard").Select(e => e.GetAttribute("name")).ToList(); }
        }

        /// <summary>
        /// The first standard is current until another one is chosen.
        /// </summary>
        public string CurrentToneStandard
        {
            get { return Current(conditions.ToneStandard, ToneStandards); }
            set { conditions.ToneStandard = Known(value, ToneStandards); }
        }

        public string CurrentSpeechStandard
        {
            get { return Current(conditions.SpeechStandard, SpeechStandards); }
            set { conditions.SpeechStandard = Known(value, SpeechStandards); }
        }

        private static string Current(string chosen, IEnumerable<string> names)
        {
            return names.Contains(chosen) ? chosen : names.First();
        }

        private static string Known(string name, IEnumerable<string> names)
        {
            if (!names.Contains(name))
                throw new ArgumentException("Unknown standard: " + name);
            return name;
        }

        /// <summary>
        /// Transducers without a custom mode have no extended range.
        /// </summary>
        public ExtendedRangeMode GetExtendedRangeMode(TransducerType transducerType)
        {
            foreach (KeyValuePair<TransducerType, ExtendedRangeMode> mode in CustomExtRangeModes)
                if (mode.Key == transducerType)
                    return mode.Value;
            return ExtendedRangeMode.NoExtendedRange;
        }

        /// <summary>
        /// The levels of one signal at one frequency on a transducer whose output gives
        /// calibrationLevel dB SPL at 0 dB attenuation. Speech signals use the speech standard,
        /// everything else the tone standard at the frequency. Values the standard does not list
        /// are NaN.
        /// </summary>
        public CalibrationInfo GetCalibrationInfo(TransducerType transducerType, SignalType signal, int frequency, FilterType filter,
            double calibrationLevel, double attenuatorRange, FreeFieldMode freeFieldMode, int channel)
        {
            double reference;
            double maxHl;
            if (IsSpeech(signal))
            {
                XmlElement transducer = GetTransducer("SpeechStandard", CurrentSpeechStandard, transducerType);
                reference = transducer == null ? double.NaN : XmlHelper.ReadValue(transducer, "@reference", double.NaN);
                maxHl = transducer == null ? double.NaN : XmlHelper.ReadValue(transducer, "@maximum", double.NaN);
            }
            else
            {
                XmlElement point = GetPoint(transducerType, frequency);
                reference = point == null ? double.NaN : XmlHelper.ReadValue(point, "@reference", double.NaN);
                maxHl = point == null ? double.NaN : XmlHelper.ReadValue(point, "@maximum", double.NaN);
            }
            // The output reaches no higher than its calibration level and no lower than the
            // attenuator's range below it.
            double maxSpl = Math.Min(maxHl + reference, calibrationLevel);
            double minSpl = calibrationLevel - attenuatorRange;
            CalibrationInfo info = new CalibrationInfo(signal, frequency, filter, reference,
                Math.Ceiling(minSpl - reference), Math.Floor(maxSpl - reference), minSpl, maxSpl);
            foreach (IStandardCorrection correction in StandardCorrections)
                info = correction.CorrectCalibrationInfo(info, transducerType, freeFieldMode, channel);
            return info;
        }

        /// <summary>
        /// The frequencies the tone standard lists for a transducer type.
        /// </summary>
        public IEnumerable<int> GetFrequencies(TransducerType transducerType)
        {
            XmlElement transducer = GetTransducer("ToneStandard", CurrentToneStandard, transducerType);
            if (transducer == null)
                return new int[0];
            return XmlHelper.SelectElements(transducer, "Point").Select(p => XmlConvert.ToInt32(p.GetAttribute("frequency"))).ToList();
        }

        public static bool IsSpeech(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.Speech:
                case SignalType.SpeechNoise:
                case SignalType.CD1:
                case SignalType.CD2:
                case SignalType.Mic1:
                case SignalType.Mic2:
                case SignalType.WaveFile1:
                case SignalType.WaveFile2:
                case SignalType.ExternalInput:
                    return true;
                default:
                    return false;
            }
        }

        private XmlElement GetPoint(TransducerType transducerType, int frequency)
        {
            XmlElement transducer = GetTransducer("ToneStandard", CurrentToneStandard, transducerType);
            return transducer == null ? null : XmlHelper.SelectSingleNode(transducer, string.Format("Point[@frequency='{0}']", frequency));
        }

        private XmlElement GetTransducer(string kind, string name, TransducerType transducerType)
        {
            return XmlHelper.SelectSingleNode(document.DocumentElement,
                string.Format("{0}[@name='{1}']/Transducer[@type='{2}']", kind, name, transducerType));
        }
    }
}
