namespace ZenveNo.Compress
{
    public enum CompressionMethod
    {
        /// <summary>Deflate at the fastest level.</summary>
        Fast,
        /// <summary>Deflate at the optimal level.</summary>
        Zip,
        /// <summary>GZip format.</summary>
        Gzip,
        /// <summary>LZMA with its 13-byte header (properties and uncompressed length).</summary>
        Lzma,
    }
}
