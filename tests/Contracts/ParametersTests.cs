/*
 * Checks that values written into a Parameters block come back in order after a round trip. The
 * block is copied with CopyTo into a byte array, then loaded with CopyFrom into a new block.
 */
using Xunit;
using ZenveNo.StandardCommunication;

namespace Tests.Contracts
{
    public class ParametersTests
    {
        [Fact]
        public void WrittenValuesReadBackInOrderAfterACopyRoundTrip()
        {
            Parameters parameters = default(Parameters);
            parameters.Write<short>((short)-2);
            // 23.5 * 2.0 is 47.0, written as a byte and read back as 47.
            parameters.Write<byte>(23.5 * 2.0);
            parameters.Write((float)1.25);
            parameters.WriteInt16Values(7, 300);
            byte[] backup = new byte[30];
            parameters.CopyTo(backup, 0);

            Parameters reply = new Parameters();
            reply.CopyFrom(backup, 0);

            Assert.Equal(-2, reply.ReadInt16());
            Assert.Equal(47, reply.ReadByte());
            Assert.Equal(1.25f, reply.Read<float>());
            Assert.Equal(7, reply.ReadInt16());
            // The second Int16 value starts at byte 9: short 2 + byte 1 + float 4 + first Int16 2
            // = 9.
            reply.Position = 9;
            Assert.Equal((ushort)300, reply.Read<ushort>());
        }
    }
}
