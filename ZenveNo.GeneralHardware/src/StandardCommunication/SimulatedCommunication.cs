using System;
using System.Collections.Generic;
using System.IO;

namespace ZenveNo.StandardCommunication
{
    /// <summary>
    /// The simulated device link: answers the Magnum commands from a device state kept in memory
    /// (versions, battery, storage, firmware image, codec registers) and raises device events.
    /// </summary>
    public class SimulatedCommunication : IStandardCommunication
    {
        private const int StorageBytes = 0x4000;

        private readonly string hardwareTypeId;
        private readonly Dictionary<ushort, NewEventDelegate> eventReceivers = new Dictionary<ushort, NewEventDelegate>();
        private readonly Dictionary<ushort, NewRealtimeEventDelegate> realtimeReceivers = new Dictionary<ushort, NewRealtimeEventDelegate>();
        private readonly Dictionary<ushort, byte[]> lastRequests = new Dictionary<ushort, byte[]>();
        private readonly byte[] storage = new byte[StorageBytes];
        private readonly Dictionary<int, int> storageLengths = new Dictionary<int, int>();
        private readonly byte[,] codecRegisters = new byte[256, 128];
        private readonly object syncRoot = new object();
        private byte[] firmware;
        private byte codecPage;
        private bool connected;

        public SimulatedCommunication(string hardwareTypeId)
        {
            this.hardwareTypeId = hardwareTypeId;
            FirmwareVersion = new Version(2, 4, 17, 0);
            CodecVersion = new Version(1, 3);
            BatteryLevel = 85;
            firmware = new byte[256];
            firmware[firmware.Length - 2] = (byte)FirmwareVersion.Major;
            firmware[firmware.Length - 1] = (byte)FirmwareVersion.Minor;
        }

        /// <summary>Version the device reports (major, minor, build, revision).</summary>
        public Version FirmwareVersion { get; set; }

        public Version CodecVersion { get; set; }

        /// <summary>Battery level as the device reports it.</summary>
        public int BatteryLevel { get; set; }

        /// <summary>Battery state bits: bit 0 power connected, bit 1 charged.</summary>
        public byte BatteryState { get; set; }

        public virtual bool Connect(long serial)
        {
            if (serial != 0 && serial != Serial)
                return false;
            connected = true;
            return true;
        }

        public virtual void Disconnect()
        {
            connected = false;
        }

        public bool Connected
        {
            get { return connected; }
        }

        /// <summary>Serial 1 is the simulated device: the sound devices of a simulation have no device.</summary>
        public virtual long Serial
        {
            get { return 1; }
        }

        public string HardwareTypeId
        {
            get { return hardwareTypeId; }
        }

        public ProductInformation ProductInformation
        {
            get { return new ProductInformation { Product = hardwareTypeId }; }
        }

        public int DataOutSize
        {
            get { return 32; }
        }

        public virtual IList<long> FindDevices()
        {
            return new List<long> { Serial };
        }

        public T GetInterface<T>()
        {
            return default(T);
        }

        public void SendCommand(ushort command, ref Parameters parameters)
        {
            SendCommand(command, ref parameters, null, 0);
        }

        public void SendCommand(ushort command, ref Parameters parameters, Stream response)
        {
            SendCommand(command, ref parameters, response, -1);
        }

        /// <summary>
        /// Runs one command. The request is read from the parameters, which are then replaced by
        /// the reply: a 16-bit status (0 = done), two spare bytes and the command's data from
        /// offset 4. Count -1 means the stream receives data; otherwise count bytes are taken from it.
        /// </summary>
        public virtual void SendCommand(ushort command, ref Parameters parameters, Stream data, int count)
        {
            if (!connected)
                throw new DeviceNotFoundException();
            byte[] request = new byte[30];
            parameters.CopyTo(request, 0);
            Parameters reply = new Parameters();
            lock (syncRoot)
            {
                lastRequests[command] = request;
                switch (command)
                {
                    case 0x0100:
                        if (data != null)
                        {
                            // Firmware image read.
                            data.Write(firmware, 0, firmware.Length);
                            WriteStatus(ref reply);
                        }
                        else
                        {
                            WriteStatus(ref reply);
                            reply.Write((byte)FirmwareVersion.Major);
                            reply.Write((byte)FirmwareVersion.Minor);
                            reply.Write((short)Math.Max(0, FirmwareVersion.Build));
                            reply.Write((short)Math.Max(0, FirmwareVersion.Revision));
                        }
                        break;
                    case 0x0101:
                        WriteFirmware(BitConverter.ToUInt16(request, 0), data, count);
                        WriteStatus(ref reply);
                        break;
                    case 0x0300:
                        WriteStatus(ref reply);
                        reply.Write((ushort)BatteryLevel);
                        reply.Write(BatteryState);
                        break;
                    case 0x0710:
                        if (request[0] == 0)
                            codecPage = request[1];
                        else
                            codecRegisters[codecPage, request[0] & 0x7F] = request[1];
                        WriteStatus(ref reply);
                        break;
                    case 0x0720:
                        WriteStatus(ref reply);
                        reply.Write((byte)CodecVersion.Major);
                        reply.Write((byte)CodecVersion.Minor);
                        break;
                    case 0x0721:
                        for (int i = 0; i < request[1]; i++)
                            reply.Write(codecRegisters[codecPage, (request[0] + i) & 0x7F]);
                        break;
                    case 0x4800:
                        ReadStorage(BitConverter.ToUInt16(request, 0), request[2], data);
                        WriteStatus(ref reply);
                        break;
                    case 0x8800:
                        WriteStorage(BitConverter.ToUInt16(request, 0), BitConverter.ToUInt16(request, 2), request[4], data, count);
                        WriteStatus(ref reply);
                        break;
                    default:
                        // Routing, LED, output, monitor and DSP register writes are taken as given.
                        WriteStatus(ref reply);
                        reply.Write((ushort)0);
                        break;
                }
            }
            reply.Position = 0;
            parameters = reply;
        }

