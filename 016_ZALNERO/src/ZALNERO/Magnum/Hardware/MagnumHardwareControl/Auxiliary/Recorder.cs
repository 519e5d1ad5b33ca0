/*
 * Captures audio from one of two hardware channels, chosen by input name, into a wave stream and
 * feeds a VU meter from the same data. Buffers arrive through the selected channel's DataReady
 * event. One handler writes them through a WaveStreamWriter while started is true, and another
 * folds them into a running power average while vuMeterActivated is true. ChangeInput, Start, Stop
 * and VuMeterActivated keep these flags and the subscriptions in step, and stop the channel only
 * when the other user no longer needs it. DataStream must be set before Start so that the
 * recording handler has a writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Properties;
using Measurement;
using WaveFile;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Auxiliary
{
	public class Recorder : IRecorder
	{
		private string selectedInput;
		private readonly HardwareControl hardwareControl;
		private Stream waveStream;
		private WaveStreamWriter waveWriter;
		private IMeasurement2 audioOutStream;
		private readonly IStandardCommunication comm;
		private int level;
		private readonly VolumeControl2.VolumeController analogInterface;
		private bool vuMeterActivated;
		private bool started;
		private double accumulatedPower;
		private int accumulatedCount;
		/// <summary>
		/// Reference amplitude for the dB output; a steady full-scale signal averages to power 1,
		/// giving 20 * 0.659, about 13.2 dB.
		/// </summary>
		private readonly double RMSreference;
		private VuMeterDataDelegate vuMeterDataReady;

		public Recorder(HardwareControl hardwareControl)
		{
			RMSreference = Math.Pow(10, -0.659);

			this.hardwareControl = hardwareControl;
			comm = hardwareControl.Communication;
			analogInterface = hardwareControl.GetInputMonitor();

			// The list always has two entries, so the first one becomes the default input.
			if (GetAvailebelInputs().Count > 0)
			{
				ChangeInput(GetAvailebelInputs()[0]);
			}
		}

		private void audioOutStream_DataReady(byte[] data, bool phase)
		{
			// Steps through one 4-byte frame at a time and reads only its first little-endian
			// 16-bit sample.
			for (int i = 0; i < data.Length; i += 4)
			{
				short sample = (short)(data[i] + (data[i + 1] << 8));
				// Exponential moving average of squared normalised samples: each new sample weighs
				// 1/4410 and the old average keeps the remaining share, so the two weights sum to
				// one.
				accumulatedPower = Math.Pow(sample / 32767.0, 2) * 0.0002267573696145124 + accumulatedPower * 0.9997732426303855;
				accumulatedCount++;
			}
			// A meter value is emitted once more than 1764 samples have accumulated. Subtracting
			// instead of resetting carries the surplus into the next interval, and one buffer
			// emits at most one value.
			if (accumulatedCount > 1764)
			{
				double power = 20 * Math.Log10(Math.Sqrt(accumulatedPower)/RMSreference);
				if (vuMeterDataReady != null) vuMeterDataReady(power);

				accumulatedCount -= 1764;
			}
		}

		private void ChangeInput(string input)
		{
			// Selecting the current input again does nothing. Otherwise both handlers are detached
			// from the old stream, which is also stopped while recording, before the new channel
			// is fetched.
			if (selectedInput != input)
			{
				selectedInput = input;
				if (audioOutStream != null) audioOutStream.DataReady -= audioOutStream_DataReady;
				if (audioOutStream != null && started)
				{
					audioOutStream.DataReady -= audioOutStream_DataReady_ToRecord;
					DisableInput();
				}

				if (selectedInput == Resources.GetStringResource2())
				{
					audioOutStream = hardwareControl.GetPlaybackChannel();
				}
				else if (selectedInput == Resources.GetStringResource1())
				{
					audioOutStream = hardwareControl.GetOptionalChannel();
				}
				else
				{
					// Any name other than the two returned by GetAvailebelInputs is rejected here.
					throw new ArgumentException(Resources.Strings_NoValidAudioInput);
				}

				// Rewires the meter handler and, while recording, the recording handler onto the
				// new stream.
				if (vuMeterActivated)
				{
					if (!audioOutStream.IsMeasuring()) EnableInput();
					audioOutStream.DataReady += audioOutStream_DataReady;
				}
				if (started)
				{
					if (!audioOutStream.IsMeasuring()) EnableInput();
					audioOutStream.DataReady += audioOutStream_DataReady_ToRecord;
				}
			}
		}

		public Stream DataStream
		{
			get
			{
				return waveStream;
			}
			set
			{
				waveStream = value;
				// The writer is set to 44100 Hz, 2 channels and 16 bits, the format that
				// EnableInput requests for the first input.
				waveWriter = new WaveStreamWriter(waveStream, 44100, 2, 16);
			}
		}

		public void Start()
		{
			audioOutStream.DataReady += audioOutStream_DataReady_ToRecord;
			EnableInput();

			started = true;
		}

		private void audioOutStream_DataReady_ToRecord(byte[] data, bool phase)
		{
			waveWriter.Write(data, 0, data.Length);
		}

		public void Stop()
		{
			// The channel keeps running while the meter still reads from it.
			if (!vuMeterActivated)
			{
				DisableInput();
			}
			audioOutStream.DataReady -= audioOutStream_DataReady_ToRecord;
			started = false;
		}

		public int Level
		{
			get
			{
				return level;
			}

			set
			{
				if (value < 0 || value > 100)
				{
					throw new ArgumentException(Resources.Recorder_Message_BadInputLevel);
				}

				level = value;
				// Maps 0..100 linearly onto a gain of 0..47.5; for example, 50 gives 23.75.
				analogInterface.Gain = (value / 100.0) * 47.5;
			}
		}

		public IList<String> GetAvailebelInputs()
		{
			return new List<String>()
			{
				Resources.GetStringResource2(),
				Resources.GetStringResource1()
			};
		}

		string IRecorder.Input
		{
			get { return selectedInput; }
			set { ChangeInput(value); }
		}

		public event VuMeterDataDelegate VuMeterDataReady
		{
			add { vuMeterDataReady += value; }
			remove { vuMeterDataReady -= value; }
		}

		public bool VuMeterActivated
		{
			get { return vuMeterActivated; }
			set
			{
				if (vuMeterActivated == value) return;

				vuMeterActivated = value;
				if (vuMeterActivated)
				{
					EnableInput();
					audioOutStream.DataReady += audioOutStream_DataReady;
				}
				else
				{
					// Turning the meter off stops the channel and detaches the meter handler only
					// when the channel is running and no recording is in progress.
					if (audioOutStream.IsMeasuring() && !started)
					{
						DisableInput();
						audioOutStream.DataReady -= audioOutStream_DataReady;
					}
				}
			}
		}

		private void EnableInput()
		{
			//If this is line input, we need to do several actions in order to start recording
			if (selectedInput == Resources.GetStringResource2())
			{
				// The configuration command is sent only for the first input; the other channel is
				// just started below.
				Parameters hostParams;
				hostParams = new Parameters();
				hostParams.Write((UInt16)10);   //Device = Rec 10 = USB
				hostParams.Write((Byte)0);		//Record
				hostParams.Write((Byte)1);		//Enable
				hostParams.Write((Byte)52);		//Frequency
				hostParams.Write((Byte)16);		//Value
				hostParams.Write((Byte)54);		//SamplingFrequency
				hostParams.Write((Byte)1);		//Value = 44.1 KHz
				hostParams.Write((Byte)55);		//SampleResolution
				hostParams.Write((Byte)1);		//Value = 16 bits
				hostParams.Write((Byte)57);		//Channels
				hostParams.Write((Byte)1);		//Stereo

				// The request bytes are saved because the reply overwrites hostParams; they are
				// copied back before each retry.
				Byte[] vals = new Byte[30];
				hostParams.CopyTo(vals, 0);
				bool ok = false;

				// Retries every 10 ms until the reply's leading Int16 is zero, which blocks the
				// caller until the device accepts.
				while (!ok)
				{
					comm.SendCommand((UInt16)1792, ref hostParams);
					if (hostParams.ReadInt16() != 0)
					{
						hostParams.CopyFrom(vals, 0);
						//Retry later
						Thread.Sleep(10);
						continue;
					}

					ok = true;
				}
			}
		
			// Starting is skipped when the channel is already measuring, as when the meter and the
			// recording share it.
			if (!audioOutStream.IsMeasuring()) audioOutStream.Start(null, true);
		}

		private void DisableInput()
		{
			audioOutStream.Stop();
		}
	}
}
