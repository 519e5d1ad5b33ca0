/*
 * Reports the battery level and charging state of a device reached through the shared
 * communication control. A 10-second timer and each battery event from the device poll the level
 * with the same device command. They raise BatteryLevelChanged only when the reading differs from
 * the last one reported. The event's status byte is decoded and raised first. The last non-zero
 * level is cached, so switching Connected on can report it and let the next Level read return it
 * once without querying the device.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.StandardCommunication;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Auxiliary
{
	public class BatteryIndicator : CommunicationUser, IBatteryIndicator
	{
		private readonly System.Windows.Forms.Timer timer;
		/// <summary>
		/// Last value passed to BatteryLevelChanged by the polling path; it starts at 0, so the
		/// first non-zero reading is reported.
		/// </summary>
		private int lastLevel;
		private int lastLevelAccepted;
		/// <summary>
		/// One-shot flag set by the Connected setter; the next Level read returns lastLevelAccepted
		/// and clears it.
		/// </summary>
		private bool acceptLastLevel;
		private bool offline;
		private BatteryStatusChangedDelegate batteryStatusChanged;
		private BatteryLevelChangedDelegate batteryLevelChanged;

		public BatteryIndicator(ICommunicationControl communicationControl)
			: base(communicationControl)
		{
			Comm.SetEventReceiver((UInt16)5248, comm_NewEvent);

			//Start the timer
			timer = new System.Windows.Forms.Timer();
			timer.Interval = 10000;
			timer.Tick += timer_Tick;
			timer.Start();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// When nothing listens or the link is down, polling is skipped and no command is sent.
			if (!Comm.Connected || batteryLevelChanged == null) return;

			int currLevel;
			try
			{
				currLevel = Level;
			}
			catch (BatteryException)
			{
			    currLevel = 0;
			}

			if (currLevel == lastLevel) return;

			if (batteryLevelChanged != null)
			{
				batteryLevelChanged(currLevel);
			}

			lastLevel = currLevel;
		}

		private void comm_NewEvent(UInt16 command, Parameters parameters, Stream inData, int inDataCount)
		{
			// The first byte of the event parameters holds the status bits decoded by
			// ByteToBatteryStatus.
			BatteryStatus status = ByteToBatteryStatus(parameters.ReadByte());
			if (batteryStatusChanged != null) batteryStatusChanged(status);

			// Charging or charged triggers an immediate poll instead of waiting up to 10 seconds
			// for the next tick.
			if (status != BatteryStatus.NotChargingNorCharged)
			{
				timer_Tick(null, null);
			}
		}

		public int Level
		{
			get
			{
				if (acceptLastLevel)
				{
					acceptLastLevel = false;
					return lastLevelAccepted;
				}

				if (!Comm.Connected) return 0;

				Parameters hostParams = new Parameters();
				int result = 0;

				try
				{
					Comm.SendCommand((UInt16)768, ref hostParams);
					// A non-zero leading Int16 in the reply is an error code; the catch below
					// turns it, like any other failure, into a result of 0.
					if (hostParams.ReadInt16() != 0) throw new BatteryException(Properties.Resources.Strings_Battery);

					// The level is the UInt16 at byte offset 4 of the reply; a zero reading is
					// returned but not cached.
					hostParams.Position = 4;
					result = hostParams.Read<UInt16>();
					if (result != 0) lastLevelAccepted = result; //We have a valid read
				}
				catch
				{
				}
				return result;
			}
		}

        public bool Connected
        {
            get { return !offline; }
            set
            {
                offline = !value;
                if (batteryLevelChanged != null)
                {
                    // Going online reports the cached level and arms the one-shot flag only if the
                    // cache holds a non-zero reading; going offline reports whatever Level returns
                    // at that moment.
                    if (value)
                    {
                        batteryLevelChanged(lastLevelAccepted);
                        acceptLastLevel = lastLevelAccepted != 0;
                    }
                    else batteryLevelChanged(Level);
                }
            }
        }

		public event BatteryStatusChangedDelegate BatteryStatusChanged
		{
			add { batteryStatusChanged += value; }
			remove { batteryStatusChanged -= value; }
		}

		public BatteryStatus Status
		{
			get
			{
				Parameters hostParams = new Parameters();
				Comm.SendCommand((UInt16)768, ref hostParams);

				// The status comes from byte offset 6 of the same reply the Level getter reads.
				hostParams.Position = 6;
				return ByteToBatteryStatus(hostParams.ReadByte());
			}
		}

		public event BatteryLevelChangedDelegate BatteryLevelChanged
		{
			add { batteryLevelChanged += value; }
			remove { batteryLevelChanged -= value; }
		}

		/// <summary>
		/// Bit 0 clear gives NotChargingNorCharged, bit 0 set with bit 1 clear gives Charging, and
		/// both set gives Charged; for example 0x01 is Charging, 0x03 is Charged and 0x02 is
		/// NotChargingNorCharged.
		/// </summary>
		private static BatteryStatus ByteToBatteryStatus(Byte status)
		{
		    BatteryStatus batteryStatus;
		    if ((status & 1) == 0)
		    {
		        batteryStatus = BatteryStatus.NotChargingNorCharged;
		    }
		    else if ((status & 2) == 0)
		    {
		        batteryStatus = BatteryStatus.Charging;
		    }
		    else
		    {
		        batteryStatus = BatteryStatus.Charged;
		    }
		    return batteryStatus;
		}
	}
}
