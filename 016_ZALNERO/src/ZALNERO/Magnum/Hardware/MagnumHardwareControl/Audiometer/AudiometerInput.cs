/*
 * Links one audiometer input to the audio system. It follows the talk-forward device and builds a
 * new VolumeControl whenever that device changes. Microphone volume changes are converted into
 * InputDampningChanged events carrying this input's index. Setting InputDamping writes a matching
 * gain to the input monitor.
 */
using ZenveNo.AudioControl;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.HardwareControl.Audiometer;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Audiometer
{
    public class AudiometerInput : IAudiometerInput
    {
        readonly int index;

        VolumeControl volumeControl;

        double inputDamping;

        public AudiometerInput(HardwareControl hardwareControl, int index)
        {
            this.index = index;

            var setup = hardwareControl.GetControlInterface<ISoundDeviceSetup>();
            setup.TalkForwardDeviceChanged += TalkForwardChanged;
            // Calls the handler once with the current device so a VolumeControl exists before any
            // change is reported.
            TalkForwardChanged(setup.TalkForwardDevice);

            manipulator = hardwareControl.GetInputMonitor();
        }

        public double InputDamping
        {
            get
            {
                return inputDamping;
            }
            set
            {
                inputDamping = value;
                // Gain falls as damping rises. For example, damping 10 gives gain 37.5, and
                // damping 47.5 gives 0.
                manipulator.Gain = 47.5 - value;
            }
        }

        void TalkForwardChanged(string device)
        {
            // Unsubscribes from the old control so it stops raising events for this input.
            if (volumeControl != null)
            {
                volumeControl.MicrophoneVolumeChanged -= VolumeControlMasterVolumeChanged;
            }

            volumeControl = new VolumeControl(null, device);
            volumeControl.MicrophoneVolumeChanged += VolumeControlMasterVolumeChanged;
        }

        public event InputDampningChangedDelegate InputDampningChanged;

        /// <summary>
        /// The reported value does not update the inputDamping field; it is only passed to
        /// subscribers.
        /// </summary>
        void VolumeControlMasterVolumeChanged(int val)
        {
            if (InputDampningChanged != null)
            {
                // Maps the microphone volume linearly onto −30 to +30. A value of 0 gives −30, 50
                // gives 0, and 100 gives 30.
                InputDampningChanged(val * 0.6 - 30, index);
            }
        }

        /// <summary>
        /// Assigned in the constructor, and InputDamping sets its Gain.
        /// </summary>
        readonly VolumeControl2.VolumeController manipulator;
    }
}
