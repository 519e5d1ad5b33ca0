using System;

namespace ZenveNo.StandardCommunication
{
    /// <summary>The device did not carry out a command.</summary>
    public class CommandFailedException : Exception
    {
        public CommandFailedException()
        {
        }

        public CommandFailedException(string message)
            : base(message)
        {
        }
    }
}
