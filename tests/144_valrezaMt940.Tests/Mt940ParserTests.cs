/*
 * Parses one MT940 text holding two statements under the German culture and checks how each tag is
 * split into the block's fields. The :25: line is split at the slash into bank code and account
 * number, with the trailing currency taken off, and the ?-marked subfields of :86: are sorted into
 * intended use and booking text.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace valreza.Mt940.Tests
{
    public class Mt940ParserTests
    {
        /// <summary>
        /// The :86: field wraps onto a second line starting with ?33, so the parser must join
        /// continuation lines to their field.
        /// </summary>
        private const string Statement =
@":20:STARTUMS
:25:37040044/532013000EUR
:28C:00001/001
:60F:C230130EUR1000,00
:61:2301310131D1234,5NTRFNONREF
:86:166?00GUTSCHRIFT?20RE 4711?21Danke?32Max Mustermann
?33GmbH
:62F:D230131EUR234,5
-
:20:ZWEITER
-
";

        [Fact]
        public void ReadsStatementsTransactionsBalancesAndIntendedUse()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sta");
            File.WriteAllText(file, Statement);

            var result = new Mt940Parser().ReadMt940(file);

            Assert.Equal(2, result.Mt940Blocks.Count);
            var block = result.Mt940Blocks[0];
            Assert.Equal("37040044", block.BLZ);
            Assert.Equal("532013000", block.AccountNumber);
            Assert.Equal("EUR", block.Currency);
            Assert.Equal("00001", block.StatementNumber2);
            Assert.Equal("1000,00", block.OpeningBalance.Amount);
            // The closing balance is marked D, which ConvertDebitCreditIdentifier turns into S.
            Assert.Equal("S", block.ClosingBalance.ConvertDebitCreditIdentifier());
            var booking = Assert.Single(block.Transactions);
            Assert.Equal(1234.5, booking.TransactionAmount);
            Assert.Equal("NTRF", booking.BookingKey);
            Assert.Equal("NONREF", booking.Reference);
            Assert.Equal(new System.DateTime(2023, 1, 31), booking.GetValutaDate());
            // The ?20 and ?21 parts are joined without a separator.
            Assert.Equal("RE 4711Danke", booking.AllIntendedUse);
            // The booking text puts the ?32 and ?33 parts, joined by a space, in front of the
            // intended use.
            Assert.Equal("Max Mustermann GmbH RE 4711Danke", booking.GetBookingText());
            // A block holding only a :20: line still counts as a statement.
            Assert.Equal("ZWEITER", result.Mt940Blocks[1].TransactionReference);
        }
    }
}
