/*
 * Wraps another generator, passes its settings calls straight through, and can reshape its output
 * spectrum. Each Generate joins the previously fetched wrapped buffer to a new one. It then either
 * returns the new buffer unchanged or, when weights other than 1 are set, filters overlapping
 * 1024-sample windows in the frequency domain with the weights times Gain. A lock on the instance
 * keeps the stored previous buffer consistent between concurrent Generate calls.
 */
#region Using Directives

using System;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

#endregion

namespace SpectralSmoothing
{
	internal class SpectralSmoothingGenerator : SignalGenerator
	{
		#region Fields

		private readonly SignalGenerator wrappedGenerator;
		private static readonly MathNet.Numerics.Transformations.RealFourierTransformation fourierTransformation = new MathNet.Numerics.Transformations.RealFourierTransformation();
		private double[] _lastShortSignal;
		#region Invariant
		private double[] _compensationSignal;
		private bool _bypassCompensation = true;
		private double _gain = 1;
		#endregion
		#endregion

		#region Properties

		public double[] GetWeights()
		{
			return _compensationSignal;
		}

		/// <summary>
		/// Keeps the given array itself, not a copy, and turns compensation on as soon as one
		/// weight differs from 1; an empty array leaves it bypassed, and null throws in the loop.
		/// </summary>
		public void SetWeights(double[] weights)
		{
			_compensationSignal = weights;
			_bypassCompensation = true;
			foreach (double sample in _compensationSignal)
				if (sample != 1)
				{
					_bypassCompensation = false;
					return;
				}
		}

		#endregion

		#region Construction

		public SpectralSmoothingGenerator(SignalGenerator signalGenerator)
		{
			wrappedGenerator = signalGenerator;
			// Primes the previous-buffer slot so the first Generate already has a full window of
			// history; this consumes one buffer from the wrapped generator.
			_lastShortSignal = signalGenerator.Generate();
		}

		#endregion

		#region Methods

		public override void ApplyWarble(double maxShift, double period)
		{
			wrappedGenerator.ApplyWarble(maxShift, period);
		}

		public override int Frequency
		{
			set { wrappedGenerator.Frequency = value; }
		}

		internal override void AdvanceBuffers(int shift)
		{
			wrappedGenerator.AdvanceBuffers(shift);
		}

		public override ZenveNo.HardwareControl.Hardware.IInput InputChannel
		{
			set { wrappedGenerator.InputChannel = value; }
		}

		public override int MasterChannel
		{
			set { wrappedGenerator.MasterChannel = value; }
		}

		public override void Reset()
		{
			wrappedGenerator.Reset();
		}

		public override double[] Generate()
		{
			lock (this)
			{
				double[] longSignal = wrappedGenerator.Generate();
				var fullSignal = new double[BufferSize * 2];
				Array.Copy(_lastShortSignal, fullSignal, BufferSize);
				Array.Copy(longSignal, 0, fullSignal, BufferSize, BufferSize);
				var outSignal = new double[BufferSize];
				int i = 0;
				int j = 0;
				for (int k = 0; k < BufferSize; k += 1024)
				{
					ProcessSamples(fullSignal, j, outSignal, k);
					j += 1024;
					i++;
				}
				_lastShortSignal = longSignal;
				return outSignal;
			}
		}

		/// <summary>
		/// Gets or sets the signal's relative gain towards the max amplitutde of the signal without compensation.
		/// </summary>
		public double Gain
		{
			get { return _gain; }
			set { _gain = value; }
		}

		#region Filter

		/// <summary>
		/// Bypassed, the block is copied from the current buffer. Otherwise two 1024-sample windows
		/// 512 apart are filtered and only the middle 512 samples of each are kept, so output
		/// sample outIndex + n comes from fullSignal[sourceIndex + 256 + n], a delayed view that
		/// for the first block starts inside the previous buffer.
		/// </summary>
		private void ProcessSamples(double[] sourceSignal, int sourceIndex, double[] outSignal, int outIndex)
		{
			if (_bypassCompensation)
			{
				Array.Copy(sourceSignal, BufferSize + sourceIndex, outSignal, outIndex, 1024);
				return;
			}
			double[] out1 = _1024BFilter(sourceSignal, sourceIndex);
			double[] out2 = _1024BFilter(sourceSignal, sourceIndex + 512);
			Array.Copy(out1, 256, outSignal, outIndex, 512);
			Array.Copy(out2, 256, outSignal, outIndex + 512, 512);
		}

		private double[] _1024BFilter(double[] source, int sourceStartIndex)
		{
			double[] realPart;
			double[] imgPArt;
			fourierTransformation.TransformForward(source, sourceStartIndex, 1024, null, out realPart, out imgPArt);
			MultippyByFreqResponse(realPart, imgPArt, GetWeights());
			double[] outSignal;
			fourierTransformation.TransformBackward(realPart, imgPArt, out outSignal);
			return outSignal;
		}


		/// <summary>
		/// Scales only the first 512 entries of both parts, so freqSignal needs at least 512
		/// weights; Gain acts only here, so it has no effect while compensation is bypassed.
		/// </summary>
		private void MultippyByFreqResponse(double[] realPart, double[] imgPart, double[] freqSignal)
		{
			for (int i = 0; i < 512; i++)
			{
				double freqValue = freqSignal[i];
				realPart[i] *= freqValue * _gain;
				imgPart[i] *= freqValue * _gain;
			}
		}

		private double[] Magnitude(MathNet.Numerics.Complex[] complex)
		{
			double[] signalOut = new double[complex.Length];
			for (int i = 0; i < complex.Length; i++)
			{
				signalOut[i] = complex[i].Modulus;
			}
			return signalOut;
		}

		#endregion

		#endregion
	}
}
