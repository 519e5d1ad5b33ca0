using System.IO;
using System.Text;
using Xunit;
using ZenveNo.Compress;

namespace Tests.Tools
{
    public class CompressorTests
    {
        /// <summary>
        /// The round trip 005's calibration manager makes through device storage (Lzma) and the
        /// licence loaders' methods (008 Fast, 016 Gzip); 015's Zip is covered by the Magnum
        /// calibration test.
        /// </summary>
        [Theory]
        [InlineData(CompressionMethod.Lzma)]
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
