/*
 * Packs incoming blocks of columnSize samples into columns of SignalGenerator.BufferSize scaled
 * values and queues each full column. Coefficients hands out the queued columns one at a time and
 * keeps returning the last one when the queue is empty. The queue is held to four columns by
 * dropping the oldest.
 */
using System;
using System.Collections.Generic;
using Filters;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

namespace SignalAveraging
{
	internal class SignalAverager : IFilter2
	{
		private static int columnSize;
		private static int signalLevel;

		private double[] currentColumn;
		private double[] compositeColumn;
		private readonly Queue<double[]> data;

		private int collectCount;
		private double bam;

		private static double bamDif;

		public double[] Coefficients()
		{
			if (this.data.Count > 0)
			{
				this.currentColumn = this.data.Dequeue();
			}
			return this.currentColumn;
		}

		internal void ProcessBlock(double[] p)
		{
			if (this.collectCount == 0)
			{
				this.compositeColumn = new double[SignalGenerator.BufferSize];
			}

			if (p == null)
			{
				// A null block is treated as columnSize zeros.
				p = new double[columnSize];
			}

			for (int index = 0; index < p.Length; index++)
			{
				double d = Math.Abs(p[index]);
				this.bam += (d - this.bam) * bamDif;
			}

			// The running value from the loop above is overwritten, so each sample is scaled by 1
			// / (1e-3 * 10); 0.5 becomes 50.
			this.bam = 1.0E-03;
			if (this.bam != 0)
			{
				for (int index = 0; index < p.Length; index++)
				{
					this.compositeColumn[index + this.collectCount] = p[index] / this.bam / 10;

				}
			}

			// The offset steps by 1024 and wraps at BufferSize; if BufferSize were 4096, it would
			// go 0, 1024, 2048, 3072, 0, and a column would be queued after four blocks.
			this.collectCount = (this.collectCount + columnSize) % signalLevel;
			if (this.collectCount == 0)
			{
				this.data.Enqueue(this.compositeColumn);

				// When a fifth column is queued, the oldest one becomes the current column.
				if (this.data.Count > 4)
				{
					this.currentColumn = this.data.Dequeue();
				}
			}
		}

		public SignalAverager()
		{
			this.currentColumn = new double[SignalGenerator.BufferSize];

			this.data = new Queue<double[]>();
		}

		static SignalAverager()
		{
			columnSize = 1024;
			signalLevel = SignalGenerator.BufferSize;

			bamDif = 0.1 / SignalGenerator.BufferSize;
		}
	}
}
