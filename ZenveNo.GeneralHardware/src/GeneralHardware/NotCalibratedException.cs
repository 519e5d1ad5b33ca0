/*
 * Exception for a missing calibration, with the standard constructors plus one that also records
 * the transducer number.
 */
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

        public NotCalibratedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Only this constructor sets Transducer; the others leave it at 0.
        /// </summary>
        public NotCalibratedException(string message, int transducer)
            : base(message)
        {
            Transducer = transducer;
        }

        /// <summary>The transducer whose calibration is missing.</summary>
        public int Transducer { get; private set; }
    }
}
