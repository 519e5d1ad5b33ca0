using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;


namespace HardwareInfo
{
	class HardwareVersionInfo : IVersionInfo
	{
		readonly HardwareControl hardwareControl;

		public HardwareVersionInfo(HardwareControl hardwareControl)
		{
			this.hardwareControl = hardwareControl;
			// Placeholder values until the first connect replaces the firmware version.
			HardwareVersion = new Version(1, 0);
			FirmwareVersion = new Version();
			// The firmware version is read again on every connect.
			hardwareControl.ConnectCalled += new ConnectCalledDelegate(ReadFirmwareVersion);
		}



		private Version hardwareVersion;

		/// <summary>
		/// Hardware version number
		/// </summary>
		public Version HardwareVersion
		{
			get => hardwareVersion;
			set => hardwareVersion = value;
		}
		private Version firmwareVersion;

		/// <summary>
		/// Firmware version number
		/// </summary>
		public Version FirmwareVersion
		{
			get => firmwareVersion;
			set => firmwareVersion = value;
		}

		/// <summary>
		/// Additional version numbers
		/// </summary>
		public IEnumerable<string> AdditionalVersions
		{
			get { yield break; }
		}

		/// <summary>
		/// Read additional version
		/// </summary>
		/// <param name="name">Version name</param>
		/// <returns><see cref="Version"/> instance or null</returns>
		public Version ReadAdditionalVersion(string name)
		{
			return null;
		}



		//builds Version structure from received version number data
		private void ReadFirmwareVersion()
		{
			Parameters versionParams = new Parameters();

			hardwareControl.Communication.SendCommand(Commands.GetVersion, ref versionParams);

			// The first 4 bytes of the reply are skipped. The rest is major and minor as single
			// bytes, then build and revision as shorts.
			versionParams.Position = 4;


			// The Version constructor throws if a short read is negative.
			FirmwareVersion = new Version(
					versionParams.ReadByte(),
					versionParams.ReadByte(),
					versionParams.Read<short>(),
					versionParams.Read<short>()
			);
		}
	}

}
