/*
 * Sends on/off, level and gain commands for one monitored input to the device over the shared
 * communication link. Choosing an input through InputIndex hooks that channel's GainChanged event
 * to ChangeGain and then pushes the current active state and gain. SetActive in turn pushes the
 * stored level when enabled, so a fresh selection leaves the device matching this object. Each
 * command builds a Parameters block and sends it under code 0x0700. It retries every 10 ms until
 * the reply starts with a zero status, so every setter that sends a command blocks its caller
 * until the device accepts it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;

using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

namespace App.Hardware.InputMonitoring
{
	/// <summary>
	/// Represents the a HitRem monitor.
	/// </summary>
	internal class InputMonitor : IHitRemMonitor
	{
		/// <summary>
		/// Cached on/off state: SetActive sends it, and Level only transmits while it is true.
		/// </summary>
		private bool ActiveValue;
		private double LevelValue;
		/// <summary>
		/// -1 means no input is selected; the constructor starts here and the InputIndex setter
		/// sends nothing for it.
		/// </summary>
		private int InputIndexValue;
		/// <summary>
		/// Channel whose GainChanged event is currently hooked; it is unhooked before InputIndex
		/// moves to another index.
		/// </summary>
		private InputDevices.MicrophoneChannel SelectedInput;
		private IInputControl InputControl;
		private IStandardCommunication Communication;
		private int SendInputIndex;
		private int SendOutputIndex;

		#region Constructors

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="NewParameter">HardwareControl object that supplies the input control and the communication.</param>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public InputMonitor( HardwareControl NewParameter )
		{
			InputIndexValue = -1;
			LevelValue = 0;
			ActiveValue = false;
			InputControl = NewParameter.GetControlInterface<IInputControl>();
			Communication = NewParameter.Communication;
		}

		#endregion

		#region IHitRemMonitor overrides

		#region InputIndex

		public int InputIndex
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return InputIndexValue;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				// Setting the same index again returns early, so the event is not hooked twice and
				// no commands are resent.
				if ( InputIndexValue == value ) return;
				// Unhooks the old channel so it no longer drives ChangeGain after the switch.
				if ( SelectedInput != null ) SelectedInput.GainChanged -= ChangeGain;
				InputIndexValue = value;
				if ( InputIndexValue != -1 )
				{
					// The cast throws if the control at that index is not a MicrophoneChannel.
					SelectedInput = (InputDevices.MicrophoneChannel)InputControl[ InputIndexValue ];
					SelectedInput.GainChanged += ChangeGain;
					// SetActive is sent first (with the level when active), then the gain command,
					// whose flag is the channel's Active value.
					SetActive();
					ChangeGain( SelectedInput.Active );
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		private void ChangeGain( bool Mute )
		{
			// Layout: a fixed prefix, then a selector byte for input 0 versus any other index,
			// then 0x27 when the flag is true and 0x00 otherwise.
			Parameters ValueCommand = new Parameters();
			ValueCommand.Write( (ushort)0x0004 );
			ValueCommand.Write( (Byte)0x00 );
			ValueCommand.Write( (Byte)0x01 );

			if ( InputIndexValue == 0 )
			{
				ValueCommand.Write( (Byte)0x18 );
			}
			else
			{
				ValueCommand.Write( (Byte)0x19 );
			}

			if ( Mute )
			{
				ValueCommand.Write( (Byte)0x27 );
			}
			else
			{
				ValueCommand.Write( (Byte)0x00 );
			}
			// SendCommand works on the same Parameters by ref and the status is read from it
			// afterwards, so this snapshot lets a rejected attempt resend the original request
			// bytes.
			byte[] Buffer = new byte[ 30 ];
			ValueCommand.CopyTo( Buffer, 0 );
			bool ACKCaptured = false;
			// A nonzero status means not accepted; the loop waits 10 ms and repeats with no
			// attempt limit.
			while ( ACKCaptured == false )
			{
				Communication.SendCommand( 0x0700, ref ValueCommand );
				short Status = ValueCommand.ReadInt16();
				if ( Status != 0 )
				{
					ValueCommand.CopyFrom( Buffer, 0 );
					Thread.Sleep( 10 );
				}
				else ACKCaptured = true;
			}
		}

		#region MonitorInputIndex

		public int MonitorInputIndex
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return SendInputIndex;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				SendInputIndex = value;
			}
		}

		public int MonitorOutputIndex
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return SendOutputIndex;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				SendOutputIndex = value;
			}
		}

		public bool Active
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return ActiveValue;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				// Only a real change sends a command, so assigning the same value again costs no
				// round trip.
				if ( ActiveValue != value )
				{
					ActiveValue = value;
					SetActive();
				}
			}
		}

		public double Level
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return LevelValue;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				// The value is always kept; while inactive it reaches the device later, when
				// SetActive enables the monitor.
				LevelValue = value;
				if ( ActiveValue )
				{
					SetLevel();
				}
			}
		}

		#endregion

		[MethodImpl( MethodImplOptions.NoInlining )]
		private void SetActive()
		{
			Parameters ActiveCommand = new Parameters();
			ActiveCommand.Write( (ushort)0x0004 );
			ActiveCommand.Write( (Byte)0x00 );
			ActiveCommand.Write( (Byte)0x01 );
			ActiveCommand.Write( (Byte)0x0C );

			// Byte sent: 0x00 when inactive; when active, 0x02 for input 0 and 0x01 for any other
			// index.
			if ( ActiveValue )
			{
				if ( InputIndexValue == 0 )
				{
					ActiveCommand.Write( (Byte)0x02 );
				}
				else
				{
					ActiveCommand.Write( (Byte)0x01 );
				}
			}
			else
			{
				ActiveCommand.Write( (Byte)0x00 );
			}

			byte[] Buffer = new byte[ 30 ];
			ActiveCommand.CopyTo( Buffer, 0 );
			bool ACKCaptured = false;
			while ( ACKCaptured == false )
			{
				Communication.SendCommand( 0x0700, ref ActiveCommand );
				short Status = ActiveCommand.ReadInt16();
				if ( Status != 0 )
				{
					ActiveCommand.CopyFrom( Buffer, 0 );
					Thread.Sleep( 10 );
				}
				else ACKCaptured = true;
			}

			// After the on/off command is accepted, enabling also resends the stored level.
			if ( ActiveValue )
			{
				SetLevel();
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		private void SetLevel()
		{
			Parameters LevelCommand = new Parameters();
			LevelCommand.Write( (ushort)0x0004 );
			LevelCommand.Write( (Byte)0x00 );
			LevelCommand.Write( (Byte)0x01 );
			LevelCommand.Write( (Byte)0x10 );
			// Maps a 0–100 level onto 0–29 and truncates: 50 gives 14.5, which is sent as 14; 100
			// gives 29.
			LevelCommand.Write( (Byte)( ( LevelValue / 100 ) * 29 ) );

			byte[] Buffer = new byte[ 30 ];
			LevelCommand.CopyTo( Buffer, 0 );

			bool ACKCaptured = false;

			while ( ACKCaptured == false )
			{
				Communication.SendCommand( 0x0700, ref LevelCommand );
				short Status = LevelCommand.ReadInt16();

				if ( Status != 0 )
				{
					LevelCommand.CopyFrom( Buffer, 0 );
					Thread.Sleep( 10 );
				}
				else ACKCaptured = true;
			}

			// Reads one signed byte that follows the status in the reply; the value is dropped.
			LevelCommand.Read<sbyte>();
		}

		#endregion

		#endregion
	}
}
