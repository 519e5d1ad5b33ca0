/*
 * Packs command and event parameters into one 30-byte buffer. Each typed Write appends at
 * Position, each Read consumes from it, and both advance Position by the value's size. Multi-byte
 * values go through BitConverter, which uses the machine's byte order. Reading and writing share
 * one Position, so a caller who fills a block and then reads it must set Position to 0 in between.
 * Neither side checks the end, so going past byte 30 throws from the array access.
 */
using System;

namespace ZenveNo.StandardCommunication
{
    /// <summary>
    /// The parameter block of one command or event: a fixed-size little-endian byte buffer with a read/write position.
    /// default(Parameters) is usable; its buffer is created on first use. A command's reply replaces the contents.
    /// </summary>
    public struct Parameters
    {
        /// <summary>
        /// ToArray, CopyTo and Clear always cover exactly this many bytes; CopyFrom takes fewer
        /// when the source is shorter.
        /// </summary>
        public const int Size = 30;

        /// <summary>
        /// Copies of the struct made after this array exists share it, while each copy keeps its
        /// own position.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// Next byte to read or write; nothing keeps it within 0 to Size.
        /// </summary>
        private int position;

        /// <summary>
        /// Each access goes through here, so a struct copied before its first use gets its own
        /// buffer on first access.
        /// </summary>
        private byte[] Data
        {
            get
            {
                if (data == null)
                {
                    data = new byte[Size];
                }
                return data;
            }
        }

        /// <summary>
        /// SimulatedCommunication sets this to 0 on a reply before handing it back, so the caller
        /// reads from the start.
        /// </summary>
        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Always Size, not the number of bytes written; Position gives that.
        /// </summary>
        public int Length
        {
            get { return Size; }
        }

        /// <summary>
        /// Zeroes all 30 bytes and rewinds, ready for a new request.
        /// </summary>
        public void Clear()
        {
            Array.Clear(Data, 0, Size);
            position = 0;
        }

        public void CopyTo(byte[] array, int index)
        {
            Array.Copy(Data, 0, array, index, Size);
        }

        /// <summary>
        /// Copies at most Size bytes starting at index, then rewinds. For example, a 12-byte array
        /// at index 4 gives 8 bytes, and the other 22 keep their old values. An index past the
        /// array's end gives a negative count and throws.
        /// </summary>
        public void CopyFrom(byte[] array, int index)
        {
            Array.Copy(array, index, Data, 0, Math.Min(Size, array.Length - index));
            position = 0;
        }

        public byte[] ToArray()
        {
            byte[] result = new byte[Size];
            CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Starts from a new buffer, so an array shorter than 30 bytes leaves the remaining bytes
        /// zero.
        /// </summary>
        public static Parameters FromArray(byte[] array)
        {
            Parameters parameters = new Parameters();
            parameters.CopyFrom(array, 0);
            return parameters;
        }

        /// <summary>
        /// Shared by the multi-byte writes. For example, an int written at Position 2 fills bytes 2
        /// to 5 and leaves Position at 6.
        /// </summary>
        private void WriteBytes(byte[] bytes)
        {
            Array.Copy(bytes, 0, Data, position, bytes.Length);
            position += bytes.Length;
        }

        /// <summary>
        /// Copies the bytes out so BitConverter can decode them from index 0.
        /// </summary>
        private byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            Array.Copy(Data, position, bytes, 0, count);
            position += count;
            return bytes;
        }

        /// <summary>
        /// At Position 30 the index throws.
        /// </summary>
        public void Write(byte value)
        {
            Data[position] = value;
            position++;
        }

        /// <summary>
        /// Stored as its bit pattern, so -1 becomes 0xFF.
        /// </summary>
        public void Write(sbyte value)
        {
            Write((byte)value);
        }

        /// <summary>
        /// Read&lt;bool&gt; takes any non-zero byte as true, not just 1.
        /// </summary>
        public void Write(bool value)
        {
            Write(value ? (byte)1 : (byte)0);
        }

        public void Write(short value)
        {
            WriteBytes(BitConverter.GetBytes(value));
        }

