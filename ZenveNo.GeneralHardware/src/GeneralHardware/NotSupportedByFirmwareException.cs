using System;

namespace ZenveNo.GeneralHardware
{
    /// <summary>Thrown when the device's firmware is older than a measurement needs.</summary>
    public class NotSupportedByFirmwareException : Exception
    {
        public NotSupportedByFirmwareException(string message, Version requiredVersion)
            : base(message)
        {
            RequiredVersion = requiredVersion;
        }

        public Version RequiredVersion { get; private set; }
    }
}
