using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;

namespace GainFilters
{
	partial class GainOnlyCodecFilter
	{
		/// <summary>
		/// The gain is written as a biquad stage that passes the signal scaled by the gain.
		/// </summary>
		public CodecSetupBlock[] GenerateSetup(int number, int channel, bool isInput)
		{
			return new CodecFilters.BiquadFilter(new double[] { 1.0, 0.0, 0.0, m_Gain, 0.0, 0.0 }).GenerateSetup(number, channel, isInput);
		}
	}
}
