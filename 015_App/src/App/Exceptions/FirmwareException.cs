/*
 * Signals a failed firmware or version read from the device.
 */
using System;
using ZenveNo;

namespace App.Exceptions
{
  class FirmwareException : Exception
  {
    public FirmwareException() { }
    public FirmwareException(string message) : base(message) { }
  }
}
