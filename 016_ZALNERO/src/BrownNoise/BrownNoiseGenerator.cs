/*
 * Produces noise buffers: white noise at a fixed power from the base class is passed through two
 * biquad filters in turn, and that same array is returned.
 */
#region Using Directives

using ZenveNo.FilterTools;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

#endregion

namespace BrownNoise
{
	internal class BrownNoiseGenerator : SignalGenerator
	{
		#region Fields

		private readonly IFilter[] pinkingFilters;
		private readonly double power;

		#endregion

		#region Construction

		public BrownNoiseGenerator()
		{
			#region Invariant

			// Created once and reused by every Generate call, so any state the filters keep
			// carries across buffers.
			pinkingFilters = new IFilter[] {
				new BiquadFilter(new double[] { 1, -0.8793422258342292, 0, 1, 1, 0 }),
				new BiquadFilter(new double[] { 1, -1.959707033815582, 0.9605029194397622, 1, -2, 1 })
			};
			power = 0.08868821385417947;

			#endregion
		}

		#endregion

		#region Methods

		public override double[] Generate()
		{
			var signal = GenerateWhiteNoise(power);

			// apply each filter to signal
			foreach (IFilter filter in pinkingFilters)
			{
				filter.MultipleSamples(signal);
			}

			return signal;
		}

		#endregion
	}
}
