/*
 * Checks that the MT940 parser does not depend on the thread culture and that it accepts a short
 * statement number field. ReadFirstStatement writes the text to a temporary .sta file, because the
 * parser reads from a path, and deletes that file even when parsing throws. The culture test runs
 * under en-US, where the point is the decimal separator, so comma amounts only come out right if
 * the parser handles the comma itself.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace valreza.Mt940.Tests
{
    public class Mt940FormatAndCultureTests
    {
        private static Mt940Block ReadFirstStatement(string statement)
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sta");
            File.WriteAllText(file, statement);
            try
            {
                // The indexing throws if the text yields no statement block.
                return new Mt940Parser().ReadMt940(file).Mt940Blocks[0];
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CommaAmountsAndTheBookingDateAreReadUnderAPointDecimalCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                // In the :61: line, the six digits after the tag are the value date and the next
                // four give the booking month and day, followed by D for debit, the amount
                // 1234,50, the booking key NTRF and the reference NONREF.
                var block = ReadFirstStatement(":20:STARTUMS\n:28C:00001/001\n:60F:C230130EUR1000,50\n:61:2301310130D1234,50NTRFNONREF\n:86:166?20RE 4711\n-\n");

                // The opening balance amount stays raw text with its comma, while the transaction
                // amount is parsed to 1234.5.
                Assert.Equal("1000,50", block.OpeningBalance.Amount);
                var booking = Assert.Single(block.Transactions);
                Assert.Equal(1234.5, booking.TransactionAmount);
                Assert.Equal("NTRF", booking.BookingKey);
                Assert.Equal("NONREF", booking.Reference);
                Assert.Equal(new DateTime(2023, 1, 30), booking.GetBookingDate());
            }
            finally
            {
                // Restoring the culture keeps it from leaking into later tests on the same thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AStatementNumberWithoutItsSheetPartIsRead()
        {
            var block = ReadFirstStatement(":20:STARTUMS\n:28C:00001\n-\n");

            Assert.Equal("00001", block.StatementNumber2);
            // With no slash part in :28C:, the sheet number stays null rather than empty.
            Assert.Null(block.SheetNo2);
        }
    }
}
