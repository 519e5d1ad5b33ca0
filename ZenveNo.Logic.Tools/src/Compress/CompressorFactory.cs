using ZenveNo.Compress.Descriptor;

namespace ZenveNo.Compress
{
    public static class CompressorFactory
    {
        public static ICompressor GetCompressor(CompressionMethod method)
        {
            return new CompressorDescriptor(method);
        }
    }
}
