using System;
using System.Drawing;
using System.IO;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Recognition.Analyzer;
using valreza.Recognition.Recognition.FieldValidator;
using valreza.Recognition.Recognition.LineItems;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// The rules that the calculation analyzers, the post-script actions, the field validators and the line item
    /// post-processing rest on: the paint text of an expert report, a cost line checked against its time unit, an
    /// allowed pattern that a forbidden one overrules, a post box read with spaces, and the line item steps on a page
    /// of labour lines, a closing heading or position codes.
    /// </summary>
    public class AnalyzerAndPostScriptTests
    {
        // One OCR page of the given words, as the OCR station writes it.
        private static string OcrFile(string words)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" + words + "\n</page></pages></document>");
            return file;
        }

        private static MultiPageResultReader Ocr(string words)
        {
            return new MultiPageResultReaderFactory().Create(OcrFile(words));
        }

        private static LineItemDataTable Table(params string[] columns)
        {
            var table = new LineItemDataTable("Positions");
            foreach (var column in columns)
                table.Columns.Add(column);
            return table;
        }

        // Without a paint table, the text from the time cost label down to the paint time total still becomes the
        // "Lackierungstext Tabelle" field.
        [Fact]
        public void PaintTimeCostTextIsAFieldWithoutAPaintTable()
        {
            string script = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(script,
                "<Valreza.RecognitionScript><Script>\n" +
                "<Property Name=\"ScriptProcessor\" Type=\"valreza.Recognition.ScriptProcessor, valreza.Recognition\"><Value>\n" +
                Field(0, "Schlusskalkulation", "^SCHLUSSKALKULATION$") + Field(1, "Ersatzteile", "^ERSATZTEILE$") +
                Field(2, "Summe Ersatzteile", "^\\d\\.\\d{3},\\d{2}$") + Field(3, "NetCash", "^\\d{4},\\d{2}$") +
                Field(4, "Label_LackierZeitkosten", "^LACKIER-ZEITKOSTEN$") + Field(5, "GESAMT-LACKIERZEIT", "^GESAMT-LACKIERZEIT$") +
                PostScriptAction(0, "AOCalculationParser") + PostScriptAction(1, "AddExpertiseFields") +
                "</Value></Property>\n</Script></Valreza.RecognitionScript>");
            string ocr = OcrFile(
                "<wd l=\"100\" t=\"200\" r=\"800\" b=\"240\">SCHLUSSKALKULATION</wd>\n" +
                "<wd l=\"100\" t=\"400\" r=\"420\" b=\"440\">ERSATZTEILE</wd>\n" +
                "<wd l=\"1800\" t=\"460\" r=\"2000\" b=\"500\">1.234,56</wd>\n" +
                "<wd l=\"100\" t=\"1200\" r=\"400\" b=\"1240\">Netto</wd>\n" +
                "<wd l=\"1800\" t=\"1200\" r=\"2000\" b=\"1240\">1234,56</wd>\n" +
                "<wd l=\"100\" t=\"2000\" r=\"600\" b=\"2040\">LACKIER-ZEITKOSTEN</wd>\n" +
                "<wd l=\"100\" t=\"2100\" r=\"500\" b=\"2140\">Stufe</wd>\n" +
                "<wd l=\"100\" t=\"2200\" r=\"600\" b=\"2240\">GESAMT-LACKIERZEIT</wd>");

            var processor = new ScriptProcessor();
            processor.Initialize(script, "", "");
            processor.EnableClassification = false;
            processor.RecognitionContainer = new RecognitionContainer(new RecognitionDocument()) { Profile = new Profile { DisplayName = "Gutachten" } };
            processor.ProcessScript(ocr, null, 0, false);

            Assert.Contains("Stufe", processor.Results.GetResult("Lackierungstext Tabelle", 1).Text);
        }

        private static string Field(int index, string name, string regex)
        {
            return "<Property Name=\"RecognitionSteps\" Type=\"System.Collections.Generic.List`1[[valreza.Recognition.IRecognitionStep, valreza.Recognition]]\">\n" +
                "<Key Type=\"System.Int32\" Value=\"" + index + "\" /><Value Type=\"valreza.Recognition.RecognitionField, valreza.Recognition\">\n" +
                "<Property Name=\"ItemName\" Type=\"System.String\" Value=\"" + name + "\" />\n" +
                "<Property Name=\"FieldValidator\" Type=\"valreza.Recognition.Recognition.FieldValidator.ValidationRegex, valreza.Recognition\">\n" +
                "<Property Name=\"Regexes\" Type=\"System.String[]\"><Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"System.String\" Value=\"" + regex + "\" /></Property>\n" +
                "</Property>\n</Value></Property>\n";
        }

        private static string PostScriptAction(int index, string name)
        {
            return "<Property Name=\"PostScriptActions\" Type=\"System.Object[]\"><Key Type=\"System.Int32\" Value=\"" + index + "\" />" +
                "<Value Type=\"valreza.Recognition.Recognition.Analyzer." + name + ", valreza.Recognition\" /></Property>\n";
        }

        // A time unit read as 0 skips the checks per time unit; units × rate = amount still makes the line valid.
        [Fact]
        public void CostLineWithZeroTimeUnitIsStillValidatedByUnitsTimesRate()
        {
            var line = new Untertyp { AnzahlZe = 3, Verrechnungssatz = 95m, Gesamt = 285m, Zeiteinheit = 0 };

            line.Validate();

            Assert.True(line.Valid);
        }

        // One item read from a distant page is dropped; the items after it on the section's page still add up.
        [Fact]
        public void SectionSumSkipsOnlyTheItemFromADistantPage()
        {
            var section = new Kalkulationstyp { Gesamt = 30m };
            section.Untertypen.Add(new Untertyp { Page = 2, Gesamt = 10m });
            section.Untertypen.Add(new Untertyp { Page = 2, Gesamt = 10m });
            section.Untertypen.Add(new Untertyp { Page = 6, Gesamt = 7m });
            section.Untertypen.Add(new Untertyp { Page = 2, Gesamt = 10m });

            section.Validate();

            Assert.Equal(3, section.Untertypen.Count);
            Assert.True(section.Valid);
        }

        // A validator that allows no negative amounts leaves the others accepting them, and allows them again when set.
        [Fact]
        public void AmountValidatorWithoutNegativesLeavesTheOthersAcceptingThem()
        {
            var noNegatives = new valreza.Recognition.ValidationAmount { AllowNegative = false };
            var other = new valreza.Recognition.ValidationAmount();

            Assert.Null(noNegatives.Validate(new OcrItem { Text = "-12,50" }, "Gross", false));
            Assert.NotNull(other.Validate(new OcrItem { Text = "-12,50" }, "Gross", false));
            noNegatives.AllowNegative = true;
            Assert.NotNull(noNegatives.Validate(new OcrItem { Text = "-12,50" }, "Gross", false));
        }

        // Net, VAT and their gross read on one line, under the client's 19 % rate (as the recognition manager sets it):
        // the amounts become the invoice's results.
        [Fact]
        public void LineWithNetVatAndItsGrossGivesTheInvoiceAmounts()
        {
            var reader = Ocr(
                "<wd l=\"100\" t=\"500\" r=\"300\" b=\"540\">100,00</wd><wd l=\"500\" t=\"500\" r=\"650\" b=\"540\">19,00</wd>" +
                "<wd l=\"900\" t=\"500\" r=\"1100\" b=\"540\">119,00</wd>");
            var rates = valreza.Recognition.Analyzer.FreeFormTaxRateContainerList.Instance.Data;
            var saved = rates.ToList();
            rates.Clear();
            rates.Add(new TaxRateContainer(1031, 19m));
            var analyzer = new valreza.Recognition.LineAnalyzer.LineAnalyzeAmounts { LCID = 1031, OcrResults = reader };
            try
            {
                analyzer.Analyze(reader.OcrPages.First().OcrLines);
            }
            finally
            {
                rates.Clear();
                rates.AddRange(saved);
            }

            Assert.Equal(119.00m.ToString(), analyzer.Results.GetResult("Gross", 1)?.Text);
            Assert.Equal(100.00m.ToString(), analyzer.Results.GetResult("NetCash1", 1).Text);
            Assert.Equal(19.00m.ToString(), analyzer.Results.GetResult("VAT1", 1).Text);
        }

        [Fact]
        public void ForbiddenPatternOverrulesAMatchAfterAStartingCharacter()
        {
            var validator = new ValidationRegex { Regexes = new[] { "^\\d{5}$" }, BadRegexes = new[] { "\\d{6}" } };

            Assert.NotNull(validator.Validate(new OcrItem { Text = "D12345" }, "ZipCode", true));
            Assert.Null(validator.Validate(new OcrItem { Text = "D123456" }, "ZipCode", true));
        }

        [Fact]
        public void PostBoxWithSpacesKeepsAllItsDigits()
        {
            var result = new ValidationStreetLearning().Validate(new OcrItem { Text = "Postfach 1234" }, "Street", false);

            Assert.Equal("Postfach1234", result.Text);
        }

        // The labour summary pattern accepts an AW of 0; the page is read on instead of failing.
        [Fact]
        public void LabourSummaryWithZeroAwDoesNotStopThePage()
        {
            var reader = Ocr(
                "<wd l=\"100\" t=\"500\" r=\"160\" b=\"540\">Zu</wd><wd l=\"180\" t=\"500\" r=\"480\" b=\"540\">berechnende</wd>" +
                "<wd l=\"500\" t=\"500\" r=\"700\" b=\"540\">Arbeitswerte</wd><wd l=\"1500\" t=\"500\" r=\"1520\" b=\"540\">0</wd>" +
                "<wd l=\"1800\" t=\"500\" r=\"1950\" b=\"540\">150,00</wd>");

            var exception = Record.Exception(() => new BradetoTableAnalyzer().ProcessPageRecognitionForBradeto(reader.OcrPages.First(), "Invoice Line Items", new RecognitionResultSet()));

            Assert.Null(exception);
        }

        // The closing heading may hold the section word alone; rows below it are cut, rows above it stay.
        [Fact]
        public void RowsBelowAClosingHeadingWithoutTheSummaryWordAreRemoved()
        {
            var reader = Ocr("<wd l=\"100\" t=\"1500\" r=\"400\" b=\"1540\">Abschnitte</wd>");
            var table = Table("Description");
            var above = table.CreateNewRow();
            above.AddDataCell("Description", "Bremsscheibe", new Rectangle(100, 1000, 400, 40), false, 1);
            var below = table.CreateNewRow();
            below.AddDataCell("Description", "Summe Abschnitt", new Rectangle(100, 1600, 400, 40), false, 1);

            new LineItemRowRemover().RemoveBadRows(table, reader);

            Assert.Equal(new[] { above }, table.Rows.ToArray());
        }

        [Fact]
        public void PositionCodeWithSemicolonsBecomesADottedArticleNumber()
        {
            var table = Table("Description", "ArticleNumber");
            var row = table.CreateNewRow();
            row.AddDataCell("Description", "Position 1;2;3" + Environment.NewLine + "Schrauben");

            new LineItemNormalizer().FillArticleNumberFromSentence(table, Ocr(""));

            Assert.Equal("1.2.3", row["ArticleNumber"].Text);
        }
    }
}
