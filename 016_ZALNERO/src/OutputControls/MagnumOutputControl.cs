/*
 * Creates the two output channels on one hardware owner and exposes them together with the
 * transducers they accept. Wave-file playback is not available, and no fixed transducer-to-channel
 * mappings exist.
 */
using System;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using MagnumOutputs;

namespace OutputControls
{
	class MagnumOutputControl : IOutputControl
	{
		private readonly OutputTransducer[] supportedOutputs;
		private readonly IOutput[] outputs;

		public MagnumOutputControl(HardwareControl hardwareControl)
		{
			supportedOutputs = new[] {
				OutputTransducer.AudioGSR, OutputTransducer.MonitorGSR,
				OutputTransducer.AudioLine, OutputTransducer.MonitorLine,
				OutputTransducer.Speaker, OutputTransducer.Headset,
				OutputTransducer.AudioLineExt, OutputTransducer.MonitorLineExt,
				OutputTransducer.Bone, OutputTransducer.BoneMasking
			};
			// The array size comes from NumberOfOutputChannels, so channels 0 and 1 are created,
			// and each one subscribes to the owner's connect event.
			outputs = new IOutput[NumberOfOutputChannels];
			for (int n = 0; n < NumberOfOutputChannels; ++n)
				outputs[n] = new MagnumOutputChannel(hardwareControl, n);
		}
		/// <summary>
		/// An index outside 0..1 throws IndexOutOfRangeException from the array.
		/// </summary>
		public IOutput this[int o]
		{
			get { return outputs[o]; }
		}

		public System.Collections.Generic.IEnumerable<IOutput> Outputs
		{
			get { return outputs; }
		}
	
		public OutputTransducer[] SupportedOutputs
		{
			get { return supportedOutputs; }
		}

		public int NumberOfOutputChannels
		{
			get { return 2; }
		}

		public IWaveFileControl WaveFile
		{
			get { throw new NotSupportedException(); }
		}

		public System.Collections.Generic.IDictionary<OutputTransducer, int> FixedChannelMapping
		{
			// Returns a new empty dictionary on each call, so changes callers make to it are not
			// kept.
			get { return new System.Collections.Generic.Dictionary<OutputTransducer, int>(); }
		}
	}
}
