/*
 * Drives one microphone input channel by tracking the selected input, whether the channel is
 * enabled and whether it is calibrating. Changes from the Input setter, the Enabled setter and the
 * HardwareControl connect and disconnect events all pass through Response. Response recomputes the
 * active flag, raises GainChanged when that flag flips and stores the input. For channels 0 and 1
 * only, it then sends the three-byte routing pattern built by BuildSwitchData. Inputs classed as
 * recorded-only are stored without any hardware command. The Input and Enabled setters lock the
 * instance around this state.
 */
using System;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Audiometer;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;
using VolumeControl2;

namespace InputDevices
{
    internal class MicrophoneChannel : ZALNERO.Magnum.Hardware.MagnumHardwareControl.CommunicationUser, IInput
    {
        /// <summary>
        /// Channel position from 0 to 3; it decides the mask bit, which inputs are allowed and
        /// whether a switch command is sent.
        /// </summary>
        private readonly int index;

        private bool enabled;

        /// <summary>
        /// True only while the current input is a microphone source and the channel is enabled;
        /// Response keeps it current and also passes it to BuildSwitchData as filterOutput.
        /// </summary>
        private bool active;

        private bool calibrating;

        private MicrophoneInput currentInput;

        private readonly AudiometerInput audiometerInput;

        private readonly VolumeController inputMonitor;

        public MicrophoneChannel(HardwareControl hardwareControl, int index)
            : base(hardwareControl)
        {
            this.index = index;

            inputMonitor = hardwareControl.GetInputMonitor();

            hardwareControl.ConnectCalled += new ConnectCalledDelegate(OnConnectCalled);

            hardwareControl.DisconnectCalled += new DisconnectCalledDelegate(OnDisconnectCalled);

            // Only channels 0 and 1 take an analog input from the audiometer control; for channels
            // 2 and 3 this field stays null.
            if (index < 2)
            {
                audiometerInput = (AudiometerInput)hardwareControl.GetControlInterface<IAudiometerControl>().AnalogInputs[index];
            }
        }

        #region IInput Members

        public int ChannelMask
        {
            get
            {
                // One bit per channel: index 0 gives 1, index 1 gives 2 and index 3 gives 8.
                return 1 << index;
            }
        }

        public void OnConnectCalled()
        {
            // Resends the stored input so the hardware routing matches the channel state after a
            // connect.
            Response(currentInput);
        }

        public void OnDisconnectCalled(bool disableHardware)
        {
            if (disableHardware)
            {
                Response(MicrophoneInput.InputNone);
            }

            // Cleared whether or not the hardware was told, so the next connect resends InputNone.
            currentInput = MicrophoneInput.InputNone;
        }

        MicrophoneInput IInput.Input
        {
            get
            {
                return currentInput;
            }
            set
            {
                lock (this)
                {
                    if (currentInput == value)
                    {
                        return;
                    }

                    // A recorded-only input is stored without touching the hardware or the monitor
                    // gain.
                    if (IsRecordedOnly(value))
                    {
                        currentInput = value;

                        return;
                    }

                    Response(value);

                    // Reached only after this setter sends a new input through Response; changes
                    // to Enabled and resends on connect leave the monitor gain as it is.
                    inputMonitor.Gain = 0.0;
                }
            }
        }

        public bool IsInputAvailable(MicrophoneInput input)
        {
            // Channel 0 rejects 517 and channel 1 rejects 516, which are exactly the microphone
            // sources its branch in BuildSwitchData has no case for; channels 2 and 3 report every
            // input as available.
            switch (index)
            {
                case 0:
                    return input != (MicrophoneInput)517;

                case 1:
                    return input != (MicrophoneInput)516;
            }

            return true;
        }

        public void SetHardwareCalibration(Int16 dacValueForMaxInput, double inputCalibrationVoltageRms, Int16 upperMicThreshold)
        {
        }

        public void BeginCalibration(bool activate)
        {
            // While calibrating, CanSwitch stays false; calling with false ends it.
            calibrating = activate;

            Enabled = activate;
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                lock (this)
                {
                    if (enabled != value)
                    {
                        enabled = value;

                        // Resends the current input so that Response recomputes active with the
                        // new enabled state.
                        Response(currentInput);

                        System.Threading.Thread.Sleep(5);
                    }
                }
            }
        }

