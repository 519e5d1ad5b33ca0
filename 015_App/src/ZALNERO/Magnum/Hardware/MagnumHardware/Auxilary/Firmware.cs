/*
 * Reads, writes and checks versions of device firmware through the communication channel inherited
 * from CommunicationUser. Each device reply begins with a 16-bit status that is read first; zero
 * means success. Each method retries on a nonzero status in its own way.
 */
using System;
using System.IO;
using System.Threading;
using App.Exceptions;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

namespace ZALNERO.Magnum.Hardware.MagnumHardware.Auxilary
{
  public class Firmware : CommunicationUser, IFirmware
  {
    public Firmware(ICommunicationControl communicationControl)
      : base(communicationControl)
    {
    }
    #region IFirmware Members

    public Stream Read()
    {
      var retval = new MemoryStream();
      int try_read = 0;
      bool success = false;
      string errorReport = "";
      // At most five attempts are made. Status 0x81 waits 2 ms before the next try, other nonzero
      // codes retry at once, and each failure is added to the exception text.
      while (try_read++ < 5 && !success)
      {
        var parameters = new Parameters();
        parameters.Write((ushort)0);
        parameters.Write((byte)2);
        // Every attempt starts from an empty stream, so only data from the last attempt stays in
        // the result.
        retval.SetLength(0);
        Comm.SendCommand((ushort)ZenveNo.StandardCommunication.CommandSetMagnumLegacy.ReadFirmware, ref parameters, retval);
        int errorCode = parameters.ReadInt16();
        if (errorCode == 0)
          success = true;
        else if (errorCode == 0x81)
        {
          errorReport += " 0x81 ";
          Thread.Sleep(2);
        }
        else
        {
          errorReport += " Unknown Error code";
        }
      }
      if (!success)
        throw new FirmwareException("Failed To read Firmware." + errorReport);
      return retval;
    }

    public void Write(Stream data)
    {
      data.Position = 0;
      var parameters = new Parameters();
      while (data.Position < data.Length)
      {
        long chunkStart = data.Position;
        bool success = false;
        while (!success)
        {
          parameters.Position = 0;
          data.Position = chunkStart;
          // Each chunk is sent with its start offset as a 16-bit address, with 32 passed alongside
          // the stream. A nonzero status rewinds to chunkStart and resends after 2 ms until the
          // status is zero.
          parameters.Write((ushort)data.Position);
          Comm.SendCommand((ushort)CommandSetMagnumLegacy.WriteFLASH, ref parameters, data, 32);
          if (parameters.ReadInt16() == 0)
            success = true;
          else
            Thread.Sleep(2);
        }
      }
    }

    public string VersionInHardware()
    {
      
      Parameters param = new Parameters();
      Comm.SendCommand((ushort)CommandSetMagnumLegacy.CodecVersionRead, ref param);
      int try_count = 0;//the data buffer is not always returned correctly.
      // ReadInt16 is checked before the counter, so a zero status stops the loop without counting.
      // try_count ends above 5 only after five resends all failed.
      while (param.ReadInt16() != 0 && try_count++ < 5 )
      {
        Comm.SendCommand((ushort)CommandSetMagnumLegacy.CodecVersionRead, ref param);
      }
      if (try_count > 5)
        throw new FirmwareException("Failed To read Magnum Version");
      
      // Version bytes sit at offsets 4 and 5 of the reply; bytes 2 and 7 give "2.7".
      param.Position = 4;
      return param.ReadByte() + "." + param.ReadByte();
    }
    public string VersionInData(Stream data)
    {

      // The image's last two bytes hold the version; 0x03 then 0x0C gives "3.12".
      data.Position = data.Length - 2;
      return data.ReadByte() + "." + data.ReadByte();
    }

    #endregion
  }
}
