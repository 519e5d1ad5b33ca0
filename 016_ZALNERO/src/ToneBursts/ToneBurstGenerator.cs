/*
 * Produces a sine at the set frequency, using a running sample index that carries phase across
 * buffers. It plays a steady full-gain tone until SaveState mutes it and ConfigureBurst arms a
 * burst pattern timed from the saved index.
 */
#region Using Directives

using System;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

#endregion

namespace ToneBursts
{
	internal class ToneBurstGenerator : SignalGenerator
	{
		#region Fields

		private int _index;
		private int _frequency;
		private int _switchTo;
		private int _switchOn;
		private int _cycleEnd;
		private double _gain;
		private double _gainOff;
		private int _switchOff;
		private int _savedIndex;
		private int _buzzer;
		private int _buzzerAfter;

		#endregion

		public override int Frequency
		{
			set { _frequency = value; }
		}

		#region Construction

		public ToneBurstGenerator()
		{
			_frequency = 1000;
			_gain = 1;
			_switchOff = int.MaxValue;
		}

		#endregion

		#region Methods

		public override double[] Generate()
		{
			lock (this)
			{
				int fade = 800;
				double[] samples = new double[BufferSize];
				var phaseStep = 2 * Math.PI / 44100 * _frequency;

				for (int i = 0; i < BufferSize; i++)
				{
					// need to adjust phase to gain change
					if (_index >= _switchOff)
					{
						// At switchOff the index is made relative to switchOff and switchOff
						// becomes -1, so every later sample runs the cycle checks; samples already
						// written in this buffer are redone with the new phase and gain.
						if (_switchOff != -1)
						{
							_index -= _switchOff;
							_switchOff = -1;

							// rebuild samples by new phase and gain
							int sampleAddress = _index;
							_gain = _gainOff;

							for (int j = i; j >= 0; j--)
							{
								samples[j] = _gain * Math.Sin(phaseStep * sampleAddress--);
							}
						}

						// Past cycleEnd the cycle restarts while the burst counter is below
						// burstCount, and after that the output goes silent; a burstCount of 3
						// plays four cycles. Within a cycle gain is gainOff, then 1 from switchTo
						// + 800, then gainOff again from switchOn + 800.
						if (_index > _cycleEnd)
						{
							_gain = _gainOff;

							if (_buzzer < _buzzerAfter)
							{
								_index = 0;
							}
							else
							{
								_gain = 0;
							}

							_buzzer++;
						}
						else if (_index >= _switchOn + fade)
						{
							_gain = _gainOff;
						}
						else if (_index >= _switchTo + fade)
						{
							_gain = 1.0;
						}
					}

					samples[i] = _gain * Math.Sin(phaseStep * _index++);
				}

				return samples;
			}
		}

		public override void Reset()
		{
			_index = 0;
			_buzzer = 0;
		}

		internal override void AdvanceBuffers(int shift)
		{
			_index -= shift * BufferSize;
		}

		public void SaveState()
		{
			_gain = 0;
			_savedIndex = _index;
		}

		public void ConfigureBurst(double gainOff, int switchTo, int switchDuration, int cycleEnd, int switchOff, int burstCount)
		{
			_gain = 0;
			_gainOff = gainOff;
			_switchTo = switchTo;
			_switchOn = _switchTo + switchDuration;
			_cycleEnd = cycleEnd;
			_switchOff = switchOff + _savedIndex;
			_buzzerAfter = burstCount;
			_buzzer = 0;
		}

		#endregion
	}
}
