using System;
using System.IO;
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

        [Fact]
        public void FileWithoutScriptIsRejected()
        {
            string scriptFile = Path.Combine(folder, "empty.xml");
            File.WriteAllText(scriptFile, "<Valreza.RecognitionScript><Script /></Valreza.RecognitionScript>");

            Assert.Throws<valreza.Recognition.Exceptions.InitializeScriptException>(() => new ScriptProcessor().Initialize(scriptFile, "", ""));
        }
    }
}
