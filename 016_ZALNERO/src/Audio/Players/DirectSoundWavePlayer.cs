/*
 * Streams 16-bit stereo PCM from a caller-supplied stream to a DirectSound output device through a
 * looping secondary buffer split into three equal blocks. The static constructor fixes the format
 * and measures BlockSize once per process by watching how far a test buffer's play cursor
 * advances. One of the Initialize overloads must pick a device before PlayWave, which prefills two
 * blocks and starts a high-priority thread that refills a block each time the write cursor moves
 * into the next one. Stop or Dispose flags that thread and waits for it. On a normal exit the
 * thread disposes both the buffer and the device, so Initialize is needed again before the next
 * PlayWave.
 */
using System;
using Microsoft.DirectX.DirectSound;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Audio.DuplexBuffers;

namespace Audio.Players
{
    internal class DirectSoundWavePlayer : ZALNERO.Magnum.Hardware.MagnumHardwareControl.Sound.ISoundPlayer, IDisposable
    {
        /// <summary>
        /// Shared 44100 Hz, 16-bit, 2-channel PCM format, built once in the static constructor and
        /// used by every playback and test buffer.
        /// </summary>
        private static readonly WaveFormat playbackFormat;
        /// <summary>
        /// Size in bytes of one of the three ring blocks, measured once by MeasureBlockSize before
        /// any instance exists.
        /// </summary>
        internal static readonly int BlockSize;

        // Events
        public event ZALNERO.Magnum.Hardware.MagnumHardwareControl.Sound.SoundInterruptedDelegate SoundInterrupted;

        // Fields
        private Device device;
        private SecondaryBuffer playbackBuffer;
        /// <summary>
        /// Volatile so the playback thread's polling loop sees a Stop request made on another
        /// thread.
        /// </summary>
        private volatile bool stopRequested;
        /// <summary>
        /// Set true by the playback thread only after Play succeeds, and set false by Stop.
        /// </summary>
        private bool isPlaying;
        private Thread playbackThread;
        private readonly Control cooperativeControl;
        private Stream sourceStream;
        private readonly int autoDisposeId;
        /// <summary>
        /// Zero selects the default device and 1 means no device. -1 changes the playback thread's
        /// name.
        /// </summary>
        private long deviceSerial;
        private int writeCounter;
        private readonly CaptureBufferHost captureHost;
        private string deviceName;

        // Methods
        internal DirectSoundWavePlayer(CaptureBufferHost host)
        {
            // Kept for the lifetime of the player as the window handle that Initialize(string)
            // passes to SetCooperativeLevel.
            this.cooperativeControl = new Control();
            this.captureHost = host;
            // The returned id is what Dispose later uses to unregister this instance.
            this.autoDisposeId = ZenveNo.Logic.Tools.AutoDispose.Add(this);
        }

        /// <summary>
        /// Null before the first PlayWave and after the playback thread has shut down.
        /// </summary>
        internal SecondaryBuffer GetPlaybackBuffer()
        {
            return this.playbackBuffer;
        }

