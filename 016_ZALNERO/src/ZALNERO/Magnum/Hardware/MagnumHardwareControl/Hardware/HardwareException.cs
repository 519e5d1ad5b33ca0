/*
 * Exception type for hardware failures, with or without a message.
 */
using System;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware
{
	public class HardwareException : Exception
	{
		public HardwareException()
		{
		}

		public HardwareException(string text) : base(text)
		{
		}
	}
}
