/*
 * Exposes four microphone input channels to the configuration layer, together with the signal
 * types and input selections the device offers. The constructor builds one MicrophoneChannel for
 * each index from 0 to 3 over a shared HardwareControl. The indexer and Inputs hand out those same
 * channel objects. SupportedSignals and SupportedInputs are fixed lists that do not depend on
 * channel state.
 */
using System.Collections.Generic;
using ZenveNo.HardwareControl.Hardware;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using InputDevices;

namespace Configuration
{
    internal class InputControl : IInputControl
    {
        /// <summary>
        /// Sized from ChannelCount, so the array length and NumberOfInputChannels stay in step.
        /// </summary>
        readonly MicrophoneChannel[] inputs = new MicrophoneChannel[ChannelCount];

        public InputControl(HardwareControl hardwareControl)
        {
            // Inputs
            for (int i = 0; i < ChannelCount; ++i)
            {
                // Each channel receives its position as index, which later selects its mask bit
                // and its hardware routing.
                inputs[i] = new MicrophoneChannel(hardwareControl, i);
            }
        }

        static internal int ChannelCount
        {
            get
            {
                return 4;
            }
        }

        #region IInputControl Members

        public IInput this[int index]
        {
            get
            {
                // There is no range check here, so an index outside 0 to 3 throws the array's
                // IndexOutOfRangeException.
                return inputs[index];
            }
        }

        public IEnumerable<IInput> Inputs
        {
            get
            {
                return inputs;
            }
        }

        public IEnumerable<SignalType> SupportedSignals
        {
            get
            {
                // This is an iterator, so the 15 values are produced again, in this order, on
                // every enumeration.
                yield return SignalType.Silence;
                yield return SignalType.Sine;
                yield return SignalType.Noise;
                yield return SignalType.Chirp;
                yield return SignalType.FMChirp;
                yield return SignalType.FMSine;
                yield return SignalType.PinkNoise;
                yield return SignalType.SineSquaredPulse;
                yield return SignalType.UserFile;
                yield return (SignalType)268435468;
                yield return (SignalType)18;
                yield return (SignalType)19;
                yield return (SignalType)20;
                yield return (SignalType)21;
                yield return (SignalType)6;
            }
        }

        public MicrophoneInput[] SupportedInputs
        {
            get
            {
                // A new array is built on each call, so a caller changing it does not affect later
                // results.
                return new[] { MicrophoneInput.InputNone,
                              (MicrophoneInput)5,
                              (MicrophoneInput)1,
                              MicrophoneInput.InputCopy,
                              MicrophoneInput.InputHearingLossSimulator,
                              (MicrophoneInput)516,
                              (MicrophoneInput)517
                };
            }
        }

        public int NumberOfInputChannels
        {
            get
            {
                return ChannelCount;
            }
        }

        #endregion

        public int GetHardwareInputCalibrationVoltage()
        {
            return 0;
        }
    }
}
