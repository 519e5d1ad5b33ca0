/*
 * Contract for connecting to a chosen instrument asynchronously, disconnecting, or simulating a
 * connection. It exposes the resulting hardware, state flags, and events for connecting,
 * established and lost connections.
 */
using System;
using ZenveNo.GeneralHardware;

namespace ZALNERO.ABControlPanel.Hardware
{
    internal interface IHardwareConnectionManager
    {
        bool SimulatingConnection { get; }
        IGeneralHardware Hardware { get; }
        bool Connected { get; }

        void ConnectAsync(Instrument instrument);
        void Disconnect();
        void SimulateConnection();

        event EventHandler Connecting;
        event EventHandler ConnectionEstablished;
        event EventHandler ConnectionLost;
    }
}
