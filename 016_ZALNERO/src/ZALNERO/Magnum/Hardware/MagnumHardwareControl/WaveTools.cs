using System.IO;
using System.Text;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl
{
	public static class WaveTools
	{

		/// <summary>
		/// Writes a header for a wave stream.
		/// </summary>
		/// <param name="outputStream">Stream to write a wave header to. The wave data should be written immediately
		/// beyond the stream</param>
		/// <param name="samplingFrequency">Sampling frequency</param>
		/// <param name="channelCount">Number of channels</param>
		/// <param name="bitsPerSample">Number of bits per sample</param>
		/// <param name="byteCount">Number of bytes available for the wave data</param>
		public static void WriteWaveHeader(Stream outputStream, int samplingFrequency, short channelCount, short bitsPerSample, int byteCount)
		{
			// Integer division: 16-bit stereo gives 16 / 8 * 2 = 4 bytes per frame.
			short blockAlign = (short)(bitsPerSample / 8 * channelCount);

			BinaryWriter binaryWriter = new BinaryWriter(outputStream, Encoding.ASCII);

			binaryWriter.Write("RIFF".ToCharArray());
			// 36 covers the header bytes after this field up to the data; 1000 data bytes give
			// 1036.
			binaryWriter.Write(byteCount + 36); //RIFF size
			binaryWriter.Write("WAVE".ToCharArray());
			binaryWriter.Write("fmt ".ToCharArray());
			
			// 16 is the PCM fmt chunk size; format 1 means uncompressed PCM.
			binaryWriter.Write(16); //chunk fmt length
			binaryWriter.Write((short)1); //no compression
			binaryWriter.Write(channelCount);
			binaryWriter.Write(samplingFrequency);
			// 44100 Hz with blockAlign 4 gives 176400 bytes per second.
			binaryWriter.Write(blockAlign * samplingFrequency); //byte rate
			binaryWriter.Write((ushort)blockAlign);
			binaryWriter.Write(bitsPerSample);
			binaryWriter.Write("data".ToCharArray());
			binaryWriter.Write(byteCount);

			// The writer is not disposed, so the stream stays open for the data.
			outputStream.Flush();
		}
	}
}
