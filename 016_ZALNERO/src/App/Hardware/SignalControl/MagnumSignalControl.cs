/*
 * Drives one output channel of the Magnum hardware. It owns the channel's current SignalGenerator,
 * keeps the frequency, input, master channel and warble settings, and publishes the generator to
 * the shared SignalBufferController under this channel's index. The constructor, the SignalType
 * setter and SetGenerator install generators through ReplaceGenerator, which detaches and disposes
 * the old one, copies the stored settings into the new one and refreshes the channel's buffer.
 * Register writes go out as command 1792 and are resent until the first Int16 read back is zero.
 * Frequencies at or above 14000 switch a monitor-pin setting through command 1312.
 */
using System;
using System.Threading;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalPath;
using RegisteredDataGenerators;

namespace App.Hardware.SignalControl
{
    internal class MagnumSignalControl : ISignalControl
    {
        /// <summary>
        /// Command code SendUntilAccepted uses for every register-write block.
        /// </summary>
        private const ushort WriteRegistersCommand = 1792;
        private const ushort MonitorPinsCommand = 1312;
        /// <summary>
        /// Frequencies at or above this turn HighFrequencyMode on: 14000 is on, 13999 is off.
        /// </summary>
        private const int HighFrequencyThreshold = 14000;

        private readonly int channel;
        private readonly SignalBufferController bufferController;
        private readonly SignalGeneratorFactory generatorFactory;
        private SignalType signalType = SignalType.None;
        private InputDevices.MicrophoneChannel inputChannel;
        private int frequency = 1000;
        private int masterChannel;
        private double warbleFrequency = 5;
        private double warbleIntensity = 5;
        private SignalGenerator generator;
        private readonly IStandardCommunication communication;
        private bool highFrequencyMode;

        internal event FrequencyChangedDelegate FrequencyChanged;

        public MagnumSignalControl(int channel, SignalBufferController bufferController, HardwareControl hardware)
        {
            communication = hardware.Communication;
            this.channel = channel;
            this.bufferController = bufferController;
            generatorFactory = bufferController.GeneratorFactory;
            // Defaults to the other channel of the pair: channel 0 gives ~0 & 1 = 1 and channel 1
            // gives 0; channels 2 and 3 likewise give 1 and 0.
            masterChannel = ~channel & 1;
            // signalType is still None here, so ReplaceGenerator sends no mode configuration. It
            // also pushes the default frequency 1000 and the warble settings, then refreshes the
            // buffer.
            ReplaceGenerator(generatorFactory.CreateGenerator(signalType, channel));
        }

        public SignalType SignalType
        {
            get { return signalType; }
            set
            {
                // The null check lets an assignment after ResetGenerator build a generator even when
                // the value equals the current type.
                if (signalType != value || generator == null)
                {
                    ReplaceGenerator(generatorFactory.CreateGenerator(value, channel));
                    // The External configuration goes out only after the new generator is
                    // installed.
                    if (value == SignalType.External)
                        SendConfiguration();
                }
                signalType = value;
                // This runs on every assignment, even an unchanged type, so setting the same
                // SignalType restarts the generator and republishes it.
                generator.Reset();
                bufferController[channel] = generator;
            }
        }

        public void SetGenerator(SignalGenerator newGenerator)
        {
            // signalType is left unchanged, so a later SignalType assignment compares against the
            // old type.
            ReplaceGenerator(newGenerator);
            generator.Reset();
            bufferController[channel] = generator;
        }

        public void SendConfiguration()
        {
            // Channels 2 and 3 send nothing. Channels outside 0 to 3 send the header with no
            // register pairs.
            if (channel == 2 || channel == 3)
                return;

            Parameters parameters = default(Parameters);
            parameters.Write<ushort>((ushort)12);
            parameters.Write<byte>((byte)0);
            parameters.Write<byte>((byte)1);
            if (channel == 0 || channel == 1)
            {
                WriteRegister(ref parameters, 52, 16);
                WriteRegister(ref parameters, 54, 1);
                WriteRegister(ref parameters, 55, 1);
                WriteRegister(ref parameters, 57, 1);
                // Register 14 is written for channel 0 and register 15 for channel 1.
                WriteRegister(ref parameters, channel == 0 ? (byte)14 : (byte)15, 2);
            }
            SendUntilAccepted(ref parameters);
        }

        public void SendModeConfiguration()
        {
            Parameters parameters = default(Parameters);
            parameters.Write<ushort>((ushort)4);
            parameters.Write<byte>((byte)0);
            parameters.Write<byte>((byte)1);
            // There is no early return here, so every channel other than 0, including 2 and 3,
            // writes register 15.
            WriteRegister(ref parameters, channel == 0 ? (byte)14 : (byte)15, 8);
            SendUntilAccepted(ref parameters);
        }

        /// <summary>
        /// Appends one register/value byte pair at the current write position.
        /// </summary>
        private static void WriteRegister(ref Parameters parameters, byte register, byte value)
        {
            parameters.Write<byte>(register);
            parameters.Write<byte>(value);
        }

