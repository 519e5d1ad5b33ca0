using System;
using System.IO;
using System.IO.Compression;
using SharpCompress.Compressors.LZMA;
using ZenveNo.Logic.Tools.IO;

namespace ZenveNo.Compress.Descriptor
{
    /// <summary>
    /// The compressor for one method: deflate and gzip through System.IO.Compression, LZMA
    /// through SharpCompress.
    /// </summary>
    public class CompressorDescriptor : ICompressor
    {
        private readonly CompressionMethod method;

        public CompressorDescriptor(CompressionMethod method)
        {
            this.method = method;
        }

        public CompressionMethod Method
        {
            get { return method; }
        }

        public void Compress(Stream source, Stream target)
        {
            switch (method)
            {
                case CompressionMethod.Fast:
                    using (DeflateStream deflate = new DeflateStream(target, CompressionLevel.Fastest, true))
                        StreamTools.Copy(source, deflate);
                    break;
                case CompressionMethod.Zip:
                    using (DeflateStream deflate = new DeflateStream(target, CompressionLevel.Optimal, true))
                        StreamTools.Copy(source, deflate);
                    break;
                case CompressionMethod.Gzip:
                    using (GZipStream gzip = new GZipStream(target, CompressionLevel.Optimal, true))
                        StreamTools.Copy(source, gzip);
                    break;
                case CompressionMethod.Lzma:
                    CompressLzma(source, target);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        public void Decompress(Stream source, Stream target)
        {
            switch (method)
            {
                case CompressionMethod.Fast:
                case CompressionMethod.Zip:
                    using (DeflateStream deflate = new DeflateStream(source, CompressionMode.Decompress, true))
                        StreamTools.Copy(deflate, target);
                    break;
                case CompressionMethod.Gzip:
                    using (GZipStream gzip = new GZipStream(source, CompressionMode.Decompress, true))
                        StreamTools.Copy(gzip, target);
                    break;
                case CompressionMethod.Lzma:
                    DecompressLzma(source, target);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        private static void CompressLzma(Stream source, Stream target)
        {
            MemoryStream data = new MemoryStream();
            StreamTools.Copy(source, data);
            data.Position = 0;
            MemoryStream packed = new MemoryStream();
            byte[] properties;
            using (LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, packed))
            {
                StreamTools.Copy(data, lzma);
                properties = lzma.Properties;
            }
            target.Write(properties, 0, properties.Length);
            target.Write(BitConverter.GetBytes(data.Length), 0, 8);
            byte[] payload = packed.ToArray();
            target.Write(payload, 0, payload.Length);
        }

        private static void DecompressLzma(Stream source, Stream target)
        {
            byte[] properties = ReadExactly(source, 5);
            long length = BitConverter.ToInt64(ReadExactly(source, 8), 0);
            using (LzmaStream lzma = new LzmaStream(properties, source, source.Length - source.Position, length))
            {
                byte[] buffer = new byte[4096];
                long remaining = length;
                while (remaining > 0)
                {
                    int read = lzma.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining));
                    if (read <= 0)
                        throw new EndOfStreamException();
                    target.Write(buffer, 0, read);
                    remaining -= read;
                }
            }
        }

        private static byte[] ReadExactly(Stream source, int count)
        {
            byte[] data = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = source.Read(data, done, count - done);
                if (read <= 0)
                    throw new EndOfStreamException();
                done += read;
            }
            return data;
        }
    }
}
