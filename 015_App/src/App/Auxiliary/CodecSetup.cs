/*
 * Reads and selects pages of codec registers over a command channel, tagging each value with the
 * page and register it came from. SetPage writes the page number and records it in currentPage.
 * The read methods copy that field into every result, so a read reports the right page only when
 * the page was set through this class.
 */
using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Auxiliary;


namespace App.Auxiliary
{
  class CodecSetup : ICodecSetup 
  {
		readonly ZenveNo.StandardCommunication.IStandardCommunication comm;
		/// <summary>
		/// Last page sent by SetPage; it is zero until SetPage is first called.
		/// </summary>
		byte currentPage;

    public CodecSetup(ZenveNo.StandardCommunication.IStandardCommunication comm)
    {
      this.comm = comm;
    }
    public List<byte[]> ReadAll()
    {
      // Saves the page selected before the sweep so it can be put back once all pages are read.
      byte temp = currentPage;
      List<byte[]> retval = new List<byte[]>();
      // 65 pages of 8 blocks of 16 registers give 8320 entries, each laid out as [page, register,
      // value].
      for (int page = 0; page < 65; page++)
      {
        SetPage(page);
        for (int start = 0; start < 8; start++)
        {
          List<byte[]> pageValues = SingleBlockRead(start * 0x10, 0x10);
					retval.AddRange(pageValues);
        }
      }
      SetPage(temp);
      return retval;
    }
           
    private List<byte[]> SingleBlockRead(int start, int len)
    {
      List<byte[]> addresses = new List<byte[]>();
      var data = new ZenveNo.StandardCommunication.Parameters();
      data.Write((byte)start);
      data.Write((byte)len);
      comm.SendCommand((ushort)ZenveNo.StandardCommunication.CommandSetMagnumLegacy.CodecPageRangeRead, ref data);
      for (int i = 0; i < len; i++)
      {
        // Reply bytes are consumed in order, one per register from start to start+len-1.
        byte[] reg = {currentPage,
          (byte)(start + i),
          data.ReadByte()
        };
        addresses.Add(reg);
      }
      return addresses;
    }


    #region ICodecSetup Members

    public byte[] ReadSingleReg(int register)
    {
      var data = new ZenveNo.StandardCommunication.Parameters();
      data.Write((byte)register);
      data.Write((byte)1);
      comm.SendCommand((ushort)ZenveNo.StandardCommunication.CommandSetMagnumLegacy.CodecPageRangeRead, ref data);
      byte[] retval = { currentPage, (byte)register, data.ReadByte() };
      return retval;
    }

    public void SetPage(int page)
    {
      currentPage = (byte)page;
      var data = new ZenveNo.StandardCommunication.Parameters();
      data.Write((byte)0);
      data.Write((byte)page);
      comm.SendCommand((ushort)ZenveNo.StandardCommunication.CommandSetMagnumLegacy.OneByteWrite, ref data);
    }

    public void SetSingleReg(int register, int data)
    {
      throw new NotSupportedException();
    }

    #endregion              
  }
}
