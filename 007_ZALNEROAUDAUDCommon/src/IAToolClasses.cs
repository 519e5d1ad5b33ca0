/*
 * Provides an in-place list shuffle drawn from a cryptographic random source, and an IXmlSession
 * wrapper that copies the data, creation date and module id of another session. The wrapper lazily
 * splits the session's audiometry XML into one small document per recorded test. Reading Side,
 * TestNames or TestData runs this parse once and caches the results until ClearCache is called.
 * For sessions from any other module the parse is skipped and those arrays stay null. Test names
 * and result documents are added in pairs, so equal indexes in TestNames and TestData describe the
 * same test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.AUDCommon
{
	public static class ToolClass {
		// Secure shuffle
		public static void Shuffle<T>(this IList<T> list) {
			// http://stackoverflow.com/questions/273313/randomize-a-listt-in-c
			RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
			// Fisher–Yates: each pass picks k in [0, n), swaps that item into the last unshuffled
			// slot n-1, then shrinks n; lists of zero or one item are left as they are.
			int n = list.Count;
			while (n > 1) {
				byte[] box = new byte[4];
				uint rnd;
				do {
					provider.GetBytes(box);
					rnd = BitConverter.ToUInt32(box, 0);
				}
				while (!(rnd < (uint)n * (uint.MaxValue / (uint)n)));
				int k = (int)(rnd % (uint)n);
				n--;
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}
	}

    public class XMLSessionConverter : ZenveNo.GeneralHardware.DeviceSync.IXmlSession {
		string[] saTestNames;
		string[] saResults;
		ZenveNo.GeneralHardware.DeviceSync.Side eSide;
		ZenveNo.GeneralHardware.DeviceSync.ModuleId eModule;
		string sProtocolName;
		DateTime dCreateDate;
		byte[] saData;
		
        public XMLSessionConverter(ZenveNo.GeneralHardware.DeviceSync.IXmlSession loadFrom) {
            Data = loadFrom.Data;
            CreateDate = loadFrom.CreateDate;
            ModuleId = loadFrom.ModuleId;
        }

        public ZenveNo.GeneralHardware.DeviceSync.ModuleId ModuleId {
			get { return eModule; }
			private set { eModule = value; }
		}

		public string ProtocolName {
			get { return sProtocolName; }
			private set { sProtocolName = value; }
		}

		public DateTime CreateDate {
			get { return dCreateDate; }
			private set { dCreateDate = value; }
		}

        /// <summary>
        /// What ears is this session tested on
        /// </summary>
        public ZenveNo.GeneralHardware.DeviceSync.Side Side {
			get { this.LoadSessions(); return eSide; }
		}

		public string Result {
			get { return ""; }
		}
		
        public string[] TestNames {
			get { this.LoadSessions(); return saTestNames; }
		}

		public string[] TestData {
			get { this.LoadSessions(); return saResults; }
		}

		public void ClearCache() {
            saResults = null;
            saTestNames = null;
		}

		public byte[] Data {
            get { return saData; }
            private set { saData = value; }
        }

		void LoadSessions() {
            // Both arrays are set together at the end of a successful parse. A cached result is
            // therefore reused, while a parse that threw leaves them null and is retried on the
            // next access.
            if (saResults != null && saTestNames != null)
				return;

			if (this.ModuleId != ZenveNo.GeneralHardware.DeviceSync.ModuleId.Audiometry)
				return;

			HandleAudiometryModuleData();
		}

		void HandleAudiometryModuleData() {
			const string FileName = "http://developer.evrovex.com/schema/audiometry/resultdata.xml";
			const string AlternativeFileName = "";

			// Reset first so that a reload after ClearCache does not merge sides from the previous
			// parse into the new result.
			eSide = ZenveNo.GeneralHardware.DeviceSync.Side.None;

			List<string> saTmpTestNames = new List<string>();
			List<string> saTmpResults = new List<string>();

			XmlDocument xmlFile = XmlHelper.Load(new MemoryStream(Data));
			foreach (XmlElement node in XmlHelper.SelectNodes(xmlFile.DocumentElement, "//ns:Exam | //ns:Weber | //ns:SISI | //ns:WBMTR | //ns:MHA | //ns:Promontory")) {
				string tmpTestName;
				ZenveNo.GeneralHardware.DeviceSync.Side tmpSide = ZenveNo.GeneralHardware.DeviceSync.Side.None;
				string fileName = FileName;
				switch (node.Name) {
					case "ns:Exam":
						tmpTestName = "Tone";
						fileName = FileName;
						break;
					case "ns:Weber":
						tmpTestName = "Weber";
						fileName = FileName;
						break;
					case "ns:SISI":
						tmpTestName = "SISI";
						fileName = AlternativeFileName;
						break;
					case "ns:WBMTR":
						tmpTestName = "ns:WBMTR";
						fileName = FileName;
						break;
					case "ns:MHA":
						tmpTestName = "MHA";
						fileName = AlternativeFileName;
						break;
					case "ns:Promontory":
						tmpTestName = "Promontory";
						fileName = FileName;
						break;
					default:
						continue;
				}

				if (node.FirstChild != null) {
					foreach (XmlElement nodeSetting in XmlHelper.SelectNodes(node, "ns:Setting")) {
						// Sides from every Setting child are OR-ed together, so a Right setting
						// and a Left setting together yield both.
						tmpSide |= XmlHelper.ReadValue<ZenveNo.GeneralHardware.DeviceSync.Side>(nodeSetting, fileName, ZenveNo.GeneralHardware.DeviceSync.Side.None);
					}

					if (tmpTestName == "Promontory") {
						tmpSide = ZenveNo.GeneralHardware.DeviceSync.Side.Right | ZenveNo.GeneralHardware.DeviceSync.Side.Left;
					}

					if (tmpSide != ZenveNo.GeneralHardware.DeviceSync.Side.None) {
						eSide |= tmpSide;
						saTmpTestNames.Add(tmpTestName);
						// Create a new xml file with just the conserned data
						XmlDocument tmpXmlFile = XmlHelper.CreateDocument("print");
						XmlElement root = XmlHelper.AutoGetElement(tmpXmlFile.DocumentElement, "result");
						root.InnerXml = node.InnerXml;
						XmlHelper.AddElementFirst(root, "testname");

						saTmpResults.Add(tmpXmlFile.OuterXml);
					}
				}
			}

			saResults = saTmpResults.ToArray();
			saTestNames = saTmpTestNames.ToArray();
		}
	}

}
