#region Using directives

using System;
using System.IO;

#endregion

namespace ZenveNo.HardwareControl.HitRem
{
	/// <summary>
	/// Represents an optional correction curve.
	/// </summary>
	public class LinearizationCurve
	{
		/// <summary>
		/// The number of points in the curve.
		/// </summary>
		public const int Size = 512;
		/// <summary>
		/// The dB values of the filter.
		/// </summary>
		private double[] data;
		/// <summary>
		/// Returns a LinearizationCurve with no correction.
		/// </summary>
		public static readonly LinearizationCurve NoCorrection = new LinearizationCurve();

		/// <summary>
		/// Initializes a new flat curve.
		/// </summary>
		public LinearizationCurve()
		{
			// A scale factor of 1 is 0 dB, since 20 * log10(1) = 0.
			data = new double[Size];
			for (int i = 0; i < Size; i++)
			{
				data[i] = 1;	// this gives 0 dB correction
			}
		}

		/// <summary>
		/// Initializes a new instance of the LinearizationCurve class. The values needs to be in dB.
		/// The values are assumed to be from 0 hz to 256 kHz in 500 Hz steps.
		/// </summary>
		/// <param name="dBvalues">The values of the curve in dB.</param>
		public LinearizationCurve(double[] dBvalues)
		{
			data = new double[Size];

			// The array is allocated before this check, so a wrong length throws after allocation;
			// a null array throws on the Length access.
			if (dBvalues.Length != Size)
			{
				throw new ArgumentException(Strings.WrongNumberOfValues);
			}

			for (int i = 0; i < Size; i++)
			{
				// dB to a linear amplitude factor: 6 dB gives about 2.0, -20 dB gives 0.1.
				data[i] = Math.Pow(10, dBvalues[i] / 20);
			}
		}


		/// <summary>
		/// Initializes a new instance of the LinearizationCurve class. The values are assumed to be dB.
		/// The values are assumed to be from 0 hz to 256 kHz in 500 Hz steps.
		/// </summary>
		/// <param name="values">
		/// The values of the curve.
		/// </param>
		/// <param name="dBValues">
		/// If true the values are assumed to be in dB, otherwise they are assumed to be a linear scale 
		/// from 0 to 1.			
		/// </param>
		public LinearizationCurve(double[] values, bool dBValues)
		{
			data = new double[Size];

			if (values.Length != Size)
			{
				throw new ArgumentException(Strings.WrongNumberOfValues);
			}

			if (dBValues)
			{
				for (int i = 0; i < Size; i++)
				{
					data[i] = Math.Pow(10, values[i] / 20);
				}
			}
			else
			{
				// Linear values are stored as given, so a 0 entry later reads back as negative
				// infinity dB.
				Array.Copy(values, data, Size);
			}
		}

		/// <summary>
		/// Returns the level of the curve at the specified index in dB.
		/// </summary>
		public double this[int index]
		{
			// The indexer works in dB, while the backing array holds linear factors.
			get { return 20 * Math.Log10(data[index]); }
			set { data[index] = Math.Pow(10, value / 20); }
		}

		/// <summary>
		/// Gets the scale values of the curve in real numbers
		/// </summary>
		public double[] ScaleValues
		{
			// Returns the live backing array, not a copy, so writes through it change the curve,
			// including the shared NoCorrection instance.
			get { return data; }
		}

		/// <summary>
		/// Reads the raw unit data for using as a linearization data.
		/// </summary>
		/// <param name="data">The binary unit data</param>
		public void ReadRawData(byte[] data)
		{
			// Reads 512 four-byte floats in order, so the buffer needs at least 2048 bytes; a
			// shorter one throws EndOfStreamException partway and leaves earlier points already
			// overwritten.
			BinaryReader br = new BinaryReader(new MemoryStream(data));
			for (int i = 0; i < Size; ++i)
				this.data[i] = br.ReadSingle();
		}

		/// <summary>
		/// Returns the values of the curve as an array in dB.
		/// </summary>
		public double[] ToArray()
		{
			double[] array = new double[Size];

			for (int i = 0; i < Size; i++)
			{
				array[i] = 20 * Math.Log10(data[i]);
			}

			return array;
		}
	}
}
