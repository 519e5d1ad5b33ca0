/*
 * Drives the signal generator for the channels in one channel mask. Setting SignalType sends a
 * channel mode where needed and then the signal code; setting Frequency sends the frequency. For
 * sine and square signals the frequency goes to a mask merged with every other connector of the
 * same output controller that has the same type and frequency, so matching channels are addressed
 * together. Warble settings are only stored until ApplyWarble sends them.
 */
using System;
using System.Runtime.CompilerServices;
using ZenveNo.HardwareControl.Hardware;

namespace SignalControls
{
	internal class SignalControl : ebm6gr4WXc1JG0orpY.ControlBase, ISignalControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SignalControl(V54FG8wNwamVGZk2Ey.ControlHost host, App.Outputs.OutputController controller, int mask) : base(host)
		{
			channelMask = mask;
			outputController = controller;
		}

		/// <summary>
		/// Static and independent of any instance: sends the zero signal and the zero-reference
		/// mode to the fixed mask 31.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ResetOutputs(V54FG8wNwamVGZk2Ey.ControlHost host)
		{
			host.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetSignal, new object[]
			{
				(short)31,
				SignalControl.SignalCode.Zero
			});
			host.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetChannelMode, new object[]
			{
				(short)31,
				RAJ0HOlNqjDAI8DmFV.ChannelMode.ZeroReference
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyWarble()
		{
			ZenveNo.StandardCommunication.Parameters parameters = default(ZenveNo.StandardCommunication.Parameters);
			parameters.Write<short>(channelMask);
			parameters.Write<float>(warbleFrequency);
			// Intensity is scaled by 100 and 0.5 is added before narrowing to short, so 0.256
			// becomes 26.1 first.
			parameters.Write<short>(warbleIntensity * 100.0 + 0.5);
			parameters.Write<short>((short)0);
			CommandBus.SendParameters(hKLemkHIXd2gcAUBOa.CommandCode.SetWarble, ref parameters);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Connect()
		{
			// Only the local type is reset; nothing is sent to the device.
			selectedSignalType = SignalType.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendFrequency(int mask)
		{
			ZenveNo.StandardCommunication.Parameters parameters = default(ZenveNo.StandardCommunication.Parameters);
			parameters.Write<short>(mask);
			parameters.Write<float>((float)frequency);
			CommandBus.SendParameters(hKLemkHIXd2gcAUBOa.CommandCode.SetFrequency, ref parameters);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetCombinedChannelMask()
		{
			SignalType type = selectedSignalType;
			int result;
			// Other signal types never share a frequency command, so only this control's own mask
			// is used.
			if (type != SignalType.Sine && type != SignalType.SquareWave)
			{
				result = channelMask;
			}
			else
			{
				int num = channelMask;
				foreach (SignalControl other in outputController.GetChannelConnectors())
				{
					// Example: this mask is 1, and another connector with mask 4 is also Sine at
					// 1000, giving a combined mask of 5.
					if (other != this && selectedSignalType == other.selectedSignalType && frequency == other.frequency)
					{
						num |= other.channelMask;
					}
				}
				result = num;
			}
			return result;
		}

		public SignalType SignalType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return selectedSignalType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				selectedSignalType = value;
				SignalType signalType = selectedSignalType;
				// Zero and SquareWaveLogZeroRef get ZeroReference mode, SquareWaveLogMaxRef gets
				// MaxReference, and all other types get no mode command. The field is already
				// changed here, so an unlisted type keeps it even though ToSignalCode throws.
				if (signalType != SignalType.SquareWaveLogZeroRef && signalType != SignalType.Zero)
				{
					if (signalType == SignalType.SquareWaveLogMaxRef)
					{
						CommandBus.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetChannelMode, new object[]
						{
							channelMask,
							RAJ0HOlNqjDAI8DmFV.ChannelMode.MaxReference
						});
					}
				}
				else
				{
					CommandBus.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetChannelMode, new object[]
					{
						channelMask,
						RAJ0HOlNqjDAI8DmFV.ChannelMode.ZeroReference
					});
				}
				CommandBus.SendValues(hKLemkHIXd2gcAUBOa.CommandCode.SetSignal, new object[]
				{
					channelMask,
					ToSignalCode(selectedSignalType)
				});
				// When other connectors share this type and frequency, the frequency is resent to
				// the whole group. A control with no match is not resent.
				int num = GetCombinedChannelMask();
				if (num != channelMask)
				{
					SendFrequency(num);
				}
			}
		}

