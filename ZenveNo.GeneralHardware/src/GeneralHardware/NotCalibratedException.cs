using System;

namespace ZenveNo.GeneralHardware
{
    public class NotCalibratedException : Exception
    {
        public NotCalibratedException()
        {
        }

        public NotCalibratedException(string message)
            : base(message)
        {
        }
    }
}
