using System;
using System.IO;
using valreza.AF.Common.PageOcr;
using valreza.Core.DataConnection;
using valreza.Recognition.Recognition.ScriptDataConnection;
using valreza.Recognition.ScriptDataConnection;
using valreza.ValbeNor.Recognition.FieldValidator;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// The sources and patterns that recognized values are checked against: the postcode tables, a data file of
    /// several columns, the tax-rate and article-number patterns, and the image found beside an OCR file.
    /// </summary>
    public class RulesAndValidationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "106-" + Guid.NewGuid().ToString("N"));

        public RulesAndValidationTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "database", "PostCodes", "Import"));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private ZipCityConnection PostCodes()
        {
            var connection = new ZipCityConnection { ScriptPath = folder };
            connection.Initialize();
            return connection;
        }

        // A postcode file sorted by zip, as the import writes it, where 10115 stands on two lines: each lookup
        // answers with its own line, the smallest zip included.
        [Fact]
        public void PostcodeTableAnswersWithTheLinesOfTheZipOrCity()
        {
            File.WriteAllLines(Path.Combine(folder, "database", "PostCodes", "1031.cities"), new[] {
                "DE\t01067\tDRESDEN\tDRSTN\tD625\t1031",
                "DE\t10115\tBERLIN\tBRLN\tB645\t1031",
                "DE\t10115\tMITTE\tMT\tM300\t1031",
                "DE\t20095\tHAMBURG\tHMBRK\tH516\t1031",
                "DE\t86150\tAUGSBURG\tAKSBRK\tA212\t1031" });

            var postCodes = PostCodes();

            Assert.Equal(new[] { "DRESDEN" }, postCodes.FindCities("01067"));
            Assert.Equal(new[] { "HAMBURG" }, postCodes.FindCities("20095"));
            Assert.Equal(new[] { "01067" }, postCodes.FindZipCodes("Dresden"));
        }

        // A postcode file dropped again while the earlier import of the same name is still there as ".rdy".
        [Fact]
        public void PostcodeFileDroppedAgainIsImported()
        {
            string import = Path.Combine(folder, "database", "PostCodes", "Import");
            File.WriteAllText(Path.Combine(import, "1031.txt.rdy"), "DE\t01067\tDresden\n");
            File.WriteAllText(Path.Combine(import, "1031.txt"), "DE\t01067\tDresden\nDE\t20095\tHamburg\n");

            Assert.Equal(new[] { "20095" }, PostCodes().FindZipCodes("Hamburg"));
        }

        // Supplier number and name are checked together: both must stand in one line of the file.
        [Fact]
        public void DataFileMatchesAllColumnsInOneLine()
        {
            File.WriteAllText(Path.Combine(folder, "suppliers.csv"), "1001;Meier\n1002;Abel\n");
            var source = new DataFileValidation { ScriptPath = folder, Path = "suppliers.csv", ColumnDelimiter = ";", TextFileColumnIndicies = new[] { 0, 1 }, ColumnNames = new[] { "SupplierNo", "Name" } };
            source.Initialize();

            Assert.True(Holds(source, "1001", "Meier"));
            Assert.False(Holds(source, "1001", "Abel"));
        }

        private static bool Holds(DataFileValidation source, string number, string name)
        {
            return source.Validate(new DataInput { ColumnDefinition = new[] {
                new DataValidationColumnDefinition { ColumnName = "SupplierNo", QueryText = number },
                new DataValidationColumnDefinition { ColumnName = "Name", QueryText = name } } }).Succeed;
        }

        // An amount that only begins with the digits of a rate is no tax rate.
        [Fact]
        public void TaxRatePatternTakesTheRateAloneNotAnAmount()
        {
            string pattern = new TaxRateContainer(1031, "19").TaxRateRegex;

            Assert.Matches(pattern, "19,00");
            Assert.Matches(pattern, "19%");
            Assert.DoesNotMatch(pattern, "19.99");
        }

        [Fact]
        public void LineStartingWithANumberAndADashIsNoArticleNumber()
        {
            var validator = new ValidationArticleNo();

            Assert.Null(validator.Validate(new OcrItem { Text = "12 - Stück Schrauben" }, "ArticleNo", false));
            Assert.Equal("123 - 456", validator.Validate(new OcrItem { Text = "123 - 456" }, "ArticleNo", false).Text);
        }

        // A PO number read with a letter O fits the SAP pattern only after the pre-correction: the corrected number is taken.
        [Fact]
        public void PoNumberFittingOnlyAfterPreCorrectionIsTakenCorrected()
        {
            var validator = new valreza.Recognition.FieldValidator.ValidationPONumber { PreCorrection = new valreza.Recognition.Recognition.PreCorrectionProvider.SimpleCorrections() };

            var result = validator.Validate(new OcrItem { Text = "45O0123456" }, "OrderNo", false);

            Assert.Equal("4500123456", result.Text);
            Assert.Equal(valreza.CaptureThis.Common.Recognition.RecognitionType.Correction, result.RecognitionType);
        }

        // A page without a document type whose gross and net are negative and which names a credit becomes a credit note
        // outside German, and its amounts keep their minus signs.
        [Fact]
        public void CreditPageWithNegativeAmountsKeepsTheirMinusSigns()
        {
            string ocr = Path.Combine(folder, "credit.xml");
            File.WriteAllText(ocr, "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"credit.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"100\" t=\"2000\" r=\"300\" b=\"2040\">Credit</wd>\n" +
                "<wd l=\"1800\" t=\"2000\" r=\"2000\" b=\"2040\">-119,00</wd>\n</page></pages></document>");
            var results = new RecognitionResultSet();
            results.AddResult(new valreza.CaptureThis.Common.Recognition.RecognitionResult { ItemName = "Gross", Text = "-119,00", Page = 1, LinkedOcrItem = new OcrItem { Text = "-119,00" } });
            results.AddResult(new valreza.CaptureThis.Common.Recognition.RecognitionResult { ItemName = "NetCash", Text = "-100,00", Page = 1, LinkedOcrItem = new OcrItem { Text = "-100,00" } });
            var validation = new valreza.Recognition.Validation.DocTypeValidation
            {
                Results = results, OcrResults = new MultiPageResultReaderFactory().Create(ocr), LCID = 2057,
                Configuration = new valreza.Recognition.Configuration.ScriptConfiguration(), Parent = new ScriptProcessor()
            };

            validation.Validate();

            Assert.Equal("CREDIT NOTE", results.GetResult("DocType", 1).Text);
            Assert.Equal("-119,00", results.GetResult("Gross", 1).Text);
            Assert.Equal("-100,00", results.GetResult("NetCash", 1).Text);
        }

        // Only a pdf stands beside the OCR file: it is the document's image.
        [Fact]
        public void PdfBesideTheOcrFileIsTheImage()
        {
            File.WriteAllText(Path.Combine(folder, "invoice.xml"), "");
            File.WriteAllText(Path.Combine(folder, "invoice.pdf"), "");

            var structure = new RecognitionStructure { OcrfileName = Path.Combine(folder, "invoice.xml") };

            Assert.EndsWith(".pdf", structure.ImageFileName);
        }
    }
}