		public IInput InputChannel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return inputChannel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				inputChannel = (Hardware.Inputs.InputChannel)value;
			}
		}

		public int MasterChannel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return masterChannel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Read only by ToSignalCode, so a change takes effect at the next SignalType set.
				masterChannel = value;
			}
		}

		public int Frequency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return frequency;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				frequency = value;
				// The merged mask is computed with the new value, so it includes connectors
				// already at that frequency.
				SendFrequency(GetCombinedChannelMask());
			}
		}

		public double WarbleFrequency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return warbleFrequency;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				warbleFrequency = value;
			}
		}

		public double WarbleIntensity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return warbleIntensity;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				warbleIntensity = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private SignalControl.SignalCode ToSignalCode(SignalType type)
		{
			SignalControl.SignalCode result;
			switch (type)
			{
			case SignalType.Zero:
				result = SignalControl.SignalCode.Zero;
				break;
			case SignalType.Sine:
				result = SignalControl.SignalCode.Sine;
				break;
			case SignalType.SquareWave:
				result = SignalControl.SignalCode.Square;
				break;
			case SignalType.PinkNoise:
				result = SignalControl.SignalCode.PinkNoise;
				break;
			case SignalType.WhiteNoise:
				result = SignalControl.SignalCode.WhiteNoise;
				break;
			case SignalType.Click:
				result = SignalControl.SignalCode.Click;
				break;
			case SignalType.Multitone:
				// Multitone codes start at 11 and add the input index, so index 2 gives 13.
				// InputChannel must be set for this type.
				result = (SignalControl.SignalCode)(11 + inputChannel.Index);
				break;
			case SignalType.SineSweepingFrequency:
				result = SignalControl.SignalCode.SineSweepFrequency;
				break;
			case SignalType.SineSweepingLevel:
				result = SignalControl.SignalCode.SineSweepLevel;
				break;
			case SignalType.SquareWaveLogZeroRef:
				// Both log square types give 17 plus the master channel, so 1 gives 18. They
				// differ only in the channel mode sent by the SignalType setter.
				result = (SignalControl.SignalCode)(17 + masterChannel);
				break;
			case SignalType.SquareWaveLogMaxRef:
				result = (SignalControl.SignalCode)(17 + masterChannel);
				break;
			case SignalType.OctaveBandNoise:
				result = SignalControl.SignalCode.OctaveBandNoise;
				break;
			case SignalType.ThirdOctaveBandNoise:
				result = SignalControl.SignalCode.ThirdOctaveBandNoise;
				break;
			case SignalType.WarbledSine:
				result = SignalControl.SignalCode.WarbledSine;
				break;
			case SignalType.SignalSelector:
				result = SignalControl.SignalCode.SignalSelector;
				break;
			default:
				throw new NotSupportedException();
			}
			return result;
		}

		private SignalType selectedSignalType;

		private Hardware.Inputs.InputChannel inputChannel;

		private int frequency;

		private double warbleFrequency;

		private double warbleIntensity;

		private int masterChannel;

		/// <summary>
		/// Bit mask of this control's channels; GetCombinedChannelMask ORs it with matching
		/// connectors' masks.
		/// </summary>
		private int channelMask;

		private readonly App.Outputs.OutputController outputController;

		/// <summary>
		/// Sent as 16-bit codes. ToSignalCode also reaches unnamed values by adding offsets to 11
		/// and 17.
		/// </summary>
		private enum SignalCode : short
		{
			Zero,
			Sine,
			Square,
			PinkNoise = 4,
			WhiteNoise = 5,
			SignalSelector = 6,
			OctaveBandNoise = 7,
			Click = 8,
			ThirdOctaveBandNoise = 10,
			Multitone,
			SineSweepLevel = 15,
			SineSweepFrequency,
			WarbledSine = 22
		}
	}
}
