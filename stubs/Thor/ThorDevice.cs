// Stands in for the Thor audiometer behind ZenveNo.UsbCommunication.UsbCommunication (product ids
// 0xA001 legacy module, 0xA002 Thor). It answers the Thor protocol: hardware, protocol, software and
// keyboard versions (firmware comes from SimulatedCommunication), the licence key table (0x4002)
// holding no keys, the data storage slots (0x4800 read, 0x8800 write; slot 0 of 12288 bytes starts
// with the factory calibration of FactoryCalibration.bin followed by erased bytes, 0xFF, slot 1 of
// 255 starts erased; both keep what is written), and it runs a measurement when the
// measure mode gets the measuring bit: status (0x1000), result (0x1001) and stop (0x1002) events
// follow on another thread, as the device sends them. While the measure mode has the stimulus
// generator bit (0x0080, set by 008's WaveFileController.Start) it asks for sound with the stimulus
// event (0x5200) as the device does, on a clock at the stream's byte rate, and keeps what comes back (Sound).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ZenveNo.StandardCommunication;

namespace ZenveNo.UsbCommunication
{
    public class ThorDevice
    {
        public const int LegacyProductId = 0xA001;
        public const int ProductId = 0xA002;

        private const ushort ReadHardwareVersion = 0x0102;
        private const ushort ReadProtocolVersion = 0x0103;
        private const ushort ReadSoftwareVersion = 0x0104;
        private const ushort ReadKeyboardVersion = 0x0105;
        private const ushort ReadLicenseKeys = 0x4002;
        private const ushort ReadStorage = 0x4800;
        private const ushort WriteStorage = 0x8800;
        private const ushort MeasureMode = 0x2000;
        private const ushort SetMeasuringType = 0x2006;
        private const ushort MeasurementStatusEvent = 0x1000;
        private const ushort MeasurementResultEvent = 0x1001;
        private const ushort MeasurementStoppedEvent = 0x1002;
        private const short MeasuringBit = 0x0002;
        private const short SingleFrequency = 2;
        private const ushort StimulusRequestEvent = 0x5200;
        private const short StimulusGeneratorBit = 0x0080;
        /// <summary>44.1 kHz, 16-bit, right and left.</summary>
        private const int StimulusByteRate = 44100 * 2 * 2;
        /// <summary>The bytes asked for at a time: the size of 008's stimulus buffer.</summary>
        private const short StimulusBlock = 4096;

        private readonly SimulatedCommunication link;
        private readonly Dictionary<int, byte[]> slots = new Dictionary<int, byte[]>();
        private short measuringType;
        private bool measuring;
        private bool streaming;
        private readonly MemoryStream sound = new MemoryStream();

        public ThorDevice(SimulatedCommunication link)
        {
            this.link = link;
            slots[0] = FactoryCalibration(12288);
            slots[1] = Erased(255);
            HardwareVersion = new Version(1, 2, 1, 0);
            ProtocolVersion = new Version(1, 0, 10, 0);
            SoftwareVersion = new Version(1, 4, 2, 0);
            KeyboardVersion = new Version(1, 1, 0, 0);
            ResultReadings = new float[] { 0.5f, 0.05f, 0f, 0f, 1.5f };
            ResultFrequency = 1000f;
        }

        public Version HardwareVersion { get; set; }

        /// <summary>Build 9 and later deliver reference data.</summary>
        public Version ProtocolVersion { get; set; }

        public Version SoftwareVersion { get; set; }

        public Version KeyboardVersion { get; set; }

        /// <summary>
        /// The float values of a result event, after its leading 16-bit value: the level and value
        /// readings, two spare values and the battery current. A single-frequency measurement
        /// (measuring type 2) gets the frequency before them.
        /// </summary>
        public float[] ResultReadings { get; set; }

        public float ResultFrequency { get; set; }

