/*
 * Records audio from a DirectSound capture device into a ring of 64 equal blocks and passes the
 * samples on in 4096-byte chunks through the DataReady event. Initialize chooses the device either
 * by a substring of its description or by a serial taken from its driver GUID, and the first call
 * measures the block size that every instance then shares. Measure creates the capture buffer from
 * the description Initialize set up and registers it with the host. Start then either runs a
 * high-priority thread that measures, starts and polls on its own, or starts the buffer on the
 * caller's thread, after which the caller polls ReadStatus. The starting and stopping flags keep
 * Start and Stop from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Audio.DuplexBuffers;
using Audio.Players;
using BRX8YZculvQqgXaxx5;
using Measurement;
using Microsoft.DirectX.DirectSound;
using Diagnostics = System.Diagnostics;
using ZenveNo.Logic.Tools;
using ZenveNo.CommonTools.ThreadingTools;
using ZenveNo.AudioControl;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

namespace Audio.Capture
{
	/// <summary>
	/// Progress and Delay return fixed values rather than anything measured from the running
	/// capture.
	/// </summary>
	internal class AudioCaptureDevice : IMeasurement2, IDisposable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AudioCaptureDevice(CaptureBufferHost host)
		{
			// AppendData reuses this one array for every chunk, so a DataReady handler that keeps
			// a reference to it will see it overwritten by the next chunk.
			this.outputBuffer  = new byte[4096];
			this.host = host;
			// The returned id is the only handle to this registration, and Dispose removes it
			// first.
			this.autoDisposeId = AutoDispose.Add(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(string name)
		{
			// blockSize and bufferSize are static, so only the first Initialize on any instance
			// measures the block size, and all later instances reuse that value.
			if (AudioCaptureDevice.blockSize == 0)
			{
				AudioCaptureDevice.blockSize = AudioCaptureDevice.DetectBlockSize();
				// The ring always holds 64 blocks; for example, a detected block of 882 bytes
				// gives a 56448-byte capture buffer.
				AudioCaptureDevice.bufferSize = AudioCaptureDevice.blockSize * 64;
			}
			this.bufferDescription = new CaptureBufferDescription();
			this.bufferDescription.Format = AudioCaptureDevice.CaptureFormat;
			this.bufferDescription.BufferBytes = AudioCaptureDevice.bufferSize;
			CaptureDevicesCollection captureDevicesCollection = new CaptureDevicesCollection();
			for (int i = 0; i < captureDevicesCollection.Count; i++)
			{
				// The match is a case-insensitive substring test, and the first device in
				// collection order whose description contains name is used.
				if (captureDevicesCollection[i].Description.ToLowerInvariant().Contains(name.ToLowerInvariant()))
				{
					this.deviceName = captureDevicesCollection[i].Description;
					this.SetCapture(new Microsoft.DirectX.DirectSound.Capture(captureDevicesCollection[i].DriverGuid));
					return;
				}
			}
			// When no device matches, capture stays null, so Start later returns without
			// recording.
			this.SetCapture(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(long serial, int distinctIndex)
		{
			if (serial == 0L)
			{
				throw new NotSupportedException();
			}
			if (AudioCaptureDevice.blockSize == 0)
			{
				AudioCaptureDevice.blockSize = AudioCaptureDevice.DetectBlockSize();
				AudioCaptureDevice.bufferSize = AudioCaptureDevice.blockSize * 64;
			}
			this.bufferDescription = new CaptureBufferDescription();
			this.bufferDescription.Format = AudioCaptureDevice.CaptureFormat;
			this.bufferDescription.BufferBytes = AudioCaptureDevice.bufferSize;
			// Serial 1 skips the lookup and leaves capture null, which makes Start a no-op for
			// this instance.
			if (serial == 1L)
			{
				this.capture = null;
				return;
			}
			// distinctIndex only chooses the offset passed to GetSerialFromDirectSoundGuid: 0 when
			// it is zero and 5 for any other value.
			int serialOffset = (distinctIndex != 0) ? 5 : 0;
			// The device list is enumerated again up to five times with 100 ms between attempts,
			// so a device that shows up within about half a second is still found before the
			// exception is thrown.
			for (int i = 0; i < 5; i++)
			{
				CaptureDevicesCollection captureDevicesCollection = new CaptureDevicesCollection();
				for (int j = 0; j < captureDevicesCollection.Count; j++)
				{
					if (InteropTools.GetSerialFromDirectSoundGuid(captureDevicesCollection[j].DriverGuid, 6, serialOffset) == serial)
					{
						this.deviceName = captureDevicesCollection[j].Description;
						this.SetCapture(new Microsoft.DirectX.DirectSound.Capture(captureDevicesCollection[j].DriverGuid));
						this.volumeControl   = new VolumeControl(null, this.deviceName);
						// The microphone volume is forced to 100 on open, and
						// OnMicrophoneVolumeChanged puts it back to 100 whenever it changes.
						this.volumeControl.MicrophoneVolume = 100;this.volumeControl.MicrophoneVolumeChanged += this.OnMicrophoneVolumeChanged;
						return;
					}
				}
				Thread.Sleep(100);
			}
			throw new Exception("Can't find audio device");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMicrophoneVolumeChanged(int newVolume)
		{
			// The handler is detached while it writes the volume, so that if the write raises the
			// event, it does not re-enter this method; it is reattached afterwards.
			this.volumeControl.MicrophoneVolumeChanged -= this.OnMicrophoneVolumeChanged;
			this.volumeControl.MicrophoneVolume = 100;
			this.volumeControl.MicrophoneVolumeChanged += this.OnMicrophoneVolumeChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IList<string> AvailableDevices()
		{
			List<string> list = new List<string>();
			// Descriptions are returned in enumeration order, and they are the strings
			// Initialize(string) matches against.
			foreach (DeviceInformation deviceInformation in new CaptureDevicesCollection())
			{
				list.Add(deviceInformation.Description);
			}
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Measure()
		{
			// Each call builds a new buffer from bufferDescription, so Initialize must run first.
			// The host receives the same pair, which makes it drop any duplex pairing it holds.
			this.captureBuffer = new CaptureBuffer(this.bufferDescription, this.capture);
			if (this.host != null)
			{
				this.host.SetCaptureBuffer(this.bufferDescription, this.captureBuffer);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Start(EventWaitHandle epoch, bool asynchronous)
		{
			object sync = this;
			// The lock covers only the flag handshake: Start waits for a running Stop to finish,
			// and an asynchronous Start returns at once if another start is already under way.
			lock (sync)
			{
				while (this.stopping)
				{
					Thread.Sleep(1);
				}
				if (asynchronous && this.starting)
				{
					return;
				}
				this.starting = true;
			}
			// If capture is already running or there is no device, starting is cleared and Start
			// returns with no effect.
			if (this.running)
			{
				this.starting = false;
				return;
			}
			if (this.capture == null)
			{
				this.starting = false;
				return;
			}
			// stopRequested is cleared so that a request left over from an earlier Stop does not
			// end the new loop at once. outputFill is reset so that no partial chunk from a
			// previous run is carried over.
			this.epoch = epoch;this.asynchronous = asynchronous;this.stopRequested = false;this.outputFill = 0;
			// In asynchronous mode the thread performs Measure, StartCapture and polling itself.
			// Otherwise StartCapture runs here, so the caller must already have called Measure and
			// must then poll ReadStatus.
			if (asynchronous)
			{
				this.captureThread = new Thread(new ThreadStart(this.CaptureLoop));
				this.captureThread.Name = "Living (client)" + this.deviceName;
				this.captureThread.Priority = ThreadPriority.Highest;
				this.captureThread.Start();
				return;
			}
			this.StartCapture();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop()
		{
			object sync = this;
			lock (sync)
			{
				// Stop waits for any Start in progress until StartCapture clears starting, which
				// happens before the epoch wait.
				while (this.starting)
				{
					Thread.Sleep(1);
				}
				this.stopping = true;
				// In asynchronous mode Stop only signals the thread and joins it; the thread's own
				// StopCapture releases the buffer and clears running.
				if (this.asynchronous)
				{
					this.stopRequested = true;
					if (this.captureThread != null)
					{
						this.captureThread.Join();
						this.captureThread   = null;
						this.stopping = false;
						return;
					}
					this.stopping = false;
					return;
				}
				else
				{
					// In synchronous mode the buffer is released on the calling thread, and
					// StopCapture clears stopping.
					this.StopCapture();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsMeasuring()
		{
			return this.running;
		}

		public event DataReadyHandler DataReady;

		[MethodImpl(MethodImplOptions.NoInlining)]
		int IMeasurement2.Progress()
		{
			// The value returned equals the output chunk size.
			return 4096;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BufferedSampleStream Result()
		{
			return new BufferedSampleStream(this);
		}

		public int Delay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 6144;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ReadStatus()
		{
			// Before Measure, or after StopCapture has cleared the buffer, there is nothing to
			// read and 0 is returned.
			if (this.captureBuffer == null)
			{
				return 0;
			}
			int readCursor = 0;
			int writeCursor;
			this.captureBuffer.GetCurrentPosition(out readCursor, out writeCursor);
			// A block is read only when the write cursor lies in the 60-block window that starts
			// at expectedBlock. Because expectedBlock stays one block ahead of readBlock, this
			// means the block at readBlock is fully written. With the writer outside the window,
			// nothing is read and 0 is returned.
			if (AudioCaptureDevice.IsCursorInRange(writeCursor, this.expectedBlock, 60))
			{
				int readOffset = this.readBlock * AudioCaptureDevice.blockSize;
				// With 64 blocks, readBlock 62 and the writer in block 1 gives a negative byte
				// distance, corrected by one ring to 3 blocks behind.
				int blocksBehind = writeCursor - readOffset;
				if (blocksBehind < 0)
				{
					blocksBehind += AudioCaptureDevice.bufferSize;
				}
				// The byte distance becomes whole blocks; a lag of more than one block marks the
				// data passed to AppendData as lagging.
				blocksBehind /= AudioCaptureDevice.blockSize;
				// Exactly one block is copied out of the ring at readOffset into a new array.
				byte[] data = (byte[])this.captureBuffer.Read(readOffset, typeof(byte), LockFlag.None, new int[]
				{
					AudioCaptureDevice.blockSize
				});
				this.AppendData(data, blocksBehind > 1);this.expectedBlock++;
				// Both counters advance together and wrap at 64, which keeps expectedBlock one
				// block ahead of readBlock.
				if (this.expectedBlock == 64)
				{
					this.expectedBlock = 0;
				}
				this.readBlock++;
				if (this.readBlock == 64)
				{
					this.readBlock = 0;
				}
				// The return value is the lag in blocks measured before this read.
				return blocksBehind;
			}
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Capture stops before the device is released, and the volume handler is detached so
			// that the volume control no longer calls into this instance.
			AutoDispose.Remove(this.autoDisposeId);
			this.Stop();
			if (this.volumeControl != null)
			{
				this.volumeControl.MicrophoneVolumeChanged -= this.OnMicrophoneVolumeChanged;
			}
			this.SetCapture(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static AudioCaptureDevice()
		{
			// The capture format is taken from the playback side. bufferSize is computed here
			// while blockSize is still 0, so it stays 0 until the first Initialize sets both
			// values.
			AudioCaptureDevice.CaptureFormat = DirectSoundWavePlayer.CreatePlaybackFormat();
			AudioCaptureDevice.bufferSize = AudioCaptureDevice.blockSize * 64;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int DetectBlockSize()
		{
			CaptureDevicesCollection captureDevicesCollection = new CaptureDevicesCollection();
			Microsoft.DirectX.DirectSound.Capture capture = null;
			foreach (DeviceInformation deviceInformation in captureDevicesCollection)
			{
				// The block size is measured on the first device that passes IsHardwareType,
				// whichever device Initialize later opens.
				if (InteropTools.IsHardwareType(deviceInformation.DriverGuid, 6))
				{
					capture = new Microsoft.DirectX.DirectSound.Capture(deviceInformation.DriverGuid);
					break;
				}
			}
			if (capture == null)
			{
				throw new Exception("No state-of-the-art sound equipment detected. Can't determine microphone frequency.");
			}
			// A temporary looping buffer is used only to observe how far the write cursor jumps
			// each time it moves.
			CaptureBuffer captureBuffer = new CaptureBuffer(new CaptureBufferDescription
			{
				Format = AudioCaptureDevice.CaptureFormat,
				BufferBytes = 88200
			}, capture);
			captureBuffer.Start(true);
			// index starts at -1, so the first cursor change only sets a baseline; the next ten
			// changes are stored as deltas.
			int index = -1;
			int[] deltas = new int[10];
			int lastCursor = 0;
			while (index < deltas.Length)
			{
				int readCursor;
				int writeCursor;
				captureBuffer.GetCurrentPosition(out readCursor, out writeCursor);
				if (lastCursor != writeCursor)
				{
					if (index == -1)
					{
						index++;
					}
					else
					{
						// A change that wraps past the end of the buffer gives a negative delta,
						// which the vote below normally outweighs.
						deltas[index++] = writeCursor - lastCursor;
					}
					lastCursor = writeCursor;
				}
				Thread.Sleep(1);
			}
			captureBuffer.Stop();
			captureBuffer.Dispose();
			capture.Dispose();
			Dictionary<int, int> counts = new Dictionary<int, int>();
			foreach (int delta in deltas)
			{
				if (counts.ContainsKey(delta))
				{
					counts[delta]++;
				}
				else
				{
					counts.Add(delta, 1);
				}
			}
			// The most frequent delta wins, and deltas[0] is kept unless another delta occurs
			// strictly more often. For example, 882 seen eight times and 1764 seen twice gives
			// 882.
			int detectedSize = deltas[0];
			foreach (int candidate in counts.Keys)
			{
				if (counts[candidate] > counts[detectedSize])
				{
					detectedSize = candidate;
				}
			}
			return detectedSize;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartCapture()
		{
			// running is set and starting is cleared before the epoch wait. If the epoch is not
			// signalled within 2 seconds, running is cleared again and the exception is thrown
			// before the buffer starts.
			this.running   = true;
			this.starting = false;
			if (this.epoch != null &&
				!this.epoch.WaitOne(2000))
			{
				this.running = false;
				throw new TimeoutException("Timed out waiting for epoch");
			}
			// The reader begins at block 0 and waits until the writer reaches block 1, that is,
			// until block 0 is complete.
			this.readBlock = 0;
			this.expectedBlock = 1;
			this.captureBuffer.Start(true);
			int readCursor;
			this.captureBuffer.GetCurrentPosition(out readCursor, out readCursor);
			this.captureBuffer.GetCurrentPosition(out readCursor, out readCursor);
			if (this.expectedBlock >= 64)
			{
				this.expectedBlock -= 64;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopCapture()
		{
			try
			{
				// Exceptions while releasing are ignored, so that running and stopping are still
				// cleared below.
				if (this.captureBuffer != null)
				{
					this.captureBuffer.Stop();
					this.captureBuffer.Dispose();
					this.captureBuffer = null;
				}
				if (this.host != null)
				{
					// A null buffer tells the host that capture is gone.
					this.host.SetCaptureBuffer(this.bufferDescription, null);
				}
			}
			catch (Exception)
			{
			}
			this.running = false;
			this.stopping = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCapture(Microsoft.DirectX.DirectSound.Capture newCapture)
		{
			if (this.capture != null)
			{
				// While a capture thread is still running, it is asked to stop, and this call
				// spins until running drops, so the device is not disposed while the loop still
				// reads from it.
				if (this.running &&
					this.captureThread != null &&
					this.captureThread.IsAlive)
				{
					this.stopRequested = true;
					while (this.running)
					{
					}
				}
				this.capture.Dispose();
			}
			this.capture = newCapture;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CaptureLoop()
		{
			try
			{
				ThreadingHelper.SetThreadPriority(15);
				// The thread creates its own buffer, so asynchronous callers do not call Measure
				// first.
				this.Measure();
				this.StartCapture();
				// Each pass reads at most one block, with a 1 ms pause between passes.
				while (!this.stopRequested)
				{
					this.ReadStatus();
					Thread.Sleep(1);
				}
			}
			catch (Exception ex)
			{
				// On failure starting is cleared so that a waiting Stop is not blocked. The
				// StopCapture after the catch then finds a null buffer and only clears the host
				// and the flags again.
				this.starting = false;
				this.StopCapture();
				Diagnostics.Trace.WriteLine("Network runtime aborted. " + ex.Message);
			}
			this.StopCapture();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AppendData(byte[] data, bool lagging)
		{
			int offset = 0;
			while (offset < data.Length)
			{
				// Each pass copies as much as fits. For example, with 4000 bytes held and an
				// 882-byte block, 96 bytes complete the chunk and DataReady fires; the remaining
				// 786 bytes start the next chunk.
				int count = Math.Min(this.outputBuffer.Length - this.outputFill, data.Length - offset);
				Array.Copy(data, offset, this.outputBuffer, this.outputFill, count);
				this.outputFill += count;
				offset += count;
				if (this.outputFill == this.outputBuffer.Length)
				{
					if (this.DataReady != null)
					{
						// The lagging flag passed on is that of the block completing the chunk,
						// even when earlier bytes in the chunk came from blocks read on time.
						this.DataReady(this.outputBuffer, lagging);
					}
					this.outputFill = 0;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsCursorInRange(int cursor, int startBlock, int blockCount)
		{
			// A window that runs past block 63 is split into a tail piece and a piece wrapped to
			// the start of the ring; for example, startBlock 10 with 60 blocks checks blocks 10 to
			// 63 and then 0 to 5.
			if (startBlock + blockCount > 64)
			{
				return AudioCaptureDevice.IsCursorInRange(cursor, startBlock, 64 - startBlock) ||
				       AudioCaptureDevice.IsCursorInRange(cursor, 0, blockCount - (64 - startBlock));
			}
			// bufferSize / 64 equals blockSize, so this compares the cursor's byte offset with
			// block boundaries.
			return cursor >= AudioCaptureDevice.bufferSize / 64 * startBlock &&
			       cursor < AudioCaptureDevice.bufferSize / 64 * (startBlock + blockCount);
		}

		private static readonly WaveFormat CaptureFormat;

		/// <summary>
		/// Bytes per block, shared by all instances; 0 until the first Initialize.
		/// </summary>
		private static int blockSize;

		private readonly int autoDisposeId;

		private Microsoft.DirectX.DirectSound.Capture capture;

		private CaptureBuffer captureBuffer;

		private static int bufferSize;

		/// <summary>
		/// Read across threads by the wait in SetCapture and by IsMeasuring.
		/// </summary>
		private volatile bool running;

		/// <summary>
		/// Set by Stop or SetCapture and polled by CaptureLoop.
		/// </summary>
		private bool stopRequested;

		private Thread captureThread;

		private CaptureBufferDescription bufferDescription;

		private readonly CaptureBufferHost host;

		private volatile EventWaitHandle epoch;

		private readonly byte[] outputBuffer;

		/// <summary>
		/// Bytes of outputBuffer filled so far, from 0 up to 4096.
		/// </summary>
		private int outputFill;

		/// <summary>
		/// Index, from 0 to 63, of the next block to read.
		/// </summary>
		private int readBlock;

		/// <summary>
		/// Block the write cursor must reach before readBlock is read.
		/// </summary>
		private int expectedBlock;

		private bool asynchronous;

		private string deviceName;

		/// <summary>
		/// True from the start of Start until StartCapture runs; Stop waits while it is set.
		/// </summary>
		private bool starting;

		/// <summary>
		/// True while a Stop is in progress; Start waits while it is set.
		/// </summary>
		private bool stopping;

		private IVolumeControl volumeControl;
	}
}
