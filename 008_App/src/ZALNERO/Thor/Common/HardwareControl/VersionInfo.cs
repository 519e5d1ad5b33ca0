/*
 * Reads five versions from the device in the constructor, one command each, so the host must
 * already be connected; after that the getters only return the stored values. The keyboard's
 * version is written into the AudiometerKeyboard and read back from it, so a later change to that
 * property shows through ReadAdditionalVersion. AdditionalVersions lists the names that
 * ReadAdditionalVersion accepts.
 */
using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.StandardCommunication;

namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>
    /// The versions the device reports, read once when the link is established: hardware,
    /// firmware, software and protocol, and the keyboard's as an additional version.
    /// </summary>
    internal class VersionInfo : IVersionInfo
    {
        /// <summary>
        /// Shared by AdditionalVersions and the switch in ReadAdditionalVersion, which keeps the
        /// listed names and the accepted names the same.
        /// </summary>
        private const string ProtocolName = "Protocol";
        private const string SoftwareName = "Software";
        private const string KeyboardName = "Keyboard";

        private readonly Version hardwareVersion;
        private readonly Version firmwareVersion;
        private readonly Version softwareVersion;
        private readonly Version protocolVersion;
        private readonly AudiometerKeyboard keyboard;

        public VersionInfo(ControlHost host, AudiometerKeyboard keyboard)
        {
            this.keyboard = keyboard;
            hardwareVersion = ReadVersion(host, CommandCode.ReadHardwareVersion);
            firmwareVersion = ReadVersion(host, CommandCode.ReadFirmwareVersion);
            softwareVersion = ReadVersion(host, CommandCode.ReadSoftwareVersion);
            protocolVersion = ReadVersion(host, CommandCode.ReadProtocolVersion);
            keyboard.Version = ReadVersion(host, CommandCode.ReadKeyboardVersion);
        }

        public Version HardwareVersion { get { return hardwareVersion; } }

        public Version FirmwareVersion { get { return firmwareVersion; } }

        public IEnumerable<string> AdditionalVersions
        {
            get { return new string[] { SoftwareName, ProtocolName, KeyboardName }; }
        }

        public Version ReadAdditionalVersion(string name)
        {
            // Names are matched exactly and case-sensitively. Any other name, null included,
            // throws ArgumentException with the name as its message.
            switch (name)
            {
                case SoftwareName:
                    return softwareVersion;
                case ProtocolName:
                    return protocolVersion;
                case KeyboardName:
                    return keyboard.Version;
                default:
                    throw new ArgumentException(name);
            }
        }

        internal Version GetSoftwareVersion()
        {
            return softwareVersion;
        }

        internal Version GetProtocolVersion()
        {
            return protocolVersion;
        }

        /// <summary>
        /// The reply holds the status and two spare bytes, then major and minor as bytes and build
        /// and revision as 16-bit values.
        /// </summary>
        private static Version ReadVersion(ControlHost host, CommandCode command)
        {
            Parameters parameters = new Parameters();
            host.SendCommand(command, ref parameters);
            // ControlHost.SendCommand has already read the status and set Position back to 0. This
            // first read therefore takes the status again, and the second skips the spare bytes;
            // the status is not checked.
            parameters.ReadInt16();
            parameters.ReadInt16();
            // Example: bytes 2 and 5 followed by 16-bit 10 and 3 give version 2.5.10.3. A 16-bit
            // value read as negative makes the Version constructor throw
            // ArgumentOutOfRangeException.
            int major = parameters.ReadByte();
            int minor = parameters.ReadByte();
            int build = parameters.ReadInt16();
            int revision = parameters.ReadInt16();
            return new Version(major, minor, build, revision);
        }
    }
}
