using System;
using System.IO;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// The recognition of a DAT damage estimate by its script: the vehicle's main type is found by its pattern, then
    /// the script's DAT analyzer widens it by the word printed right beside it ("Golf" "VII").
    /// </summary>
    public class DamageEstimateTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "106-" + Guid.NewGuid().ToString("N"));

        public DamageEstimateTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DatMainTypeIsWidenedByTheWordBesideIt()
        {
            string scriptFile = Path.Combine(folder, "dat.xml");
            string ocrFile = Path.Combine(folder, "estimate.xml");
            File.WriteAllText(scriptFile,
                "<Valreza.RecognitionScript><Script>\n" +
                "<Property Name=\"ScriptProcessor\" Type=\"valreza.Recognition.ScriptProcessor, valreza.Recognition\"><Value>\n" +
                "<Property Name=\"RecognitionSteps\" Type=\"System.Collections.Generic.List`1[[valreza.Recognition.IRecognitionStep, valreza.Recognition]]\">\n" +
                "<Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"valreza.Recognition.RecognitionField, valreza.Recognition\">\n" +
                "<Property Name=\"ItemName\" Type=\"System.String\" Value=\"Haupttyp_DAT\" />\n" +
                "<Property Name=\"FieldValidator\" Type=\"valreza.Recognition.Recognition.FieldValidator.ValidationRegex, valreza.Recognition\">\n" +
                "<Property Name=\"Regexes\" Type=\"System.String[]\"><Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"System.String\" Value=\"^(Golf|Passat)$\" /></Property>\n" +
                "</Property>\n" +
                "</Value></Property>\n" +
                "<Property Name=\"RecognitionSteps\" Type=\"System.Collections.Generic.List`1[[valreza.Recognition.IRecognitionStep, valreza.Recognition]]\">\n" +
                "<Key Type=\"System.Int32\" Value=\"1\" /><Value Type=\"valreza.Recognition.AnalyzingGroup, valreza.Recognition\">\n" +
                "<Property Name=\"Analyzer\" Type=\"valreza.Recognition.Recognition.Analyzer.EnlargeDATTypes, valreza.Recognition\" />\n" +
                "</Value></Property>\n" +
                "</Value></Property>\n" +
                "</Script></Valreza.RecognitionScript>");
            File.WriteAllText(ocrFile,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"estimate.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"100\" t=\"300\" r=\"400\" b=\"340\">Haupttyp</wd>\n" +
                "<wd l=\"600\" t=\"300\" r=\"700\" b=\"340\">Golf</wd>\n" +
                "<wd l=\"720\" t=\"300\" r=\"800\" b=\"340\">VII</wd>\n" +
                "</page></pages></document>");

            var processor = new ScriptProcessor();
            processor.Initialize(scriptFile, "", "");
            processor.EnableClassification = false;
            processor.ProcessScript(ocrFile, null, 0, false);

            Assert.Equal("Golf VII", processor.Results.GetResult("Haupttyp_DAT", 1).Text);
        }
    }
}
