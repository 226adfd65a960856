using valreza.Learning.Keyword.KeywordSearch;
using Xunit;

namespace valreza.Learning.Keyword.KeywordSearch.Tests
{
    public class KeywordClassificatorTests
    {
        [Fact]
        public void Classify_SumsTheRulesThatFire()
        {
            var classificator = new KeywordClassificator("Rechnungsnummer");

            // equal (2*0.21) + contains substring (0.2) + field contains keyword (0.1) + keyword contains field (0.1)
            // + length >= 15 (0.11) + special value "nummer" (0.16)
            Assert.Equal(1.09, classificator.Classify("Rechnungsnummer"), 6);
            // only the length rule for 5..9 characters fires
            Assert.Equal(0.04, classificator.Classify("Hallo"), 6);
            Assert.Equal(0, classificator.Classify(null));
        }
    }
}
