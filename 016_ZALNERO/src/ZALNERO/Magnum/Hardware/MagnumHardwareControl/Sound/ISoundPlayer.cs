/*
 * Declares a disposable sound player that initializes by serial or device name, plays wave data
 * from a stream, stops, and reports delay and devices. It raises SoundInterrupted when playback is
 * interrupted.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Sound
{
    public interface ISoundPlayer : IDisposable
    {
        void Initialize(long serial);
        void Initialize(string deviceName);
        void PlayWave(Stream data);
        void Stop();
        bool IsPlaying { get; }
        int Delay { get; }
        string DeviceName { get; }
        IList<string> PlaybackDevices { get; }

        event SoundInterruptedDelegate SoundInterrupted;        
    }
}
