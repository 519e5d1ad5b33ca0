using System.Collections.Generic;
using System.Linq;
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// Keeps the reference data recorded by RMS substitution, per reference transducer and output,
    /// so later measurements can use it instead of measuring the reference again.
    /// </summary>
    internal class LinearizationChecker
    {
        private readonly Dictionary<string, byte[]> referenceData = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, double> referenceValues = new Dictionary<string, double>();
        private readonly HashSet<string> storedReferences = new HashSet<string>();

        /// <summary>
        /// True when reference data is stored for this signal, so the linearization can be made
        /// from it without a measurement.
        /// </summary>
        public bool TryCreateAutomaticLinearization(InputTransducer input, OutputTransducer output, SignalType signal,
            IEnumerable<int> frequencies, string fileNameId)
        {
            return storedReferences.Contains(ReferenceKey(input, output, signal, frequencies, fileNameId));
        }

        public void StoreReference(InputTransducer input, OutputTransducer output, byte[] data, SignalType signal,
            IEnumerable<int> frequencies, string fileNameId, double referenceValue)
        {
            referenceData[TransducerKey(input, output)] = data;
            referenceValues[ValueKey(input, output, signal, fileNameId)] = referenceValue;
            storedReferences.Add(ReferenceKey(input, output, signal, frequencies, fileNameId));
        }

        /// <summary>The last reference data stored for the pair, or null.</summary>
        public byte[] GetReferenceData(InputTransducer input, OutputTransducer output)
        {
            byte[] data;
            referenceData.TryGetValue(TransducerKey(input, output), out data);
            return data;
        }

        /// <summary>The reference value stored with the data, or 0.</summary>
        public double GetReferenceValue(InputTransducer input, OutputTransducer output, SignalType signal, string fileNameId)
        {
            double value;
            referenceValues.TryGetValue(ValueKey(input, output, signal, fileNameId), out value);
            return value;
        }

        private static string TransducerKey(InputTransducer input, OutputTransducer output)
        {
            return input + "/" + output;
        }

        private static string ValueKey(InputTransducer input, OutputTransducer output, SignalType signal, string fileNameId)
        {
            return TransducerKey(input, output) + "/" + signal + "/" + fileNameId;
        }

        private static string ReferenceKey(InputTransducer input, OutputTransducer output, SignalType signal,
            IEnumerable<int> frequencies, string fileNameId)
        {
            var frequencyList = frequencies == null ? "" : string.Join(",", frequencies.Select(f => f.ToString()).ToArray());
            return ValueKey(input, output, signal, fileNameId) + "/" + frequencyList;
        }
    }
}
