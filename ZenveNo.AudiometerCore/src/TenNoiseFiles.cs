/*
 * Reads the TEN noise band frequencies from an XML resource embedded in the assembly and keeps
 * them in a static list that Frequencies exposes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ZenveNo.XmlTools;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The threshold-equalizing noise data: the frequencies at which TEN noise is presented.
    /// </summary>
    public static class TenNoiseFiles
    {
        /// <summary>
        /// Stays empty until LoadTenNoise runs, and each load replaces it with a new list.
        /// </summary>
        private static List<int> frequencies = new List<int>();

        public static IEnumerable<int> Frequencies
        {
            get { return frequencies; }
        }

        public static void LoadTenNoise()
        {
            using (Stream stream = typeof(TenNoiseFiles).Assembly.GetManifestResourceStream("ZenveNo.AudiometerCore.TenNoise.xml"))
            {
                XmlDocument document = XmlHelper.Load(stream);
                // The list is assigned only after every Band parses, so if XmlConvert.ToInt32
                // throws on a missing or non-integer frequency, the previous list stays.
                frequencies = XmlHelper.SelectElements(document.DocumentElement, "Band")
                    .Select(band => XmlConvert.ToInt32(band.GetAttribute("frequency"))).ToList();
            }
        }
    }
}
