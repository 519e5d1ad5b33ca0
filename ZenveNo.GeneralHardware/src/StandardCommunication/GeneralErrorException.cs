using System;

namespace ZenveNo.StandardCommunication
{
    /// <summary>The device answered a command with a general error.</summary>
    public class GeneralErrorException : Exception
    {
        public GeneralErrorException()
        {
        }

        public GeneralErrorException(string message)
            : base(message)
        {
        }
    }
}
