/*
 * Controls an audiometer over a command bus. It exposes its channels, inputs, monitor and
 * talk-back, reports which transducers, outputs and filters it supports, and turns device events
 * into software state. Connect sends a fixed reset and setup sequence, zeroes the stored switch
 * masks, registers three device event handlers and then connects each child control. The two
 * switch handlers XOR the incoming bitmask with the stored one, forward only the changed bits to
 * each channel's PulseControl, and then keep the new mask. Disconnect unregisters those handlers
 * and, if the device is still present, sends the reset commands again.
 */
using System.IO;
using System.Collections.Generic;
using ZenveNo.StandardCommunication;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl.Audiometer;
using FilterType = ZenveNo.HardwareControl.Audiometer.FilterType;
using Hardware.DacControl;

namespace Audiometry.Control
{
	/// <summary>
	/// HardwareController encapsulates all A60 specif functions and protocols 
	/// and handles the connection to the EP25 endpoint.
	/// </summary>
	internal partial class AudiometerController : ControlBase, IAudiometerControl
	{
		/// <summary>
		/// Passed as the first argument to every setup and reset command that Connect and
		/// Disconnect send.
		/// </summary>
		const short InputsChannelLeftRight = 31;

		/// <summary>
		/// Shared by every VuMeter that NewVuMeter creates.
		/// </summary>
		readonly DacController mCommunicationChannel;
		readonly IAudiometerChannel[] mChannels;
		readonly MonitorControl mMonitor;
		readonly TalkBackControl mTalkBack;
		/// <summary>
		/// Bit n of each mask mirrors mChannels[n]; Connect sets both masks to 0 before it
		/// registers the handlers that read them.
		/// </summary>
		int mSyncSwitchState;								/// Validation value for the sync tone switches
		int mPulseSwitchState;								/// Validation value for pulse switches off

