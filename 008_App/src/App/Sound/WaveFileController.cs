/*
 * Streams sound data on request to the device's stimulus generator and controls its gain and
 * on/off state. Connect sets unit gain, disables the generator and registers OnEgysRequest as a
 * realtime event receiver. Each request names a byte count, which the RequestSound delegate fills
 * or which is zero-filled, and is answered by writing back on the supplied stream. Start, Stop and
 * Pause only toggle the generator's enable flag on the DAC controller.
 */
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using Hardware.DacControl;

namespace App.Sound
{
    class WaveFileController : ControlBase, IWaveFileControl
    {
        private const ushort EgysStimulusEvent = 20992;

        private DacController dacController;
        private RequestSoundDelegate requestSoundDelegate;
        /// <summary>
        /// Reused between requests. It grows to the largest requested length and never shrinks.
        /// </summary>
        private byte[] soundBuffer = new byte[0x1000];

        public WaveFileController(ControlHost host, DacController dacController) : base(host)
        {
            this.dacController = dacController;
        }

        public double Gain
        {
            get
            {
                return gain;
            }

            set
            {
                Parameters parameters = new Parameters();
                parameters.Write<float>(value);
                // The same value is written twice, once for each channel. The field is stored only
                // after the command is sent.
                parameters.Write<float>(value);
                CommandBus.SendCommand(CommandCode.EgysSettings, ref parameters);
                gain = value;
            }
        }
        private double gain;

        public void SetIndividualGain(double left, double right)
        {
            Parameters parameters = new Parameters();
            // Right is written before left, the reverse of the parameter order. The stored Gain
            // value is not updated here.
            parameters.Write<float>(right);
            parameters.Write<float>(left);
            CommandBus.SendCommand(CommandCode.EgysSettings, ref parameters);
        }

        public void Start()
        {
            dacController.SetOutputFlag(ChannelFlags.EgysEnabled, true);
        }

        public void Stop()
        {
            dacController.SetOutputFlag(ChannelFlags.EgysEnabled, false);
        }

        public void Pause()
        {
            Stop();
        }

        public RequestSoundDelegate RequestSound
        {
            set
            {
                requestSoundDelegate = value;
            }
        }

        public void WaitForEnd()
        {
            // Blocks for a fixed 200 ms and does not check playback state.
            System.Threading.Thread.Sleep(200);
        }

        public override void Connect()
        {
            Gain = 1;
            Stop(); // disable the stimulus generator
            CommandBus.GetConnection().SetEventReceiver(EgysStimulusEvent, new NewRealtimeEventDelegate(OnEgysRequest));
        }

        public override void Disconnect(bool disconnectSocket)
        {
            // Unregisters only when a connection exists. The generator is stopped only when the
            // socket itself is closing.
            if (CommandBus.GetConnection() != null) 
                CommandBus.GetConnection().SetEventReceiver(EgysStimulusEvent, (NewRealtimeEventDelegate)null);

            if (disconnectSocket)
                Stop();
        }

        private void OnEgysRequest(ushort eventID, ref Parameters parameters, System.IO.Stream stream, int numberofBytes)
        {
            // Number of bytes the device asks for. For example, 6144 is more than 4096, so a
            // 6144-byte buffer replaces the initial one.
            int sendLen = parameters.ReadInt16();
            if (soundBuffer.Length < sendLen)
                soundBuffer = new byte[sendLen];
            
            // The delegate receives the whole buffer, which may be longer than sendLen. Without a
            // delegate the buffer is zeroed, so silence is sent.
            if (requestSoundDelegate != null)
                requestSoundDelegate(soundBuffer);
            else
                ClearBuffer();

            // Only the requested count is written back, even when the buffer is larger.
            stream.Write(soundBuffer, 0, sendLen);   
        }

        private void ClearBuffer()
        {
            for (int i = 0; i < soundBuffer.Length; ++i)
                soundBuffer[i] = 0x00;
        }
    }
}
