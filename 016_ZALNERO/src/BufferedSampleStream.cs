/*
 * Turns a measurement's DataReady callbacks into an endless read-only stream: OnDataReady copies
 * each block into a 20-slot ring, and Read drains that ring in chunks of Progress() bytes, with
 * bufferedCount tracking the unread slots. BufferReady is raised once more than 10 slots are
 * filled.
 */
using System;
using System.IO;
using System.Threading;
using Measurement;
using BRX8YZculvQqgXaxx5;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Sound;

internal class BufferedSampleStream : Stream
{
	public BufferedSampleStream(IMeasurement2 o)
	{
		this.syncRoot = new object();
		this.measurement = o;
		this.dataReadyHandler = new DataReadyHandler(this.OnDataReady);
		o.DataReady += this.dataReadyHandler;
		this.buffers = new byte[20][];
	}

	/// <summary>
	/// When all 20 slots are unread, the new block is dropped instead of overwriting one.
	/// </summary>
	private void OnDataReady(byte[] data, bool flag)
	{
		if (this.bufferedCount == 20)
		{
			return;
		}
		this.buffers[this.writeIndex++] = BufferedSampleStream.Copy(data);
		if (this.writeIndex == 20)
		{
			this.writeIndex = 0;
		}
		this.ChangeCount(1);
	}

	private static byte[] Copy(byte[] source)
	{
		byte[] result = new byte[source.Length];
		source.CopyTo(result, 0);
		return result;
	}

	public override bool CanRead
	{
		get
		{
			return true;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return false;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return false;
		}
	}

	public override void Flush()
	{
		throw new NotSupportedException();
	}

	public override long Length
	{
		get
		{
			return long.MaxValue;
		}
	}

	public override long Position
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// BufferReady fires on any change, reads included, that leaves 11 or more slots filled.
	/// </summary>
	private void ChangeCount(int delta)
	{
		object lockObject = this.syncRoot;
		Monitor.Enter(lockObject);
		try
		{
			this.bufferedCount += delta;
		}
		finally
		{
			Monitor.Exit(lockObject);
		}
		if (this.bufferedCount > 10 && this.BufferReady != null)
		{
			this.BufferReady();
		}
	}

	/// <summary>
	/// count must be a multiple of Progress(): with 256, a count of 1024 reads 4 chunks. Because
	/// every call returns count, the stream never reports an end.
	/// </summary>
	public override int Read(byte[] buffer, int offset, int count)
	{
		if (count % this.measurement.Progress() != 0)
		{
			throw new ArgumentException(ResourceStrings.StringTable.svl7ILftAN(380) + this.measurement.Progress());
		}
		// Before any block has reached this slot, the request is filled with zeros.
		if (this.buffers[this.readIndex] == null)
		{
			for (int i = 0; i < count; i++)
			{
				buffer[offset + i] = 0;
			}
			return count;
		}
		for (int j = 0; j < count / this.measurement.Progress(); j++)
		{
			// With nothing unread, the index steps back one slot (0 wraps to 19) and the last
			// block is copied again; the increment below brings the index back to where it was.
			if (this.bufferedCount == 0)
			{
				this.readIndex--;
				if (this.readIndex == -1)
				{
					this.readIndex = 19;
				}
				for (int k = 0; k < this.measurement.Progress(); k++)
				{
					buffer[k + offset + j * this.measurement.Progress()] = this.buffers[this.readIndex][k];
				}
			}
			else
			{
				for (int l = 0; l < this.buffers[this.readIndex].Length; l++)
				{
					buffer[l + offset + j * this.buffers[this.readIndex].Length] = this.buffers[this.readIndex][l];
				}
				this.ChangeCount(-1);
			}
			this.readIndex++;
			if (this.readIndex == 20)
			{
				this.readIndex = 0;
			}
		}
		return count;
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Detaches the handler so the measurement stops calling into this stream.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		this.measurement.DataReady -= this.dataReadyHandler;
	}

	public event StreamBufferedDeleagte BufferReady;

	private readonly IMeasurement2 measurement;

	private readonly object syncRoot;

	private readonly byte[][] buffers;

	private int writeIndex;

	private int readIndex;

	private int bufferedCount;

	private readonly DataReadyHandler dataReadyHandler;
}
