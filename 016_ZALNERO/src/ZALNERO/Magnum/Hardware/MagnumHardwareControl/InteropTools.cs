/*
 * Declares two native functions in InteropTools.dll, called through platform invoke, each taking a
 * device Guid and an integer pid.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl 
{
	public static class InteropTools
	{
		[DllImport("InteropTools.dll")]
		public static extern long GetSerialFromDirectSoundGuid(Guid guid, int pid, int interfaceIndex);

		[DllImport("InteropTools.dll")]
		public static extern bool IsHardwareType(Guid guid, int pid);
	}
}
