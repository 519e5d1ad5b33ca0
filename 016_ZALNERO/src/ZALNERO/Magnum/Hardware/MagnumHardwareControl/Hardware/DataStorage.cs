/*
 * Reads and writes two fixed device memory blocks over the communication channel. Block 0 starts
 * at address 0 and holds up to 12288 bytes; block 1 starts at 12288 and holds up to 255. A read
 * sends command 0x4800 and collects the reply into a stream, retrying while the status is
 * non-zero. A write sends the data in chunks of up to 32 bytes with command 0x8800, then reads the
 * block back through the indexer and compares it, repeating the whole send-and-verify round up to
 * 25 times.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware
{
    public class DataStorage : CommunicationUser, IDataStorage
    {
        private readonly int numberOfBlocks;

        private readonly int[,] blockLayout;

        public DataStorage(ICommunicationControl communicationControl)
            : base(communicationControl)
        {
            numberOfBlocks = 2;

            // Each row holds a start address and a capacity in bytes; the start goes into every
            // command, and the capacity limits how much a write may send.
            blockLayout = new int[,] { { 0, 12288 }, { 12288, 255 } };
        }

        #region IDataStorage Members

        public int NumberOfBlocks
        {
            get
            {
                return numberOfBlocks;
            }
        }

        public int BlockSize
        {
            get
            {
                return -1;
            }
        }

        public byte[] this[int dataSetIndex]
        {
            get
            {
                if (dataSetIndex >= numberOfBlocks)
                {
                    throw new ArgumentOutOfRangeException("data set index shall be 0 or 1.");
                }

                MemoryStream stream = new MemoryStream();
                
                int counter = 0;

                bool success = false;

                string errorMsg = "";

                // Up to 5 attempts are made. Status 0 ends the loop, 0x81 appends " -Busy" and
                // waits 2 ms, and any other status appends " -Direct DSP error" and retries at
                // once, so the message carries one tag per failed attempt.
                while (counter++ < 5 && success == false)
                {
                    Parameters parameter = new Parameters();

                    // The request header is the block start address as 16 bits, followed by the
                    // block index.
                    parameter.Write((ushort)blockLayout[dataSetIndex, 0]);

                    parameter.Write((byte)dataSetIndex);

                    Comm.SendCommand(0x4800, ref parameter, stream);

                    int result = parameter.ReadInt16();

                    if (result == 0)
                    {
                        success = true;
                    }
                    else if (result == 0x81)
                    {
                        errorMsg += " -Busy";

                        Thread.Sleep(2);
                    }
                    else
                    {
                        errorMsg += " -Direct DSP error";
                    }
                }

                if (!success)
                {
                    throw new HardwareException("Hardware Error in the read. It was not possible to set read, Error: " + errorMsg);
                }

                // Copies everything the reply wrote into the stream, starting from the beginning.
                byte[] data = new byte[stream.Length];

                stream.Position = 0;

                stream.Read(data, 0, (int)stream.Length);

                return data;
            }
            set
            {
                if (dataSetIndex >= numberOfBlocks)
                {
                    throw new ArgumentOutOfRangeException("data set index shall be 0 or 1.");
                }

                // Rejects data larger than the block capacity; for example, 300 bytes for block 1,
                // whose limit is 255.
                if (blockLayout[dataSetIndex, 1] < value.Length)
                {
                    throw new ArgumentOutOfRangeException("Filter caps are " + blockLayout[dataSetIndex, 1] + ". Total data length shalln't be bigger.");
                }

                for (int i = 0; i < 25; i++)
                {
                    // Check reads the block back through the getter, so a failed read inside it
                    // throws HardwareException out of this setter rather than counting as one of
                    // the 25 rounds.
                    SendData(dataSetIndex, value);

                    if (Check(dataSetIndex, value))
                    {
                        return;
                    }
                }

                throw new HardwareException("It was not possible to write filter.");
            }
        }

        private void SendData(int index, byte[] data)
        {
            MemoryStream stream = new MemoryStream(data.Length);

            stream.Write(data, 0, data.Length);

            stream.Position = 0;

            Parameters parameter = new Parameters();

            while (stream.Position < stream.Length)
            {
                int position = (int)stream.Position;

                // Chunks hold at most 32 bytes; writing 70 bytes to block 0 sends chunks at
                // addresses 0, 32 and 64 with counts 32, 32 and 6.
                int count = (int)((stream.Length - position) > 32 ? 32 : (stream.Length - position));

                int numTrials = 0;

                bool success = false;

                while (!success && numTrials++ < 5)
                {
                    // Rewinds the reused parameter buffer so that each attempt writes its header
                    // from the start.
                    parameter.Position = 0;

                    parameter.Write((ushort)(position + blockLayout[index, 0]));

                    // Each chunk carries the total data length as well as its own address and the
                    // block index.
                    parameter.Write((ushort)stream.Length);

                    parameter.Write((byte)index);

                    try
                    {
                        Comm.SendCommand(0x8800, ref parameter, stream, count);

                        Thread.Sleep(1);
                    }
                    catch (TimeoutException)
                    {
                        // The position is rewound to the chunk start so the retry sends the same
                        // bytes; nothing in this method advances it, so the loop relies on the
                        // send call consuming count bytes.
                        stream.Position = position;

                        Thread.Sleep(2);
                    }

                    int err = parameter.ReadInt16();

                    if (err == 0)
                    {
                        success = true;
                    }
                    else
                    {
                        stream.Position = position;

                        Thread.Sleep(2);
                    }

                    // Five failed attempts on any single chunk abort the whole SendData with
                    // HardwareException.
                    if (!success && numTrials == 5)
                    {
                        throw new HardwareException("Hardware Error in the Write. Not possible to write data.");
                    }
                }
            }
        }

        private bool Check(int index, byte[] data)
        {
            byte[] comparisonData = this[index];

            // A length mismatch, or the first byte that differs, is traced and fails the check.
            if (comparisonData.Length != data.Length)
            {
                Trace.WriteLine(string.Format("Length not equal: {0} != {1}", comparisonData.Length, data.Length));

                return false;
            }

            for (int i = 0; i < data.Length; ++i)
            {
                if (data[i] != comparisonData[i])
                {
                    Trace.WriteLine(string.Format("Error at {0} - {1} != {2}", i, comparisonData[i], data[i]));

                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
