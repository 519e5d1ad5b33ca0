using Xunit;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.Logic.Tools;

namespace Tests.Tools
{
    public class EnumWrapperTests
    {
        /// <summary>
        /// 001's wave-file view fills its combo boxes with 007's GetEnumWrapper items and casts the
        /// selected item back; a member without a resource key is shown by its name.
        /// </summary>
        [Fact]
        public void ComboItemCastsBackAndMemberWithoutKeyShowsItsName()
        {
            object selected = WaveSpeechType.Words.GetEnumWrapper();

            Assert.Equal(WaveSpeechType.Words, (WaveSpeechType)(EnumWrapper<WaveSpeechType>)selected);
            Assert.Equal(WaveSpeechType.Words.GetEnumWrapper(), selected);
            Assert.NotEqual(WaveSpeechType.Numbers.GetEnumWrapper(), selected);
            Assert.Equal("Unsynch", WaveSpeechType.Unsynch.EnumWrapperString());
        }
    }
}
