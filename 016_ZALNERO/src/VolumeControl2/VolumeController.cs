/*
 * Keeps a gain clamped to 0 to 47.5, writes it twice at double scale into a packet sent as command
 * 0x700, and resends until the reply's first Int16 is zero.
 */
using System;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using System.Threading;

namespace VolumeControl2
{
	/// <summary>
	/// Stim PGA
	/// </summary>
	internal class VolumeController
	{
		// Our Standard Communication Object.
		private readonly IStandardCommunication m_StandardCommunication;
		private double m_Gain;

		public VolumeController(HardwareControl control)
		{
			m_StandardCommunication = control.Communication;
		}

		public double Gain
		{
			get { return m_Gain; }
			set
			{
				if( value < 0.0 )
				{
					value = 0.0;
				}

				if( value > 47.5 )
				{
					value = 47.5;
				}

				// Unchanged values are skipped, but 0.0, including any clamped negative, is resent
				// every time.
				if( ( m_Gain != value ) || ( value == 0.0 ) )
				{
					m_Gain = value;

					Parameters parameters = new Parameters();

					parameters.Write<UInt16>( (UInt16)6 );
					parameters.Write<byte>( (byte)0 );

					parameters.Write<byte>( (byte)1 );
					parameters.Write<byte>( (byte)59 );
					// Doubling gives half-unit steps, so 47.5 is sent as 95.
					parameters.Write<byte>( m_Gain * 2.0 );

					parameters.Write<byte>( (byte)60 );
					parameters.Write<byte>( m_Gain * 2.0 );

					// The reply overwrites parameters, so a copy of the request is kept and
					// restored before each retry.
					byte[] backup = new byte[30];
					parameters.CopyTo(backup, 0);

					bool success = false;

					// Retries every 10 ms with no limit while the reply status is nonzero.
					while (!success)
					{
						m_StandardCommunication.SendCommand(0x700, ref parameters);

						if (parameters.ReadInt16() != 0)
						{
							parameters.CopyFrom(backup, 0);
							Thread.Sleep(10);
						}
						else
						{
							success = true;
						}
					}
				}
			}
		}
	}
}
