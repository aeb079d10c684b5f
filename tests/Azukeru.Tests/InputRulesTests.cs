/*
 * Checks the input helpers without a server or a window: ConvertCSV reading paths from a CSV,
 * SplitTag turning the tag box text into tags or an error code, and ListViewItemComparer flipping
 * the sort direction.
 */
using System.IO;
using System.Windows.Forms;
using Azukeru;
using Xunit;

namespace Azukeru.Tests
{
    /// <summary>
    /// The rules the start and the transfer rest on: the CSV file list, the tag box, the list sort.
    /// </summary>
    public class InputRulesTests
    {
        [Fact]
        public void CsvListsEveryPathInOrderWithoutBlanks()
        {
            string csv = Path.GetTempFileName();
            // The quoted field keeps its comma, the space before second.png is dropped, and blank
            // lines and empty fields are skipped.
            File.WriteAllText(csv, "\"C:\\a,b.jpg\", second.png\r\n\r\n,third.pdf,\r\n");

            string[] files = new ConvertCSV().GetFilePathFromCSV(csv);

            Assert.Equal(new[] { "C:\\a,b.jpg", "second.png", "third.pdf" }, files);
        }

        [Fact]
        public void TagsAreSplitOnCommaAndTrimmed()
        {
            string[] tags = new string[0];

            // Spaces around each tag are trimmed, but the inner space in "a b" stays.
            int ret = new SplitTag().GetTags(" 請求書 ,2024年,a b", ref tags);

            Assert.Equal(StateList.SUCCESS, ret);
            Assert.Equal(new[] { "請求書", "2024年", "a b" }, tags);
        }

        /// <summary>
        /// Both a doubled comma and a trailing blank field count as an empty tag.
        /// </summary>
        [Theory]
        [InlineData("a,,b")]
        [InlineData("a, ")]
        public void AnEmptyTagIsAnInputErrorAndGivesNoTags(string text)
        {
            string[] tags = new string[0];

            int ret = new SplitTag().GetTags(text, ref tags);

            Assert.Equal(StateList.INVALID_TAG, ret);
            // Even for "a,,b", no partial list such as "a" comes back.
            Assert.Empty(tags);
        }

        [Fact]
        public void ClickingTheSameColumnAgainReversesTheOrder()
        {
            ListViewItemComparer comparer = new ListViewItemComparer();
            comparer.ColumnModes = new ListViewItemComparer.ComparerMode[1];
            ListViewItem a = new ListViewItem("a");
            ListViewItem b = new ListViewItem("b");

            Assert.True(comparer.Compare(a, b) < 0);
            // Setting Column to the column already sorted flips the order, and setting it again
            // flips it back.
            comparer.Column = 0;
            Assert.True(comparer.Compare(a, b) > 0);
            comparer.Column = 0;
            Assert.True(comparer.Compare(a, b) < 0);
        }
    }
}
