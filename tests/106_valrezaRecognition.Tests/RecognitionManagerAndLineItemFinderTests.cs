using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.Recognition.LearningSolution;
using valreza.Recognition.LineItems;
using valreza.Recognition.LineItems.LineItemRules;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// Rules that recognition and the line item finder rest on: the service period of a bare
    /// calendar week, the vertical order of header labels, and the price relation of a row.
    /// </summary>
    public class RecognitionManagerAndLineItemFinderTests
    {
        [Fact]
        public void BareCalendarWeekWithoutDocumentDateIsTakenInTheCurrentYear()
        {
            Assert.True(new ServicePeriodParser().ParseServicePeriod("KW 12", out var start, out var end));

            Assert.Equal(DateTime.Now.Year, end.Value.Year);
            Assert.Equal(DayOfWeek.Monday, start.Value.DayOfWeek);
        }

        [Fact]
        public void HeaderLabelsInSwappedVerticalOrderDoNotMatchTheLearnedLayout()
        {
            var learned = new[] { new Rectangle(100, 1100, 80, 40), new Rectangle(400, 1000, 80, 40) };
            var found = new[] { new Rectangle(100, 1000, 80, 40), new Rectangle(400, 1100, 80, 40) };

            Assert.False(found.CheckRectangleRelation(learned));
            Assert.True(learned.CheckRectangleRelation(learned));
        }

        [Fact]
        public void PriceRuleWithoutQuantityColumnStillBuildsTheRow()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ocr");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"scan.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"300\" t=\"1100\" r=\"325\" b=\"1140\">2</wd>" +
                "<wd l=\"720\" t=\"1100\" r=\"830\" b=\"1140\">10,00</wd>" +
                "<wd l=\"1040\" t=\"1100\" r=\"1150\" b=\"1140\">20,00</wd>\n" +
                "</page></pages></document>");
            var page = new MultiPageResultReaderFactory().Create(file).OcrPages.First();
            var rule = new PriceCalculationRule { TotalColumn = "TotalPrice", UnitPriceColumn = "UnitPrice", Culture = new CultureInfo("de-DE") };

            var row = rule.Validate(page.OcrLines[0].InnerItems, null, page);

            Assert.NotNull(row);
            Assert.Equal("10,00", row.Columns["UnitPrice"].Text);
            Assert.Equal("20,00", row.Columns["TotalPrice"].Text);
        }
    }
}