        /// <summary>
        /// Finds the granularity at which the device moves its play cursor and rounds it up into a
        /// block size.
        /// </summary>
        private static int MeasureBlockSize()
        {
            DevicesCollection devices = new DevicesCollection();
            if (devices.Count == 1)
            {
                // A single device whose driver GUID matches the resource-table GUID gets a fixed
                // 1024-byte block without measuring.
                if (devices[0].DriverGuid.Equals(new Guid(ResourceStrings.StringTable.GetString(1006))))
                {
                    return 0x400;
                }
            }
            Device testDevice = new Device(devices[0].DriverGuid);
            testDevice.SetCooperativeLevel(new Control(), CooperativeLevel.Priority);
            // The test buffer holds 44100 bytes. At 176400 bytes per second that is a quarter
            // second, long enough for 21 cursor moves.
            SecondaryBuffer testBuffer = new SecondaryBuffer(new BufferDescription { Format = DirectSoundWavePlayer.playbackFormat, DeferLocation = true, GlobalFocus = true, BufferBytes = 0xac44, ControlPositionNotify = true }, testDevice);
            testBuffer.Play(0, BufferPlayFlags.Looping | BufferPlayFlags.LocateInSoftware);
            int lastPosition = 0;
            int sampleIndex = -1;
            int[] steps = new int[0x14];
            while (sampleIndex < 20)
            {
                int playPosition;
                int writePosition;
                testBuffer.GetCurrentPosition(out playPosition, out writePosition);
                // The first change only sets a baseline, because the cursor may be caught partway
                // through a step. The next 20 changes are recorded as differences, so no recorded
                // step is ever zero.
                if (lastPosition != playPosition)
                {
                    if (sampleIndex == -1)
                    {
                        sampleIndex++;
                        lastPosition = playPosition;
                    }
                    else
                    {
                        steps[sampleIndex++] = playPosition - lastPosition;
                        lastPosition = playPosition;
                    }
                }
                Thread.Sleep(1);
            }
            testBuffer.Stop();
            testBuffer.Dispose();
            testDevice.Dispose();
            // Histogram of step sizes, so that an odd step such as the one taken when the cursor
            // wraps around the buffer does not decide the result.
            Dictionary<int, int> stepCounts = new Dictionary<int, int>();
            foreach (int step in steps)
            {
                if (stepCounts.ContainsKey(step))
                {
                    stepCounts[step]++;
                    continue;
                }
                stepCounts.Add(step, 1);
            }
            int mostFrequentStep = steps[0];
            foreach (int step in stepCounts.Keys)
            {
                // Strict greater-than keeps steps[0] on a tie.
                if ((stepCounts[step] > stepCounts[mostFrequentStep]) && (step != 0))
                {
                    mostFrequentStep = step;
                }
            }
            // Rounds up to the next multiple of the step strictly above 4096. For example, a step
            // of 1764 gives (2 + 1) * 1764 = 5292, and a step of 1024 gives 5 * 1024 = 5120.
            return ((0x1000 / mostFrequentStep) + 1) * mostFrequentStep;
        }

        public void Initialize(string name)
        {
            this.deviceSerial = 0L;
            this.deviceName = name;
            DevicesCollection devices = new DevicesCollection();
            for (int i = 0; i < devices.Count; i++)
            {
                // Matching is a case-insensitive substring test and the loop does not break, so
                // when several devices match, the last one becomes this.device.
                if (devices[i].Description.ToLowerInvariant().Contains(name.ToLowerInvariant()))
                {
                    this.device = new Device(devices[i].DriverGuid);
                }
            }
            if (this.device == null)
            {
                throw new ArgumentException(ResourceStrings.StringTable.GetString(1082) + name + ResourceStrings.StringTable.GetString(1104));
            }
            // Uses the instance control, whereas the serial overload passes a fresh Control.
            this.device.SetCooperativeLevel(this.cooperativeControl, CooperativeLevel.Priority);
        }

        public void Initialize(long serial)
        {
            this.deviceSerial = serial;
            if (this.device != null)
            {
                this.device.Dispose();
                this.device = null;
            }
            // Serial 1 deliberately leaves the player with no device and does not throw.
            if (this.deviceSerial == 1L)
            {
                this.device = null;
                return;
            }
            if (this.deviceSerial == 0L)
            {
                ZenveNo.AudioControl.SoundSetup setup = new ZenveNo.AudioControl.SoundSetup();
                DevicesCollection devices = new DevicesCollection();
                for (int i = 0; i < devices.Count; i++)
                {
                    // Unlike the name overload, this match is case-sensitive and stops at the
                    // first hit. It stores the description lowercased.
                    if (devices[i].Description.Contains(setup.DefaultSoundPlayBackDevice))
                    {
                        this.device = new Device(devices[i].DriverGuid);
                        this.deviceName = devices[i].Description.ToLowerInvariant();
                        break;
                    }
                }
            }
            else
            {
                foreach (DeviceInformation info in new DevicesCollection())
                {
                    Guid driverGuid = info.DriverGuid;
                    // Other serials are compared against a serial derived from each driver GUID,
                    // and the first match wins.
                    if (ZALNERO.Magnum.Hardware.MagnumHardwareControl.InteropTools.GetSerialFromDirectSoundGuid(driverGuid, 6, 0) == this.deviceSerial)
                    {
                        this.device = new Device(driverGuid);
                        this.deviceName = info.Description;
                        break;
                    }
                }
            }
            if (this.device == null)
            {
                throw new Exception(ResourceStrings.StringTable.GetString(1130));
            }
            this.device.SetCooperativeLevel(new Control(), CooperativeLevel.Priority);
        }

