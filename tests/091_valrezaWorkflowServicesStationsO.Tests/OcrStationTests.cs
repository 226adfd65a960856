using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Valreza;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Services.Stations.Tests;
using valreza.Workflow.Stations;
using Xunit;

namespace valreza.Workflow.Services.Stations.Ocr.Tests
{
    public class OcrStationTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ocr091_" + Guid.NewGuid().ToString("N"));

        public OcrStationTests() { Directory.CreateDirectory(_dir); }

        public void Dispose() { try { Directory.Delete(_dir, true); } catch (IOException) { } }

        /// <summary>A one-page PDF (612 x 792 points) whose text stands at 72/720.</summary>
        string TextPdf(string text)
        {
            var content = "BT /F1 12 Tf 72 720 Td (" + text + ") Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [4 0 R] /Count 1 >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 5 0 R /Resources << /Font << /F1 3 0 R >> >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++) { offsets[i] = pdf.Length; pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n"); }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            var file = Path.Combine(_dir, "invoice.pdf");
            File.WriteAllText(file, pdf.ToString(), Encoding.ASCII);
            return file;
        }

        /// <summary>An image-OCR result in the internal format: its words at the given places (twips).</summary>
        static byte[] ImageOcr(params (string text, int x, int y)[] words)
        {
            var page = new SinglePageResultReader(1) { DpiX = 300, DpiY = 300, ImageWidth = 12240, ImageHeight = 15840 };
            page.Words = words.Select(w => new OcrItem { Text = w.text, Region = new System.Drawing.Rectangle(w.x, w.y, 900, 200) }).ToArray();
            var reader = new MultiPageResultReader(new ValrezaOcrPlugin());
            reader.Add(page);
            return reader.GetAsByteArray();
        }

        /// <summary>
        /// A PDF's text layer (the profile's first engine for a PDF, Quick PDF) and an image OCR are merged as the
        /// station merges them: where both found a word, the text layer's word stays, unless the profile puts the
        /// image first; a word that only the image OCR found is added.
        /// </summary>
        [Fact]
        public void TheMergeKeepsTheTextLayerWhereBothEnginesFoundAWordAndAddsTheOthers()
        {
            var tasks = new OcrRecognitionTaskFactory().GetOcrRecognitionTasks(new Profile(), true, true);
            var textTask = tasks.First();
            Assert.True(textTask.UseAsTextbased());
            Assert.Equal(2, tasks.Count);
            var ocrFile = Path.Combine(_dir, "invoice.pdf" + textTask.OcrRecognition.OcrType.GetExtension());
            textTask.OcrRecognition.Recognize(TextPdf("Rechnung"), ocrFile, textTask.Config);
            var textResult = textTask.CreateResult(File.ReadAllBytes(ocrFile));
            textResult.IsTextbased = true;
            var textWord = new MultiPageResultReader(ocrFile).OcrPages[0].Words.Single();
            var imageResult = new OcrRecognitionResult(OcrType.GdPictureOCR, null,
                ImageOcr(("Rechnunq", textWord.Region.X, textWord.Region.Y), ("Stempel", 9000, 14000)));
            var results = new List<OcrRecognitionResult> { imageResult, textResult };

            var merged = new OcrEngineResultsMerger().MergeOcrEngineResults(results, false);
            var imageFirst = new OcrEngineResultsMerger().MergeOcrEngineResults(results, true);

            Assert.Equal(new[] { "Rechnung", "Stempel" }, merged.OcrPages.Single().Words.Select(w => w.Text).OrderBy(t => t));
            Assert.Equal(new[] { "Rechnunq", "Stempel" }, imageFirst.OcrPages.Single().Words.Select(w => w.Text).OrderBy(t => t));
            // stored as the station stores it, the merged result is read back from the internal format
            var stored = new MultiPageResultReader();
            stored.AddPages(new MemoryStream(merged.GetAsByteArray()), 0);
            Assert.Equal(OcrType.InternalOcrFormat, stored.OcrType);
            Assert.Equal(2, stored.OcrPages.Single().Words.Length);
        }

        /// <summary>
        /// The OCR station against the supervisor's host program on 127.0.0.1, whose learning database is on a
        /// closed port: its connection check gets no answer (30 s) and the station gives up without initialising.
        /// </summary>
        [Fact]
        public void TheStationGivesUpWhenTheSupervisorCannotReachItsDatabase()
        {
            SupervisorHost.Run(port =>
            {
                var station = new WorkstationOcrImpl { DocumentManager = new SupervisorProxyImpl("127.0.0.1", port, false) };

                var watch = Stopwatch.StartNew();
                Assert.False(station.InitializeWithRetry(1));
                Assert.InRange(watch.Elapsed.TotalSeconds, 30, 90);
                Assert.Null(station.Identity);
            });
        }
    }
}
