namespace HardwareInfo
{
    /// <summary>
    /// Device commands used for the hardware information.
    /// </summary>
    internal static class Commands
    {
        /// <summary>
        /// Reads the firmware version: the reply holds major and minor (bytes) and build and
        /// revision (shorts) from offset 4.
        /// </summary>
        internal const ushort GetVersion = 0x0100;
    }
}
