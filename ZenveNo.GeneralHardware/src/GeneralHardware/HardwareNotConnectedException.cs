/*
 * Exception type for a missing hardware connection, built with or without a message.
 */
using System;

namespace ZenveNo.GeneralHardware
{
    public class HardwareNotConnectedException : Exception
    {
        public HardwareNotConnectedException()
        {
        }

        public HardwareNotConnectedException(string message)
            : base(message)
        {
        }
    }
}
