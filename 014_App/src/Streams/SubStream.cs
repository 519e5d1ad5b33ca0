#region Using directives

using System;
using System.IO;

#endregion

namespace Streams
{
	/// <summary>
	/// A read-only view on a section of another stream.
	/// </summary>
	internal class SubStream : Stream
	{
		private Stream baseStream;
		private long offset;
		private long length;

		/// <summary>
		/// Gets the underlying stream.
		/// </summary>
		public Stream GetBaseStream()
		{
			return baseStream;
		}

		/// <summary>
		/// Sets the underlying stream.
		/// </summary>
		public void SetBaseStream(Stream stream)
		{
			baseStream = stream;
		}

		/// <summary>
		/// Gets the start of the section in the underlying stream.
		/// </summary>
		public long GetOffset()
		{
			return offset;
		}

		/// <summary>
		/// Sets the start of the section in the underlying stream.
		/// </summary>
		public void SetOffset(long value)
		{
			offset = value;
		}

		/// <summary>
		/// Initializes a new section of a stream.
		/// </summary>
		/// <param name="stream">The underlying stream</param>
		/// <param name="offset">The start of the section</param>
		/// <param name="length">The length of the section</param>
		public SubStream(Stream stream, long offset, long length)
		{
			baseStream = stream;
			this.offset = offset;
			this.length = length;
		}

		public override bool CanRead
		{
			get { return baseStream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return baseStream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override void Flush()
		{
			baseStream.Flush();
		}

		public override long Length
		{
			get { return length; }
		}

		public override long Position
		{
			// Position is relative to the section start and is negative when the base stream sits
			// before the offset.
			get { return baseStream.Position - offset; }
			set { baseStream.Position = value + offset; }
		}

		public override int Read(byte[] buffer, int index, int count)
		{
			// Trims count so a read stops at the section end.
			if (baseStream.Position + count > offset + length)
			{
				count = (int)(offset + length - baseStream.Position);
			}
			// Reading from before the section returns 0, which callers take as end of stream.
			if (baseStream.Position < offset)
			{
				return 0;
			}
			return baseStream.Read(buffer, index, count);
		}

		public override long Seek(long position, SeekOrigin origin)
		{
			switch (origin)
			{
				case SeekOrigin.Begin:
					baseStream.Seek(position + offset, origin);
					break;
				case SeekOrigin.Current:
					// A Current seek moves the base stream directly; no offset is needed because
					// the move is relative.
					baseStream.Seek(position, origin);
					break;
				case SeekOrigin.End:
					// Converts an end-relative position in the section into one relative to the
					// end of the base stream.
					baseStream.Seek(position - (baseStream.Length - (offset + length)), origin);
					break;
			}
			return Position;
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int index, int count)
		{
			throw new NotSupportedException();
		}
	}
}
