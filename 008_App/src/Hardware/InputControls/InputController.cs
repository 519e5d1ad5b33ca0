/*
 * Holds four input channels with indices 0 to 3, created in the constructor, and returns them by
 * index or as a sequence. Connect passes the call to each channel in index order. The class also
 * reports fixed lists of supported signal types and microphone inputs. It picks a calibration
 * voltage from the build number of the DAC controller's hardware version.
 */
using System.Collections.Generic;

using IInput = ZenveNo.HardwareControl.Hardware.IInput;
using IInputControl = ZenveNo.HardwareControl.Hardware.IInputControl;
using Microphone = ZenveNo.HardwareControl.Hardware.MicrophoneInput;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Hardware;
using Hardware.Inputs;
using Hardware.DacControl;

namespace Hardware.InputControls {
	internal class InputController : ControlBase, IInputControl
	{
		readonly InputChannel[] inputs;
		readonly DacController hardware;

		public InputController(DacController hardware,
						ControlHost hardwareHandler) 
			: base(hardwareHandler) {
			// The channel count is fixed at four, and NumberOfInputChannels reports this array
			// length.
			inputs = new InputChannel[4];
			this.hardware = hardware;
			for(int i = 0; i < inputs.Length; i++) {
				inputs[i] = new InputChannel(hardwareHandler, i);
			}
		}

		/// <summary>
		/// Indices outside 0 to 3 throw IndexOutOfRangeException from the array access.
		/// </summary>
		public IInput this[int index] { get { return inputs[index]; } }
		public IEnumerable<IInput> Inputs { get { return inputs; } }

		public IEnumerable<SignalType> SupportedSignals { get { yield return SignalType.Silence;
		    yield return SignalType.Tone;
		    yield return SignalType.VoiceBurst;
            yield return SignalType.Speech;
		    yield return SignalType.WhiteNoise;
		    yield return SignalType.NBN;
		    yield return SignalType.Babble;
		    yield return SignalType.NB500;
		    yield return SignalType.NB1000;
            yield return SignalType.NB2000;
		    yield return SignalType.NB4000; yield return SignalType.None;
		    yield return SignalType.Clang; yield return SignalType.FM; yield return SignalType.SSN;
            } }
		/// <summary>
		/// Builds a new six-entry array on each call. The Line1 to Line10 values that
		/// InputChannel.IsSupportedInput accepts are not in this list.
		/// </summary>
		public Microphone[] SupportedInputs { get { return new Microphone[]
				{Microphone.Silence,
				 Microphone.One, Microphone.Two, Microphone.Three,
				 Microphone.Four,
                 Microphone.One_Double}; } }

		public int GetHardwareInputCalibrationVoltage() {
			// A build of 0 or lower gives 50, and any build from 1 up gives 10.
			if(hardware.GetHardwareVersion().Build < 1) return 50;
			else return 10;
		}

        public int NumberOfInputChannels { get { return inputs.Length; } }

		public override void Connect() {
			for(int i = 0; i < inputs.Length; i++) {
				inputs[i].Connect();
			}
		}

	} // end class InputControl
}
