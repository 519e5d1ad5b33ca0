/*
 * Opens a 16-bit, 44.1 kHz mono or stereo WAV file as an audio source and derives per-channel RMS
 * level, a peak-based gain, and two per-channel value arrays produced by
 * SpectrumAnalyzer.AverageSpectra. Assigning FilePath drives all of it: the RIFF, fmt and data
 * headers are read in sequence, the data chunk is wrapped in a sub-stream, and then the level and
 * the calibration arrays are computed. Both results are cached in files beside the WAV (a binary
 * ".ampl" file and an XML file) and reused when they load. Sound is pulled through
 * RequestSoundHandler, which rewinds at the end of the data and expands mono to interleaved
 * stereo; the AudioSource overrides forward to the per-channel getters.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Media;
using System.Security.Permissions;
using System.IO;

using ZenveNo.HardwareControl.Hardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.Logic.Tools;
using ZenveNo.Logic.Tools.IO;
using ZenveNo.XmlTools;
using System.Xml;
using Spectrum;
using Streams;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;

namespace Audio.Hrtf
{
    class HrtfSource : SampleSequencing.AudioSource
    {
        /// <summary>
        /// XML element, attribute and path names used by LoadImpulseResponses and
        /// WriteImpulseResponses; CHANNEL_PATH_FORMAT receives the size and the channel index as
        /// its two format arguments.
        /// </summary>
        private const string VALUES_PATH = "";
        private const string SPECTRUM_ELEMENT = "";
        private const string SIZE_ATTRIBUTE = "";
        private const string SPECTRUM_ATTRIBUTE_1 = "";
        private const string SPECTRUM_VALUE_1 = "";
        private const string SPECTRUM_ATTRIBUTE_2 = "";
        private const string SPECTRUM_VALUE_2 = "";
        private const string CHANNEL_ATTRIBUTE = "";
        private const string CHANNEL_PATH_FORMAT = "";
        private const string VALUE_ELEMENT = "";

        private string filePath;
        private RiffHeaderReader riffHeader;
        private FmtChunkReader fmtChunk;
        private DataChunkReader dataChunk;
        private FileStream fileStream;
        private Stream readStream;
        /// <summary>
        /// Per-channel RMS level, index 0 for CHANNEL1 and 1 for CHANNEL2; for mono files both
        /// entries hold the same value.
        /// </summary>
        private double[] soundValue = new double[2];
        /// <summary>
        /// Scratch buffer for mono reads in Read; it grows when a request needs more than 4096
        /// bytes and is never shrunk.
        /// </summary>
        private byte[] buffer;
        /// <summary>
        /// Two arrays, one per channel, either loaded from the calibration XML or computed by
        /// determineCalibration.
        /// </summary>
        private double[][] calibrationValue;
        /// <summary>
        /// Number of frames in the data chunk, which is also the length passed to
        /// SpectrumAnalyzer.AverageSpectra.
        /// </summary>
        private int sampleCount;

        public HrtfSource ()
        {
            soundValue[0] = soundValue[1] = 0;
            buffer = new byte[4096];
            riffHeader = new RiffHeaderReader();
            fmtChunk = new FmtChunkReader();
            dataChunk = new DataChunkReader();
        }

        public string FilePath
        {
            get { return filePath; }
            set
            {
                soundValue[0] = soundValue[1] = 0;
                filePath = value;

                // filePath is assigned before anything else because the sidecar paths used later
                // are built from FilePath.
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                // The three header reads must run in this order: each one starts where the
                // previous one left the stream, and ReadDataHeader leaves it at the first data
                // byte.
                riffHeader.ReadHeader(fileStream);

                fmtChunk.ReadFmtChunk(fileStream);

                dataChunk.ReadDataHeader(fileStream);

                // Anything other than 16-bit, 44100 Hz, one or two channels is rejected before any
                // stream or cached value is built.
                if ((fmtChunk.Channels > 2) || (fmtChunk.BitsPerSample != 16) || (fmtChunk.SampleRate != 44100))
                {
                    throw new ArgumentException(HrDefine.WRONG_SOUND_FORMAT);
                }

                // The sub-stream starts at the current position, which is the first sample byte,
                // so position 0 of readStream is the start of the audio.
                readStream = new SubStream(fileStream, fileStream.Position, dataChunk.DataSize);
                readStream = new CircularStream(readStream);

                // Frames = bytes / channels / 2 bytes per sample; for example, 88200 bytes of
                // stereo data give 88200 / 2 / 2 = 22050 frames.
                sampleCount = (int)(dataChunk.DataSize / fmtChunk.Channels) / 2;

                // Level must be computed before calibration; both rely on readStream, and
                // calibration reads sound through RequestSoundHandler.
                determineMaximumSoundLevel();
                determineCalibration();
            }
        }

        /// <summary>
        /// Returns the stored array itself, so callers see and share the same instance kept in
        /// calibrationValue.
        /// </summary>
        public double[] GetImpulseResponse(SignalType type)
        {
            switch (type)
            {
                case SignalType.CHANNEL1:
                    return calibrationValue[0];
                case SignalType.CHANNEL2:
                    return calibrationValue[1];
                default:
                    throw new ArgumentException(HrDefine.UNKNOWN_CHANNEL);
            }
        }

        /// <summary>
        /// Requires a file to have been assigned; otherwise it throws rather than returning the
        /// initial zeros.
        /// </summary>
        public double GetPeak(SignalType type)
        {
            if (FilePath == null)
            {
                throw new ArgumentException(HrDefine.NO_SOUND_ERROR);
            }
            switch (type)
            {
                case SignalType.CHANNEL1:
                    return soundValue[0];
                case SignalType.CHANNEL2:
                    return soundValue[1];
                default:
                    throw new ArgumentException(HrDefine.UNKNOWN_CHANNEL);
            }
        }

        /// <summary>
        /// Returns the gain that scales the channel's absolute peak up to 32767, as computed in
        /// determineMaximumSoundLevel or restored from the ".ampl" file.
        /// </summary>
        public double GetScale(SignalType type)
        {
            if (FilePath == null)
            {
                throw new ArgumentException(HrDefine.NO_SOUND_ERROR);
            }
            switch (type)
            {
                case SignalType.CHANNEL1:
                    return scale[0];
                case SignalType.CHANNEL2:
                    return scale[1];
                default:
                    throw new ArgumentException(HrDefine.UNKNOWN_CHANNEL);
            }
        }

        /// <summary>
        /// Each access creates a new delegate bound to RequestSoundHandler on this instance.
        /// </summary>
        public RequestSoundDelegate GetSoundRequestHandler
        {
            get
            {
                return new RequestSoundDelegate(RequestSoundHandler);
            }
        }

        public int FrameCount
        {
            get { return sampleCount; }
        }

        /// <summary>
        /// Rewinds to the first sample of the data chunk, not to the start of the file; it does
        /// nothing until a file has been assigned.
        /// </summary>
        public override void Reset()
        {
            if (readStream != null)
            {
                readStream.Position = 0;
            }
        }

        public override double GetLevel(SignalType type)
        {
            return GetPeak(type);
        }

        public override double GetGain(SignalType type)
        {
            return GetScale(type);
        }

        public override RequestSoundDelegate GetSoundRequest()
        {
            return GetSoundRequestHandler;
        }

        public override double[] GetSamples(SignalType type)
        {
            return GetImpulseResponse(type);
        }

        /// <summary>
        /// Expects exactly SAMPLE_GET_COUNT value nodes for channel 0 and for channel 1 under the
        /// size-1024 spectrum path, and returns null if either count differs; XML parse errors
        /// propagate to the caller.
        /// </summary>
        internal static double[][] LoadImpulseResponses(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            // Clearing the resolver stops the loader from fetching external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(stream);
            int size = 1024;
            XmlNodeList leftNodes = XmlHelper.SelectNodes(doc.DocumentElement, GetChannelPath(size, 0) + VALUES_PATH);
            XmlNodeList rightNodes = XmlHelper.SelectNodes(doc.DocumentElement, GetChannelPath(size, 1) + VALUES_PATH);
            if (leftNodes.Count != SAMPLE_GET_COUNT)
            {
                return null;
            }
            if (rightNodes.Count != SAMPLE_GET_COUNT)
            {
                return null;
            }
            return new double[][] { ReadValues(leftNodes), ReadValues(rightNodes) };
        }

        /// <summary>
        /// For each channel, looks up the size-1024 spectrum element and creates it with its size,
        /// spectrum and channel attributes if it is missing, then appends one value child per
        /// entry.
        /// </summary>
        internal static void WriteImpulseResponses(double[][] values, XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            for (int channel = 0; channel < values.Length; channel++)
            {
                XmlElement element = XmlHelper.SelectSingleNode(root, GetChannelPath(1024, channel));
                if (element == null)
                {
                    element = XmlHelper.AddElement(root, SPECTRUM_ELEMENT);
                    element.SetAttribute(SIZE_ATTRIBUTE, XmlConvert.ToString(1024));
                    element.SetAttribute(SPECTRUM_ATTRIBUTE_1, SPECTRUM_VALUE_1);
                    element.SetAttribute(SPECTRUM_ATTRIBUTE_2, SPECTRUM_VALUE_2);
                    element.SetAttribute(CHANNEL_ATTRIBUTE, XmlConvert.ToString(channel));
                }
                WriteValues(element, values[channel]);
            }
        }

        /// <summary>
        /// Measured over the frames up to the last one with a non-zero sample, so trailing silence
        /// does not lower the RMS. Example for stereo: lastNotZero 9 gives half 10, and sumL 1000
        /// gives soundValue[0] = sqrt(1000 / 10) = 10; maxL 16384 gives scale[0] = 32767 / 16384,
        /// about 2.0.
        /// </summary>
        void determineMaximumSoundLevel()
        {
            // A valid ".ampl" file replaces the whole scan, including the scale values.
            if (this.tryRestoreAmplification())
            {
                return;
            }

            int lastNotZero = -1;
            soundValue[0] = 0; soundValue[1] = 0;
            scale[0] = 0; scale[1] = 0;

            BinaryReader stream = new BinaryReader(readStream);

            // Each iteration reads two 16-bit values, so the loop covers DataSize / 4 pairs; in
            // mono files each pair is two consecutive samples, not left and right.
            int dataLen = (int)dataChunk.DataSize / 4;
            long sumL = 0;
            long sumR = 0;
            long maxL = 0;
            long maxR = 0;
            for (int i = 0; i < dataLen; ++i)
            {
                // The cast to long before Math.Abs keeps -32768 from failing and keeps the squared
                // sums from overflowing per sample.
                long l = Math.Abs((long)stream.ReadInt16());
                long r = Math.Abs((long)stream.ReadInt16());
                if (l != 0 || r != 0)
                {
                    lastNotZero = i;
                    sumL += l*l;
                    sumR += r*r;
                    if (l > maxL) 
                        maxL = l;
                    if (r > maxR) 
                        maxR = r;
                }
            }
            int half = lastNotZero + 1;
            // A data chunk with only zero samples has no level to measure and is rejected.
            if (lastNotZero == -1)
            {
                // Ошибка
                throw new ArgumentException(HrDefine.INCORRECT_PCM);
            }
            else
            {
                if (fmtChunk.Channels == 2)
                {
                    soundValue[0] = Math.Sqrt(sumL / half);
                    soundValue[1] = Math.Sqrt(sumR / half);
                }
                else
                {
                    // In mono both values of each pair are samples of one channel, so the count is
                    // doubled and both sums pool into one RMS and one peak.
                    half *= 2;
                    soundValue[0] = Math.Sqrt((sumL + sumR) / half);
                    soundValue[1] = soundValue[0];
                    maxL = maxR = Math.Max(maxL, maxR);
                }
            }
            // After the zero check above at least one peak is non-zero, so each divisor falls back
            // to the other channel's peak when its own is zero.
            scale[0] = maxShortValue / (maxL > 0 ? maxL : maxR);
            scale[1] = maxShortValue / (maxR > 0 ? maxR : maxL);
            this.saveAmplification();

        }

        /// <summary>
        /// The cache file holds 33 bytes: a format byte followed by four doubles. A 32-byte file is
        /// given format 0 and, like any format other than 2 or any other length, makes the caller
        /// recompute.
        /// </summary>
        private bool tryRestoreAmplification()
        {
            string path = FilePath + ".ampl";
            if( !File.Exists(path) )
                return false;
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(stream);
            byte format;
            switch (stream.Length)
            {
                case 32:
                    // First format
                    format = 0;
                    break;
                case 33:
                    // Second format
                    format = reader.ReadByte();
                    break;
                default:
                    // Either old or invalid format
                    stream.Close();
                    return false;
            }
            switch (format)
            {
                case 2:
                    // Second format
                    soundValue[0] = reader.ReadDouble();
                    soundValue[1] = reader.ReadDouble();
                    scale[0] = reader.ReadDouble();
                    scale[1] = reader.ReadDouble();
                    // Close file
                    stream.Close();
                    return true;
            }
            // Close file
            stream.Close();
            // Let the code regenerate value
            return false;
        }

        /// <summary>
        /// Writes format byte 2, then both RMS values, then both scales, which is the 33-byte
        /// layout tryRestoreAmplification accepts. Errors are only traced, so a failed write just
        /// means recomputing next time.
        /// </summary>
        private void saveAmplification()
        {
            string path = FilePath + ".ampl";

            FileStream stream = null;
            try
            {
                stream = new FileStream(path, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write((byte)2);
                writer.Write(soundValue[0]);
                writer.Write(soundValue[1]);
                writer.Write(scale[0]);
                writer.Write(scale[1]);
            }
            catch (Exception e)
            {
                Trace.WriteLine(ErrorLogger.GetError("Ошибка при сохранении амлитуды", e));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Returns true only when calibrationValue is non-null after the attempt; load failures are
        /// traced, not rethrown.
        /// </summary>
        private bool tryRestoreCalibration()
        {
            string path = FilePath + HrDefine.CALIBRATION_FILE_EXT;
            if (!File.Exists(path))
                return false;

            FileStream stream = null;
            try
            {
                stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                calibrationValue = LoadImpulseResponses(stream);
            }
            catch (Exception e)
            {
                Trace.WriteLine(ErrorLogger.GetError("Невозможно получить данные откалибровки", e));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return null != calibrationValue;
        }

        /// <summary>
        /// Merges into an existing calibration XML if present, otherwise starts a new document;
        /// write errors are traced, not rethrown.
        /// </summary>
        private void saveCalibration()
        {
            string path = FilePath + HrDefine.CALIBRATION_FILE_EXT;

            FileStream stream = null;
            try
            {
                XmlDocument doc;
                if (File.Exists(path))
                {
                    doc = new XmlDocument();
                    doc.XmlResolver = null;
                    // The existing file must be loaded before the FileMode.Create stream below is
                    // opened, because that open truncates the file.
                    doc.Load(path);
                }
                else
                {
                    doc = XmlHelper.CreateDocument(HrDefine.QUIESCENT_RESULT, HrDefine.VERSION, HrDefine.VERSION_NUMBER);
                }
                stream = new FileStream(path, FileMode.Create);
                WriteImpulseResponses(calibrationValue, doc);
                doc.Save(stream);
            }
            catch (Exception e)
            {
                Trace.WriteLine(ErrorLogger.GetError("Ошибка при сохранении калибровки", e));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Number of values per channel that LoadImpulseResponses requires and ReadValues
        /// allocates.
        /// </summary>
        const int SAMPLE_GET_COUNT = 512;
        const double maxShortValue = 32767;
        /// <summary>
        /// Per-channel gain, index 0 for CHANNEL1 and 1 for CHANNEL2.
        /// </summary>
        double[] scale = new double[2];							// Коэфф. масштабирования
        /// <summary>
        /// Always tries to fill the whole request: if the first read ends short, it rewinds to the
        /// first sample and reads the rest at the same offset. For example, with a 4096-byte
        /// request and 1000 bytes read, it rewinds and reads 3096 bytes into offset 1000.
        /// </summary>
        private void RequestSoundHandler(byte[] data)
        {
            int sampleCount = data.Length;
            int readCount = Read(data, 0, sampleCount);
            if (readCount < sampleCount)
            {
                readStream.Position = 0;
                sampleCount -= readCount;
                readCount = Read(data, readCount, sampleCount);
            }
        }

        /// <summary>
        /// Count is in output bytes, which are always interleaved stereo. For mono, count / 2
        /// source bytes are read and each 2-byte sample is written twice; for example, bytes b0 b1
        /// b2 b3 become b0 b1 b0 b1 b2 b3 b2 b3. The return value is likewise in output bytes.
        /// </summary>
        private int Read(byte[] data, int offset, int count)
        {
            if (fmtChunk.Channels == 1)
            {
                // Моно
                int newCount = count / 2;
                if (buffer.Length < newCount)
                {
                    buffer = new byte[newCount];
                }
                int readCount = readStream.Read(buffer, 0, newCount);

                int ioffset = offset;
                for (int i = 0; i < newCount; ++i)
                {
                    data[ioffset] = buffer[i];
                    data[ioffset + 2] = buffer[i];

                    // The second increment moves to the high byte of the same sample, so the loop
                    // advances two source bytes and four output bytes per pass.
                    ++i;
                    data[ioffset + 1] = buffer[i];

                    data[ioffset + 3] = buffer[i];
                    ioffset += 4;
                }
                return readCount * 2;
            }
            else
            {
                int d = readStream.Read(data, offset, count);
                return d;
            }
        }

        /// <summary>
        /// Computes the arrays by pulling sound through RequestSoundHandler for sampleCount frames,
        /// then stores them for later loads; cached arrays skip both steps.
        /// </summary>
        private void determineCalibration()
        {
            if (tryRestoreCalibration())
            {
                return;
            }

            Stopwatch totalStopwatch = new Stopwatch();
            Stopwatch trackStopwatch = new Stopwatch();
            totalStopwatch.Start();
            calibrationValue = SpectrumAnalyzer.AverageSpectra(GetSoundRequestHandler, this.sampleCount);
            // The track stopwatch starts only after the analysis, so it times the save alone,
            // while the total stopwatch covers both.
            trackStopwatch.Start();

            saveCalibration();

            trackStopwatch.Stop();
            totalStopwatch.Stop();
            Trace.WriteLine(totalStopwatch.ElapsedMilliseconds + HrDefine.CA_LIB_TIME + trackStopwatch.ElapsedMilliseconds);

            // Отмотать файл к началу данных
            Reset();
        }

        private static string GetChannelPath(int size, int channel)
        {
            return string.Format(CHANNEL_PATH_FORMAT, size, channel);
        }

        /// <summary>
        /// Fills a fixed array of SAMPLE_GET_COUNT entries in node order; LoadImpulseResponses
        /// checks the node count before calling it.
        /// </summary>
        private static double[] ReadValues(XmlNodeList nodes)
        {
            double[] values = new double[SAMPLE_GET_COUNT];
            int index = 0;
            foreach (XmlElement node in nodes)
            {
                values[index++] = XmlConvert.ToDouble(node.InnerText);
            }
            return values;
        }

        private static void WriteValues(XmlElement element, double[] values)
        {
            foreach (double value in values)
            {
                XmlHelper.AddElement(element, VALUE_ELEMENT, XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Reads the 12-byte RIFF header (tag, size, form tag) as stored, without checking any of
        /// it.
        /// </summary>
        private class RiffHeaderReader
        {
            private byte[] riffTag = new byte[4];
            private uint riffSize;
            private byte[] waveTag = new byte[4];

            public void ReadHeader(FileStream stream)
            {
                stream.Read(riffTag, 0, 4);
                BinaryReader reader = new BinaryReader(stream);
                riffSize = reader.ReadUInt32();
                stream.Read(waveTag, 0, 4);
            }

            public byte[] RiffTag
            {
                get { return riffTag; }
            }

            public uint RiffSize
            {
                get { return riffSize; }
            }

            public byte[] WaveTag
            {
                get { return waveTag; }
            }
        }

        private class FmtChunkReader
        {
            private const string FMT_CHUNK_ID = "";

            private byte[] chunkId = new byte[4];
            private uint chunkSize;
            private ushort audioFormat;
            private ushort channels;
            private uint sampleRate;
            private uint byteRate;
            private ushort blockAlign;
            private ushort bitsPerSample;

            /// <summary>
            /// Skips chunks until the ID matches FMT_CHUNK_ID, using each chunk's size field. It
            /// then reads the standard fields and seeks to the chunk's declared end, so any extra
            /// format bytes are passed over.
            /// </summary>
            public void ReadFmtChunk(FileStream stream)
            {
                stream.Read(chunkId, 0, 4);
                BinaryReader reader = new BinaryReader(stream);
                string id = Encoding.ASCII.GetString(chunkId);
                while (id != FMT_CHUNK_ID)
                {
                    int size = reader.ReadInt32();
                    stream.Seek(size, SeekOrigin.Current);
                    stream.Read(chunkId, 0, 4);
                    id = Encoding.ASCII.GetString(chunkId);
                }
                chunkSize = reader.ReadUInt32();
                long position = stream.Position;
                audioFormat = reader.ReadUInt16();
                channels = reader.ReadUInt16();
                sampleRate = reader.ReadUInt32();
                byteRate = reader.ReadUInt32();
                blockAlign = reader.ReadUInt16();
                bitsPerSample = reader.ReadUInt16();
                stream.Seek(chunkSize + position, SeekOrigin.Begin);
            }

            public byte[] ChunkId
            {
                get { return chunkId; }
            }

            public uint ChunkSize
            {
                get { return chunkSize; }
            }

            public ushort AudioFormat
            {
                get { return audioFormat; }
            }

            public ushort Channels
            {
                get { return channels; }
            }

            public uint SampleRate
            {
                get { return sampleRate; }
            }

            public uint ByteRate
            {
                get { return byteRate; }
            }

            public ushort BlockAlign
            {
                get { return blockAlign; }
            }

            public ushort BitsPerSample
            {
                get { return bitsPerSample; }
            }
        }

        private class DataChunkReader
        {
            private byte[] chunkId = new byte[4];
            private uint dataSize;
            private short[] samples;
            private int sampleCount;

            /// <summary>
            /// Stops with the stream at the first byte of the data chunk, with dataSize set to its
            /// length. Skipped chunks add one pad byte when their size is odd, as RIFF requires.
            /// </summary>
            public void ReadDataHeader(FileStream stream)
            {
                stream.Read(chunkId, 0, 4);
                BinaryReader reader = new BinaryReader(stream);
                dataSize = reader.ReadUInt32();
                // Chunks other than data are skipped using their size field and pad byte.
                while (Encoding.ASCII.GetString(chunkId) != "data")
                {
                    stream.Seek((long)dataSize + (dataSize & 1), SeekOrigin.Current);
                    stream.Read(chunkId, 0, 4);
                    dataSize = reader.ReadUInt32();
                }
            }

            /// <summary>
            /// Reads a chunk header, then seeks to absolute offset 40 and reads dataSize / 2 16-bit
            /// samples into the samples array.
            /// </summary>
            public void ReadDataSamples(FileStream stream)
            {
                stream.Read(chunkId, 0, 4);
                BinaryReader reader = new BinaryReader(stream);
                dataSize = reader.ReadUInt32();
                samples = new short[(int)dataSize];
                stream.Seek(40, SeekOrigin.Begin);
                sampleCount = (int)(dataSize / 2);
                for (int i = 0; i < sampleCount; i++)
                {
                    samples[i] = reader.ReadInt16();
                }
            }

            public byte[] ChunkId
            {
                get { return chunkId; }
            }

            public uint DataSize
            {
                get { return dataSize; }
            }

            /// <summary>
            /// Valid only after ReadDataSamples has filled samples.
            /// </summary>
            public short GetSample(int index)
            {
                return samples[index];
            }

            public int SampleCount
            {
                get { return sampleCount; }
            }
        }
    }
}
