using System.IO;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Recognition.FreeFormService;
using Xunit;

namespace valreza.Recognition.Tests
{
    public class FreeFormTests
    {
        // The free-form search of a delivery note, as RecognitionManager runs it after the scripts: the values
        // right of their keywords ("Bestellnummer 4500123", "Lieferschein LS-2024-77") fill the profile's fields.
        [Fact]
        public void DeliveryNoteNumbersAreFoundRightOfTheirKeywords()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"note.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"200\" t=\"500\" r=\"560\" b=\"540\">Bestellnummer</wd><wd l=\"700\" t=\"500\" r=\"900\" b=\"540\">4500123</wd>\n" +
                "<wd l=\"200\" t=\"700\" r=\"500\" b=\"740\">Lieferschein</wd><wd l=\"700\" t=\"700\" r=\"1000\" b=\"740\">LS-2024-77</wd>\n" +
                "<wd l=\"200\" t=\"900\" r=\"400\" b=\"940\">Danke</wd>\n" +
                "</page></pages></document>");

            var fields = new[] { "OrderNo", "DeliveryNoteNumber" }.Select((name, i) => new Field(i + 1) { InternalName = name, Name = name }).ToList();
            H40ServiceFake<IProfileService>.Bind((m, a) => m == "GetRelevantFieldsForProfile" ? fields : null);
            H40ServiceFake<IFieldFormatParser>.Bind((m, a) => new ParseResult { Matched = true, ParsedValue = a[1], ParsedText = (string)a[1] });
            H40ServiceFake<INormalizationService>.Bind();
            H40ServiceFake<ILogService>.Bind();

            var document = new RecognitionDocument();
            var container = new RecognitionContainer(document) { MultiPageResultReader = new MultiPageResultReaderFactory().Create(file), Profile = new Profile() };
            new LieferscheinRecognitionService().Recognize(container);

            var results = document.GetOrCreatePage(1).Results;
            Assert.Equal("4500123", results[1].Single().Text);
            Assert.Equal("LS-2024-77", results[2].Single().Text);
        }

        // The amount search of the direct recognition: net, VAT and gross on the page that fit at 19 % fill the
        // empty amount fields; a lone amount that fits nothing is left alone.
        [Fact]
        public void AmountsThatFitAt19PercentFillTheAmountFields()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"200\" t=\"500\" r=\"400\" b=\"540\">Porto</wd><wd l=\"1500\" t=\"500\" r=\"1650\" b=\"540\">4,90</wd>\n" +
                "<wd l=\"200\" t=\"700\" r=\"400\" b=\"740\">Netto</wd><wd l=\"1500\" t=\"700\" r=\"1700\" b=\"740\">1.250,00</wd>\n" +
                "<wd l=\"200\" t=\"800\" r=\"400\" b=\"840\">MwSt</wd><wd l=\"1500\" t=\"800\" r=\"1700\" b=\"840\">237,50</wd>\n" +
                "<wd l=\"200\" t=\"900\" r=\"400\" b=\"940\">Brutto</wd><wd l=\"1500\" t=\"900\" r=\"1700\" b=\"940\">1.487,50</wd>\n" +
                "</page></pages></document>");

            var fields = new[] { "Gross", "Net", "VAT", "TaxRate1" }.Select((name, i) => new Field(i + 1) { InternalName = name, Name = name }).ToList();
            H40ServiceFake<IProfileService>.Bind((m, a) => m == "GetRelevantFieldsForProfile" ? fields : null);

            var document = new RecognitionDocument();
            var container = new RecognitionContainer(document) { MultiPageResultReader = new MultiPageResultReaderFactory().Create(file), Profile = new Profile() };
            new valreza.Recognition.Recognition.FreeFormService.FindAmounts.FindNet19And7Service().Recognize(container);

            Assert.Equal(1487.50m, document.GetFinalResultByInternalNameOrFieldName("Gross").InternalValue);
            Assert.Equal(1250.00m, document.GetFinalResultByInternalNameOrFieldName("Net").InternalValue);
            Assert.Equal(237.50m, document.GetFinalResultByInternalNameOrFieldName("VAT").InternalValue);
            Assert.Equal(19m, document.GetFinalResultByInternalNameOrFieldName("TaxRate1").InternalValue);
        }
    }
}
