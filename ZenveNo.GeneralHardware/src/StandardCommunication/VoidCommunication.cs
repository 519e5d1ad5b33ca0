using System;
using System.Collections.Generic;
using System.IO;

namespace ZenveNo.StandardCommunication
{
    /// <summary>A communication with no device behind it: it never connects and finds nothing.</summary>
    public class VoidCommunication : IStandardCommunication
    {
        /// <summary>
        /// Connect always fails, so Connected stays false.
        /// </summary>
        public bool Connect(long serial)
        {
            return false;
        }

        public void Disconnect()
        {
        }

        public bool Connected
        {
            get { return false; }
        }

        public long Serial
        {
            get { return 0; }
        }

        public string HardwareTypeId
        {
            get { return string.Empty; }
        }

        public ProductInformation ProductInformation
        {
            // Product is empty rather than null, so callers can use it without a null check.
            get { return new ProductInformation { Product = string.Empty }; }
        }

        public int DataOutSize
        {
            get { return 0; }
        }

        public IList<long> FindDevices()
        {
            return new List<long>();
        }

        public T GetInterface<T>()
        {
            // default(T) is null for reference types, so callers must check the result.
            return default(T);
        }

        public void SendCommand(ushort command, ref Parameters parameters)
        {
            // Every send throws. Connected is always false here, so check it before sending.
            throw new DeviceNotFoundException();
        }

        public void SendCommand(ushort command, ref Parameters parameters, Stream response)
        {
            throw new DeviceNotFoundException();
        }

        public void SendCommand(ushort command, ref Parameters parameters, Stream data, int count)
        {
            throw new DeviceNotFoundException();
        }

        /// <summary>
        /// Receivers are dropped, and no event is ever raised.
        /// </summary>
        public void SetEventReceiver(ushort eventId, NewEventDelegate receiver)
        {
        }

        public void SetEventReceiver(ushort eventId, NewRealtimeEventDelegate receiver)
        {
        }

        public void SendDummyEventResponses(ushort eventId)
        {
        }

        /// <summary>
        /// The delegate is stored but never invoked.
        /// </summary>
        public UnknownEventDelegate UnknownEvent { get; set; }

        /// <summary>
        /// Handlers are discarded, and the event never fires.
        /// </summary>
        public event SurpriseRemovedDelegate SurpriseRemoved
        {
            add { }
            remove { }
        }
    }
}