        public void PlayWave(Stream stream)
        {
            // The stream is swapped even while playing, so a running loop reads its next refill
            // from the new stream instead of starting a second loop.
            this.sourceStream = stream;
            if (this.isPlaying)
            {
                return;
            }
            BufferDescription description = new BufferDescription();
            description.Format = DirectSoundWavePlayer.playbackFormat;
            description.DeferLocation = true;
            description.GlobalFocus = true;
            // Three blocks form the ring. The loop refills one block while the other two hold
            // queued data.
            description.BufferBytes = DirectSoundWavePlayer.BlockSize * 3;
            description.ControlPositionNotify = true;
            object bufferLock = this;
            lock (bufferLock)
            {
                this.playbackBuffer = new SecondaryBuffer(description, this.device);
            }
            if (this.captureHost != null)
            {
                // Lets the capture side see the same buffer description and buffer.
                this.captureHost.SetPlaybackBuffer(description, this.playbackBuffer);
            }
            // Prefills blocks 0 and 1 from the stream. Block 2 is cleared to silence by the
            // playback thread before Play.
            this.playbackBuffer.Write(0, this.sourceStream, DirectSoundWavePlayer.BlockSize, LockFlag.None);
            this.playbackBuffer.Write(DirectSoundWavePlayer.BlockSize, this.sourceStream, DirectSoundWavePlayer.BlockSize, LockFlag.None);
            this.stopRequested = false;
            object threadLock = this;
            lock (threadLock)
            {
                this.playbackThread = new Thread(new ThreadStart(this.PlaybackLoop));
                this.playbackThread.Name = ResourceStrings.StringTable.GetString(1192) + ((this.deviceSerial == -1L) ? ResourceStrings.StringTable.GetString(1250) : ResourceStrings.StringTable.GetString(1234));
                this.playbackThread.Priority = ThreadPriority.Highest;
                this.playbackThread.Start();
            }
        }

        public void Stop()
        {
            this.StopPlaybackThread();
            // The thread has already been joined at this point, so isPlaying cannot be set back to
            // true by it afterwards.
            this.isPlaying = false;
            if (this.SoundInterrupted != null)
            {
                this.SoundInterrupted();
            }
        }

        /// <summary>
        /// Maps a byte offset to its block. With a BlockSize of 5292, offset 6000 gives block 1,
        /// and any offset of 15876 or more gives -1.
        /// </summary>
        private static int GetBlockIndex(int position)
        {
            for (int block = 0; block < 3; block++)
            {
                if (position < ((block + 1) * DirectSoundWavePlayer.BlockSize))
                {
                    return block;
                }
            }
            return -1;
        }

        /// <summary>
        /// Steps back one block around the ring, so block 0 maps to 2.
        /// </summary>
        private static int GetPreviousBlock(int block)
        {
            int previous = block - 1;
            if (previous < 0)
            {
                previous += 3;
            }
            return previous;
        }

        private void StopPlaybackThread()
        {
            Thread thread = this.playbackThread;
            if (thread != null)
            {
                this.stopRequested = true;
                // Join blocks until PlaybackLoop notices stopRequested, which takes at most about
                // one millisecond of polling plus any refill in progress.
                thread.Join();
                this.playbackThread = null;
            }
        }

