// Stands in for Managed DirectX DirectSound (Microsoft.DirectX.DirectSound.dll): sound devices,
// capture devices, secondary (playback) and capture buffers. No sound is played or recorded: the
// buffers keep their bytes, and their cursors advance with a clock at the wave format's byte rate
// in steps of 10 ms, as a sound card's do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
    public enum WaveFormatTag : short
    {
        Pcm = 1,
        IeeeFloat = 3
    }

    public struct WaveFormat
    {
        public WaveFormatTag FormatTag { get; set; }
        public short Channels { get; set; }
        public int SamplesPerSecond { get; set; }
        public int AverageBytesPerSecond { get; set; }
        public short BlockAlign { get; set; }
        public short BitsPerSample { get; set; }
    }

    public enum CooperativeLevel
    {
        Normal = 1,
        Priority = 2,
        WritePrimary = 4
    }

    [Flags]
    public enum BufferPlayFlags
    {
        Default = 0,
        Looping = 1,
        LocateInHardware = 2,
        LocateInSoftware = 4
    }

    [Flags]
    public enum LockFlag
    {
        None = 0,
        FromWriteCursor = 1,
        EntireBuffer = 2
    }

    public class BufferLostException : Exception
    {
    }

    public class DeviceInformation
    {
        public DeviceInformation(Guid driverGuid, string description, string moduleName)
        {
            DriverGuid = driverGuid;
            Description = description;
            ModuleName = moduleName;
        }

        public Guid DriverGuid { get; private set; }
        public string Description { get; private set; }
        public string ModuleName { get; private set; }
    }

    /// <summary>
    /// The devices of this machine: the primary driver, the computer's own sound card and, while
    /// the stand-in USB device is attached, the audiometer's sound device.
    /// </summary>
    public class DevicesCollection : DeviceList
    {
        public DevicesCollection()
        {
            devices.Add(new DeviceInformation(Guid.Empty, "Primary Sound Driver", ""));
            devices.Add(new DeviceInformation(new Guid("9a1d3b6e-0c4f-4e57-8a51-0d1c2b3a4f50"), ZenveNo.AudioControl.SoundSetup.ComputerPlaybackDevice, "pc-audio"));
            if (Stubs.StandInDevice.Attached)
                devices.Add(new DeviceInformation(Stubs.StandInDevice.GetDeviceGuid(0), "Speakers (" + Stubs.StandInDevice.ProductName + ")", "usbaudio"));
        }
    }

    /// <summary>
    /// The capture devices of this machine: the computer's microphone and, while the stand-in USB
    /// device is attached, the audiometer's two capture interfaces.
    /// </summary>
    public class CaptureDevicesCollection : DeviceList
    {
        public CaptureDevicesCollection()
        {
            devices.Add(new DeviceInformation(new Guid("9a1d3b6e-0c4f-4e57-8a51-0d1c2b3a4f51"), ZenveNo.AudioControl.SoundSetup.ComputerRecordDevice, "pc-audio"));
            if (Stubs.StandInDevice.Attached)
            {
                devices.Add(new DeviceInformation(Stubs.StandInDevice.GetDeviceGuid(0), "Line In (" + Stubs.StandInDevice.ProductName + ")", "usbaudio"));
                devices.Add(new DeviceInformation(Stubs.StandInDevice.GetDeviceGuid(5), "Microphone (" + Stubs.StandInDevice.ProductName + ")", "usbaudio"));
            }
        }
    }

    /// <summary>
    /// The devices a collection lists, in order.
    /// </summary>
    public abstract class DeviceList : IEnumerable
    {
        protected readonly List<DeviceInformation> devices = new List<DeviceInformation>();

        public int Count
        {
            get { return devices.Count; }
        }

        public DeviceInformation this[int index]
        {
            get { return devices[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return devices.GetEnumerator();
        }
    }

    public class Device : IDisposable
    {
        public Device(Guid driverGuid)
        {
            DriverGuid = driverGuid;
        }

        public Guid DriverGuid { get; private set; }

        public void SetCooperativeLevel(Control owner, CooperativeLevel level)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Capture : IDisposable
    {
        public Capture(Guid driverGuid)
        {
            DriverGuid = driverGuid;
        }

        public Guid DriverGuid { get; private set; }

        public void Dispose()
        {
        }
    }

    public class BufferDescription
    {
        public WaveFormat Format { get; set; }
        public int BufferBytes { get; set; }
        public bool DeferLocation { get; set; }
        public bool GlobalFocus { get; set; }
        public bool ControlPositionNotify { get; set; }
        public bool ControlVolume { get; set; }
    }

    public class CaptureBufferDescription
    {
        public WaveFormat Format { get; set; }
        public int BufferBytes { get; set; }
    }

    /// <summary>
    /// Ring of bytes whose cursor runs with a clock at the format's byte rate.
    /// </summary>
    public abstract class ClockedBuffer : IDisposable
    {
        private readonly byte[] data;
        private readonly int bytesPerSecond;
        private readonly int step;
        private readonly Stopwatch clock = new Stopwatch();
        private long startBytes;

        protected ClockedBuffer(WaveFormat format, int bufferBytes)
        {
            data = new byte[bufferBytes];
            bytesPerSecond = format.AverageBytesPerSecond > 0 ? format.AverageBytesPerSecond : 176400;
            int align = format.BlockAlign > 0 ? format.BlockAlign : 4;
            step = Math.Max(align, bytesPerSecond / 100 / align * align);
        }

        protected byte[] Data
        {
            get { return data; }
        }

        public int BytesLength
        {
            get { return data.Length; }
        }

        public bool Running
        {
            get { return clock.IsRunning; }
        }

        /// <summary>
        /// Bytes the cursor has passed since the first start, in whole 10 ms steps.
        /// </summary>
        public long BytesPassed
        {
            get { return startBytes + clock.ElapsedTicks * bytesPerSecond / Stopwatch.Frequency / step * step; }
        }

        protected void StartClock()
        {
            clock.Start();
        }

        public void Stop()
        {
            startBytes = BytesPassed;
            clock.Reset();
        }

        /// <summary>
        /// The play (read) cursor and, one step ahead of it, the write cursor.
        /// </summary>
        public void GetCurrentPosition(out int currentPosition, out int writePosition)
        {
            long passed = BytesPassed;
            currentPosition = (int)(passed % data.Length);
            writePosition = (int)((passed + step) % data.Length);
        }

        public void Dispose()
        {
            clock.Reset();
        }
    }

    public class SecondaryBuffer : ClockedBuffer
    {
        public SecondaryBuffer(BufferDescription description, Device device)
            : base(description.Format, description.BufferBytes)
        {
            Device = device;
            LastCreated = this;
        }

        /// <summary>
        /// The playback buffer made last, as a look at what the sound device plays.
        /// </summary>
        public static SecondaryBuffer LastCreated { get; private set; }

        public Device Device { get; private set; }

        public void Play(int priority, BufferPlayFlags flags)
        {
            StartClock();
        }

        /// <summary>
        /// Reads count bytes from the stream into the ring at offset.
        /// </summary>
        public void Write(int offset, Stream data, int count, LockFlag flags)
        {
            byte[] block = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = data.Read(block, read, count - read);
                if (n <= 0)
                    break;
                read += n;
            }
            Write(offset, block, flags);
        }

        public void Write(int offset, Array data, LockFlag flags)
        {
            byte[] bytes = new byte[Buffer.ByteLength(data)];
            Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
            if ((flags & LockFlag.EntireBuffer) != 0)
            {
                Array.Clear(Data, 0, Data.Length);
                offset = 0;
            }
            for (int i = 0; i < bytes.Length; i++)
                Data[(offset + i) % Data.Length] = bytes[i];
        }

        /// <summary>
        /// The bytes of the ring from offset, as the device would play them.
        /// </summary>
        public byte[] Read(int offset, int count)
        {
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++)
                bytes[i] = Data[(offset + i) % Data.Length];
            return bytes;
        }
    }

    public class CaptureBuffer : ClockedBuffer
    {
        public CaptureBuffer(CaptureBufferDescription description, Capture capture)
            : base(description.Format, description.BufferBytes)
        {
        }

        public void Start(bool looping)
        {
            StartClock();
        }

        /// <summary>
        /// Reads the captured bytes (silence: nothing is recorded) at offset.
        /// </summary>
        public Array Read(int offset, Type returnedDataType, LockFlag flags, params int[] ranks)
        {
            byte[] bytes = new byte[ranks[0]];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Data[(offset + i) % Data.Length];
            return bytes;
        }
    }

    /// <summary>
    /// Joins a capture buffer and a playback buffer opened together.
    /// </summary>
    public class FullDuplex : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
