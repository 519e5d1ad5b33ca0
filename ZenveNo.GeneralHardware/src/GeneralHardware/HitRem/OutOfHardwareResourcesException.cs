using System;

namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>More inputs or outputs were requested than the hardware has free.</summary>
    public class OutOfHardwareResourcesException : Exception
    {
        public OutOfHardwareResourcesException()
        {
        }

        public OutOfHardwareResourcesException(string message)
            : base(message)
        {
        }
    }
}
