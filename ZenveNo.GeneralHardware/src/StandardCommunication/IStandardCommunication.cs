/*
 * A device link is connected by serial number and sends commands. Each command's Parameters carry
 * the request in and the reply back. Device events are routed to receivers registered per event
 * id, and events with no receiver go to UnknownEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZenveNo.StandardCommunication
{
    /// <summary>The command link to one device: commands with parameters and optional data streams, and device events.</summary>
    public interface IStandardCommunication
    {
        /// <summary>
        /// SimulatedCommunication accepts serial 0 or its own serial and returns false for any
        /// other.
        /// </summary>
        bool Connect(long serial);
        void Disconnect();
        bool Connected { get; }
        long Serial { get; }
        string HardwareTypeId { get; }
        ProductInformation ProductInformation { get; }
        int DataOutSize { get; }
        IList<long> FindDevices();
        T GetInterface<T>();
        /// <summary>
        /// The parameters are passed by ref because the implementation replaces them with the
        /// reply, so read the reply from Position 0.
        /// </summary>
        void SendCommand(ushort command, ref Parameters parameters);
        void SendCommand(ushort command, ref Parameters parameters, Stream response);
        void SendCommand(ushort command, ref Parameters parameters, Stream data, int count);
        /// <summary>
        /// One receiver per event id; in SimulatedCommunication a later call replaces the earlier
        /// receiver for that id.
        /// </summary>
        void SetEventReceiver(ushort eventId, NewEventDelegate receiver);
        void SetEventReceiver(ushort eventId, NewRealtimeEventDelegate receiver);
        void SendDummyEventResponses(ushort eventId);
        UnknownEventDelegate UnknownEvent { get; set; }
        event SurpriseRemovedDelegate SurpriseRemoved;
    }
}
