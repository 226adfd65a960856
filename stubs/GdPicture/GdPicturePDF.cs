// Stand-in for GdPicturePDF of GdPicture.NET (versions 12 and 14): PDFsharp opens, changes, merges
// and saves the document, PdfPig reads its text and attached files. Rendering a page draws only the
// images embedded in it (PdfPig), as on a scanned page, where the page places them on a white page
// of its size: text and vector graphics stay blank, no served package renders those here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
#if GDPICTURE12
namespace GdPicture12
#elif GDPICTURE8
namespace GdPicture
#else
namespace GdPicture14
#endif
{
    public class GdPicturePDF : IDisposable
    {
        PdfDocument _doc;
        byte[] _bytes;
        UglyToad.PdfPig.PdfDocument _reader;
        UglyToad.PdfPig.Content.EmbeddedFile[] _embedded;
        int _page = 1;
        GdPictureStatus _stat;

        public GdPictureStatus GetStat() { return _stat; }

        GdPictureStatus Do(Action action)
        {
            if (_doc == null) return _stat = GdPictureStatus.WrongState;
            try { action(); return _stat = GdPictureStatus.OK; }
            catch (Exception) { return _stat = GdPictureStatus.GenericError; }
        }

        T Get<T>(Func<T> func)
        {
            T result = default(T);
            Do(() => result = func());
            return result;
        }

        PdfPage Page { get { return _doc.Pages[_page - 1]; } }

        UglyToad.PdfPig.PdfDocument Reader
        {
            get
            {
                if (_reader == null)
                {
                    using (var stream = new MemoryStream()) { _doc.Save(stream, false); _bytes = stream.ToArray(); }
                    _reader = UglyToad.PdfPig.PdfDocument.Open(_bytes);
                }
                return _reader;
            }
        }

        void Changed() { _reader?.Dispose(); _reader = null; _embedded = null; }

        public GdPictureStatus LoadFromFile(string path, bool loadInMemory)
        {
            if (!File.Exists(path)) return _stat = GdPictureStatus.FileNotFound;
            return LoadFromStream(new MemoryStream(File.ReadAllBytes(path)), loadInMemory);
        }

        public GdPictureStatus LoadFromStream(Stream stream, bool loadInMemory)
        {
            CloseDocument();
            try
            {
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                _bytes = copy.ToArray();
                _doc = PdfReader.Open(new MemoryStream(_bytes), PdfDocumentOpenMode.Modify);
                _reader = UglyToad.PdfPig.PdfDocument.Open(_bytes);
                _page = 1;
                return _stat = GdPictureStatus.OK;
            }
            catch (PdfReaderException) { CloseDocument(); return _stat = GdPictureStatus.PdfFileNeedPassword; }
            catch (Exception) { CloseDocument(); return _stat = GdPictureStatus.PdfError; }
        }

        internal void Load(PdfDocument doc) { CloseDocument(); _doc = doc; _page = 1; _stat = GdPictureStatus.OK; }

        public GdPictureStatus CloseDocument()
        {
            Changed();
            _doc?.Dispose();
            _doc = null;
            return _stat = GdPictureStatus.OK;
        }

        public GdPictureStatus SaveToFile(string path)
        {
            return Do(() => { using (var stream = new MemoryStream()) { _doc.Save(stream, false); File.WriteAllBytes(path, stream.ToArray()); } });
        }

        public int GetPageCount() { return Get(() => _doc.PageCount); }

        public GdPictureStatus SelectPage(int page)
        {
            if (_doc == null) return _stat = GdPictureStatus.WrongState;
            if (page < 1 || page > _doc.PageCount) return _stat = GdPictureStatus.InvalidPageIndex;
            _page = page;
            return _stat = GdPictureStatus.OK;
        }

        public bool PageHasText() { return Get(() => Reader.GetPage(_page).Letters.Any(l => !string.IsNullOrWhiteSpace(l.Value))); }

        public string GetPageText() { return Get(() => Reader.GetPage(_page).Text); }

        internal float PageWidth => (float)Page.Width.Point;
        internal float PageHeight => (float)Page.Height.Point;

        public int GetPageRotation() { return Get(() => ((Page.Rotate % 360) + 360) % 360); }

        public GdPictureStatus RotatePage(int angle) { return Do(() => { Page.Rotate = (((Page.Rotate + angle) % 360) + 360) % 360; Changed(); }); }

        public GdPictureStatus RotatePageEx(float angle) { return RotatePage((int)angle); }

        /// <summary>
        /// Brings the page to rotation 0 and its media box to the origin: the content is turned by a
        /// transformation in front of it, so the page looks as before.
        /// </summary>
        public GdPictureStatus NormalizePage()
        {
            return Do(() =>
            {
                var page = Page;
                int rotation = ((page.Rotate % 360) + 360) % 360;
                var box = page.MediaBox;
                double x = box.X1, y = box.Y1, w = box.Width, h = box.Height;
                if (rotation == 0 && x == 0 && y == 0) return;
                string cm;
                switch (rotation)
                {
                    case 90: cm = $"0 -1 1 0 {-y} {w + x}"; break;
                    case 180: cm = $"-1 0 0 -1 {w + x} {h + y}"; break;
                    case 270: cm = $"0 1 -1 0 {h + y} {-x}"; break;
                    default: cm = $"1 0 0 1 {-x} {-y}"; break;
                }
                var content = Encoding.GetEncoding(28591).GetString(PageContent(page));
                SetContent(page, "q " + cm.Replace(',', '.') + " cm\n" + content + "\nQ");
                page.Rotate = 0;
                page.MediaBox = rotation == 90 || rotation == 270 ? new PdfRectangle(new PdfSharp.Drawing.XRect(0, 0, h, w)) : new PdfRectangle(new PdfSharp.Drawing.XRect(0, 0, w, h));
                page.Elements.Remove("/CropBox");
                Changed();
            });
        }

        static byte[] PageContent(PdfPage page)
        {
            var content = page.Contents.CreateSingleContent();
            return content.Stream == null ? new byte[0] : content.Stream.UnfilteredValue;
        }

        static void SetContent(PdfPage page, string content)
        {
            page.Contents.Elements.Clear();
            page.Contents.AppendContent().CreateStream(Encoding.GetEncoding(28591).GetBytes(content));
        }

        /// <summary>The content stream of the selected page.</summary>
        public string GetPageContent() { return Get(() => Encoding.GetEncoding(28591).GetString(PageContent(Page))); }

        public GdPictureStatus SetPageContent(string content) { return Do(() => { SetContent(Page, content); Changed(); }); }

        public GdPictureStatus SetAuthor(string author) { return Do(() => _doc.Info.Author = author); }

        /// <summary>A new document with the pages of both, in this order.</summary>
        public GdPicturePDF Merge2Documents(GdPicturePDF first, GdPicturePDF second)
        {
            var merged = new GdPicturePDF();
            try
            {
                var doc = new PdfDocument();
                foreach (var source in new[] { first, second })
                    using (var stream = new MemoryStream())
                    {
                        source._doc.Save(stream, false);
                        using (var import = PdfReader.Open(stream, PdfDocumentOpenMode.Import))
                            foreach (var page in import.Pages) doc.AddPage(page);
                    }
                merged.Load(doc);
                _stat = GdPictureStatus.OK;
            }
            catch (Exception) { _stat = GdPictureStatus.GenericError; }
            return merged;
        }

        /// <summary>Reads the PDF/A part and conformance from the document's XMP metadata.</summary>
        public PdfConformance GetPDFAConformance()
        {
            return Get(() =>
            {
                var text = Encoding.GetEncoding(28591).GetString(_bytes ?? new byte[0]);
                var part = System.Text.RegularExpressions.Regex.Match(text, @"pdfaid:part(?:>|=[""'])(\d)");
                var conformance = System.Text.RegularExpressions.Regex.Match(text, @"pdfaid:conformance(?:>|=[""'])([ABU])", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (!part.Success) return PdfConformance.UnknownPDF;
                PdfConformance result;
                var name = "PDFA_" + part.Groups[1].Value + (conformance.Success ? conformance.Groups[1].Value.ToUpper() : "");
                return Enum.TryParse(name, out result) ? result : PdfConformance.UnknownPDF;
            });
        }

        UglyToad.PdfPig.Content.EmbeddedFile[] Embedded
        {
            get
            {
                if (_embedded == null)
                {
                    IReadOnlyList<UglyToad.PdfPig.Content.EmbeddedFile> files;
                    _embedded = Reader.Advanced.TryGetEmbeddedFiles(out files) ? files.ToArray() : new UglyToad.PdfPig.Content.EmbeddedFile[0];
                }
                return _embedded;
            }
        }

        public int GetEmbeddedFileCount() { return Get(() => Embedded.Length); }
        public string GetEmbeddedFileName(int index) { return Get(() => Embedded[index].FileSpecification ?? Embedded[index].Name); }
        public int GetEmbeddedFileSize(int index) { return Get(() => Embedded[index].Bytes.Length); }

        public GdPictureStatus ExtractEmbeddedFile(int index, ref byte[] data)
        {
            byte[] bytes = null;
            var status = Do(() => bytes = Embedded[index].Bytes.ToArray());
            if (bytes != null) data = bytes;
            return status;
        }

        /// <summary>
        /// The selected page at the given resolution: its embedded images drawn where the page places
        /// them on a white page of its size. An image that System.Drawing can't read stays blank.
        /// </summary>
        internal Bitmap RenderPage(float dpi)
        {
            float scale = dpi / 72;
            var bitmap = new Bitmap(Math.Max(1, (int)(PageWidth * scale)), Math.Max(1, (int)(PageHeight * scale)));
            bitmap.SetResolution(dpi, dpi);
            var page = Reader.GetPage(_page);
            var box = page.MediaBox.Bounds;
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                foreach (var image in page.GetImages())
                {
                    byte[] bytes;
                    if (!image.TryGetPng(out bytes)) bytes = image.RawMemory.ToArray();
                    try
                    {
                        using (var picture = Image.FromStream(new MemoryStream(bytes)))
                            g.DrawImage(picture, (float)(image.Bounds.Left - box.Left) * scale, (float)(box.Top - image.Bounds.Top) * scale, (float)image.Bounds.Width * scale, (float)image.Bounds.Height * scale);
                    }
                    catch (ArgumentException) { }
                }
            }
            return bitmap;
        }

        public int RenderPageToGdPictureImage(float dpi, bool renderFormFields)
        {
            var page = Get(() => RenderPage(dpi));
            return page == null ? 0 : GdImages.Add(page);
        }

        public int GetPageThumbnail(int width, int height, Color backColor)
        {
            var thumb = Get(() => { using (var page = RenderPage(72)) return GdPictureImaging.Fit(page, width, height, backColor); });
            return thumb == null ? 0 : GdImages.Add(thumb);
        }

        public void Dispose() { CloseDocument(); }
    }
}
