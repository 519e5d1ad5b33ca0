//InterfaceModel: ZenveNo.HardwareControl.Audiometer.ITalkBackControl
//InterfaceModel: ZenveNo.HardwareControl.Hardware.IInput

using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace TalkBackControls
{
	/// <summary>
	/// Controls a single fixed talk-back microphone path by sending parameter blocks over the
	/// hardware's communication link. SoundOn switches the path on or off, and Level changes are
	/// sent only while sound is on, so a level set while off is held and applied on the next
	/// switch-on. SendLevel and the SoundOn setter both send command 1792 and repeat it every 10 ms
	/// until the first 16-bit value read back is zero.
	/// </summary>
	internal class TalkBackControl : ITalkBackControl, IInput
	{

		private bool soundOn;

		private double level;

		private readonly IStandardCommunication communication;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TalkBackControl(HardwareControl hardware)
		{
			communication = hardware.Communication;
		}

		public int Index
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		public MicrophoneInput Input
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MicrophoneInput.Blank2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Only Blank2 is accepted, which matches the fixed getter; any other value throws
				// NotSupportedException.
				if (value != MicrophoneInput.Blank2)
				{
					throw new NotSupportedException();
				}
			}
		}

		public double Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return level;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// An unchanged level returns early, so no command is sent for a repeated value.
				if (level == value)
				{
					return;
				}
				level = value;
				if (soundOn)
				{
					SendLevel();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendLevel()
		{
			Parameters parameters = default(Parameters);
			parameters.Write((ushort)6);
			parameters.Write((byte)0);
			parameters.Write((byte)1);
			parameters.Write((byte)16);
			// The level is scaled by 29/120 and truncated to a byte: 60 gives 14.5, written as 14.
			// The same value goes to both entries 16 and 17.
			parameters.Write((byte)(level / 120.0 * 29.0));
			parameters.Write((byte)17);
			parameters.Write((byte)(level / 120.0 * 29.0));
			// The request is kept aside because the reply is read back from the same parameters;
			// on a non-zero status the copy is restored before resending.
			byte[] backup = new byte[30];
			parameters.CopyTo(backup, 0);
			bool done = false;
			while (!done)
			{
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
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHardwareCalibration(short index, double calibrationLevel, short value)
		{
			throw new NotSupportedException();
		}

		public bool SoundOn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return soundOn;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (soundOn == value)
				{
					return;
				}
				soundOn = value;
				Parameters parameters = default(Parameters);
				// Mode 4 switches sound on and 0 switches it off, written to both entries 12 and
				// 13.
				byte mode = 0;
				if (soundOn)
				{
					mode = 4;
				}
				parameters.Write((ushort)6);
				parameters.Write((byte)0);
				parameters.Write((byte)1);
				parameters.Write((byte)12);
				parameters.Write(mode);
				parameters.Write((byte)13);
				parameters.Write(mode);
				byte[] backup = new byte[30];
				parameters.CopyTo(backup, 0);
				bool done = false;
				while (!done)
				{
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
				// Sending the level after switching on applies any Level change made while sound
				// was off.
				if (soundOn)
				{
					SendLevel();
				}
			}
		}

		public bool Supported
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
		}
	}
}
