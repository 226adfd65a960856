using System;
using System.Globalization;
using System.IO;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using Xunit;

namespace valreza.AF.Common.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void FileExtensionIsMatchedAndSetWithOrWithoutDot()
        {
            Assert.True(FileTools.IsExtension("scan.PDF", "pdf"));
            Assert.True("scan.txt".IsExtension(".TXT"));
            Assert.False(FileTools.IsExtension("scan.pdf.bak", "pdf"));
            Assert.Equal("batch.err", FileTools.SetExtensionTo("batch.xml", "err"));
            Assert.Equal("in.txt", "in".SetExtensionTo(".txt"));
        }

        [Fact]
        public void MoveWithOverwriteReplacesTheTarget()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string source = Path.Combine(dir, "a.bte"), target = Path.Combine(dir, "a.bak");
            File.WriteAllText(source, "neu");
            File.WriteAllText(target, "alt");

            FileTools.Move(source, target, true);

            Assert.False(File.Exists(source));
            Assert.Equal("neu", File.ReadAllText(target));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ParsedTextKeepsItsValue()
        {
            var id = Guid.NewGuid();
            Assert.Equal(id, id.ToString().InternalValueParser<Guid?>());
            Assert.Equal(12.34m, "12.34".ConvertAmount(new CultureInfo("en-US")));
            Assert.Equal(12.34m, "12,34".ConvertAmount(new CultureInfo("de-DE")));
        }

        [Fact]
        public void DurationIsWrittenInItsLargestUnitsAndInvalidSecondsGiveEmptyText()
        {
            Assert.Equal("250 ms", TimeSpan.FromMilliseconds(250).ConvertToHumanReadableTimeDuration());
            Assert.Equal("1 min 30 s", 90.0.ConvertToHumanReadableTimeDuration());
            Assert.Equal("2 h 5 min", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(new TimeSpan(2, 5, 7)));
            Assert.Equal("1 d 4 h", new TimeSpan(1, 4, 0, 0).ConvertToHumanReadableTimeDuration());
            Assert.Equal("", double.NaN.ConvertToHumanReadableTimeDuration());
            Assert.Equal("", (-1.0).ConvertToHumanReadableTimeDuration());
        }
    }
}
