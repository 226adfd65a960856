/*
 * Runs PostValidationRunner with a script and a validation file written into a per-instance
 * temporary directory. The results hold one InvoiceNo result, and the page reader holds one 100
 * dpi page without words. The tests vary whether the image file and the assemblies folder exist,
 * and afterwards check Letters and RuleValid of the result. Run also asserts that the runner
 * initialised and loaded exactly one validator, so every test covers loading as well.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition;
using Xunit;

namespace valreza.OcrRecognition.Tests
{
    /// <summary>
    /// The legacy post validation: the runner loads the validation files of a script and runs their rules over
    /// a result set, here 080's ResultConfidenceValidationRule, which reads the field's letters again through the
    /// OCR engine (the OmniPage stand-in reads none, so no letter speaks against the field).
    /// </summary>
    public class PostValidationRunnerTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "pv080_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Serialized property tree: a PostValidator whose PostValidations array holds one
        /// StandardPostValidation for field InvoiceNo, carrying one ResultConfidenceValidationRule
        /// with CompareValues False. Types are assembly-qualified names, so the runner creates them
        /// by name.
        /// </summary>
        const string Validation =
            "<Valreza.Validation>\n" +
            "<Property Name=\"PostValidator\" Type=\"valreza.Recognition.PostValidation.PostValidator, valreza.Recognition\">\n" +
            "<Property Name=\"PostValidations\" Type=\"System.Object[]\">\n" +
            "<Key Type=\"System.Int32\" Value=\"0\" />\n" +
            "<Value Type=\"valreza.Recognition.PostValidation.StandardPostValidation, valreza.Recognition\">\n" +
            "<Property Name=\"Fields\" Type=\"System.String[]\"><Key Type=\"System.Int32\" Value=\"0\" /><Value Type=\"System.String\" Value=\"InvoiceNo\" /></Property>\n" +
            "<Property Name=\"PostValidationRules\" Type=\"System.Object[]\">\n" +
            "<Key Type=\"System.Int32\" Value=\"0\" />\n" +
            "<Value Type=\"valreza.OcrRecognition.PostValidation.ResultConfidenceValidationRule, valreza.OcrRecognition\">\n" +
            "<Property Name=\"FieldName\" Type=\"System.String\" Value=\"InvoiceNo\" />\n" +
            "<Property Name=\"CompareValues\" Type=\"System.Boolean\" Value=\"False\" />\n" +
            "</Value>\n" +
            "</Property>\n" +
            "</Value>\n" +
            "</Property>\n" +
            "</Property>\n" +
            "</Valreza.Validation>";

        /// <summary>
        /// Creates the assemblies folder beside the script; one test deletes it again to cover its
        /// absence.
        /// </summary>
        public PostValidationRunnerTests() { Directory.CreateDirectory(Path.Combine(_dir, "assemblies")); }

        public void Dispose() { try { Directory.Delete(_dir, true); } catch (IOException) { } }

        RecognitionResultSet Run(string imageFileName)
        {
            var script = Path.Combine(_dir, "supplier.xml");
            // The script is deliberately minimal, because the validation file paths are handed to
            // the runner separately.
            File.WriteAllText(script, "<Valreza.RecognitionScript><Script /></Valreza.RecognitionScript>");
            var validation = Path.Combine(_dir, "confidence.validation");
            File.WriteAllText(validation, Validation);

            var results = new RecognitionResultSet { ImageFileName = imageFileName };
            // The region is in twips: 1440 means one inch from the left and top, one inch wide and
            // 288 twips (0.2 inch) high. At 100 dpi that is pixels 100, 100, 100 wide and 20 high.
            var invoiceNo = new RecognitionResult { FieldName = "InvoiceNo", Text = "RE-4711", Page = 1, Region = new Rectangle(1440, 1440, 1440, 288) };
            results.AddResult(invoiceNo, true);
            var reader = new MultiPageResultReader();
            // Page 1 at 100 dpi matches the image's resolution. Its empty word list gives the rule
            // no page OCR text to fall back on.
            reader.OcrPages.Add(new SinglePageResultReader { Page = 1, DpiX = 100, DpiY = 100, Words = new OcrItem[0] });

            var runner = new PostValidationRunner(script, new[] { validation });
            Assert.True(runner.Initialized);
            Assert.Single(runner.PostValidators);
            runner.RunPostValidations(results, reader);
            return results;
        }

        [Fact]
        public void ConfidenceRuleValidatesTheFieldFromItsImage()
        {
            var image = Path.Combine(_dir, "invoice.tif");
            using (var bitmap = new Bitmap(850, 1100)) { bitmap.SetResolution(100, 100); bitmap.Save(image, ImageFormat.Tiff); }

            var result = Run(image).GetResult("InvoiceNo");

            Assert.NotNull(result.Letters);
            // With the image present, the rule reads the field's letters (a non-null array) and
            // marks the result valid.
            Assert.True(result.RuleValid);
        }

        [Fact]
        public void AScriptFolderWithoutAssembliesStillLoadsItsValidations()
        {
            Directory.Delete(Path.Combine(_dir, "assemblies"));
            // Loading still succeeds without the folder, because Run asserts Initialized. The
            // missing image then leaves the field unconfirmed.
            Assert.False(Run(Path.Combine(_dir, "missing.tif")).GetResult("InvoiceNo").RuleValid);
        }

        [Fact]
        public void FieldStaysUnconfirmedWithoutItsImage()
        {
            var result = Run(Path.Combine(_dir, "missing.tif")).GetResult("InvoiceNo");

            // Without an image the rule reads no letters, so Letters stays null and RuleValid
            // false.
            Assert.Null(result.Letters);
            Assert.False(result.RuleValid);
        }
    }
}