		readonly IAudiometerInput[] mInputs;
		/// <summary>
		/// Pulse status, 0/false: no response, 1/true: response.
		/// </summary>
		readonly bool[] mPatientResponse = new bool[]{ false, false };
		public int NumberOfAudiometerChannels { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return mChannels.Length; } }
		public IAudiometerChannel this[int index] { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return mChannels[index]; } }
		public IMonitorControl Monitor1 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return mMonitor; } }
		/// <summary>
		/// These three properties always return null, so callers must check for null before they
		/// use them.
		/// </summary>
		public IMonitorControl Monitor2 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return null; } }
		public IMonitorOutput MonitorOutput { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return null; } }
		public IMonitorOutput AssistantMonitorOutput { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return null; } }
		public ITalkBackControl TalkBack { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return mTalkBack; } }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IVuMeter NewVuMeter() { return new VuMeter(mCommunicationChannel); }
		/// <summary>
		/// Builds a bitmask with bit idx set for each index and sends it to the device in one
		/// command, e.g. indexes 0 and 2 give 1 | 4 = 5; an index outside mChannels throws before
		/// anything is sent, while an empty index list still sends a mask of 0.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetSynchronousToneSwitch(bool on, params int[] indexes)
		{
			int validation = 0;
			foreach (int idx in indexes)
			{
				// Tone switches of type ToneSwitchControl get the synchronous setter; any other
				// implementation has its ToneSwitch property set directly.
				ToneSwitchControl toneSwitch = mChannels[idx].ToneSwitch as ToneSwitchControl;
				if (toneSwitch != null)
					toneSwitch.SetSynchronousState(on);
				else
					mChannels[idx].ToneSwitch.ToneSwitch = on;
				// Keeps track of which switches are set
				validation |= 1 << idx;
			}
			CommandBus.SendCommand(CommandCode.SyncSwitchOnOff, new object[] { validation, on ? SwitchState.On : SwitchState.Off });
		}
		public IAudiometerInput[] AnalogInputs { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return mInputs; } }
		#region SupportedTypes
		/// <summary>
		/// Yielded lazily in a fixed order with None last, so each enumeration produces the same
		/// sequence.
		/// </summary>
		public IEnumerable<OutputTransducer> SupportedOutputs
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Headphones
				yield return OutputTransducer.HdA200;
				yield return OutputTransducer.HdA300;
				yield return OutputTransducer.DD45;
				yield return OutputTransducer.KeysonicHDA200;

				// Insert Earphones
				yield return OutputTransducer.Etymotic_ER3A;
				yield return OutputTransducer.Etymotic_ER2;
				yield return OutputTransducer.EtymoticER3C;

				// Freefield
				yield return OutputTransducer.FF;
				yield return OutputTransducer.AudiometerSpeakers;

				// Bone
				yield return OutputTransducer.BC;

				yield return OutputTransducer.None;
			}
		}
		/// <summary>
		/// Lists only transducer types; filter support for each one comes from GetSupportsFilter.
		/// </summary>
		public IEnumerable<TransducerType> SupportedTypes
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				yield return TransducerType.IP30;
				yield return TransducerType.IP30_IP33;

				// Supported Headphone		
				yield return TransducerType.SR25;
				yield return TransducerType.SR26_RT;
				yield return TransducerType.SR26_LT;
				yield return TransducerType.DD45;
				yield return TransducerType.KSD200;

				// Compact Headphones
				yield return TransducerType.KSD300;
				yield return TransducerType.HDA300;
				yield return TransducerType.HDA300_A300;
				yield return TransducerType.DD450;
				yield return TransducerType.HDA200;
				yield return TransducerType.HDA200_A200;

				// Supported Ear Phone
				yield return TransducerType.ER3A;
				yield return TransducerType.ER2;
				yield return TransducerType.ER3C;

				// Supported Bone
				yield return TransducerType.BC71;

				// Supported Speaker
				yield return TransducerType.EXT_SPEAKER;
			}
		}
		#endregion
		public event PatientResponseDelegate OnPatientResponse;
		#region IOutputDamperChannel supported features
		public event InputDampningChangedDelegate InputDampningChanged;
		#endregion
		/// <summary>
		/// FilterType.None is accepted for any pair; any other filter is allowed only for the six
		/// transducers listed below. For MultiTone, TransientToneTest and HfTest they allow only
		/// HighPass, and for the pulsed signal types they allow any filter.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetSupportsFilter(TransducerType transducer, SignalType type, FilterType filter)
		{
			if (filter == FilterType.None) return true;
			switch (transducer)
			{
				case TransducerType.IP30_IP33:
				case TransducerType.SR26_LT:
				case TransducerType.SR26_RT:
				case TransducerType.SR25:
				case TransducerType.ER2:
				case TransducerType.EXT_SPEAKER:
					switch (type)
					{
						case SignalType.MultiTone:
						case SignalType.TransientToneTest:
						case SignalType.HfTest:
							return filter == FilterType.HighPass;
						case SignalType.PULSE:
						case SignalType.PULSED_PT_PAIR:
						case SignalType.PULSED_PT:
						case SignalType.PULSED_OC_PT:
						case SignalType.PULSED_OC_PT_PAIR:
						case SignalType.PULSED_OCCLUDED:
						case SignalType.PULSED_OCCLUDED_PT:
						case SignalType.NOISE_PULSE:
							return true;
					}
					// A signal type not named above leaves the inner switch and ends at false,
					// e.g. SR25 with a filter other than None and a signal type that is neither
					// pulsed nor one of the three high-pass types.
					break;
			}
			return false;
		}
		/// <summary>
		/// Returns 2 for either HDA200 variant, 1 for ER3A and 0 for every other transducer.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int CountSupportedFreeField(TransducerType t)
		{
			if (t == TransducerType.HDA200 || t == TransducerType.HDA200_A200)
				return 2;
			else if (t == TransducerType.ER3A)
				return 1;
			else
				return 0;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Connect()
		{
			// Set modifier states
			CommandBus.SendCommand(CommandCode.SyncSwitchOnOff, new object[] { InputsChannelLeftRight, SwitchState.Reset });
			// The sync switches are reset and pulsing turned off before the handlers are
			// registered, so the first reported masks start from a known state.
			CommandBus.SendCommand(CommandCode.SetPulseTime, new object[] { InputsChannelLeftRight, 35 });
			CommandBus.SendCommand(CommandCode.SetPulseIndividual, new object[] { InputsChannelLeftRight, PulseTarget.All, PulseMode.Off });
			CommandBus.SendCommand(CommandCode.SyncSwitchOnOff, new object[] { InputsChannelLeftRight, SwitchState.Off });
			// The mask is zeroed before its handler is registered, so the first event's XOR treats
			// every set bit as a change from off.
			mSyncSwitchState = 0;
			CommandBus.RegisterEventHandler(CommandCode.SyncSwitchState, new NewEventDelegate(OnSyncSwitchState));
			// Live direct mode is set for Right first and then for Left.
			CommandBus.SendCommand(CommandCode.SetLiveDirect, new object[] { InputsChannelLeftRight, ChannelMode.Right });
			CommandBus.SendCommand(CommandCode.SetLiveDirect, new object[] { InputsChannelLeftRight, ChannelMode.Left });
			mPulseSwitchState = 0;
			CommandBus.RegisterEventHandler(CommandCode.PulseSwitchState, new NewEventDelegate(OnPulseSwitchState));
			CommandBus.RegisterEventHandler(CommandCode.PatientResponse, new NewEventDelegate(OnPatientResponseEvent));
			// Initial value signifies "no response"
			mPatientResponse[0] = false;
			mPatientResponse[1] = false;
			// Each channel and input must derive from ControlBase; any other type throws
			// InvalidCastException here and stops the rest of the connect sequence.
			foreach (IAudiometerChannel channel in mChannels) ((ControlBase)channel).Connect();
			foreach (IAudiometerInput input in mInputs) ((ControlBase)input).Connect();
			mMonitor.Connect();
			mTalkBack.Connect();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Disconnect(bool fDevicePresent)
		{
			// Clean up registered event handlers
			CommandBus.UnregisterEventHandler(CommandCode.SyncSwitchState);
			// The handlers are removed even when the device is gone, so no event reaches this
			// controller after Disconnect.
			CommandBus.UnregisterEventHandler(CommandCode.PulseSwitchState);
			CommandBus.UnregisterEventHandler(CommandCode.PatientResponse);
			// The reset commands are sent only when the device can still receive them; they repeat
			// the first, third and fourth commands of Connect.
			if (fDevicePresent)
			{
				CommandBus.SendCommand(CommandCode.SyncSwitchOnOff, new object[] { InputsChannelLeftRight, SwitchState.Reset });
				CommandBus.SendCommand(CommandCode.SetPulseIndividual, new object[] { InputsChannelLeftRight, PulseTarget.All, PulseMode.Off });
				CommandBus.SendCommand(CommandCode.SyncSwitchOnOff, new object[] { InputsChannelLeftRight, SwitchState.Off });
			}
		}
		/// <summary>
		/// If the EP25 turned on or off any channel(s), the states are reflected to the software
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnSyncSwitchState(ushort commandCode, Parameters param, Stream stream, int length)
		{
			// Mask of changed bits
			int validation = param.ReadInt16(), changes = validation ^ mSyncSwitchState;

			// bit walks 1, 2, 4, … in step with mChannels, so bit n selects channel n and mask
			// bits beyond the channel count are ignored.
			int bit = 1;
			// Each channel must be an AudiometerChannelDevice whose Pulse is a PulseControl, or
			// the casts throw.
			foreach (AudiometerChannelDevice channel in mChannels)
			{
				// Example: stored 0b01 and incoming 0b10 give changes 0b11, so channel 0 gets
				// UpdateSyncTone(false) and channel 1 gets UpdateSyncTone(true).
				if ((bit & changes) != 0)
				{
					// State of the changed bit
					bool toneOn = (bit & validation) != 0;
					((PulseControl)(channel.Pulse)).UpdateSyncTone(toneOn);

				}
				bit <<= 1;
			}
			// Storing the full mask means the next event is compared against what the device last
			// reported, not against what software requested.
			mSyncSwitchState = validation;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnPatientResponseEvent(ushort commandCode, Parameters param, Stream stream, int length)
		{
			// The first byte is the left button and maps to Response1, and the second is the right
			// button and maps to Response2; any nonzero byte counts as pressed.
			bool lt = param.ReadByte() != 0;
			bool rt = param.ReadByte() != 0;
			// An event is raised only when a button's state differs from the stored one, so
			// repeated identical reports stay silent.
			if (OnPatientResponse != null)
			{
				if (lt != mPatientResponse[0]) OnPatientResponse(lt ? PatientResponse.Response1Pressed : PatientResponse.Response1Unpressed);
				if (rt != mPatientResponse[1]) OnPatientResponse(rt ? PatientResponse.Response2Pressed : PatientResponse.Response2Unpressed);
			}

			// The state is stored even without subscribers, so a handler attached later sees only
			// later changes, not the current pressed state.
			mPatientResponse[0] = lt;
			mPatientResponse[1] = rt;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnPulseSwitchState(ushort commandCode, Parameters commandParameters, Stream stream, int length)
		{
			// This command is called when a switch in the EP25 hardware has "cycled".
			int validation = commandParameters.ReadInt16(), changes = validation ^ mPulseSwitchState;
			// Same changed-bit walk as OnSyncSwitchState, e.g. stored 0b11 and incoming 0b01 give
			// changes 0b10, so only channel 1 gets UpdatePulseSwitch(false).
			int bit = 1;
			foreach (AudiometerChannelDevice channel in mChannels)
			{
				if ((bit & changes) != 0)
				{
					bool switchOn = (bit & validation) != 0;
					((PulseControl)(channel.Pulse)).UpdatePulseSwitch(switchOn);
				}
				bit <<= 1;
			}
			// Keeps the reported mask as the baseline for the next pulse switch event.
			mPulseSwitchState = validation;
		}
	}
}
