/*
 * Carries the integer code a hardware measurement ended with; the ErrorCode enum names the known
 * codes, and 0 means success.
 */
using System;

namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>The hardware ended a measurement with an error code.</summary>
    public class HardwareErrorException : Exception
    {
        /// <summary>
        /// Builds the message from the code, so code 8 gives "Hardware error 8".
        /// </summary>
        public HardwareErrorException(int errorCode)
            : this("Hardware error " + errorCode, errorCode)
        {
        }

        public HardwareErrorException(string message, int errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
