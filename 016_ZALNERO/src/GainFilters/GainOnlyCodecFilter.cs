/*
 * Stores a fixed gain and a six-element coefficient array with the gain at index 0, 1.0 at index 3
 * and zeros elsewhere; GetCoefficients returns that array itself.
 */
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;

namespace GainFilters
{
	/// <summary>
	/// Codec filter that applies a gain only.
	/// </summary>
	partial class GainOnlyCodecFilter : ICodecFilter
	{
		private double m_Gain;
		private double[] m_Coefficients;

		public GainOnlyCodecFilter(double gain)
		{
			m_Gain = gain;
			m_Coefficients = new double[6];
			m_Coefficients[0] = gain;
			m_Coefficients[3] = 1.0;
		}

		public double Gain
		{
			get { return m_Gain; }
		}

		public double[] GetCoefficients()
		{
			return m_Coefficients;
		}
	}
}
