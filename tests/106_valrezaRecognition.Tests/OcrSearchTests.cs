using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.FieldValidator;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// The searches on an OCR page that the recognition steps and analyzers build on, and the validators
    /// that accept a found word as a field value.
    /// </summary>
    public class OcrSearchTests
    {
        private static MultiPageResultReader Ocr(params string[] pages)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
                string.Concat(pages.Select((words, i) => "<page page=\"" + (i + 1) + "\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" + words + "\n</page>")) +
                "</pages></document>");
            return new MultiPageResultReaderFactory().Create(file);
        }

        // MaxWidth, the default sorting of a search, takes the widest of the matching words.
        [Fact]
        public void MaxWidthSortingTakesTheWidestMatch()
        {
            var page = Ocr("<wd l=\"200\" t=\"500\" r=\"300\" b=\"540\">4711</wd>\n" +
                           "<wd l=\"200\" t=\"700\" r=\"600\" b=\"740\">47110815</wd>\n" +
                           "<wd l=\"200\" t=\"900\" r=\"350\" b=\"940\">12345</wd>").GetPage(1);
            var region = new Rectangle(0, 0, 2480, 3508);

            Assert.Equal("47110815", page.FindItem(@"^\d+$", region, WordType.Word).Text);
            Assert.Equal("47110815", page.FindItem(@"^\d+$", region, WordType.Word, SortingType.MaxWidth, TextType.Text, RegexOptions.None).Text);
            Assert.Equal("47110815", page.FindItem(FieldType.Number, region, WordType.Word).Text);
        }

        // The area around a field reaches as far to its right and below it as to its left and above it.
        [Fact]
        public void WordsRightOfAFieldLieAroundIt()
        {
            var page = Ocr("<wd l=\"1000\" t=\"1000\" r=\"1200\" b=\"1040\">Kunde</wd>\n" +
                           "<wd l=\"1250\" t=\"1000\" r=\"1350\" b=\"1040\">4711</wd>").GetPage(1);
            var field = page.Words.Single(w => w.Text == "Kunde");

            Assert.Contains(field.FindWordsAround(page, WordType.Word), w => w.Text == "4711");
            Assert.Contains(field.FindWordsAroundIntersect(page, WordType.Word), w => w.Text == "4711");
        }

        // The region between two labels on one page runs from below the upper label to the lower one.
        [Fact]
        public void RegionBetweenTwoLabelsStartsBelowTheUpperOne()
        {
            var ocr = Ocr("<wd l=\"200\" t=\"500\" r=\"600\" b=\"540\">Kalkulation</wd>\n" +
                          "<wd l=\"200\" t=\"1000\" r=\"600\" b=\"1040\">Summe</wd>");
            var words = ocr.GetPage(1).Words;

            var region = ocr.GetSiteSpanningRegion(words.Single(w => w.Text == "Kalkulation"), words.Single(w => w.Text == "Summe"), 1);

            Assert.Equal(new Rectangle(0, 540, 2480, 460), region);
        }

        // Lines attached between a field and one on the next page: above the lower field only the lines that
        // follow on closely, not the page header far above it.
        [Fact]
        public void LinesAboveTheFieldOnTheNextPageStopAtAWideGap()
        {
            var ocr = Ocr("<wd l=\"200\" t=\"3000\" r=\"500\" b=\"3040\">Position</wd>",
                          "<wd l=\"200\" t=\"100\" r=\"400\" b=\"140\">Seite</wd>\n" +
                          "<wd l=\"200\" t=\"1000\" r=\"300\" b=\"1040\">2</wd><wd l=\"400\" t=\"1000\" r=\"700\" b=\"1040\">Schraube</wd>\n" +
                          "<wd l=\"200\" t=\"1060\" r=\"400\" b=\"1100\">Summe</wd>");
            var results = new RecognitionResultSet();
            foreach (var word in new[] { ocr.GetPage(1).Words.Single(), ocr.GetPage(2).Words.Single(w => w.Text == "Summe") })
                results.AddResult(new RecognitionResult { ItemName = word.Text, Text = word.Text, Page = word.Page, Region = word.Region, LinkedOcrItem = word });

            new Analyzer.LineAttacher { OcrResults = ocr, Results = results, Page = 1, TopFieldname = "Position", BottomFieldname = "Summe", AttachBetween = true }.Analyze();

            var lines = results.GetResult("Position", 1).LinkedLines;
            Assert.Contains(lines, l => l.Text.Contains("Schraube"));
            Assert.DoesNotContain(lines, l => l.Text.Contains("Seite"));
        }

        [Fact]
        public void LabelledVatIdsWithSpacesOrOfCzechiaAreAccepted()
        {
            var validator = new ValidationVatIdWithLabel();

            Assert.Equal("DE123456789", validator.Validate(new OcrItem { Text = "VAT DE 123 456 789" }, "VatId", false).Text);
            Assert.Equal("CZ12345678", validator.Validate(new OcrItem { Text = "VAT CZ12345678" }, "VatId", false).Text);
        }

        // With a starting character to remove, the safe tax number search still knows the French 14 digits.
        [Fact]
        public void FrenchTaxNumberIsFoundAfterAStartingCharacter()
        {
            var result = new ValidationTaxNumber().Validate(new OcrItem { Text = "N12345678901234" }, "TaxNo", true);

            Assert.Equal("12345678901234", result.Text);
        }
    }
}
