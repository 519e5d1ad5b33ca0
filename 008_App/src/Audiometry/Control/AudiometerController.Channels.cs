using System.Collections.Generic;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl.Audiometer;
using FilterType = ZenveNo.HardwareControl.Audiometer.FilterType;
using App.Outputs;
using Hardware.DacControl;
using Hardware.Outputs;

namespace Audiometry.Control
{
	internal partial class AudiometerController
	{
		/// <summary>
		/// State of a switch as the device takes it with the switch commands.
		/// </summary>
		/// <summary>
		/// Envelope of a pulsed signal (SignalPulse).
		/// </summary>
		internal enum EnvelopeShape : short
		{
			Rectangular = 0,
			Ramped = 1
		}

		internal enum SwitchState : short
		{
			Off = 0,
			On = 1,
			Reset = 2,
			LatchOff = 3,
			LatchOn = 4
		}

		/// <summary>
		/// Two audiometer channels, each muting the output of the same index, one analog input per
		/// input channel, the monitor and talk back.
		/// </summary>
		public AudiometerController(DacController communicationChannel, ControlHost host, OutputController outputs)
			: base(host)
		{
			mCommunicationChannel = communicationChannel;
			OutputChannel[] outputChannels = outputs.GetOutputChannels();
			mChannels = new IAudiometerChannel[2];
			for (int i = 0; i < mChannels.Length; i++)
			{
				AudiometerChannelDevice channel = new AudiometerChannelDevice(host, i);
				outputChannels[i].SetMuteControl((ToneSwitchControl)channel.ToneSwitch);
				mChannels[i] = channel;
			}
			mInputs = new IAudiometerInput[4];
			for (int i = 0; i < mInputs.Length; i++)
				mInputs[i] = new AudiometerInput(host, i);
			mMonitor = new MonitorControl(host);
			mTalkBack = new TalkBackControl(host);
		}
	}

	/// <summary>
	/// One audiometer channel: its filter, pulse and tone switch, addressed by the channel bit.
	/// </summary>
	internal class AudiometerChannelDevice : ControlBase, IAudiometerChannel
	{
		readonly AudiometerFilter filter;
		readonly PulseControl pulse;
		readonly ToneSwitchControl toneSwitch;

		public AudiometerChannelDevice(ControlHost host, int index) : base(host)
		{
			filter = new AudiometerFilter();
			pulse = new PulseControl(host, index);
			toneSwitch = new ToneSwitchControl(host, index);
		}

		public IFilter Filter { get { return filter; } }
		public IPulse Pulse { get { return pulse; } }
		public IToneSwitch ToneSwitch { get { return toneSwitch; } }

		public override void Connect()
		{
			pulse.Connect();
			toneSwitch.Connect();
		}
	}

	/// <summary>
	/// The filter settings of a channel; the device applies no filter of its own.
	/// </summary>
	internal class AudiometerFilter : IFilter
	{
		readonly Dictionary<int, double> hearingLossLevels = new Dictionary<int, double>();

		public FilterType Filter { get; set; }
		public TransducerType TransducerType { get; set; }
		public Coupler Coupler { get; set; }

		public void SetHearingLossLevel(int index, double level)
		{
			hearingLossLevels[index] = level;
		}

		public void Apply()
		{
		}
	}

	/// <summary>
	/// Pulsing of one channel. The device reports the pulse and synchronous tone switches it
	/// cycles; both reach the listeners of ToneSwitchPulseChange.
	/// </summary>
	internal class PulseControl : ControlBase, IPulse
	{
		readonly int mask;

		public PulseControl(ControlHost host, int index) : base(host)
		{
			mask = 1 << index;
			PulseOnTime = 225;
			PulseOffTime = 225;
		}

		public bool UseSharedPulsing { get; set; }
		public PulseMode PulseMode { get; set; }
		public ZenveNo.AudiogramSuiteAndModuleInterface.PulseType PulseType { get; set; }
		public int PulseOnTime { get; set; }
		public int PulseOffTime { get; set; }
		public int PulseDelayTime { get; set; }
		public bool AmPulseOn { get; set; }
		public double AmPulseLevel { get; set; }

		public double FindExtraLevel(ZenveNo.AudiogramSuiteAndModuleInterface.PulseType pulseType, double currentLevel)
		{
			return 0;
		}

		/// <summary>
		/// Sends the pulse times, then the mode.
		/// </summary>
		public void Apply()
		{
			CommandBus.SendCommand(CommandCode.SetPulseIndividual, new object[] { mask, PulseTarget.OnTime, PulseOnTime });
			CommandBus.SendCommand(CommandCode.SetPulseIndividual, new object[] { mask, PulseTarget.OffTime, PulseOffTime });
			CommandBus.SendCommand(CommandCode.SetPulseIndividual, new object[] { mask, PulseTarget.All, PulseMode });
			if (AmPulseChange != null)
				AmPulseChange(AmPulseOn);
		}

		internal void UpdateSyncTone(bool on)
		{
			if (ToneSwitchPulseChange != null)
				ToneSwitchPulseChange(on);
		}

		internal void UpdatePulseSwitch(bool on)
		{
			if (ToneSwitchPulseChange != null)
				ToneSwitchPulseChange(on);
		}

		public event PulseChangeDelegate ToneSwitchPulseChange;
		public event PulseChangeDelegate AmPulseChange;
	}

	/// <summary>
	/// An analog input of the audiometer with its damping.
	/// </summary>
	internal class AudiometerInput : ControlBase, IAudiometerInput
	{
		readonly int index;
		double inputDamping;

		public AudiometerInput(ControlHost host, int index) : base(host)
		{
			this.index = index;
		}

		public double InputDamping
		{
			get { return inputDamping; }
			set
			{
				inputDamping = value;
				CommandBus.SendCommand(CommandCode.RecorderLevel_KEY, new object[] { 1 << index, value * 100 });
				if (InputDampningChanged != null)
					InputDampningChanged(value, index);
			}
		}

		public override void Connect()
		{
			inputDamping = 0;
		}

		public event InputDampningChangedDelegate InputDampningChanged;
	}
}
