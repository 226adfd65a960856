using System;
using System.IO;
using System.Linq;
using valreza.Recognition;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// The recognition of an OCR file by a recognition script, as RecognitionManager runs its scripts: the script
    /// processor loads the script file and runs its steps over the pages of the OCR XML.
    /// </summary>
    public class ScriptRecognitionTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "106-" + Guid.NewGuid().ToString("N"));

        private const string OcrXml =
            "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
            "<document><version>1.0</version><source file=\"invoice.tif\" /><pages>\n" +
            "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
            "<wd l=\"100\" t=\"100\" r=\"400\" b=\"140\">Rechnung</wd>\n" +
            "<wd l=\"100\" t=\"300\" r=\"260\" b=\"340\">Nummer</wd>\n" +
            "<wd l=\"600\" t=\"300\" r=\"820\" b=\"340\">RE-4711</wd>\n" +
            "<wd l=\"100\" t=\"600\" r=\"260\" b=\"640\">Betrag</wd>\n" +
            "<wd l=\"600\" t=\"600\" r=\"760\" b=\"640\">119,00</wd>\n" +
            "</page></pages></document>";

        // A script with one field: the invoice number, found by its pattern anywhere on the page.
        private const string Script =
            "<Valreza.RecognitionScript>\n" +
            "<Script>\n" +
            "<Property Name=\"ScriptProcessor\" Type=\"valreza.Recognition.ScriptProcessor, valreza.Recognition\">\n" +
            "<Value>\n" +
            "<Property Name=\"RecognitionSteps\" Type=\"System.Collections.Generic.List`1[[valreza.Recognition.IRecognitionStep, valreza.Recognition]]\">\n" +
            "<Key Type=\"System.Int32\" Value=\"0\" />\n" +
            "<Value Type=\"valreza.Recognition.RecognitionField, valreza.Recognition\">\n" +
            "<Property Name=\"ItemName\" Type=\"System.String\" Value=\"InvoiceNo\" />\n" +
            "<Property Name=\"FieldValidator\" Type=\"valreza.Recognition.Recognition.FieldValidator.ValidationRegex, valreza.Recognition\">\n" +
            "<Property Name=\"Regexes\" Type=\"System.String[]\"><Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"System.String\" Value=\"^RE-\\d+$\" /></Property>\n" +
            "</Property>\n" +
            "</Value>\n" +
            "</Property>\n" +
            "</Value>\n" +
            "</Property>\n" +
            "</Script>\n" +
            "</Valreza.RecognitionScript>";

        public ScriptRecognitionTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ScriptRecognizesTheFieldOfTheOcrFile()
        {
            string scriptFile = Path.Combine(folder, "supplier.xml");
            string ocrFile = Path.Combine(folder, "invoice.xml");
            File.WriteAllText(scriptFile, Script);
            File.WriteAllText(ocrFile, OcrXml);

            var processor = new ScriptProcessor();
            processor.Initialize(scriptFile, "", "");
            processor.EnableClassification = false;
            int pagesStarted = 0;
            processor.PageRecognitionStarted += (sender, e) => pagesStarted++;

            processor.ProcessScript(ocrFile, null, 0, false);

            Assert.Equal(1, pagesStarted);
            var result = processor.Results.GetResult("InvoiceNo", 1);
            Assert.NotNull(result);
            Assert.Equal("RE-4711", result.Text);
        }

        [Fact]
        public void FieldWithTwoCandidatesOnAPageGivesItsFirst()
        {
            string scriptFile = Path.Combine(folder, "supplier.xml");
            string ocrFile = Path.Combine(folder, "invoice.xml");
            File.WriteAllText(scriptFile, Script);
            File.WriteAllText(ocrFile, OcrXml.Replace("<wd l=\"100\" t=\"600\"", "<wd l=\"600\" t=\"500\" r=\"820\" b=\"540\">RE-4712</wd>\n<wd l=\"100\" t=\"600\""));

            var processor = new ScriptProcessor();
            processor.Initialize(scriptFile, "", "");
            processor.EnableClassification = false;
            processor.ProcessScript(ocrFile, null, 0, false);

            Assert.Equal("RE-4711", processor.Results.GetResult("InvoiceNo", 1).Text);
        }

        // The first number has two bad keywords near it with words between them, so it stays; the second number, right
        // of a bad keyword on its line, is still checked and dropped.
        [Fact]
        public void BadKeywordBesideTheNextResultIsCheckedAfterKeywordsThatDidNotRemove()
        {
            string scriptFile = Path.Combine(folder, "supplier.xml");
            string ocrFile = Path.Combine(folder, "invoice.xml");
            string keywordFile = Path.Combine(folder, "bad.txt");
            File.WriteAllText(scriptFile, Script);
            File.WriteAllText(keywordFile, "STORNO\t1031\t1\n");
            File.WriteAllText(ocrFile, OcrXml.Replace("</page>",
                "<wd l=\"300\" t=\"975\" r=\"450\" b=\"995\">STORNO</wd>\n<wd l=\"600\" t=\"990\" r=\"800\" b=\"1010\">Hinweis</wd>\n" +
                "<wd l=\"1380\" t=\"900\" r=\"1405\" b=\"930\">STORNO</wd>\n<wd l=\"1225\" t=\"950\" r=\"1375\" b=\"990\">Text</wd>\n" +
                "<wd l=\"1000\" t=\"1000\" r=\"1220\" b=\"1040\">RE-4712</wd>\n" +
                "<wd l=\"600\" t=\"2000\" r=\"750\" b=\"2040\">STORNO</wd>\n<wd l=\"1000\" t=\"2000\" r=\"1220\" b=\"2040\">RE-4713</wd>\n</page>"));

            var processor = new ScriptProcessor();
            processor.Initialize(scriptFile, "", "");
            processor.EnableClassification = false;
            processor.KeywordAnalyzer.Add("bad", new KeywordAnalyzer(new KeywordContainer(keywordFile), "bad"));
            var field = (RecognitionField)processor.RecognitionSteps[0];
            field.BadKeywordFilename = "bad";
            field.KeywordType = valreza.AF.Common.Fuzzy.KeywordType.Positive;
            processor.ProcessScript(ocrFile, null, 0, false);

            var found = processor.FinalResults.SelectMany(c => c).Select(c => c.Text).ToArray();
            Assert.Contains("RE-4712", found);
            Assert.DoesNotContain("RE-4713", found);
        }

        [Fact]
        public void FileWithoutScriptIsRejected()
        {
            string scriptFile = Path.Combine(folder, "empty.xml");
            File.WriteAllText(scriptFile, "<Valreza.RecognitionScript><Script /></Valreza.RecognitionScript>");

            Assert.Throws<valreza.Recognition.Exceptions.InitializeScriptException>(() => new ScriptProcessor().Initialize(scriptFile, "", ""));
        }
    }
}
