using System.Linq;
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

        /// <summary>
        /// The wave-file view selects its type and syllabic-type items by the enum value, so the
        /// combo boxes show the types that filter the track list.
        /// </summary>
        [Fact]
        public void WaveFileViewSelectsItsTypeItemsByValue()
        {
            var view = new ZALNERO.ABControlPanel.Views.WavefilePresentationView();

            var comboBoxType = (System.Windows.Forms.ComboBox)view.Controls.Find("comboBoxType", true).Single();

            Assert.Equal(WaveSpeechType.Numbers.GetEnumWrapper(), comboBoxType.SelectedItem);
        }
    }
}