        private void SendUntilAccepted(ref Parameters parameters)
        {
            // SendCommand leaves the reply in parameters, so the request is copied aside first and
            // restored before each retry; only its first 30 bytes are kept.
            byte[] backup = new byte[30];
            parameters.CopyTo(backup, 0);
            bool accepted = false;
            while (!accepted)
            {
                communication.SendCommand(WriteRegistersCommand, ref parameters);
                // A nonzero first Int16 sends the block again after 10 ms. There is no retry
                // limit, so the loop continues as long as the reply stays nonzero.
                if (parameters.ReadInt16() != 0)
                {
                    parameters.CopyFrom(backup, 0);
                    Thread.Sleep(10);
                }
                else
                {
                    accepted = true;
                }
            }
        }

        private bool HighFrequencyMode
        {
            set
            {
                // A command is sent only when the state changes, so repeated frequencies on the
                // same side of 14000 send nothing.
                if (highFrequencyMode == value)
                    return;
                highFrequencyMode = value;

                // Channel 0 uses Hp1 and every other channel uses Hp2.
                byte pin = (byte)(channel == 0 ? MonitorPins.Hp1 : MonitorPins.Hp2);
                Parameters parameters = default(Parameters);
                if (highFrequencyMode)
                {
                    // The pin byte goes to offset 1 when turning on and to offset 0 when turning
                    // off. Offset 2 holds 255 in both cases.
                    parameters.Position = 1;
                    parameters.Write<byte>(pin);
                }
                else
                {
                    parameters.Write<byte>(pin);
                    parameters.Position = 2;
                }
                parameters.Write<byte>((byte)255);
                communication.SendCommand(MonitorPinsCommand, ref parameters);
            }
        }

        public IInput InputChannel
        {
            get { return inputChannel; }
            set
            {
                // The cast throws for an IInput that is not a MicrophoneChannel. The value is
                // stored even without a generator, so ReplaceGenerator can copy it later.
                inputChannel = (InputDevices.MicrophoneChannel)value;
                if (generator != null)
                    generator.InputChannel = inputChannel;
                RefreshHardwareState();
            }
        }

        public int Frequency
        {
            get { return frequency; }
            set
            {
                frequency = value;
                HighFrequencyMode = frequency >= HighFrequencyThreshold;
                // Copying the event to a local means a handler removed on another thread cannot
                // leave null between the check and the call.
                FrequencyChangedDelegate handler = FrequencyChanged;
                if (handler != null)
                    handler(frequency);
                // The running generator does not get the new frequency here; ReplaceGenerator
                // copies frequency into each new generator. A RegisteredDataGenerator also skips
                // the buffer refresh.
                if (!(generator is RegisteredDataGenerator))
                    RefreshHardwareState();
            }
        }

        public int MasterChannel
        {
            get { return masterChannel; }
            set
            {
                // After ResetGenerator has cleared the generator, only the stored value changes;
                // ReplaceGenerator passes it on to the next generator.
                masterChannel = value;
                if (generator != null)
                    generator.MasterChannel = masterChannel;
                RefreshHardwareState();
            }
        }

        /// <summary>
        /// The setter only stores the value; ApplyWarble passes both warble settings to the
        /// generator.
        /// </summary>
        public double WarbleFrequency
        {
            get { return warbleFrequency; }
            set { warbleFrequency = value; }
        }

        public double WarbleIntensity
        {
            get { return warbleIntensity; }
            set { warbleIntensity = value; }
        }

        public void ApplyWarble()
        {
            if (generator != null)
                generator.ApplyWarble(warbleFrequency, warbleIntensity);
            // The refresh runs even when no generator is held.
            RefreshHardwareState();
        }

        internal void RefreshHardwareState()
        {
            // Resets the pending state of this channel's entry in the controller's buffer array.
            // Each setter with side effects, and ApplyWarble, ends here.
            bufferController.GetBuffers()[channel].ResetPending();
        }

        internal void ResetGenerator()
        {
            // The old generator is detached from this controller before it is disposed, in the
            // same order ReplaceGenerator uses.
            if (generator != null)
                generator.SetSource(null);
            IDisposable disposable = generator as IDisposable;
            if (disposable != null)
                disposable.Dispose();
            generator = null;

            // The None generator goes only to the buffer controller and is not kept in generator.
            SignalGenerator defaultGenerator = generatorFactory.CreateGenerator(SignalType.None, channel);
            RefreshHardwareState();
            bufferController[channel] = defaultGenerator;
        }

        private void ReplaceGenerator(SignalGenerator newGenerator)
        {
            // This is tested before the swap, so it reacts to the type being left, not the one
            // being entered.
            if (signalType == SignalType.External)
                SendModeConfiguration();

            if (generator != null)
                generator.SetSource(null);
            IDisposable disposable = generator as IDisposable;
            if (disposable != null)
                disposable.Dispose();

            generator = newGenerator;
            // The new generator gets this controller as its source before the stored input,
            // frequency and master channel are copied in. ApplyWarble then adds the warble
            // settings and refreshes the buffer.
            generator.SetSource(this);
            generator.InputChannel = inputChannel;
            generator.Frequency = frequency;
            generator.MasterChannel = masterChannel;
            ApplyWarble();
        }
    }
}
