using MelleVex.Data;
using Xunit;

namespace MelleVex.Tests.Data
{
    public class RgbTests
    {
        [Fact]
        public void ParsesHexAndNamesAndFormatsLowerCaseHex()
        {
            Assert.Equal("#ff8000", new RGB("#FF8000").ToString());
            Assert.Equal("#ff0000", new RGB("Red").ToString());
            Assert.Equal("#ff7f00", new RGB(1f, 0.5f, 0f).ToString());
        }

        [Fact]
        public void UnreadableTextGivesBlackAndChannelsAreClamped()
        {
            Assert.Equal(new RGB(0f, 0f, 0f), new RGB("not a colour"));
            Assert.Equal(new RGB(1f, 0f, 0.5f), new RGB(1.4f, -0.2f, 0.5f));
        }
    }
}
