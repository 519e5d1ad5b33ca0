using System;
using System.IO;

namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>
    /// Correction of an input in dB at the 201 points of the 1/24-octave table (63 Hz to 20 kHz).
    /// ScaledValues holds the same values as power factors (10^(dB/10)); they are what is stored.
    /// </summary>
    public class CorrectionCurve
    {
        public const int Size = 201;

        public static readonly CorrectionCurve NoCorrection = new CorrectionCurve();

        private readonly double[] scaledValues;

        public CorrectionCurve()
            : this(0.0, true)
        {
        }

        /// <summary>A flat curve: value in dB when isLevel, otherwise a power factor.</summary>
        public CorrectionCurve(double value, bool isLevel)
        {
            scaledValues = new double[Size];
            var scaled = isLevel ? Math.Pow(10, value / 10) : value;
            for (int i = 0; i < Size; i++)
            {
                scaledValues[i] = scaled;
            }
        }

        /// <summary>A flat curve of value dB.</summary>
        public CorrectionCurve(double value)
            : this(value, true)
        {
        }

        /// <summary>A curve of 201 values in dB.</summary>
        public CorrectionCurve(double[] values)
        {
            scaledValues = new double[Size];
            for (int i = 0; i < Size; i++)
            {
                this[i] = values[i];
            }
        }

        /// <summary>Reads the 201 power factors written by WriteRawData.</summary>
        public CorrectionCurve(byte[] data)
        {
            scaledValues = new double[Size];
            var reader = new BinaryReader(new MemoryStream(data));
            for (int i = 0; i < Size; i++)
            {
                scaledValues[i] = reader.ReadSingle();
            }
        }

        public double[] ScaledValues
        {
            get { return scaledValues; }
        }

        /// <summary>The values in dB.</summary>
        public double[] Values
        {
            get
            {
                var values = new double[Size];
                for (int i = 0; i < Size; i++)
                {
                    values[i] = this[i];
                }
                return values;
            }
        }

        public double this[int index]
        {
            get { return 10 * Math.Log10(scaledValues[index]); }
            set { scaledValues[index] = Math.Pow(10, value / 10); }
        }

        public double AverageScale
        {
            get
            {
                double sum = 0;
                foreach (double value in scaledValues)
                {
                    sum += value;
                }
                return sum / Size;
            }
        }

        public CorrectionCurve Clone()
        {
            var clone = new CorrectionCurve();
            scaledValues.CopyTo(clone.scaledValues, 0);
            return clone;
        }

        public byte[] WriteRawData()
        {
            var stream = new MemoryStream();
            WriteRawStream(stream);
            return stream.ToArray();
        }

        public void WriteRawStream(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            foreach (double value in scaledValues)
            {
                writer.Write((float)value);
            }
            writer.Flush();
        }

        /// <summary>Scales every point by a factor.</summary>
        public static CorrectionCurve operator *(double factor, CorrectionCurve curve)
        {
            var scaled = new CorrectionCurve();
            for (int i = 0; i < Size; i++)
            {
                scaled.scaledValues[i] = factor * curve.scaledValues[i];
            }
            return scaled;
        }

        /// <summary>Adds the dB values point by point.</summary>
        public static CorrectionCurve operator +(CorrectionCurve a, CorrectionCurve b)
        {
            var sum = new CorrectionCurve();
            for (int i = 0; i < Size; i++)
            {
                sum.scaledValues[i] = a.scaledValues[i] * b.scaledValues[i];
            }
            return sum;
        }
    }
}
