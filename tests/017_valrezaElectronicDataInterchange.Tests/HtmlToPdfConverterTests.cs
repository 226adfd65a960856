/*
 * Converts a small invoice page to PDF and uses PdfPig to check that its text is present and the
 * first page has A4 size.
 */
using System.Text;
using UglyToad.PdfPig;
using Xunit;

namespace valreza.ElectronicDataInterchange.Tests
{
    public class HtmlToPdfConverterTests
    {
        [Fact]
        public void HtmlIsPrintedOnA4Pages()
        {
            var html = Encoding.UTF8.GetBytes("<html><head><title>Rechnung</title></head><body><h1>Rechnung RE-4711</h1><p>Summe: 119,00 EUR</p></body></html>");

            var pdf = new HtmlToPdfConverter().ConvertHtmlToPdf(html, new HtmlToPdfConverterConfiguration { HtmlPageMarginTop = 20 });

            using (var document = PdfDocument.Open(pdf))
            {
                var page = document.GetPage(1);
                Assert.Contains("RE-4711", page.Text);
                // A4 measures 595 by 842 points; precision 0 compares the rounded values.
                Assert.Equal(595, page.Width, 0);
                Assert.Equal(842, page.Height, 0);
            }
        }
    }
}