        public bool Active
        {
            get
            {
                return active;
            }
        }

        private byte[] BuildSwitchData(MicrophoneInput input, bool filterOutput)
        {
            byte[] data = new byte[3];

            if (index == 0)
            {
                switch (input)
                {
                    case MicrophoneInput.InputNone:
                        data[1] = 0x01;

                        data[2] = 0x10;

                        break;

                    case (MicrophoneInput)516:
                        data[1] = 0x01;

                        data[2] = 0x10;

                        break;

                    case (MicrophoneInput)513:
                        data[0] = 0x01;

                        data[2] = 0x10;

                        break;

                    case (MicrophoneInput)512:

                        data[2] = 0x20;

                        break;

                    default:
                        throw new NotSupportedException("Not supported input channel assignment: " + input);
                }

                // The filter bit 0x40 goes into byte 1 when filterOutput is set and into byte 0
                // otherwise. For example, channel 0 with input 516 and filterOutput true gives
                // {0x00, 0x41, 0x10}.
                if (filterOutput)
                {
                    data[1] |= 0x40;
                }
                else
                {
                    data[0] |= 0x40;
                }
            }
            else if (index == 1)
            {
                switch (input)
                {
                    case MicrophoneInput.InputNone:
                        data[1] = 0x08;

                        data[2] = 0x01;

                        break;

                    case (MicrophoneInput)517:
                        data[1] = 0x08;

                        data[2] = 0x01;

                        break;

                    case (MicrophoneInput)513:
                        data[0] = 0x08;

                        data[2] = 0x01;

                        break;

                    case (MicrophoneInput)512:

                        data[2] = 0x02;

                        break;

                    default:
                        throw new NotSupportedException("Not supported input channel assignment: " + input);
                }

                // Channel 1 uses 0x20 in the same way; for example, InputNone with filterOutput
                // false gives {0x20, 0x08, 0x01}.
                if (filterOutput)
                {
                    data[1] |= 0x20;
                }
                else
                {
                    data[0] |= 0x20;
                }
            }

            return data;
        }

        #endregion

        public int Index
        {
            get
            {
                return index;
            }
        }

        internal bool CanSwitch
        {
            get
            {
                // False during calibration, and for any input other than 513, 516 or 517.
                return !calibrating && IsMicrophoneSource(currentInput);
            }
        }

        private void Response(MicrophoneInput input)
        {
            // A recorded-only input stays off the hardware when Enabled or a connect resends it.
            if (IsRecordedOnly(input))
            {
                return;
            }

            // GainChanged fires only when active flips, and it fires before the new input is
            // stored or sent.
            if (active != (IsMicrophoneSource(input) && enabled))
            {
                active = IsMicrophoneSource(input) && enabled;

                if (GainChanged != null)
                {
                    GainChanged(active);
                }
            }

            currentInput = input;

            // Channels 2 and 3 keep the stored input and the active flag but send no command.
            if (index > 1)
            {
                return;
            }

            Parameters parameter = new Parameters();

            byte[] data = BuildSwitchData(input, active);

            // The wire order is byte 0, byte 1, channel index, byte 2; for the channel 0 example
            // above, that is 0x00, 0x41, 0x00, 0x10, sent as command 0x0510.
            parameter.Write(data[0]);

            parameter.Write(data[1]);

            parameter.Write((byte)index);

            parameter.Write(data[2]);

            Comm.SendCommand(0x0510, ref parameter);
        }

        private static bool IsMicrophoneSource(MicrophoneInput input)
        {
            switch (input)
            {
                case (MicrophoneInput)513:
                case (MicrophoneInput)516:
                case (MicrophoneInput)517:

                    return true;

                default:
                    return false;
            }
        }

        private static bool IsRecordedOnly(MicrophoneInput input)
        {
            return input == (MicrophoneInput)1 || input == (MicrophoneInput)3
                || input == (MicrophoneInput)4 || input == (MicrophoneInput)257
                || input == MicrophoneInput.InputCopy || input == MicrophoneInput.InputHearingLossSimulator;
        }

        internal event GainChangedDelegate GainChanged;
    }
}