        /// <summary>
        /// Answers a Thor command; false for the commands SimulatedCommunication answers.
        /// </summary>
        public bool Answer(ushort command, byte[] request, ref Parameters reply, Stream data, int count)
        {
            switch (command)
            {
                case ReadHardwareVersion:
                    WriteVersion(ref reply, HardwareVersion);
                    return true;
                case ReadProtocolVersion:
                    WriteVersion(ref reply, ProtocolVersion);
                    return true;
                case ReadSoftwareVersion:
                    WriteVersion(ref reply, SoftwareVersion);
                    return true;
                case ReadKeyboardVersion:
                    WriteVersion(ref reply, KeyboardVersion);
                    return true;
                case ReadLicenseKeys:
                    // Only the terminator record: id -1 and 32 bytes of 0xFF.
                    BinaryWriter writer = new BinaryWriter(data);
                    writer.Write(-1);
                    for (int i = 0; i < 32; i++)
                        writer.Write((byte)0xFF);
                    writer.Flush();
                    WriteStatus(ref reply);
                    return true;
                case ReadStorage:
                    byte[] slot = slots[request[2]];
                    data.Write(slot, 0, slot.Length);
                    WriteStatus(ref reply);
                    return true;
                case WriteStorage:
                    int length = BitConverter.ToUInt16(request, 2);
                    byte[] stored = new byte[length];
                    data.Read(stored, 0, Math.Min(count, length));
                    slots[request[4]] = stored;
                    WriteStatus(ref reply);
                    return true;
                case SetMeasuringType:
                    measuringType = BitConverter.ToInt16(request, 0);
                    WriteStatus(ref reply);
                    return true;
                case MeasureMode:
                    bool start = (BitConverter.ToInt16(request, 0) & MeasuringBit) != 0;
                    if (start && !measuring)
                        ThreadPool.QueueUserWorkItem(RunMeasurement);
                    measuring = start;
                    bool streamed = streaming;
                    streaming = (BitConverter.ToInt16(request, 0) & StimulusGeneratorBit) != 0;
                    if (streaming && !streamed)
                        new Thread(RequestSound) { IsBackground = true }.Start();
                    WriteStatus(ref reply);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The bytes of a storage slot as the device holds them.</summary>
        public byte[] GetSlot(int index)
        {
            return (byte[])slots[index].Clone();
        }

        /// <summary>The sound the program has streamed to the stimulus generator.</summary>
        public byte[] Sound
        {
            get
            {
                lock (sound)
                    return sound.ToArray();
            }
        }

        private void RequestSound()
        {
            while (streaming)
            {
                lock (sound)
                    link.RaiseRealtimeEvent(StimulusRequestEvent, sound, BitConverter.GetBytes(StimulusBlock));
                Thread.Sleep(1000 * StimulusBlock / StimulusByteRate);
            }
        }

        private void RunMeasurement(object state)
        {
            Thread.Sleep(20);
            link.RaiseEvent(MeasurementStatusEvent, 0, 0, 0, 0);
            List<byte> result = new List<byte>(BitConverter.GetBytes((short)0));
            if (measuringType == SingleFrequency)
                result.AddRange(BitConverter.GetBytes(ResultFrequency));
            foreach (float reading in ResultReadings)
                result.AddRange(BitConverter.GetBytes(reading));
            link.RaiseEvent(MeasurementResultEvent, result.ToArray());
            link.RaiseEvent(MeasurementStoppedEvent);
        }

        private static void WriteVersion(ref Parameters reply, Version version)
        {
            WriteStatus(ref reply);
            reply.Write((byte)version.Major);
            reply.Write((byte)version.Minor);
            reply.Write((short)version.Build);
            reply.Write((short)version.Revision);
        }

        private static void WriteStatus(ref Parameters reply)
        {
            reply.Write((short)0);
            reply.Write((ushort)0);
        }

        /// <summary>The calibration a device leaves the factory with, in a slot of the given size.</summary>
        private static byte[] FactoryCalibration(int size)
        {
            byte[] bytes = Erased(size);
            using (Stream stream = typeof(ThorDevice).Assembly.GetManifestResourceStream("ZenveNo.UsbCommunication.FactoryCalibration.bin"))
                stream.Read(bytes, 0, (int)stream.Length);
            return bytes;
        }

        private static byte[] Erased(int size)
        {
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; i++)
                bytes[i] = 0xFF;
            return bytes;
        }
    }
}
