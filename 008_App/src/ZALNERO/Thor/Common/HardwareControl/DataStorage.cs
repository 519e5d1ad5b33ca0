/*
 * Reads and writes the device's two stored data sets by index, each in a single command. The slots
 * table gives, per index, the start offset sent to the device and the largest byte count a write
 * may carry. Both directions call the communication directly with a stream and read the reply
 * status themselves, so ControlHost.GetLastStatus does not change.
 */
using System;
using System.IO;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;

namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>
    /// Data sets kept on the device: slot 0 (calibration, 12288 bytes) and slot 1 (255 bytes).
    /// A read gives the whole slot as the device holds it.
    /// </summary>
    internal class DataStorage : ControlBase, IDataStorage
    {
        /// <summary>
        /// Rows are indexed by data set: column 0 is the start offset and column 1 the capacity. An
        /// index other than 0 or 1 throws IndexOutOfRangeException on first use of the table.
        /// </summary>
        private static readonly int[,] slots = new int[,] { { 0, 12288 }, { 12288, 255 } };

        public DataStorage(ControlHost host) : base(host)
        {
        }

        public int BlockSize
        {
            get { return -1; }
        }

        public byte[] this[int index]
        {
            get
            {
                MemoryStream stream = new MemoryStream();
                Parameters parameters = new Parameters();
                parameters.Write((ushort)slots[index, 0]);
                parameters.Write((byte)index);
                // The request is the 16-bit offset, then the index byte. The stored bytes arrive
                // in the stream, while the status word is read from the reply parameters.
                CommandBus.GetCommunication().SendCommand((ushort)CommandCode.ReadStorage, ref parameters, stream);
                if (parameters.ReadInt16() != 0)
                    throw new CommandFailedException("The data set " + index + " could not be read.");
                return stream.ToArray();
            }
            set
            {
                // A value longer than the slot is refused before anything is sent, for example 256
                // bytes for index 1. A null value throws NullReferenceException here.
                if (slots[index, 1] < value.Length)
                    throw new ArgumentOutOfRangeException("index", "The data set " + index + " holds at most " + slots[index, 1] + " bytes.");
                Parameters parameters = new Parameters();
                parameters.Write((ushort)slots[index, 0]);
                parameters.Write((ushort)value.Length);
                parameters.Write((byte)index);
                CommandBus.GetCommunication().SendCommand((ushort)CommandCode.WriteStorage, ref parameters, new MemoryStream(value), value.Length);
                if (parameters.ReadInt16() != 0)
                    throw new CommandFailedException("The data set " + index + " could not be written.");
            }
        }
    }
}
