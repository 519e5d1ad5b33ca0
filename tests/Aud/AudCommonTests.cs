/*
 * Checks that the resource-backed helpers supply enum display labels and images: EnumWrapperString
 * gives each enum value's label text, and the 20 dB image is 33 by 33 pixels.
 */
using Xunit;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDCommon.Properties;

namespace Tests.Aud
{
    public class AudCommonTests
    {
        [Fact]
        public void EnumLabelsAndImagesComeFromTheResources()
        {
            Assert.Equal("Bone Left", OutputChannel.Bone_Left.EnumWrapperString());
            Assert.Equal("Wable tone", InputChannel.Wable_tone.EnumWrapperString());
            Assert.Equal(new System.Drawing.Size(33, 33), Resources._20db_33x33.Size);
        }
    }
}
