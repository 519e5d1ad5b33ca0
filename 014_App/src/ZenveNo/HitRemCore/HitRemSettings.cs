/*
 * Keeps correction curves per input transducer in memory and mirrors them to an XML settings
 * store. The curves are rebuilt from correction_curves/correction_curve elements whenever the
 * store reports a reload. Each element names its transducer in an attribute and holds hex-encoded
 * binary data. SetCurve and GetCurve change only memory, while SaveCurve writes one transducer's
 * current state back to XML and saves the store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZenveNo.GeneralHardware;
using ZenveNo.XmlTools;
using ZenveNo.GeneralHardware.HitRem;
namespace ZenveNo.HitRemCore
{
    public class HitRemSettings
    {
        readonly Dictionary<InputTransducer, CorrectionCurve> correctionCurves = new Dictionary<InputTransducer, CorrectionCurve>();

        private readonly ILocalSettings settings;

        internal HitRemSettings(ILocalSettings settings)
        {
            this.settings = settings;
            // Subscribed here so that any reload of the store rebuilds the dictionary.
            settings.SettingsReloaded +=new ReloadedDelegate(SettingsReloaded);
        }

        internal void Reload()
        {
            settings.Reload();
            SettingsReloaded();
        }

        private void SettingsReloaded()
        {
            var curves = XmlHelper.SelectNodes(settings.Root, "correction_curves/correction_curve");
            // The dictionary is cleared first, so curves set in memory but not yet saved are lost
            // on reload.
            correctionCurves.Clear();
            foreach (System.Xml.XmlElement node in curves)
            {
                var transducerName = node.GetAttribute("transducer");
                // A name that is not defined in the enum makes Enum.Parse throw, which stops the
                // rebuild partway through.
                var transducer = (InputTransducer)Enum.Parse(typeof(InputTransducer), transducerName);
                var curve = new CorrectionCurve();
                ReadNode(XmlHelper.ToHexBinary(node), curve);
                // When several elements name one transducer, the later one wins.
                if (correctionCurves.ContainsKey(transducer))
                {
                    correctionCurves.Remove(transducer);
                }
                correctionCurves.Add(transducer, curve);
            }
        }

        private void ReadNode(byte[] data, CorrectionCurve correctionCurve)
        {
            var stream = new BinaryReader(new MemoryStream(data));
            var correction = correctionCurve.ScaledValues;
            // Reads 0xc9 (201) four-byte floats in order, so the data needs at least 804 bytes or
            // BinaryReader throws at the end of the stream.
            for (int i = 0; i < 0xc9; i++)
            {
                correction[i] = stream.ReadSingle();
            }
        }

        internal void SaveCurve(InputTransducer transducer)
        {
            var path = string.Format("correction_curves/correction_curve[@transducer='{0}']", transducer.ToString());
            var node = XmlHelper.SelectSingleNode(settings.Root, path);
            // A curve held in memory creates or overwrites its element. With no curve in memory,
            // an existing element is removed, so saving after SetCurve(null) deletes that
            // transducer's entry.
            if (correctionCurves.ContainsKey(transducer))
            {
                if (node == null)
                {
                    node = XmlHelper.SelectSingleNode(settings.Root, "correction_curves");
                    node = XmlHelper.AddElement(node, "correction_curve");
                    node.SetAttribute("transducer", transducer.ToString());
                }
                var curve = correctionCurves[transducer];
                node.InnerText = XmlHelper.ToStringFromHexBinary(curve.WriteRawData());
            }
            else if (node != null)
            {
                node.ParentNode.RemoveChild(node);
            }
            settings.Save();
        }

        internal void SetCurve(InputTransducer transducer, CorrectionCurve correctionCurve)
        {
            // A null curve removes the entry; removing an absent transducer does nothing.
            if (correctionCurve == null)
            {
                correctionCurves.Remove(transducer);
                return;
            }
            correctionCurves[transducer] = correctionCurve;
        }

        internal CorrectionCurve GetCurve(InputTransducer transducer)
        {
            CorrectionCurve correctionCurve;
            // Returns null when no curve is stored for the transducer.
            correctionCurves.TryGetValue(transducer, out correctionCurve);
            return correctionCurve;
        }
    }
}
