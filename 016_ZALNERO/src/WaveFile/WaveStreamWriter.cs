/*
 * This class writes a canonical 44-byte PCM WAV header into the wrapped stream when constructed.
 * Each Write then passes its bytes through and patches the two size fields, so the file stays
 * valid after every write. Reads, seeks and position changes go straight to the inner stream.
 */
using System.IO;
using System.Text;


namespace WaveFile
{
	class WaveStreamWriter : Stream
	{
		readonly Stream innerStream;
		readonly BinaryWriter writer;



		public WaveStreamWriter(Stream baseStream, int sampleRate,
				short channelCount, short bitsPerSample)
		{
			innerStream = baseStream;
			// Example: 16-bit stereo gives 16 / 8 * 2 = 4 bytes per sample frame. At 44100 Hz the
			// byte rate is 4 * 44100 = 176400.
			short block_align = (short)(bitsPerSample / 8 * channelCount);
			writer = new BinaryWriter(baseStream, Encoding.ASCII);
			writer.Write("RIFF".ToCharArray());
			// The RIFF size is written from the stream length at construction time and is
			// rewritten by UpdateLength after each write.
			writer.Write((int)baseStream.Length + 36);
			writer.Write("WAVEfmt ".ToCharArray());
			writer.Write(16);
			writer.Write((short)1);

			writer.Write(channelCount);
			writer.Write(sampleRate);
			writer.Write((int)(block_align * sampleRate));
			writer.Write(block_align);
			writer.Write(bitsPerSample);

			writer.Write("data".ToCharArray());
			writer.Write(0);
			baseStream.Flush();
		}



		//update length in header
		private void UpdateLength()
		{
			long old_position = innerStream.Position;
			// Offset 4 holds the RIFF chunk size, which is the stream length minus 8.
			innerStream.Position = 4;
			writer.Write((int)innerStream.Length - 8);
			innerStream.Position = 40;
			// Offset 40 holds the data chunk size. Example: after 1000 sample bytes the stream is
			// 1044 long, giving a data size of 1000 and a RIFF size of 1036. Both offsets assume
			// the header began at position 0.
			writer.Write((int)innerStream.Length - 44);
			innerStream.Position = old_position;
		}



		public override bool CanRead => true;

		public override bool CanSeek => true;

		public override bool CanWrite => true;

		/// <summary>
		/// This is a no-op that does not flush the inner stream.
		/// </summary>
		public override void Flush()
		{ }

		public override long Length => innerStream.Length;

		public override long Position {
			get => innerStream.Position;
			set => innerStream.Position = value;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return innerStream.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return innerStream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			throw new System.NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			innerStream.Write(buffer, offset, count);
			UpdateLength();
		}
	}
}
