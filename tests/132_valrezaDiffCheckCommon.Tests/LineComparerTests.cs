/*
 * Checks LineComparer's line matching, first with default settings and then with a configuration.
 */
using valreza.DiffCheck.Common;
using Xunit;

namespace valreza.DiffCheck.Common.Tests
{
    public class LineComparerTests
    {
        [Fact]
        public void CompareLines_IgnoresOrderAndMatchesDuplicatesOneToOne()
        {
            // a, b and c each find one partner. The second b has none left, and d has no partner
            // either. That gives 3 equal lines out of the 4 in the first text and 1 different.
            var report = new LineComparer().CompareLines("a\r\nb\r\nb\r\nc", "c\nb\na\nd");

            Assert.Equal(3, report.EqualCount);
            Assert.Equal(1, report.DifferentCount);
            // The Replace keeps the check independent of the culture's decimal separator.
            Assert.Equal("3/4 75.00 % Übereinstimmung", report.GetResultText().Replace(',', '.'));
        }

        [Fact]
        public void CompareLines_WithConfig_SkipsHeadlineIgnoresSpecialCharsAndKeepsTexts()
        {
            var config = new LineComparerConfig { SkipHeadline = true, IgnoreSpecialChars = true, DiffCheckType = DiffCheckType.CompareAndShow };
            // The headlines differ but are skipped, and "x y!" matches "xy" once spaces and
            // punctuation are ignored. The reference value keeps the second text without its
            // headline, joined with the environment's newline.
            var report = new LineComparer(config).CompareLines("Kopf A\nx y!\nz", "Kopf B\nxy\nz");

            Assert.False(report.AnyDifferences);
            Assert.Equal("xy\r\nz".Replace("\r\n", System.Environment.NewLine), report.ReferenceValue);
        }
    }
}