        private void PlaybackLoop()
        {
            // Raises the OS-level priority on top of the Highest managed priority set by PlayWave.
            ZenveNo.CommonTools.ThreadingTools.ThreadingHelper.SetThreadPriority(15);
            try
            {
                // Clears the third block of the ring with silence before playing.
                byte[] silence = new byte[DirectSoundWavePlayer.BlockSize];
                this.playbackBuffer.Write(DirectSoundWavePlayer.BlockSize * 2, silence, LockFlag.None);
                this.playbackBuffer.Play(0, BufferPlayFlags.Looping | BufferPlayFlags.LocateInSoftware);
                this.isPlaying = true;
                int block = 0;
                while (!this.stopRequested)
                {
                    // Polls every millisecond until the write cursor moves into a different block.
                    while (!this.stopRequested)
                    {
                        int playPosition;
                        int writePosition;
                        this.playbackBuffer.GetCurrentPosition(out playPosition, out writePosition);
                        if (block != DirectSoundWavePlayer.GetBlockIndex(writePosition))
                        {
                            block = DirectSoundWavePlayer.GetBlockIndex(writePosition);
                            break;
                        }
                        Thread.Sleep(1);
                    }
                    lock (this)
                    {
                        // Rechecks under the lock so that a Stop arriving during the wait causes
                        // no further read from the stream.
                        if (this.stopRequested)
                        {
                            break;
                        }
                        // Refills the block the write cursor has just left. When the cursor moves
                        // from block 0 into block 1, block 0 receives the next BlockSize bytes.
                        this.playbackBuffer.Write(DirectSoundWavePlayer.GetPreviousBlock(block) * DirectSoundWavePlayer.BlockSize, this.sourceStream, DirectSoundWavePlayer.BlockSize, LockFlag.None);
                        this.writeCounter = this.writeCounter >> 2;
                    }
                }
                // Runs only on a requested stop. Both buffer and device are released and nulled,
                // so GetPlaybackBuffer returns null afterwards.
                lock (this)
                {
                    if (this.playbackBuffer != null)
                    {
                        this.playbackBuffer.Stop();
                        this.playbackBuffer.Dispose();
                        this.playbackBuffer = null;
                    }
                    if (this.device != null)
                    {
                        this.device.Dispose();
                        this.device = null;
                    }
                }
            }
            catch (BufferLostException)
            {
            }
        }

        /// <summary>
        /// Unregisters first, then stops, which also raises SoundInterrupted.
        /// </summary>
        public void Dispose()
        {
            ZenveNo.Logic.Tools.AutoDispose.Remove(this.autoDisposeId);
            this.Stop();
        }

        internal static WaveFormat CreatePlaybackFormat()
        {
            WaveFormat format = new WaveFormat();
            format.BitsPerSample = 0x10;
            format.Channels = 2;
            format.BlockAlign = 4;
            format.FormatTag = WaveFormatTag.Pcm;
            format.SamplesPerSecond = 0xac44;
            // 4 bytes per frame times 44100 frames per second gives 176400 bytes per second.
            format.AverageBytesPerSecond = format.BlockAlign * format.SamplesPerSecond;
            return format;
        }

        static DirectSoundWavePlayer()
        {
            EmbeddedResources.ResourceLoader.EnsureInitialized();
            DirectSoundWavePlayer.playbackFormat = DirectSoundWavePlayer.CreatePlaybackFormat();
            // Runs after the format is set, because the measurement buffer uses playbackFormat.
            DirectSoundWavePlayer.BlockSize = DirectSoundWavePlayer.MeasureBlockSize();
        }

        // Properties
        public string DeviceName
        {
            get
            {
                return this.deviceName;
            }
        }

        /// <summary>
        /// Fixed at 6144 whatever the measured BlockSize is.
        /// </summary>
        public int Delay
        {
            get
            {
                return 0x1800;
            }
        }

        public IList<string> PlaybackDevices
        {
            // Enumerates the devices again on every read, so the list reflects devices present at
            // that moment.
            get
            {
                List<string> names = new List<string>();
                foreach (DeviceInformation info in new DevicesCollection())
                {
                    names.Add(info.Description);
                }
                return names;
            }
        }

        public bool IsPlaying
        {
            get
            {
                return this.isPlaying;
            }
        }
    }
}
