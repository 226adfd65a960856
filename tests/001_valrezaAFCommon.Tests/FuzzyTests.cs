using valreza.AF.Common.Comparer;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.Recognition;
using Xunit;

namespace valreza.AF.Common.Tests
{
    public class FuzzyTests
    {
        [Fact]
        public void CompanyComparerRanksOcrTyposAboveOtherNames()
        {
            var comparer = new CompanyComparer();

            int same = comparer.GetMatchingQuote("Mueller GmbH", "MUELLER GMBH");
            int typo = comparer.GetMatchingQuote("Mueller GmbH", "Muel1er GmbH");
            int other = comparer.GetMatchingQuote("Mueller GmbH", "Schmidt AG");

            Assert.Equal(100, same);
            Assert.True(typo > other, $"typo {typo} other {other}");
            Assert.Equal(-1, comparer.GetMatchingQuote("Mueller GmbH", ""));
        }

        [Fact]
        public void LevenshteinDistanceAndBreakLimit()
        {
            Assert.Equal(3, LevenstheinFunctions.VectorLevenshtein("kitten", "sitting"));
            Assert.Equal(3, LevenstheinFunctions.DefaultLevenshtein("kitten", "sitting"));
            Assert.True(LevenstheinFunctions.VectorLevenshtein("abcdef", "uvwxyz", 2) > 2);
            Assert.Equal(60m, new VectorLevenshtein().GetEqualPercentage("AB CD", "ab  xy"));
        }

        [Fact]
        public void ShortWordDoesNotMatchALongUnrelatedCandidate()
        {
            var fuzzy = new FuzzySearch();

            Assert.Equal("", fuzzy.RunGeneralFuzzyForFirstMatch("ABC", new[] { "XYZUVWXYZUVW" }, 80, FieldType.Custom, out int percent));
            Assert.Empty(fuzzy.RunGeneralFuzzyForSortedMatches("ABC", new[] { "XYZUVWXYZUVW" }, 80, FieldType.Custom, out int[] percents));
            Assert.False(fuzzy.AreWordsEqualByLevenshteinWithCase("XYZUVWXYZUVW", "ABC", 80));
        }
    }
}
