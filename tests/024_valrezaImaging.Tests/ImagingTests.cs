/*
 * Exercises the imaging library end to end on files built in a fresh temporary folder. Helpers
 * draw a bitmap page, write a multi-frame TIFF with LibTiff and assemble a minimal PDF by hand.
 * Each test feeds these files to a converter, merger, splitter, PDF tool, deskewer or contour
 * recognizer. It then checks the result through page counts, frame sizes, extracted text or
 * pixels. The constructor creates the folder and Dispose removes it with everything in it, and the
 * class is partial, so tests in other files share these helpers and the folder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using valreza.Imaging.Common;
using valreza.Imaging.ImageConverter;
using valreza.Imaging.ImageMerger;
using valreza.Imaging.ImageRecognition;
using valreza.Imaging.PDF;
using valreza.Imaging.Tools;
using Xunit;

namespace valreza.Imaging.Tests
{
    public partial class ImagingTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test gets its own
        /// folder and never sees another test's outputs.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "imaging-" + Guid.NewGuid().ToString("N"));

        public ImagingTests() { Directory.CreateDirectory(_dir); }

        /// <summary>
        /// Deletes recursively, because the tests leave converted files, split pages and subfolders
        /// behind.
        /// </summary>
        public void Dispose() { Directory.Delete(_dir, true); }

        string PathOf(string name) { return Path.Combine(_dir, name); }

        /// <summary>A page with a dark bar, written as BMP or JPG.</summary>
        string Image(string name, ImageFormat format)
        {
            // The bitmap is saved in the format given, whatever the extension of the name, and is
            // disposed right after saving.
            using (var b = Page())
                b.Save(PathOf(name), format);
            return PathOf(name);
        }

        static Bitmap Page()
        {
            // At 100 dpi the 200 x 100 pixel page measures 2 x 1 inches.
            var b = new Bitmap(200, 100);
            b.SetResolution(100, 100);
            // The bar covers x 40 to 160 and y 30 to 70, leaving 40 px of white at the sides and
            // 30 px at top and bottom.
            using (var g = Graphics.FromImage(b)) { g.Clear(Color.White); g.FillRectangle(Brushes.Black, 40, 30, 120, 40); }
            return b;
        }

        /// <summary>A TIFF with the given number of frames, each its number of bars high.</summary>
        string Tiff(string name, int frames)
        {
            // Frame f is 20 px wide and 10 * f rows high, so for three frames the sizes are 20x10,
            // 20x20 and 20x30; later tests tell frames apart by these heights.
            using (var tif = BitMiracle.LibTiff.Classic.Tiff.Open(PathOf(name), "w"))
                for (int f = 1; f <= frames; f++)
                {
                    // A TIFF directory carries its own tags, so every frame sets the full set
                    // again before its scanlines.
                    tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, 20);
                    tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, 10 * f);
                    tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 1);
                    tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 8);
                    tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.MINISBLACK);
                    tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.XRESOLUTION, 100.0);
                    tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.YRESOLUTION, 100.0);
                    tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.RESOLUTIONUNIT, BitMiracle.LibTiff.Classic.ResUnit.INCH);
                    tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.SUBFILETYPE, BitMiracle.LibTiff.Classic.FileType.PAGE);
                    // With MINISBLACK, 0 is black: rows with y % 10 below 5 are black and the next
                    // five white, so frame f holds f black bars of 5 rows each.
                    for (int y = 0; y < 10 * f; y++) tif.WriteScanline(Enumerable.Repeat((byte)(y % 10 < 5 ? 0 : 255), 20).ToArray(), y);
                    // Closes the current frame's directory so the next loop pass starts a new
                    // frame.
                    tif.WriteDirectory();
                }
            return PathOf(name);
        }

        /// <summary>A one-page PDF whose page shows the text.</summary>
        string TextPdf(string name, string text, int rotate = 0)
        {
            // The text goes unescaped into a PDF string literal, so it must not contain
            // parentheses or backslashes.
            var content = "BT /F1 12 Tf 72 720 Td (" + text + ") Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Rotate " + rotate + " /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            // All characters are ASCII, so the builder's length equals the byte offset each object
            // starts at in the written file, which the xref table needs.
            for (int i = 0; i < objects.Length; i++) { offsets[i] = pdf.Length; pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n"); }
            int xref = pdf.Length;
            // Entry 0 is the free-list head; every entry, including the trailing space and
            // newline, is 20 bytes, with offsets padded to ten digits by D10.
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            // Size counts object 0 as well, so five objects give 6, and startxref holds the offset
            // of the xref keyword.
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllText(PathOf(name), pdf.ToString(), Encoding.ASCII);
            return PathOf(name);
        }

        [Fact]
        public void ConvertsAnImageToPdf()
        {
            var bmp = Image("scan.bmp", ImageFormat.Bmp);

            Assert.True(new ImageConverterFascade().Convert(bmp, PathOf("scan.pdf"), 72));

            // One image gives exactly one PDF page.
            Assert.Equal(1, new PdfTools().GetPageCount(PathOf("scan.pdf")));
        }

        [Fact]
        public void ConvertsAnImageNamedJpegToPdf()
        {
            // The file is JPEG data under a .jpeg name, so this checks that this spelling of the
            // extension is taken as an image.
            var jpeg = Image("scan.jpeg", ImageFormat.Jpeg);

            Assert.True(new ImageConverterFascade().Convert(jpeg, PathOf("scan.pdf"), 72));

            Assert.Equal(1, new PdfTools().GetPageCount(PathOf("scan.pdf")));
        }

        [Fact]
        public void WritesEveryTiffPageAsJpegIntoAFolderNamedAfterTheTarget()
        {
            var tif = Tiff("scan.tif", 2);

            // The target is scan.jpg, but the pages are expected in a folder named scan, the
            // target's name without extension, beside it.
            Assert.True(new ImageConverterFascade().Convert(tif, PathOf("scan.jpg"), 72));

            Assert.True(File.Exists(Path.Combine(PathOf("scan"), "scan=1_2.jpg")));
        }

        [Fact]
        public void ConvertsEveryTiffPageToPdf()
        {
            var tif = Tiff("scan.tif", 3);

            Assert.True(new ImageConverterFascade().Convert(tif, PathOf("scan.pdf"), 72));

            // Each of the three frames becomes one page.
            Assert.Equal(3, new PdfTools().GetPageCount(PathOf("scan.pdf")));
        }

        [Fact]
        public void MergesImagesAndPdfsIntoOnePdf()
        {
            var files = new[] { Image("a.jpg", ImageFormat.Jpeg), TextPdf("b.pdf", "Seite B"), Image("c.bmp", ImageFormat.Bmp) };

            // The two images and the one-page PDF contribute one page each, 1 + 1 + 1 = 3.
            Assert.True(new ImageToPdfFileMerger().MergeFile(files, PathOf("merged.pdf"), 72));

            Assert.Equal(3, new PdfTools().GetPageCount(PathOf("merged.pdf")));
        }

        [Fact]
        public void MergesPdfFilesWithGdPicture()
        {
            var files = new[] { TextPdf("a.pdf", "A"), TextPdf("b.pdf", "B"), TextPdf("c.pdf", "C") };

            Assert.True(new GDPicturePDFMerger().Merge(files, PathOf("merged.pdf")));

            Assert.Equal(3, new PdfTools().GetPageCount(PathOf("merged.pdf")));
        }

        [Fact]
        public void SplitsChosenPdfPagesAndAppendsAllPagesToAnExistingTarget()
        {
            // Builds a three-page source whose pages read Seite A, B and C by importing page 0 of
            // each one-page PDF; PdfSharp only lets pages of another document be added when that
            // document is opened in Import mode.
            using (var doc = new PdfSharp.Pdf.PdfDocument())
            {
                foreach (var name in new[] { "A", "B", "C" })
                    using (var page = PdfSharp.Pdf.IO.PdfReader.Open(TextPdf(name + ".pdf", "Seite " + name), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                        doc.AddPage(page.Pages[0]);
                doc.Save(PathOf("three.pdf"));
            }
            var fascade = new FileMergerFascade();

            // The page list {3} is expected to yield page C, so PDF page numbers here count from
            // one; false writes split.pdf as a new file.
            Assert.True(fascade.MergeFile(PathOf("three.pdf"), PathOf("split.pdf"), new[] { 3 }, DocumentType.PdfUnknown, CompressionType.None, 72, false));
            new PdfTools().ConvertPdfToText(PathOf("split.pdf"), PathOf("split.txt"));
            // Equality after Trim shows split.pdf holds only that one page's text.
            Assert.Equal("Seite C", File.ReadAllText(PathOf("split.txt")).Trim());

            // No pages given: all pages of the source go to the end of the target.
            Assert.True(fascade.MergeFile(PathOf("three.pdf"), PathOf("split.pdf"), new int[0], DocumentType.PdfUnknown, CompressionType.None, 72, true));
            // With the last argument true, the one-page split.pdf is kept and the three source
            // pages follow: 1 + 3 = 4.
            Assert.Equal(4, new PdfTools().GetPageCount(PathOf("split.pdf")));
        }

        [Fact]
        public void MergesAnImageIntoANewPdf()
        {
            var bmp = Image("scan.bmp", ImageFormat.Bmp);

            // An empty page list with an image source still yields the whole image as one page.
            Assert.True(new FileMergerFascade().MergeFile(bmp, PathOf("new.pdf"), new int[0], DocumentType.PdfUnknown, CompressionType.None, 72, false));

            Assert.Equal(1, new PdfTools().GetPageCount(PathOf("new.pdf")));
        }

        [Fact]
        public void SavesTheSamePageToTwoFilesFromOneSplitter()
        {
            // One splitter saves the same page twice; checking the second file shows the splitter
            // still works after its first save.
            using (var splitter = new TifSplitter(Tiff("three.tif", 3)))
            {
                splitter.SaveTiffPagesToFile(new[] { 1 }, PathOf("a.tif"));
                splitter.SaveTiffPagesToFile(new[] { 1 }, PathOf("b.tif"));
            }

            // 20x20 is the size of the second frame (f = 2, 10 * 2 rows), so index 1 selects it
            // and TIFF page indices here count from zero.
            using (var b = System.Drawing.Image.FromFile(PathOf("b.tif")))
                Assert.Equal(new Size(20, 20), b.Size);
        }

        [Fact]
        public void SplitsTheChosenTiffPageIntoItsOwnFile()
        {
            var tif = Tiff("three.tif", 3);

            // The same zero-based index as above, with the result expected as a one-frame TIFF of
            // that page.
            Assert.True(new TiffMerger().MergeFile(tif, PathOf("page2.tif"), new[] { 1 }, 72, false));

            using (var page = System.Drawing.Image.FromFile(PathOf("page2.tif")))
            {
                Assert.Equal(1, page.GetFrameCount(FrameDimension.Page));
                Assert.Equal(new Size(20, 20), page.Size);
            }
        }

        [Fact]
        public void ThumbnailHasTheSizeOfTheChosenPage()
        {
            // In mixed.pdf, page 1 comes from the 2 x 1 inch bitmap and page 2 is the 612 x 792
            // point letter page.
            var files = new[] { Image("small.bmp", ImageFormat.Bmp), TextPdf("letter.pdf", "Brief") };
            Assert.True(new ImageToPdfFileMerger().MergeFile(files, PathOf("mixed.pdf"), 72));

            using (var thumbnail = new PdfTools().GetThumbnail(PathOf("mixed.pdf"), 2))
                Assert.Equal(new Size(255, 330), thumbnail.Size);
        }

        [Fact]
        public void WritesThePdfText()
        {
            var pdf = TextPdf("text.pdf", "Rechnung 4711");

            new PdfTools().ConvertPdfToText(pdf, PathOf("text.txt"));

            Assert.Contains("Rechnung 4711", File.ReadAllText(PathOf("text.txt")));
        }

        [Fact]
        public void ExtractsAttachedFilesOnceEach()
        {
            var xml = Encoding.UTF8.GetBytes("<Invoice>4711</Invoice>");
            // Modify mode lets attachments be added to the hand-made PDF; the two XML attachments
            // carry identical bytes.
            using (var doc = PdfSharp.Pdf.IO.PdfReader.Open(TextPdf("plain.pdf", "E-Rechnung"), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify))
            {
                doc.AddEmbeddedFile("a-rechnung.xml", new MemoryStream(xml));
                doc.AddEmbeddedFile("b-kopie.xml", new MemoryStream(xml));
                doc.AddEmbeddedFile("note.txt", new MemoryStream(Encoding.UTF8.GetBytes("Hinweis")));
                doc.Save(PathOf("invoice.pdf"));
            }

            var attachments = new PdfAttachmentExtractor().GetAttachments(PathOf("invoice.pdf"), new[] { ".xml" });

            // The extension filter drops note.txt, and the identical XML bytes are expected once,
            // under a-rechnung.xml, the first added.
            var attachment = Assert.Single(attachments);
            Assert.Equal("a-rechnung.xml", attachment.OriginalFileName);
            Assert.Equal(xml, attachment.Bytes);
        }

        [Fact]
        public void NormalizesARotatedPage()
        {
            // The page is 612 x 792 points with /Rotate 90.
            var pdf = TextPdf("rotated.pdf", "quer", 90);

            PdfNormalizer.Normalize(pdf, PathOf("normalized.pdf"));

            using (var doc = PdfSharp.Pdf.IO.PdfReader.Open(PathOf("normalized.pdf"), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                Assert.Equal(0, doc.Pages[0].Rotate);
                // Rotate 0 with a width of 792 means the turn is built into the page, swapping
                // width and height; the check allows one decimal place.
                Assert.Equal(792, doc.Pages[0].Width.Point, 1);
            }
        }

        [Fact]
        public void StraightensASkewedPage()
        {
            var tif = PathOf("skewed.tif");
            using (var b = new Bitmap(400, 300))
            {
                using (var g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    // Drawing happens around the image centre (200, 150), turned 5 degrees; the 13
                    // bars (y from -120 to 120 in steps of 20) are 300 x 4 px and reach from about
                    // x 50 to x 350.
                    g.TranslateTransform(200, 150);
                    g.RotateTransform(5);
                    for (int y = -120; y <= 120; y += 20) g.FillRectangle(Brushes.Black, -150, y, 300, 4);
                }
                b.Save(tif, ImageFormat.Tiff);
            }

            // The corrected image is expected back at the same path, because it is read from there
            // afterwards.
            Assert.True(new RotationCorrector().AutoDeskew(tif, Color.White));

            using (var b = new Bitmap(tif))
            {
                // Straight bars: the row through a bar's middle is dark from its left to its right end.
                int darkRows = Enumerable.Range(0, b.Height).Count(y => Enumerable.Range(80, 240).All(x => b.GetPixel(x, y).GetBrightness() < 0.5f));
                // Turned 5 degrees, a bar climbs about 240 * tan 5° ≈ 21 px over x 80 to 319, far
                // more than its 4 px height, so no row is dark across that span; a straight bar
                // gives about four such rows, so five needs more than one bar straightened.
                Assert.True(darkRows >= 5, "rows dark from end to end: " + darkRows);
            }
        }

        [Fact]
        public void FindsAFourCorneredRegion()
        {
            using (var page = new Bitmap(300, 200))
            {
                // The black rectangle spans (60, 50) to (220, 110), an area of 9600 px, well above
                // MinSizeForAreaInPx of 500.
                using (var g = Graphics.FromImage(page)) { g.Clear(Color.White); g.FillRectangle(Brushes.Black, 60, 50, 160, 60); }
                var settings = new ContourRecognitionSettings { Obergrenze = 200, Untergrenze = 100, MinSizeForAreaInPx = 500, MaximumAngle = 10, Ratio = 2, MaxDif = 0.1 };

                var found = new ContourRecognizer().RecognizeRectangles(page, settings);

                // Accepts a four-point contour whose corners all lie within 5 px of the drawn
                // rectangle's extent.
                Assert.Contains(found, c => c.Points.Count == 4 && c.Points.All(p => p.X >= 55 && p.X <= 225 && p.Y >= 45 && p.Y <= 115));
            }
        }
    }
}
