/*
 * Runs three IOcrRecognition engines on files built in a per-instance temporary directory, then
 * reads their output back through page OCR plugins. Tiff writes a blank white one-page scan, and
 * TextPdf writes a minimal PDF by hand with one text line per page. The QuickPdf tests cover word
 * texts and positions, the page limit, TIFF input and pages a handler skips. The GdPicture and
 * Nuance tests check that a blank scan yields one page without words. Dispose removes the
 * directory.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Nuance;
using valreza.AF.Common.PageOcr.QuickPdfLibrary;
using valreza.AF.Common.PageOcr.Valreza;
using valreza.OcrRecognition;
using valreza.OcrRecognition.GdPicture;
using valreza.OcrRecognition.QuickPdf;
using Xunit;

namespace valreza.OcrRecognition.Tests
{
    public class OcrRecognitionTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so every test gets its own directory and files
        /// never collide.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ocr080_" + Guid.NewGuid().ToString("N"));

        public OcrRecognitionTests() { Directory.CreateDirectory(_dir); }

        /// <summary>
        /// An IOException during cleanup is ignored, so a lingering file handle does not fail a
        /// finished test.
        /// </summary>
        public void Dispose() { try { Directory.Delete(_dir, true); } catch (IOException) { } }

        string PathOf(string name) { return Path.Combine(_dir, name); }

        /// <summary>A one-page TIFF of 850 x 1100 pixels at 100 dpi.</summary>
        string Tiff(string name)
        {
            using (var bitmap = new Bitmap(850, 1100))
            {
                bitmap.SetResolution(100, 100);
                using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.White);
                bitmap.Save(PathOf(name), ImageFormat.Tiff);
            }
            return PathOf(name);
        }

        /// <summary>A PDF with one page (612 x 792 points) a page, each showing its text at 72/720.</summary>
        string TextPdf(string name, params string[] pageTexts)
        {
            // Objects 1 to 3 are fixed: catalog, page tree and font. Page i becomes object 4+2i
            // and its content stream 5+2i, so two pages give Kids [4 0 R 6 0 R] with contents 5
            // and 7.
            var objects = new System.Collections.Generic.List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pageTexts.Select((t, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pageTexts.Length + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            for (int i = 0; i < pageTexts.Length; i++)
            {
                // PDF coordinates start at the bottom left, so y 720 on the 792 pt page puts the
                // baseline 72 pt below the top.
                var content = "BT /F1 12 Tf 72 720 Td (" + pageTexts[i] + ") Tj ET";
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents " + (5 + 2 * i) + " 0 R /Resources << /Font << /F1 3 0 R >> >> >>");
                // The stream Length is the character count, which equals the byte count only
                // because the content is ASCII.
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Count];
            // Each object's offset is taken before it is appended. This is valid as a byte offset
            // because the file is written as ASCII, one byte per character.
            for (int i = 0; i < objects.Count; i++) { offsets[i] = pdf.Length; pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n"); }
            int xref = pdf.Length;
            // Entry 0 is the head of the free list, so both the xref count and the trailer Size
            // are the object count plus one.
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            // startxref must hold the offset of the "xref" keyword, which was saved before the
            // table was written.
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllText(PathOf(name), pdf.ToString(), Encoding.ASCII);
            return PathOf(name);
        }

        [Fact]
        public void QuickPdfWritesTheWordsOfATextPdfWithTheirPlaces()
        {
            var pdf = TextPdf("invoice.pdf", "Rechnung 4711", "Seite zwei");
            IOcrRecognition ocr = QuickPdfOcrRecognitionFactory.Create();
            int completed = 0;
            // The event fires once per page written, so two pages give two.
            ocr.PageRecognitionCompleted += (s, e) => completed++;

            ocr.Recognize(pdf, PathOf("invoice.txt"), new OcrRecognitionConfig());

            var pages = new QuickPdfLibraryPlugin().CreateOcr(PathOf("invoice.txt"), 1, 0);
            Assert.Equal(2, pages.Count);
            Assert.Equal(2, completed);
            Assert.Equal(new[] { "Rechnung", "4711" }, pages[0].Words.Select(w => w.Text).ToArray());
            var word = pages[0].Words[0];
            // 72 pt from the left, baseline 72 pt below the top of the page (1 inch = 1440 twips)
            Assert.InRange(word.Region.X, 1400, 1480);
            Assert.InRange(word.Region.Y, 1200, 1440);
            Assert.Equal("Seite", pages[1].Words[0].Text);
        }

        [Fact]
        public void QuickPdfStopsAtThePageLimitAndReportsTheRealPageCount()
        {
            IOcrRecognition ocr = QuickPdfOcrRecognitionFactory.Create();
            var counts = new System.Collections.Generic.List<int>();
            ocr.PageRecognitionCompleted += (s, e) => counts.Add(e.PageCount);

            // Only two of the three pages are written, yet every completion event still reports
            // the document's full count of 3.
            ocr.Recognize(TextPdf("three.pdf", "eins", "zwei", "drei"), PathOf("three.txt"), new OcrRecognitionConfig { MaxPages = 2 });

            Assert.Equal(2, new QuickPdfLibraryPlugin().CreateOcr(PathOf("three.txt"), 1, 0).Count);
            Assert.Equal(new[] { 3, 3 }, counts);
        }

        [Fact]
        public void QuickPdfSkipsTiffFilesAndPagesThatAHandlerSkips()
        {
            IOcrRecognition ocr = QuickPdfOcrRecognitionFactory.Create();
            // QuickPdf writes nothing for a TIFF, so no output file appears.
            ocr.Recognize(Tiff("scan.tif"), PathOf("scan.txt"));
            Assert.False(File.Exists(PathOf("scan.txt")));

            // Judging by the surviving "zwei", CurrentPage counts from 1, and setting SkipPage
            // leaves that page out of the output.
            ocr.PageRecognitionStarted += (s, e) => e.SkipPage = e.CurrentPage == 1;
            ocr.Recognize(TextPdf("two.pdf", "eins", "zwei"), PathOf("two.txt"));

            var pages = new QuickPdfLibraryPlugin().CreateOcr(PathOf("two.txt"), 1, 0);
            Assert.Equal("zwei", pages.Single().Words.Single().Text);
        }

        [Fact]
        public void GdPictureWritesAPageWithoutWordsForAScan()
        {
            IOcrRecognition ocr = new GdPictureOCRAdapter();

            ocr.Recognize(Tiff("scan.tif"), PathOf("scan.ocr"));

            var reader = new MultiPageResultReader(new ValrezaOcrPlugin());
            reader.AddPages(PathOf("scan.ocr"));
            var page = reader.OcrPages.Single();
            // ImageWidth is in twips: 850 px at 100 dpi gives 850 * 1440 / 100 = 12240.
            // Multiplying first keeps the integer division exact.
            Assert.Equal(850 * 1440 / page.DpiX, page.ImageWidth);
            Assert.Empty(page.Words ?? new OcrItem[0]);
        }

        [Fact]
        public void NuanceWritesTheEngineDocumentOfEachPage()
        {
            IOcrRecognition ocr = new NuanceRecognition();
            int started = 0;
            ocr.PageRecognitionStarted += (s, e) => started++;

            ocr.Recognize(Tiff("scan.tif"), PathOf("scan.xml"), new OcrRecognitionConfig());

            var page = new NuanceOcrPlugin().CreateOcr(PathOf("scan.xml"), 1, 0).Single();
            Assert.Equal(1, started);
            // SizeX stays in pixels (850), while ImageWidth is converted to twips.
            Assert.Equal(850, page.SizeX);
            Assert.Equal(850 * 1440 / page.DpiX, page.ImageWidth);
            Assert.Empty(page.Words ?? new OcrItem[0]);
        }
    }
}
