/*
 * Holds the names of the monitor and talk-forward sound devices and raises the matching changed
 * event with the new name whenever a property is set to a different value.
 */
using System;
using ZenveNo.GeneralHardware.Auxiliary;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware
{
	public class SoundDeviceSetup : ISoundDeviceSetup
	{
		private string _talkForwardDevice;
		private string _monitorDevice;

		#region ISoundDeviceSetup Members

		public string MonitorDevice
		{
			get{ return _monitorDevice; }
			set{
				if (_monitorDevice != value) {
					_monitorDevice = value;
					// Copying the handler first avoids a null call if the last subscriber leaves
					// between the check and the call.
					var handler = MonitorDeviceChanged;
					if (handler != null) {
						handler(value);
					}
				}
			}
		}

		public String TalkForwardDevice
		{
			get{ return _talkForwardDevice; }
			set{
				if (_talkForwardDevice != value) {
					_talkForwardDevice = value;
					var handler = TalkForwardDeviceChanged;
					if (handler != null) {
						handler(value);
					}
				}
			}
		}

		public event DeviceChangedDelegate MonitorDeviceChanged;
		public event DeviceChangedDelegate TalkForwardDeviceChanged;
		#endregion
	}
}
