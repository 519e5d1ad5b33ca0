/*
 * Exception subclass with no added members, only parameterless and message constructors.
 */
using System;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Auxiliary
{
    public class BatteryException : Exception
    {
        public BatteryException()
            : base()
        { }
        public BatteryException(string text)
            : base(text)
        { }
    }
}
