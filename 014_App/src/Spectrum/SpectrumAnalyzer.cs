/*
 * Averages stereo power spectra over repeated 1024-frame blocks: AverageSpectra unpacks
 * interleaved 16-bit samples per channel, Transform adds each block's bin powers into 512-bin
 * sums, and the mean is square-rooted into RMS magnitudes.
 */
using System;
using ZenveNo.HardwareControl.Hardware;
using MathNet.Numerics.Transformations;
using System.IO;

namespace Spectrum
{
	class SpectrumAnalyzer
	{
		private static readonly RealFourierTransformation fft = new RealFourierTransformation();

		// Inputs: delegate to request new samples, number of samples.
		// Return: RMS magnitude spectra of the left and right channel.
		public static double[][] AverageSpectra( RequestSoundDelegate requestSound, int nSamples)
		{
			// int.MaxValue is taken to mean a single 1024-sample block.
			if ( nSamples == int.MaxValue )
				nSamples = 1024;
			int roundCounter = 0;
			double[] leftTime = new double[1024], rightTime = new double[1024];
			// 4096 bytes hold 1024 frames of two 2-byte samples.
			byte[] data = new byte[4096];
			MemoryStream ms = new MemoryStream(data);
			BinaryReader br = new BinaryReader(ms);

			double[] left = new double[512];
			double[] right = new double[512];
			// Only whole blocks are taken, so nSamples of 3000 gives three rounds, starting at 0,
			// 1024 and 2048.
			for (int sample = 0; sample < nSamples; sample += 1024)
			{
				requestSound(data);

				// Rewinding lets each round parse the buffer that the delegate has just refilled.
				ms.Position = 0;
				for (int i = 0; i < 1024; ++i)
				{
					double l = br.ReadInt16();
					double r = br.ReadInt16();
					leftTime[i] = l;
					rightTime[i] = r;
				}

				Transform(leftTime, left);
				Transform(rightTime, right);
				roundCounter++;
			}

			for (int i = 0; i < 512; ++i)
			{
				left[i] = Math.Sqrt(left[i] / roundCounter);
				right[i] = Math.Sqrt(right[i] / roundCounter);
			}

			return new double[][] { left, right };
		}

		public static double ComputeProductNorm( double[] f1, double[] f2 )
		{
			double res = 0;

			for ( int i = 0; i < 512; ++i )
			{
				double f = f1[i] * f2[i];
				res += f * f;
			}

			res = Math.Sqrt( res );
			return res;
		}
		private static void Transform( double[] time, double[] freq )
		{
			double[] left, right;
			// The two outputs hold the real and imaginary parts, so summing their squares gives
			// the power in each bin.
			fft.TransformForward(time, out left, out right);

			for ( int i = 0; i < 512; ++i )
			{
				freq[i] += (left[i] * left[i] + right[i] * right[i]) / 1024;
			}
		}
	}
}
