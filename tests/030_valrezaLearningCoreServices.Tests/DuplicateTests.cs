using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    public class DuplicateTests
    {
        // The duplicate search (in SQL Server) is asked for every spelling of the invoice number that these rules give.
        [Fact]
        public void DuplicateSearchTakesEverySpellingOfTheInvoiceNumber()
        {
            var numbers = DuplicateRecordService.NormalizeInvoiceNumber("re 0047-11");

            Assert.Equal(new[] { "re 0047-11", "RE 0047-11", "re004711", "RE004711", "re0047-11", "RE0047-11" }, numbers);
            Assert.Equal(new[] { "0047 11", "004711", "47 11", "4711" }, DuplicateRecordService.NormalizeInvoiceNumber("0047 11"));
        }
    }
}
