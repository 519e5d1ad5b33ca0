using System.IO;

namespace ZenveNo.Compress
{
    /// <summary>
    /// Compresses or decompresses from the source's current position to its end into the target;
    /// both streams are left open.
    /// </summary>
    public interface ICompressor
    {
        CompressionMethod Method { get; }

        void Compress(Stream source, Stream target);

        void Decompress(Stream source, Stream target);
    }
}
