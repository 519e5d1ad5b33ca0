/*
 * Creates the capture device and the sound player behind their interfaces, giving each the
 * CaptureBufferHost that the caller supplies.
 */
using System.Runtime.CompilerServices;
using Audio.Capture;
using Audio.DuplexBuffers;
using Audio.Players;
using Measurement;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Sound;

namespace Audio.Factories
{
	internal class AudioFactory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IMeasurement2 CreateAudioCapture(CaptureBufferHost host)
		{
			// The result has no device until Initialize is called, and Start returns without
			// recording until then.
			return new AudioCaptureDevice(host);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ISoundPlayer CreateSoundPlayer(CaptureBufferHost host)
		{
			return new DirectSoundWavePlayer(host);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AudioFactory()
		{
		}
	}
}
