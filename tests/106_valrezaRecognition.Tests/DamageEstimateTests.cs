using System;
using System.IO;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Xunit;

namespace valreza.Recognition.Tests
{
    /// <summary>
    /// The recognition of damage estimates by their scripts: the DAT analyzers widen the vehicle's main type by the word
    /// printed right beside it ("Golf" "VII") and read the section sums of the final calculation; the Audatex
    /// calculation parser, a post-script action, builds the final calculation from the recognized sums.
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

        [Fact]
        public void DatAmountAnalyzerReadsTheSumBesideTheTotalBelowItsLabel()
        {
            string scriptFile = Path.Combine(folder, "datamounts.xml");
            File.WriteAllText(scriptFile, ScriptHead +
                "<Property Name=\"RecognitionSteps\" Type=\"System.Collections.Generic.List`1[[valreza.Recognition.IRecognitionStep, valreza.Recognition]]\">\n" +
                "<Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"valreza.Recognition.AnalyzingGroup, valreza.Recognition\">\n" +
                "<Property Name=\"Analyzer\" Type=\"valreza.Recognition.Analyzer.AnalyzeDATAmounts, valreza.Recognition\">\n" +
                "<Property Name=\"FieldSummeErsatzteile\" Type=\"System.String\" Value=\"Summe Ersatzteile\" />\n" +
                "<Property Name=\"RegionCreator\" Type=\"valreza.Recognition.Regions.ManualRegion, valreza.Recognition\">\n" +
                "<Property Name=\"Region\" Type=\"System.Drawing.Rectangle, System.Drawing\" Value=\"{X=0,Y=0,Width=2480,Height=3508}\" />\n" +
                "</Property></Property>\n" +
                "</Value></Property>\n" + ScriptTail);

            var processor = Run(scriptFile,
                "<wd l=\"100\" t=\"200\" r=\"800\" b=\"240\">ENDSUMMENKALKULATION</wd>\n" +
                "<wd l=\"100\" t=\"400\" r=\"420\" b=\"440\">ERSATZTEILE</wd>\n" +
                "<wd l=\"100\" t=\"460\" r=\"260\" b=\"500\">Gesamt</wd>\n" +
                "<wd l=\"1800\" t=\"460\" r=\"2000\" b=\"500\">1234</wd>\n" +
                "<wd l=\"100\" t=\"1200\" r=\"500\" b=\"1240\">Reparaturkosten</wd>\n" +
                "<wd l=\"520\" t=\"1200\" r=\"680\" b=\"1240\">brutto</wd>\n" +
                "<wd l=\"1800\" t=\"1200\" r=\"2000\" b=\"1240\">1.469,13</wd>\n");

            Assert.Equal("1234", processor.Results.GetResult("Summe Ersatzteile", 1).Text);
        }

        [Fact]
        public void AudatexCalculationParserSumsTheSectionsUpToTheNetTotal()
        {
            string scriptFile = Path.Combine(folder, "audatex.xml");
            File.WriteAllText(scriptFile, ScriptHead +
                Field(0, "Schlusskalkulation", "^SCHLUSSKALKULATION$") +
                Field(1, "Ersatzteile", "^ERSATZTEILE$") +
                Field(2, "Summe Ersatzteile", "^\\d\\.\\d{3},\\d{2}$") +
                Field(3, "NetCash", "^\\d{4},\\d{2}$") +
                "<Property Name=\"PostScriptActions\" Type=\"System.Object[]\"><Key Type=\"System.Int32\" Value=\"0\" />" +
                "<Value Type=\"valreza.Recognition.Recognition.Analyzer.AOCalculationParser, valreza.Recognition\" /></Property>\n" +
                ScriptTail);

            // The parts' sum stands on the line right below its label, so the parts section counts as read.

            var processor = Run(scriptFile,
                "<wd l=\"100\" t=\"200\" r=\"800\" b=\"240\">SCHLUSSKALKULATION</wd>\n" +
                "<wd l=\"100\" t=\"400\" r=\"420\" b=\"440\">ERSATZTEILE</wd>\n" +
                "<wd l=\"1800\" t=\"460\" r=\"2000\" b=\"500\">1.234,56</wd>\n" +
                "<wd l=\"100\" t=\"1200\" r=\"400\" b=\"1240\">Netto</wd>\n" +
                "<wd l=\"1800\" t=\"1200\" r=\"2000\" b=\"1240\">1234,56</wd>\n");

            var calculation = Assert.IsType<valreza.Recognition.Recognition.Analyzer.Endsummenkalkulation>(processor.Results.Variables["Kalkulation"]);
            Assert.Equal(valreza.Recognition.Recognition.Analyzer.Typ.Audatex, calculation.Typ);
            Assert.Equal(1234.56m, calculation.Gesamt);
            Assert.True(calculation.Ersatzteile.Valid);
            Assert.True(calculation.Valid);
        }

        private const string ScriptHead =
            "<Valreza.RecognitionScript><Script>\n" +
            "<Property Name=\"ScriptProcessor\" Type=\"valreza.Recognition.ScriptProcessor, valreza.Recognition\"><Value>\n";

        private const string ScriptTail = "</Value></Property>\n</Script></Valreza.RecognitionScript>";

        private static string Field(int index, string name, string regex)
        {
            return "<Property Name=\"RecognitionSteps\" Type=\"System.Collections.Generic.List`1[[valreza.Recognition.IRecognitionStep, valreza.Recognition]]\">\n" +
                "<Key Type=\"System.Int32\" Value=\"" + index + "\" /><Value Type=\"valreza.Recognition.RecognitionField, valreza.Recognition\">\n" +
                "<Property Name=\"ItemName\" Type=\"System.String\" Value=\"" + name + "\" />\n" +
                "<Property Name=\"FieldValidator\" Type=\"valreza.Recognition.Recognition.FieldValidator.ValidationRegex, valreza.Recognition\">\n" +
                "<Property Name=\"Regexes\" Type=\"System.String[]\"><Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"System.String\" Value=\"" + regex + "\" /></Property>\n" +
                "</Property>\n</Value></Property>\n";
        }

        // Runs the script, as RecognitionManager runs it for a document of a profile, over one page of the given words.
        private ScriptProcessor Run(string scriptFile, string words)
        {
            string ocrFile = Path.Combine(folder, "estimate.xml");
            File.WriteAllText(ocrFile,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"estimate.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" + words +
                "</page></pages></document>");
            var processor = new ScriptProcessor();
            processor.Initialize(scriptFile, "", "");
            processor.EnableClassification = false;
            processor.RecognitionContainer = new RecognitionContainer(new RecognitionDocument()) { Profile = new Profile { DisplayName = "Gutachten" } };
            processor.ProcessScript(ocrFile, null, 0, false);
            return processor;
        }
    }
}
