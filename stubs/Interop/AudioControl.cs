// Stands in for ZenveNo.AudioControl, the Windows mixer access (default sound devices, microphone
// volume of a recording device). Keeps the volume in memory.
using System.Windows.Forms;

namespace ZenveNo.AudioControl
{
    public delegate void VolumeChangedDelegate(int volume);

    public class SoundSetup
    {
        internal const string ComputerPlaybackDevice = "Speakers (High Definition Audio)";
        internal const string ComputerRecordDevice = "Microphone (High Definition Audio)";

        public string DefaultSoundPlayBackDevice
        {
            get { return ComputerPlaybackDevice; }
        }

        public string DefaultSoundRecordDevice
        {
            get { return ComputerRecordDevice; }
        }
    }

    public interface IVolumeControl
    {
        int MicrophoneVolume { get; set; }

        event VolumeChangedDelegate MicrophoneVolumeChanged;
    }

    public class VolumeControl : IVolumeControl
    {
        private int microphoneVolume = 50;

        public VolumeControl(Control owner, string deviceName)
        {
            DeviceName = deviceName;
        }

        public string DeviceName { get; private set; }

        public int MicrophoneVolume
        {
            get { return microphoneVolume; }
            set
            {
                if (microphoneVolume == value)
                    return;
                microphoneVolume = value;
                if (MicrophoneVolumeChanged != null)
                    MicrophoneVolumeChanged(value);
            }
        }

        public event VolumeChangedDelegate MicrophoneVolumeChanged;
    }
}
