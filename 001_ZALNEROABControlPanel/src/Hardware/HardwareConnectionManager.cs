/*
 * Manages one connection attempt to the hardware through a small state machine. ConnectAsync moves
 * Initialized to Connecting; the connector's success then moves it to Connected, or
 * SimulateConnection moves it to SimulatingConnection with simulated hardware in place of the real
 * device. A loss report from the real device moves Connected to ConnectionLost. Every method and
 * handler checks for the state it expects and returns silently otherwise, which also drops late
 * callbacks from an abandoned device or connector.
 */
using System;
using ZenveNo.GeneralHardware;

namespace ZALNERO.ABControlPanel.Hardware
{
    class HardwareConnectionManager : IHardwareConnectionManager
    {
        enum State
        {
            Initialized,
            Connecting,
            Connected,
            SimulatingConnection,
            ConnectionLost,
        };

        readonly IHardwareConnector hardwareConnector;
        private readonly IHardwareFactory hardwareFactory;
        State state;

		public HardwareConnectionManager(IHardwareConnector hardwareConnector, IHardwareFactory hardwareFactory)
		{
            this.hardwareConnector = hardwareConnector;
            this.hardwareFactory = hardwareFactory;
            hardwareConnector.WaitingForHardware += HardwareConnectorOnWaitingForHardware;
            hardwareConnector.Connected += HardwareConnectorOnConnected;
            state = State.Initialized;
            this.SimulatingConnection = false;
            this.Connected = false;
		}

        public event EventHandler Connecting;
        public event EventHandler ConnectionEstablished;
        public event EventHandler ConnectionLost;

        public IGeneralHardware Hardware { get; private set; }

        public bool Connected { get; private set; }

        public bool SimulatingConnection { get; private set; }

        public void ConnectAsync(Instrument instrument)
        {
            // No transition leads back to Initialized, so only the first call starts a connection.
            if (state != State.Initialized) return;

            state = State.Connecting;

            Hardware = hardwareFactory.Create(instrument);
            // Loss reports are subscribed only on the device created here; the simulated hardware
            // set later gets no handler.
            Hardware.ConnectionLost += HardwareOnConnectionLost;
            hardwareConnector.ConnectAsync(Hardware);
        }

	    public void Disconnect()
	    {
            if (state != State.Connected) return;

            Hardware.Disconnect();
	    }

        public void SimulateConnection() 
        {
            if (state != State.Connecting) return;

            state = State.SimulatingConnection;
            // A cancelled worker does not raise the connector's Connected event, and a late one
            // would be ignored because the state is no longer Connecting.
            hardwareConnector.CancelAsync();
            Hardware = hardwareFactory.SimulatedHardware;
            Hardware.Connect(0);
            SimulatingConnection = true;

            this.Connected = true;
            if (ConnectionEstablished != null)
            {
                ConnectionEstablished(this, new EventArgs());
            }
        }

        void HardwareConnectorOnWaitingForHardware(object sender, EventArgs eventArgs) 
        {
            if (state != State.Connecting) return;

            if (Connecting != null)
            {
                Connecting(this, new EventArgs());
            }
        }

        void HardwareConnectorOnConnected(object sender, EventArgs eventArgs)
        {
            if (state != State.Connecting) return;

            Connected = true;
            if (ConnectionEstablished != null)
            {
                ConnectionEstablished(this, new EventArgs());
            }
            // The state changes only after the handlers return, so a handler that calls Disconnect
            // still sees Connecting and nothing happens.
            state = State.Connected;
        }

	    void HardwareOnConnectionLost()
	    {
            if (state != State.Connected) return;

            state = State.ConnectionLost;
            Connected = false;
            if (ConnectionLost != null)
            {
                ConnectionLost(this, new EventArgs());
            }
	    }
    }
}
