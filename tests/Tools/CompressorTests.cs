using System.IO;
using System.Text;
using Xunit;
using ZenveNo.Compress;

namespace Tests.Tools
{
    public class CompressorTests
    {
        /// <summary>The round trip the calibration managers (005 Lzma, 015 Zip) make through device storage, and the licence proxies' Fast and Gzip.</summary>
        [Theory]
        [InlineData(CompressionMethod.Lzma)]
        [InlineData(CompressionMethod.Zip)]
        [InlineData(CompressionMethod.Gzip)]
        [InlineData(CompressionMethod.Fast)]
        public void CompressedDataDecompressesToTheOriginal(CompressionMethod method)
        {
            byte[] xml = Encoding.UTF8.GetBytes("<MELNEDOR type=\"SettingsV2\">" + new string('x', 5000) + "</MELNEDOR>");
            ICompressor compressor = CompressorFactory.GetCompressor(method);
            MemoryStream compressed = new MemoryStream();
            compressor.Compress(new MemoryStream(xml), compressed);
            Assert.True(compressed.Length < xml.Length / 10);

            compressed.Position = 0;
            MemoryStream decompressed = new MemoryStream();
            compressor.Decompress(compressed, decompressed);
            Assert.Equal(xml, decompressed.ToArray());
        }
    }
}
