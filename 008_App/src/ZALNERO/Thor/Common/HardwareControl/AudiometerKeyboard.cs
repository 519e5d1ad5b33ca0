/*
 * Turns the device's key events into KeyDown and KeyUp events. Connect registers OnKeyEvent on the
 * command bus for KeyEvent, and Disconnect removes it whatever visibleDisconnect says. Version is
 * filled in from outside by VersionInfo.
 */
using System;
using System.IO;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.StandardCommunication;

namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>
    /// The keys of the device's keyboard: a key event holds the key and whether it went down.
    /// </summary>
    internal class AudiometerKeyboard : ControlBase, IAudiometerKeyboard
    {
        public AudiometerKeyboard(ControlHost host) : base(host)
        {
        }

        internal Version Version { get; set; }

        public override void Connect()
        {
            CommandBus.RegisterEvent(CommandCode.KeyEvent, OnKeyEvent);
        }

        public override void Disconnect(bool visibleDisconnect)
        {
            CommandBus.UnregisterEvent(CommandCode.KeyEvent);
        }

        /// <summary>
        /// The parameters hold the key byte first, then the state byte. Any non-zero state raises
        /// KeyDown and zero raises KeyUp. The chosen handler is copied to a local before the null
        /// check, so a subscriber leaving between the check and the call does not cause a null
        /// call.
        /// </summary>
        private void OnKeyEvent(ushort command, Parameters parameters, Stream stream, int length)
        {
            Key key = (Key)parameters.ReadByte();
            bool down = parameters.ReadByte() != 0;
            KeyDelegate handler = down ? KeyDown : KeyUp;
            if (handler != null)
                handler(key);
        }

        public event KeyDelegate KeyDown;

        public event KeyDelegate KeyUp;
    }
}