        /// <summary>
        /// The request last sent with the command (30 bytes), or null when it was never sent.
        /// </summary>
        public byte[] GetLastRequest(ushort command)
        {
            lock (syncRoot)
            {
                byte[] request;
                lastRequests.TryGetValue(command, out request);
                return request;
            }
        }

        public void SetEventReceiver(ushort eventId, NewEventDelegate receiver)
        {
            eventReceivers[eventId] = receiver;
        }

        public void SetEventReceiver(ushort eventId, NewRealtimeEventDelegate receiver)
        {
            realtimeReceivers[eventId] = receiver;
        }

        /// <summary>
        /// Raises a device event that asks for data (e.g. a stimulus request); the receiver's
        /// answer is written to the stream. Returns false when no receiver takes the event.
        /// </summary>
        public bool RaiseRealtimeEvent(ushort eventId, Stream answer, params byte[] eventData)
        {
            Parameters parameters = new Parameters();
            foreach (byte b in eventData)
                parameters.Write(b);
            parameters.Position = 0;
            NewRealtimeEventDelegate receiver;
            if (!realtimeReceivers.TryGetValue(eventId, out receiver) || receiver == null)
                return false;
            receiver(eventId, ref parameters, answer, eventData.Length);
            return true;
        }

        public void SendDummyEventResponses(ushort eventId)
        {
        }

        /// <summary>
        /// Raises a device event (e.g. 0x1401 patient response, 0x1480 battery state) with the
        /// given data bytes as its parameters.
        /// </summary>
        public void RaiseEvent(ushort eventId, params byte[] eventData)
        {
            Parameters parameters = new Parameters();
            foreach (byte b in eventData)
                parameters.Write(b);
            parameters.Position = 0;
            NewEventDelegate receiver;
            if (eventReceivers.TryGetValue(eventId, out receiver) && receiver != null)
                receiver(eventId, parameters, null, 0);
            else if (UnknownEvent != null)
                UnknownEvent(eventId, ref parameters, null, 0);
        }

        /// <summary>
        /// The device is pulled out: the link closes and SurpriseRemoved is raised.
        /// </summary>
        public void Remove()
        {
            connected = false;
            if (SurpriseRemoved != null)
                SurpriseRemoved();
        }

        public UnknownEventDelegate UnknownEvent { get; set; }

        public event SurpriseRemovedDelegate SurpriseRemoved;

        private static void WriteStatus(ref Parameters reply)
        {
            reply.Write((short)0);
            reply.Write((ushort)0);
        }

        private void WriteFirmware(int offset, Stream data, int count)
        {
            byte[] chunk = new byte[count];
            int read = data.Read(chunk, 0, count);
            if (offset + read > firmware.Length)
                Array.Resize(ref firmware, offset + read);
            Array.Copy(chunk, 0, firmware, offset, read);
        }

        private void ReadStorage(int address, int index, Stream data)
        {
            int length;
            storageLengths.TryGetValue(index, out length);
            data.Write(storage, address, Math.Min(length, StorageBytes - address));
        }

        private void WriteStorage(int address, int totalLength, int index, Stream data, int count)
        {
            byte[] chunk = new byte[count];
            int read = data.Read(chunk, 0, count);
            Array.Copy(chunk, 0, storage, address, Math.Min(read, StorageBytes - address));
            storageLengths[index] = totalLength;
        }
    }
}
