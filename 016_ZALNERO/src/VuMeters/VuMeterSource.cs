//InterfaceModel: ZenveNo.HardwareControl.Audiometer.IVuMeter

using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using Measurement;
using SignalStreaming;
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace VuMeters
{
	/// <summary>
	/// Turns microphone samples from the playback channel, or decoded wave-file samples, into a
	/// smoothed decibel level and raises VuMeterData with it. Each sample updates an exponential
	/// moving average of its square, and once more than 1764 samples have accumulated, 20·log10(RMS
	/// / referenceLevel) is reported. SetAnalogInput and SetWaveFileInput choose the source through
	/// signalType, and Active attaches or detaches the matching handler. Unsubscribe must run while
	/// signalType still names the old source, so that the right handler is removed.
	/// </summary>
	internal class VuMeterSource : IVuMeter
	{
		private double meanSquare;

		private int channelIndex; // AnalogInput index

		private int sampleCount;

		private readonly double referenceLevel;

		private InputDevices.MicrophoneChannel analogInput;

		private SignalType signalType;

		private bool active;

		private readonly SignalDataStream signalStream;

		private readonly IStandardCommunication communication;

		private readonly IMeasurement2 playbackChannel;

		private VuMeterDataDelegate vuMeterData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VuMeterSource(HardwareControl hardware)
		{
			channelIndex = 1;
			// 10^-0.659 is about 0.219, so an RMS equal to it reads 0 dB and twice it reads about
			// 6.02 dB.
			referenceLevel = Math.Pow(10.0, -0.659);
			signalType = SignalType.MicSignal;
			// Starting with an empty delegate lets the handlers invoke vuMeterData without a null
			// check.
			vuMeterData = delegate
			{
			};
			communication = hardware.Communication;
			playbackChannel = hardware.GetPlaybackChannel();
			signalStream = hardware.GetSoundWave();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRawDataReady(byte[] data, bool state)
		{
			// Samples are 16-bit values, two per 4-byte frame: channelIndex 1 reads bytes 2, 6, 10
			// and so on, and channelIndex 0 reads bytes 0, 4, 8.
			for (int i = channelIndex * 2; i < data.Length; i += 4)
			{
				// Each sample is normalised to about ±1, and its square is blended in with weight
				// 1/4410, so older samples fade gradually.
				meanSquare = 0.00022675736961451248 * Math.Pow((double)BitConverter.ToInt16(data, i) / 32767.0, 2.0) + (1.0 - 0.00022675736961451248) * meanSquare;
			}
			sampleCount += data.Length / 4;
			if (sampleCount <= 1764)
			{
				return;
			}
			double levelDb = 20.0 * Math.Log10(Math.Sqrt(meanSquare) / referenceLevel);
			vuMeterData(levelDb);
			// Only one block of 1764 is subtracted and the remainder carries over: 1700 plus 100
			// reports once and leaves 36.
			sampleCount -= 1764;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAnalogInput(IInput input, IOutput output)
		{
			// The direct cast throws for any other IInput type; a null input returns with
			// channelIndex unchanged.
			analogInput = (InputDevices.MicrophoneChannel)input;
			if (analogInput == null)
			{
				return;
			}
			// Index 0 maps to channelIndex 1, and Index 1 maps to channelIndex 0.
			channelIndex = 1 - analogInput.Index;
			// Other input selections keep the new channelIndex but send no command and leave the
			// subscription as it is.
			if (input.Input != MicrophoneInput.Input1 && input.Input != MicrophoneInput.Input2)
			{
				return;
			}
			// Unsubscribe runs before signalType changes, so the handler for the previous source
			// is the one removed.
			Unsubscribe();
			signalType = SignalType.MicSignal;
			Parameters parameters = default(Parameters);
			parameters.Write((ushort)6);
			parameters.Write((byte)0);
			parameters.Write((byte)1);
			if (1 - channelIndex == 0)
			{
				parameters.Write((byte)52);
				parameters.Write((byte)16);
				parameters.Write((byte)54);
				parameters.Write((byte)1);
			}
			else
			{
				parameters.Write((byte)55);
				parameters.Write((byte)1);
				parameters.Write((byte)57);
				parameters.Write((byte)1);
			}
			byte[] backup = new byte[30];
			parameters.CopyTo(backup, 0);
			bool done = false;
			while (!done)
			{
				// The restored request is resent every 10 ms until the reply status is zero.
				communication.SendCommand(1792, ref parameters);
				if (parameters.ReadInt16() != 0)
				{
					parameters.CopyFrom(backup, 0);
					Thread.Sleep(10);
				}
				else
				{
					done = true;
				}
			}
			if (active)
			{
				Subscribe();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetWaveFileInput(SignalType type, IOutput output)
		{
			Unsubscribe();
			signalType = type;
			// Handlers are reattached only while active, so an inactive meter just records the new
			// source.
			if (active)
			{
				Subscribe();
			}
		}

		public bool Active
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return active;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (active == value)
				{
					return;
				}
				active = value;
				if (value)
				{
					Subscribe();
				}
				else
				{
					Unsubscribe();
				}
			}
		}

		public event VuMeterDataDelegate VuMeterData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				VuMeterDataDelegate vuMeterDataDelegate = vuMeterData;
				VuMeterDataDelegate vuMeterDataDelegate2;
				do
				{
					vuMeterDataDelegate2 = vuMeterDataDelegate;
					VuMeterDataDelegate value2 = (VuMeterDataDelegate)Delegate.Combine(vuMeterDataDelegate2, value);
					vuMeterDataDelegate = Interlocked.CompareExchange(ref vuMeterData, value2, vuMeterDataDelegate2);
				}
				while ((object)vuMeterDataDelegate != vuMeterDataDelegate2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				VuMeterDataDelegate vuMeterDataDelegate = vuMeterData;
				VuMeterDataDelegate vuMeterDataDelegate2;
				do
				{
					vuMeterDataDelegate2 = vuMeterDataDelegate;
					VuMeterDataDelegate value2 = (VuMeterDataDelegate)Delegate.Remove(vuMeterDataDelegate2, value);
					vuMeterDataDelegate = Interlocked.CompareExchange(ref vuMeterData, value2, vuMeterDataDelegate2);
				}
				while ((object)vuMeterDataDelegate != vuMeterDataDelegate2);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Subscribe()
		{
			switch (signalType)
			{
				case SignalType.MicSignal:
					playbackChannel.DataReady += OnRawDataReady;
					break;
				case SignalType.WaveFile1:
				case SignalType.WaveFile2:
					signalStream.DataRead += OnSignalDataRead;
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Unsubscribe()
		{
			// Resetting the average makes a newly attached source start from silence; sampleCount
			// is kept.
			meanSquare = 0.0;
			switch (signalType)
			{
				case SignalType.MicSignal:
					playbackChannel.DataReady -= OnRawDataReady;
					break;
				case SignalType.WaveFile1:
				case SignalType.WaveFile2:
					signalStream.DataRead -= OnSignalDataRead;
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSignalDataRead(SignalType type, double[] samples)
		{
			// Blocks tagged with a type other than the selected one are ignored.
			if (type != signalType)
			{
				return;
			}
			foreach (double d in samples)
			{
				// Wave samples arrive as doubles and are used without the 32767 scaling applied to
				// microphone data.
				meanSquare = 0.00022675736961451248 * Math.Pow(d, 2.0) + (1.0 - 0.00022675736961451248) * meanSquare;
			}
			sampleCount += samples.Length;
			if (sampleCount > 1764)
			{
				vuMeterData(20.0 * Math.Log10(Math.Sqrt(meanSquare) / referenceLevel));
				sampleCount -= 1764;
			}
		}
	}
}
