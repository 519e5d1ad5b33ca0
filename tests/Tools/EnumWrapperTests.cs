using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Xunit;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.Logic.Tools;

namespace Tests.Tools
{
    public class EnumWrapperTests
    {
        private class TableResourceManager : ResourceManager
        {
            private readonly Dictionary<string, string> table;

            public TableResourceManager(Dictionary<string, string> table)
            {
                this.table = table;
            }

            public override string GetString(string name, CultureInfo culture)
            {
                string text;
                return table.TryGetValue(name, out text) ? text : null;
            }
        }

        /// <summary>As 007's enum extensions use it: label from key Enum_Member, else the member name; cast back to the value.</summary>
        [Fact]
        public void LabelComesFromEnumMemberKeyAndCastGivesValueBack()
        {
            EnumWrapper<TestType>.SetResourceManager(new TableResourceManager(new Dictionary<string, string> { { "TestType_Tone", "Pure tone" } }));

            Assert.Equal("Pure tone", new EnumWrapper<TestType>(TestType.Tone).ToString());
            Assert.Equal("Speech", new EnumWrapper<TestType>(TestType.Speech).ToString());
            object selected = new EnumWrapper<TestType>(TestType.Weber);
            Assert.Equal(TestType.Weber, (TestType)(EnumWrapper<TestType>)selected);
            Assert.Equal(new EnumWrapper<TestType>(TestType.Weber), selected);
        }
    }
}