        public void Write(ushort value)
        {
            WriteBytes(BitConverter.GetBytes(value));
        }

        public void Write(int value)
        {
            WriteBytes(BitConverter.GetBytes(value));
        }

        public void Write(uint value)
        {
            WriteBytes(BitConverter.GetBytes(value));
        }

        public void Write(float value)
        {
            WriteBytes(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Eight bytes, so Position must be 22 or less.
        /// </summary>
        public void Write(double value)
        {
            WriteBytes(BitConverter.GetBytes(value));
        }

        /// <summary>Converts the value to T first, e.g. Write&lt;byte&gt;(23.5 * 2.0) writes the byte 47.</summary>
        public void Write<T>(object value)
        {
            // The conversion runs before the type check and may round or throw. For example, 2.5
            // becomes 2 as a byte because Convert rounds to even, while 300 as a byte throws
            // OverflowException. A null value throws for these value types.
            object converted = Convert.ChangeType(value, typeof(T));
            // Only these nine type codes are written; Int64, Char, Decimal and the others throw
            // NotSupportedException after the conversion succeeds.
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Byte:
                    Write((byte)converted);
                    break;
                case TypeCode.SByte:
                    Write((sbyte)converted);
                    break;
                case TypeCode.Boolean:
                    Write((bool)converted);
                    break;
                case TypeCode.Int16:
                    Write((short)converted);
                    break;
                case TypeCode.UInt16:
                    Write((ushort)converted);
                    break;
                case TypeCode.Int32:
                    Write((int)converted);
                    break;
                case TypeCode.UInt32:
                    Write((uint)converted);
                    break;
                case TypeCode.Single:
                    Write((float)converted);
                    break;
                case TypeCode.Double:
                    Write((double)converted);
                    break;
                default:
                    throw new NotSupportedException(typeof(T).Name);
            }
        }

        /// <summary>Writes each value as an Int16.</summary>
        public void WriteInt16Values(params object[] values)
        {
            foreach (object value in values)
            {
                // Convert.ToInt16 rounds doubles and throws outside -32768 to 32767. Each value
                // takes two bytes, so at most 15 fit from Position 0.
                Write(Convert.ToInt16(value));
            }
        }

        /// <summary>
        /// Mirrors Write&lt;T&gt; for the same nine types; each case boxes exactly a T, so the
        /// final cast unboxes without conversion.
        /// </summary>
        public T Read<T>()
        {
            object value;
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Byte:
                    value = ReadByte();
                    break;
                case TypeCode.SByte:
                    // Reinterprets the byte's bits, so 0xFF reads as -1.
                    value = (sbyte)ReadByte();
                    break;
                case TypeCode.Boolean:
                    value = ReadByte() != 0;
                    break;
                case TypeCode.Int16:
                    value = ReadInt16();
                    break;
                case TypeCode.UInt16:
                    value = ReadUInt16();
                    break;
                case TypeCode.Int32:
                    value = ReadInt32();
                    break;
                case TypeCode.UInt32:
                    // UInt32 and Double have no read method of their own, so they are decoded here
                    // directly.
                    value = BitConverter.ToUInt32(ReadBytes(4), 0);
                    break;
                case TypeCode.Single:
                    value = ReadSingle();
                    break;
                case TypeCode.Double:
                    value = BitConverter.ToDouble(ReadBytes(8), 0);
                    break;
                default:
                    throw new NotSupportedException(typeof(T).Name);
            }
            return (T)value;
        }

        /// <summary>
        /// Advances by one; at Position 30 the index throws.
        /// </summary>
        public byte ReadByte()
        {
            byte value = Data[position];
            position++;
            return value;
        }

        public short ReadInt16()
        {
            return BitConverter.ToInt16(ReadBytes(2), 0);
        }

        public ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(ReadBytes(2), 0);
        }

        public int ReadInt32()
        {
            return BitConverter.ToInt32(ReadBytes(4), 0);
        }

        public float ReadSingle()
        {
            return BitConverter.ToSingle(ReadBytes(4), 0);
        }
    }
}
