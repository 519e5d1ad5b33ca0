/*
 * Keeps two buffered signal sources and refills them from a one-shot timer that each callback
 * re-arms, so callbacks never overlap and the gap between runs is bufferPeriod. Assigning a
 * generator to a slot sets that period and may copy state, phase or pending data between the two
 * slots.
 */
#region Using Directives

using System.Threading;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;
using MirroredGenerators;
using RegisteredDataGenerators;
using SignalBuffering;
using SineGenerators;

#endregion

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalPath
{
	public class SignalBufferController
	{
		#region Fields

		private readonly BufferedSignalSource[] signalBuffers;
		private readonly Timer bufferTimer;
		private readonly SignalGeneratorFactory signalGeneratorFactory;
		private int bufferPeriod;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="SignalBufferController"/> class.
		/// </summary>
		/// <param name="hardwareControl">The hardware control.</param>
		public SignalBufferController(HardwareControl hardwareControl)
		{
			signalBuffers = new[] {
				new BufferedSignalSource(), new BufferedSignalSource()
			};

			// Used until the first generator is assigned.
			bufferPeriod = 50; // default

			signalGeneratorFactory = new SignalGeneratorFactory(hardwareControl);
			bufferTimer = new Timer(TimerCallback, null, Timeout.Infinite, Timeout.Infinite);
			// A due time of 0 with no period fires the callback once, right away; TimerCallback
			// schedules each next run.
			bufferTimer.Change(0, Timeout.Infinite);
		}

		#endregion

		#region Properties

		public SignalGeneratorFactory GeneratorFactory
		{
			get { return signalGeneratorFactory; }
		}

		internal BufferedSignalSource[] GetBuffers()
		{
			return signalBuffers;
		}

		/// <summary>
		/// index must be 0 or 1; 1 - index and ~index &amp; 1 both name the other slot.
		/// </summary>
		public SignalGenerator this[int index]
		{
			get { return signalBuffers[index].GetGenerator(); }
			// Sets the period to 30 ms per package, for example 30 for a PcMicGenerator, replacing
			// whatever the last assignment set.
			set
			{
				// assign buffer
				signalBuffers[index].SetGenerator(value);

				// set interval
				bufferPeriod = 30 * value.MaxNumberOfPackages;

				// special cases
				if (signalBuffers[index].GetGenerator() is RegisteredDataGenerator)
				{
					// If the other slot already has this kind of generator, its state is copied
					// over; otherwise the new one is enabled. The PcMic case below follows the
					// same rule.
					if (signalBuffers[1 - index].GetGenerator() is RegisteredDataGenerator)
					{
						signalBuffers[index].CopyStateFrom(signalBuffers[1 - index]);
					}
					else
					{
						((RegisteredDataGenerator)signalBuffers[index].GetGenerator()).SetEnabled(true);
					}
				}

				if (signalBuffers[index].GetGenerator() is PcMicGenerator)
				{
					if (signalBuffers[1 - index].GetGenerator() is PcMicGenerator)
					{
						signalBuffers[index].CopyStateFrom(signalBuffers[1 - index]);
					}
					else
					{
						((PcMicGenerator)signalBuffers[index].GetGenerator()).SetEnabled(true);
					}
				}

				// special case of sine generators on both buffers
				if ((signalBuffers[index].GetGenerator() is SineGenerator)
					&& (signalBuffers[1 - index].GetGenerator() is SineGenerator))
				{
					signalBuffers[index].CopyStateFrom(signalBuffers[1 - index]);
					((SineGenerator)signalBuffers[index].GetGenerator()).SetPhase(
						((SineGenerator)signalBuffers[1 - index].GetGenerator()).GetPhase());
				}

				// replay pending data of the other buffer if necessary
				if (value is MirroredChannelGenerator)
				{
					signalBuffers[~index & 1].ReplayPending();
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Slot 0 is refilled twice per tick, before and after slot 1.
		/// </summary>
		private void TimerCallback(object o)
		{
			signalBuffers[0].FillPendingBuffers();
			signalBuffers[1].FillPendingBuffers();
			signalBuffers[0].FillPendingBuffers();

			bufferTimer.Change(bufferPeriod, Timeout.Infinite); // reset timer
		}

		#endregion
	}
}
