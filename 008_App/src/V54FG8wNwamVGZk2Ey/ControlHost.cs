using System.Collections.Generic;
using ZenveNo.StandardCommunication;

namespace V54FG8wNwamVGZk2Ey
{
    /// <summary>
    /// The command bus of the Thor controls: the communication they share, the controls it
    /// connects, the commands they send and the device events they receive.
    /// </summary>
    internal class ControlHost
    {
        private IStandardCommunication communication;
        private readonly List<ControlBase> controls = new List<ControlBase>();
        private readonly Dictionary<ushort, NewEventDelegate> eventReceivers = new Dictionary<ushort, NewEventDelegate>();
        private int lastStatus;

        internal ControlHost(IStandardCommunication communication)
        {
            this.communication = communication;
        }

        #region communication
        internal IStandardCommunication GetCommunication()
        {
            return communication;
        }

        internal IStandardCommunication GetConnection()
        {
            return GetCommunication();
        }

        internal IStandardCommunication GetCommandInterface()
        {
            return GetCommunication();
        }

        /// <summary>
        /// Switches to another communication; the event receivers move with it.
        /// </summary>
        internal void SetCommunication(IStandardCommunication newCommunication)
        {
            communication = newCommunication;
            foreach (KeyValuePair<ushort, NewEventDelegate> receiver in eventReceivers)
                communication.SetEventReceiver(receiver.Key, receiver.Value);
        }

        /// <summary>
        /// Whether the device is there to receive commands.
        /// </summary>
        internal bool IsConnected()
        {
            return communication != null && communication.Connected;
        }

        /// <summary>
        /// Status of the last command reply: 0 when the device completed it.
        /// </summary>
        internal int GetLastStatus()
        {
            return lastStatus;
        }
        #endregion

        #region controls
        /// <summary>
        /// The controls that connect and disconnect with the device, in the order they were added.
        /// </summary>
        internal IEnumerable<ControlBase> Controls
        {
            get { return controls.ToArray(); }
        }

        internal void Add(ControlBase control)
        {
            controls.Add(control);
        }
        #endregion

        #region commands
        /// <summary>
        /// Sends a command with the parameters given; the reply replaces them.
        /// </summary>
        internal void SendCommand(CommandCode command, ref Parameters parameters)
        {
            communication.SendCommand((ushort)command, ref parameters);
            lastStatus = parameters.ReadInt16();
            parameters.Position = 0;
        }

        internal void SendParameters(CommandCode command, ref Parameters parameters)
        {
            SendCommand(command, ref parameters);
        }

        internal void WriteProURI(CommandCode command, ref Parameters parameters)
        {
            SendCommand(command, ref parameters);
        }

        /// <summary>
        /// Sends a command whose parameters are the values given, each as a 16-bit value.
        /// </summary>
        internal void SendCommand(CommandCode command, params object[] values)
        {
            Parameters parameters = new Parameters();
            parameters.WriteInt16Values(values);
            SendCommand(command, ref parameters);
        }

        internal void SendValues(CommandCode command, object[] values)
        {
            SendCommand(command, values);
        }

        internal void Send(CommandCode command, object[] values)
        {
            SendCommand(command, values);
        }

        internal void WriteProURI(CommandCode command, object[] values)
        {
            SendCommand(command, values);
        }

        internal void SetConfigValue(CommandCode command, params object[] values)
        {
            SendCommand(command, values);
        }
        #endregion

        #region events
        /// <summary>
        /// Hands the device event to the receiver; a later receiver of the same event replaces it.
        /// </summary>
        internal void RegisterEvent(CommandCode eventCode, NewEventDelegate receiver)
        {
            eventReceivers[(ushort)eventCode] = receiver;
            communication.SetEventReceiver((ushort)eventCode, receiver);
        }

        internal void RegisterEventHandler(CommandCode eventCode, NewEventDelegate receiver)
        {
            RegisterEvent(eventCode, receiver);
        }

        internal void AddEventHandler(CommandCode eventCode, NewEventDelegate receiver)
        {
            RegisterEvent(eventCode, receiver);
        }

        internal void AddResponseHandler(CommandCode eventCode, NewEventDelegate receiver)
        {
            RegisterEvent(eventCode, receiver);
        }

        internal void SetEventReceiver(CommandCode eventCode, NewEventDelegate receiver)
        {
            RegisterEvent(eventCode, receiver);
        }

        internal void UnregisterEvent(CommandCode eventCode)
        {
            eventReceivers.Remove((ushort)eventCode);
            if (communication != null)
                communication.SetEventReceiver((ushort)eventCode, (NewEventDelegate)null);
        }

        internal void UnregisterEventHandler(CommandCode eventCode)
        {
            UnregisterEvent(eventCode);
        }

        internal void RemoveEvent(CommandCode eventCode)
        {
            UnregisterEvent(eventCode);
        }

        internal void RemoveResponseHandler(CommandCode eventCode)
        {
            UnregisterEvent(eventCode);
        }

        internal void DeleteEvents(CommandCode eventCode)
        {
            UnregisterEvent(eventCode);
        }
        #endregion
    }
}
