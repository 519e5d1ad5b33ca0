/*
 * Produces noise buffers by passing fixed-power white noise from the base class through two biquad
 * filters, applied one after another to the same array, which is then returned.
 */
#region Using Directives

using ZenveNo.FilterTools;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

#endregion

namespace PinkNoise
{
	internal class PinkNoiseGenerator : SignalGenerator
	{
		#region Fields

		private readonly IFilter[] pinkingFilters;
		private readonly double power;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="PinkNoiseGenerator"/> class.
		/// </summary>
		public PinkNoiseGenerator()
		{
			#region Invariant

			// Both filters live as long as the generator, so Generate reuses them for every buffer
			// and any state they hold continues from one buffer to the next.
			pinkingFilters = new IFilter[] {
				new BiquadFilter(new double[] { 1, 0.144615229619846, 0.04439745846700668, 1, 2, 1 }),
				new BiquadFilter(new double[] { 1, 0.2008236659270589, 0.4503294490185849, 1, 2, 1 })
			};

			power = 0.0818017501518542;

			#endregion
		}

		#endregion

		#region Methods

		public override double[] Generate()
		{
			var signal = GenerateWhiteNoise(power);

			// apply each filter to signal
			foreach (var filter in pinkingFilters)
			{
				filter.MultipleSamples(signal);
			}

			return signal;
		}

		#endregion
	}
}
