/*
 * Holds a first-order filter's level and three coefficients in one shared double array, and turns
 * them into ten codec setup writes for one of two channels. GenerateSetup emits one block that
 * picks fixed- or floating-point mode and the channel, then b0, b1 and a1 as three bytes each
 * through Expand24.
 */
using System;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;

namespace CodecFilters
{
	/// <summary>
	/// First order feedback filter with the coefficients b0, b1 and a1.
	/// The level is set to unity on construction.
	/// </summary>
	class BiquadCodecFilter : ICodecFilter
	{
		/// <summary>
		/// Layout: [0] level, [1] feedback a1, [2] feedforward b0, [3] feedforward b1, so the array
		/// needs at least four elements.
		/// </summary>
		private double[] m_Coefficients;

		/// <summary>
		/// Keeps the caller's array by reference, so writes through either side are shared; element
		/// 0 is overwritten with 1.0.
		/// </summary>
		public BiquadCodecFilter(double[] co)
		{
			m_Coefficients = co;
			co[0] = 1.0;
		}

		public double ReadLevel()
		{
			return m_Coefficients[0];
		}

		public void WriteLevel(double value)
		{
			m_Coefficients[0] = value;
		}

		public double FeedbackCoefficient1
		{
			get { return m_Coefficients[1]; }
			set { m_Coefficients[1] = value; }
		}

		public double FeedforwardCoefficient0
		{
			get { return m_Coefficients[2]; }
			set { m_Coefficients[2] = value; }
		}

		public double FeedforwardCoefficient1
		{
			get { return m_Coefficients[3]; }
			set { m_Coefficients[3] = value; }
		}

		public double[] GetCoefficients()
		{
			return m_Coefficients;
		}

		public CodecSetupBlock[] GenerateSetup(int device, int channel, bool fixedPoint)
		{
			if (device != 0)
				throw new ArgumentOutOfRangeException("deviceIndex", "Magnum has only a single DSP.");

			if (channel < 0 || channel > 1)
				throw new ArgumentOutOfRangeException("channel", "Magnum has only two channels.");

			// One mode block plus three coefficients of three bytes each fills exactly ten
			// entries.
			CodecSetupBlock[] data = new CodecSetupBlock[10];
			int p = 0;
			byte address;

			if (fixedPoint)
			{
				if (channel == 0)
				{
					// Left channel
					data[p++] = new CodecSetupBlock(0x0000, 0x0008);
					address = 24; // Left channel starts at address 24.
				}
				else
				{
					// right channel
					data[p++] = new CodecSetupBlock(0x0000, 0x0009);
					address = 32; // Right channel starts at address 32.
				}
			}
			else
			{
				data[p++] = new CodecSetupBlock(0x0000, 0x002e);
				if (channel == 0)
					address = 28; // Left channel starts at address 28.
				else
					address = 40; // Right channel starts at address 40.
			}


			byte[] buf = Expand24(FeedforwardCoefficient0);
			data[p++] = new CodecSetupBlock(address++, buf[0]);
			data[p++] = new CodecSetupBlock(address++, buf[1]);
			data[p++] = new CodecSetupBlock(address++, buf[2]);
			// Each coefficient gets a four-address slot with three bytes written, e.g. left
			// fixed-point from 24: b0 at 24 to 26, b1 at 28 to 30, a1 at 32 to 34.
			address++;

			buf = Expand24(FeedforwardCoefficient1);
			data[p++] = new CodecSetupBlock(address++, buf[0]);
			data[p++] = new CodecSetupBlock(address++, buf[1]);
			data[p++] = new CodecSetupBlock(address++, buf[2]);
			address++;

			buf = Expand24(FeedbackCoefficient1);
			data[p++] = new CodecSetupBlock(address++, buf[0]);
			data[p++] = new CodecSetupBlock(address++, buf[1]);
			data[p++] = new CodecSetupBlock(address++, buf[2]);
			address++;

			return data;
		}

		private byte[] Expand24(double value)
		{
			byte[] rv = new byte[3];
			// Scales to 24 bits and truncates toward zero; subtracting 0x1000000 leaves the low 24
			// bits unchanged, so 0.5 gives 0x3FFFFF, sent as 3F FF FF, most significant byte
			// first.
			int v = (int)(value * (double)0x7FFFFF) - 0x1000000;
			rv[0] = (byte)((v >> 16) & 0xFF);
			rv[1] = (byte)((v >> 8) & 0xFF);
			rv[2] = (byte)(v & 0xFF);
			return rv;
		}
	}
}
