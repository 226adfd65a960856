/*
 * Checks the phonetic and distance helpers of Soundex: classic Soundex codes and their comparison,
 * Kölner Phonetik codes, and Levenshtein edit distance.
 */
using Xunit;

namespace valreza.Global.Tests
{
    public class SoundexTests
    {
        private readonly Soundex soundex = new Soundex();

        [Fact]
        public void SoundexCodesAndComparesNames()
        {
            // R is kept, vowels are skipped, b gives 1, r gives 6 and t gives 3, which makes R163.
            Assert.Equal("R163", soundex.SoundEx("Robert", 0, 0));
            int dif = 0;
            Assert.True(soundex.Compare("Robert", "Rupert", ref dif));
            Assert.False(soundex.Compare("Robert", "Miller", ref dif));
            // Input without letters gives null, not an empty code.
            Assert.Null(soundex.SoundEx("123", 0, 0));

            // Short codes and a leading vowel are padded with zeros only.
            Assert.Equal("L000", soundex.SoundEx("Lee", 0, 0));
            Assert.Equal("A500", soundex.SoundEx("Ann", 0, 0));
        }

        [Fact]
        public void KoelnerPhonetikTreatsHomophonesAlike()
        {
            Assert.Equal(soundex.Koelner_Phonetic("Meier"), soundex.Koelner_Phonetic("Mayr"));
            // M gives 6, the vowels give 0, and r gives 7. Dropping the zeros after the first
            // digit leaves "67".
            Assert.Equal("67", soundex.Koelner_Phonetic("Meier"));
            Assert.NotEqual(soundex.Koelner_Phonetic("Meier"), soundex.Koelner_Phonetic("Schmidt"));
            Assert.Null(soundex.Koelner_Phonetic(" "));
        }

        [Fact]
        public void LevenshteinCountsEdits()
        {
            // Turning kitten into sitting takes two substitutions and one insertion. Against an
            // empty string, every letter is an insertion.
            Assert.Equal(3, soundex.CompareStrLD("kitten", "sitting"));
            Assert.Equal(3, soundex.CompareStrLD("", "abc"));
        }
    }
}
