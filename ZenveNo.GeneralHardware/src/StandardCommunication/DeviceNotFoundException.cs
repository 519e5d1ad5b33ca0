/*
 * Raised when no device answers; SimulatedCommunication.SendCommand throws it while disconnected.
 */
using System;

namespace ZenveNo.StandardCommunication
{
    public class DeviceNotFoundException : Exception
    {
        public DeviceNotFoundException()
        {
        }

        public DeviceNotFoundException(string message)
            : base(message)
        {
        }
    }
}
