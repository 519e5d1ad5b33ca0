/*
 * Builds one 1024-sample sine sweep and repeats it block by block across the buffer, so each
 * 1024-sample block is the same.
 */
#region Using Directives

using System;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

#endregion

namespace ChirpSignals
{
	internal class ChirpGenerator : SignalGenerator
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="ChirpGenerator"/> class.
		/// </summary>
		public ChirpGenerator()
		{}

		#endregion

		#region Methods

		public override double[] Generate()
		{
			double[] signal = new double[BufferSize];
			double sr = 9.67741935483871;

			for (int i = 0; i < 1024; i++)
			{
				// The factor (100 + sr * i) runs from 100 at i = 0 to 10000 at i = 1023.
				signal[i] = Math.Sin(2 * Math.PI / 44100 * (100 + sr * i) * i);
			}

			for (int i = 1024; i < BufferSize; i += 1024)
			{
				Array.Copy(signal, 0, signal, i, 1024);
			}

			return signal;
		}

		#endregion
	}
}
