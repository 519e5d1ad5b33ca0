/*
 * Exception for a feature used without a licence, with or without a message.
 */
using System;

namespace ZenveNo.License
{
    public class NotLicensedException : Exception
    {
        public NotLicensedException()
        {
        }

        public NotLicensedException(string message)
            : base(message)
        {
        }
    }
}
