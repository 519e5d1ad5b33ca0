/*
 * Supplies buffers of zeros, freshly allocated at BufferSize on each call, and reports true to the
 * hardware tone switch query; Dispose does nothing.
 */
#region Using Directives

using System;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

#endregion

namespace SilenceSignals
{
	internal class SilenceGenerator : SignalGenerator, IDisposable
	{
		#region Construction

		/// <summary>
		/// Constructs.
		/// </summary>
		public SilenceGenerator()
		{}

		#endregion

		#region Methods

		public override double[] Generate()
		{
			return new double[BufferSize];
		}

		public void Dispose()
		{}

		public override bool UsesHardwareToneSwitch()
		{
			return true;
		}

		#endregion
	}
}
