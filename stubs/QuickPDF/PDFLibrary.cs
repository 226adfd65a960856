// Stand-in for the Debenu Quick PDF Library (PDFLibrary of DebenuPDFLibraryDLL1511): documents are
// built, split and merged with PDFsharp, text is read with PdfPig, images come in through System.Drawing.
// Rendering pages gives blank pages of the page's size: no served package renders PDF pages here.
// The library's own unlock key is not needed by this stand-in.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace DebenuPDFLibraryDLL1511
{
    public class PDFLibrary
    {
        class Doc { public PdfDocument Pdf; public int Page = 1; public string FileName; public byte[] Bytes; }

        readonly Dictionary<int, Doc> _docs = new Dictionary<int, Doc>();
        readonly Dictionary<int, Bitmap> _images = new Dictionary<int, Bitmap>();
        readonly Dictionary<int, string> _daFiles = new Dictionary<int, string>();
        readonly Dictionary<string, List<string>> _fileLists = new Dictionary<string, List<string>>();
        int _next, _selected, _image, _origin, _lastError, _units, _font, _imageList;

        public PDFLibrary(string dllFileName)
        {
            // Only the file name is kept. This stub loads nothing from it, while the Quick PDF
            // class loads the library DLL from that path.
            DllFileName = dllFileName;
            NewDocument();
        }

        public string DllFileName { get; private set; }
        /// <summary>
        /// This always gives true here, while the library's class reports whether the DLL was
        /// actually found and loaded.
        /// </summary>
        public bool LibraryLoaded() { return true; }
        public bool IsSuccessfullyInitialized() { return true; }
        /// <summary>The stand-in needs no key: any key unlocks it.</summary>
        public int UnlockKey(string key) { return 1; }
        public int Unlocked() { return 1; }
        public int LastErrorCode() { return _lastError; }

        static string Local(string path) { return path.Replace('\\', Path.DirectorySeparatorChar); }

        Doc Selected { get { Doc d; return _docs.TryGetValue(_selected, out d) ? d : null; } }
        PdfPage Page { get { return Selected.Pdf.Pages[Selected.Page - 1]; } }

        int Fail(int code) { _lastError = code; return 0; }

        int Add(Doc doc) { _docs[++_next] = doc; _selected = _next; return _next; }

        /// <summary>A new document with one empty page; it becomes the selected one.</summary>
        public int NewDocument()
        {
            var pdf = new PdfDocument();
            pdf.AddPage();
            return Add(new Doc { Pdf = pdf });
        }

        public int SelectedDocument() { return _selected; }
        public int SelectDocument(int id) { if (!_docs.ContainsKey(id)) return Fail(501); _selected = id; return 1; }

        public int RemoveDocument(int id)
        {
            Doc d;
            if (!_docs.TryGetValue(id, out d)) return 0;
            _docs.Remove(id);
            if (_selected == id) _selected = _docs.Count > 0 ? _docs.Keys.Max() : 0;
            if (_docs.Count == 0) NewDocument();
            return 1;
        }

        static PdfDocument Open(string path, PdfDocumentOpenMode mode)
        {
            return PdfReader.Open(new MemoryStream(File.ReadAllBytes(Local(path))), mode);
        }

        /// <summary>Loads a PDF as a new document and selects it; 1 on success.</summary>
        public int LoadFromFile(string path, string password)
        {
            // The password is ignored here, whereas the library uses it to open encrypted
            // documents.
            try { var bytes = File.ReadAllBytes(Local(path)); Add(new Doc { Pdf = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify), FileName = path, Bytes = bytes }); return 1; }
            catch (FileNotFoundException) { return Fail(411); }
            catch (PdfReaderException) { return Fail(404); }
            catch (Exception) { return Fail(409); }
        }

        /// <summary>Loads a PDF from its bytes as a new document and selects it; 1 on success.</summary>
        public int LoadFromString(byte[] bytes, string password)
        {
            try { Add(new Doc { Pdf = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify), Bytes = bytes }); return 1; }
            catch (PdfReaderException) { return Fail(404); }
            catch (Exception) { return Fail(409); }
        }

        public int PageCount() { return Selected?.Pdf.PageCount ?? 0; }

        public int SelectPage(int page)
        {
            if (Selected == null || page < 1 || page > Selected.Pdf.PageCount) return Fail(412);
            Selected.Page = page;
            return 1;
        }

        /// <summary>0 points, 1 millimetres, 2 inches: the unit of sizes and positions given out.</summary>
        public int SetMeasurementUnits(int units) { _units = units; return 1; }

        /// <summary>
        /// Only values given out are converted. DrawImage and SetPageDimensions still take points
        /// whatever units are set, whereas the library applies the measurement units to those
        /// arguments too.
        /// </summary>
        double ToUnits(double points) { return _units == 2 ? points / 72 : _units == 1 ? points / 72 * 25.4 : points; }

        public double PageWidth() { return ToUnits(Page.Width.Point); }
        public double PageHeight() { return ToUnits(Page.Height.Point); }
        public int PageRotation() { return Page.Rotate; }

        UglyToad.PdfPig.PdfDocument Text()
        {
            if (Selected.Bytes == null) using (var stream = new MemoryStream()) { Selected.Pdf.Save(stream, false); Selected.Bytes = stream.ToArray(); }
            return UglyToad.PdfPig.PdfDocument.Open(Selected.Bytes);
        }

        /// <summary>
        /// The words of the selected page, one a line: "font",colour,size, the x,y of the four corners
        /// (from the bottom left, in the measurement units) and "text". Other options give the plain text.
        /// </summary>
        public string GetPageText(int options)
        {
            using (var doc = Text())
            {
                var page = doc.GetPage(Selected.Page);
                if (options != 4) return page.Text;
                var text = new System.Text.StringBuilder();
                var n = System.Globalization.CultureInfo.InvariantCulture;
                foreach (var word in page.GetWords())
                {
                    var box = word.BoundingBox;
                    var letter = word.Letters.FirstOrDefault();
                    var corners = new[] { box.BottomLeft, box.BottomRight, box.TopRight, box.TopLeft }
                        .Select(c => ToUnits(c.X).ToString("0.####", n) + "," + ToUnits(c.Y).ToString("0.####", n));
                    // The colour field is always written as 000000 here rather than the colour of
                    // the word.
                    text.AppendLine("\"" + (letter?.FontName ?? "") + "\",000000," + (letter?.PointSize ?? 0).ToString("0.##", n) + "," + string.Join(",", corners) + ",\"" + word.Text + "\"");
                }
                return text.ToString();
            }
        }

        List<string> _fonts = new List<string>();

        /// <summary>The fonts used on the pages of the selected document; gives their number.</summary>
        public int FindFonts()
        {
            using (var doc = Text())
                _fonts = doc.GetPages().SelectMany(p => p.Letters).Select(l => l.FontName).Distinct().ToList();
            return _fonts.Count;
        }

        public int GetFontID(int index) { return index >= 1 && index <= _fonts.Count ? index : 0; }
        public int SelectFont(int fontId) { if (fontId < 1 || fontId > _fonts.Count) return 0; _font = fontId; return 1; }
        public string FontName() { return _font >= 1 && _font <= _fonts.Count ? _fonts[_font - 1] : ""; }

        readonly Dictionary<int, List<UglyToad.PdfPig.Content.IPdfImage>> _imageLists = new Dictionary<int, List<UglyToad.PdfPig.Content.IPdfImage>>();

        /// <summary>The images placed on the selected page; gives the id of the list.</summary>
        public int GetPageImageList(int options)
        {
            using (var doc = Text()) _imageLists[++_next] = doc.GetPage(Selected.Page).GetImages().ToList();
            return _imageList = _next;
        }

        public int GetImageListCount(int listId) { return _imageLists.TryGetValue(listId, out var list) ? list.Count : 0; }

        /// <summary>401 width, 402 height in pixels (index from 1).</summary>
        public int GetImageListItemIntProperty(int listId, int index, int property)
        {
            if (!_imageLists.TryGetValue(listId, out var list) || index < 1 || index > list.Count) return 0;
            return property == 401 ? list[index - 1].WidthInSamples : property == 402 ? list[index - 1].HeightInSamples : 0;
        }

        /// <summary>501 left, 502 bottom, 503 right, 508 top of the placed image, in the measurement units.</summary>
        public double GetImageListItemDblProperty(int listId, int index, int property)
        {
            if (!_imageLists.TryGetValue(listId, out var list) || index < 1 || index > list.Count) return 0;
            var bounds = list[index - 1].Bounds;
            switch (property)
            {
                case 501: return ToUnits(bounds.Left);
                case 502: return ToUnits(bounds.Bottom);
                case 503: return ToUnits(bounds.Right);
                case 508: return ToUnits(bounds.Top);
                default: return 0;
            }
        }

        /// <summary>Drops every document and image; the library stays usable with a new empty document.</summary>
        public void ReleaseLibrary()
        {
            // Direct-access handles, file lists and the last error code survive this call here,
            // whereas the library frees everything it holds.
            _docs.Clear(); _images.Clear(); _imageLists.Clear();
            NewDocument();
        }

        public int NewPage()
        {
            Selected.Pdf.AddPage();
            Selected.Page = Selected.Pdf.PageCount;
            return Selected.Page;
        }

        public int SetPageDimensions(double width, double height)
        {
            Page.Width = XUnit.FromPoint(width);
            Page.Height = XUnit.FromPoint(height);
            return 1;
        }

        /// <summary>1 puts 0,0 at the top left of the page, 0 at the bottom left.</summary>
        public int SetOrigin(int origin) { _origin = origin; return 1; }

        public int SaveToFile(string path)
        {
            try
            {
                using (var stream = new MemoryStream()) { Selected.Pdf.Save(stream, false); File.WriteAllBytes(Local(path), stream.ToArray()); }
                return 1;
            }
            catch (Exception) { return Fail(403); }
        }

        public string GetInformation(int key)
        {
            var info = Selected.Pdf.Info;
            switch (key)
            {
                case 0: return (Selected.Pdf.Version / 10) + "." + (Selected.Pdf.Version % 10);
                case 1: return info.Author;
                case 2: return info.Title;
                case 3: return info.Subject;
                case 4: return info.Keywords;
                case 5: return info.Creator;
                case 6: return info.Producer;
                case 7: return info.Elements.GetString("/CreationDate");
                case 8: return info.Elements.GetString("/ModDate");
                default: return "";
            }
        }

        /// <summary>Documents that PDFsharp can open are readable here, so none is left encrypted.</summary>
        public int EncryptionStatus() { return 0; }
        /// <summary>
        /// This always fails with error 405 and changes nothing, while the library's Decrypt
        /// removes the encryption from the selected document.
        /// </summary>
        public int Decrypt() { return Fail(405); }

        /// <summary>Appends the pages of the given document to the selected one.</summary>
        public int MergeDocument(int id)
        {
            Doc other;
            if (!_docs.TryGetValue(id, out other) || Selected == null) return Fail(501);
            using (var stream = new MemoryStream())
            {
                other.Pdf.Save(stream, false);
                using (var import = PdfReader.Open(stream, PdfDocumentOpenMode.Import))
                    foreach (var page in import.Pages) Selected.Pdf.AddPage(page);
            }
            _docs.Remove(id);
            return 1;
        }

        /// <summary>Copies the pages of a list such as "1,3,5-7" (1-based) into a new file.</summary>
        public int ExtractFilePages(string inputFile, string password, string outputFile, string rangeList)
        {
            try
            {
                // The password is not used when opening the source file here.
                using (var source = Open(inputFile, PdfDocumentOpenMode.Import))
                using (var target = new PdfDocument())
                {
                    foreach (var part in rangeList.Split(','))
                    {
                        var bounds = part.Split('-').Select(p => int.Parse(p.Trim())).ToArray();
                        for (int p = bounds[0]; p <= bounds[bounds.Length - 1]; p++)
                        {
                            if (p < 1 || p > source.PageCount) return Fail(412);
                            target.AddPage(source.Pages[p - 1]);
                        }
                    }
                    target.Save(Local(outputFile));
                }
                return 1;
            }
            catch (FileNotFoundException) { return Fail(411); }
            catch (FormatException) { return Fail(412); }
            catch (Exception) { return Fail(401); }
        }

        public string ExtractFilePageText(string inputFile, string password, int page, int options)
        {
            // Both the password and the options are ignored, so this always gives plain text. In
            // the library, the options choose the text format the same way they do for
            // GetPageText.
            using (var doc = UglyToad.PdfPig.PdfDocument.Open(File.ReadAllBytes(Local(inputFile))))
                return page >= 1 && page <= doc.NumberOfPages ? doc.GetPage(page).Text : "";
        }

        public int ClearFileList(string listName) { _fileLists[listName] = new List<string>(); return 1; }

        public int AddToFileList(string listName, string fileName)
        {
            if (!_fileLists.ContainsKey(listName)) _fileLists[listName] = new List<string>();
            _fileLists[listName].Add(fileName);
            return 1;
        }

        public string FileListItem(string listName, int index)
        {
            List<string> list;
            return _fileLists.TryGetValue(listName, out list) && index >= 1 && index <= list.Count ? list[index - 1] : "";
        }

        /// <summary>Merges the files of the list into one; gives the number of files merged.</summary>
        public int MergeFileList(string listName, string outputFile)
        {
            List<string> list;
            if (!_fileLists.TryGetValue(listName, out list)) return Fail(401);
            int merged = 0;
            using (var target = new PdfDocument())
            {
                foreach (var file in list)
                {
                    try
                    {
                        using (var source = Open(file, PdfDocumentOpenMode.Import))
                            foreach (var page in source.Pages) target.AddPage(page);
                        merged++;
                    }
                    catch (Exception) { _lastError = 401; }
                }
                if (target.PageCount > 0) target.Save(Local(outputFile));
            }
            return merged;
        }

        static Image ReadImage(string path) { return System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(Local(path)))); }

        public int GetImagePageCount(string fileName)
        {
            try { using (var img = ReadImage(fileName)) return img.GetFrameCount(FrameDimension.Page); }
            catch (Exception) { return 0; }
        }

        /// <summary>Reads one frame of an image file (option -n: frame n, else the first) and selects it.</summary>
        public int AddImageFromFile(string fileName, int options)
        {
            try
            {
                using (var img = ReadImage(fileName))
                {
                    int frame = options < 0 ? -options - 1 : 0;
                    if (frame > 0)
                    {
                        if (frame >= img.GetFrameCount(FrameDimension.Page)) return Fail(401);
                        img.SelectActiveFrame(FrameDimension.Page, frame);
                    }
                    var bitmap = new Bitmap(img);
                    if (img.HorizontalResolution > 0 && img.VerticalResolution > 0) bitmap.SetResolution(img.HorizontalResolution, img.VerticalResolution);
                    _images[++_next] = bitmap;
                    return _image = _next;
                }
            }
            catch (Exception) { return Fail(401); }
        }

        public int SelectImage(int imageId) { if (!_images.ContainsKey(imageId)) return 0; _image = imageId; return 1; }

        Bitmap Image { get { Bitmap b; return _images.TryGetValue(_image, out b) ? b : null; } }

        public int ImageWidth() { return Image?.Width ?? 0; }
        public int ImageHeight() { return Image?.Height ?? 0; }
        public int ImageHorizontalResolution() { return (int)Math.Round(Image?.HorizontalResolution ?? 0); }
        public int ImageVerticalResolution() { return (int)Math.Round(Image?.VerticalResolution ?? 0); }

        public int SetImageResolution(int horizontal, int vertical, int options)
        {
            if (Image == null) return 0;
            Image.SetResolution(horizontal, vertical);
            return 1;
        }

        /// <summary>Draws the selected image onto the selected page of the selected document.</summary>
        public int DrawImage(double left, double top, double width, double height)
        {
            if (Image == null || Selected == null) return 0;
            using (var png = new MemoryStream())
            {
                Image.Save(png, ImageFormat.Png);
                png.Position = 0;
                using (var g = XGraphics.FromPdfPage(Page, XGraphicsPdfPageOptions.Append))
                using (var image = XImage.FromStream(png))
                    g.DrawImage(image, left, _origin == 1 ? top : Page.Height.Point - top, width, height);
            }
            return 1;
        }

        // Direct access: files opened by handle, pages found by number.
        public int DAOpenFile(string path, string password)
        {
            if (!File.Exists(Local(path))) return Fail(411);
            // Only the path is recorded here and the file is not opened. Each later call opens it
            // again, and the password is ignored.
            _daFiles[++_next] = path;
            return _next;
        }

        public int DAOpenFileReadOnly(string path, string password) { return DAOpenFile(path, password); }
        public int DACloseFile(int handle) { return _daFiles.Remove(handle) ? 1 : 0; }

        public int DAGetPageCount(int handle)
        {
            string path;
            if (!_daFiles.TryGetValue(handle, out path)) return Fail(501);
            using (var doc = Open(path, PdfDocumentOpenMode.Import)) return doc.PageCount;
        }

        /// <summary>
        /// Here the page reference is the page number itself, which DARenderPageToString then uses
        /// as an index. The library returns its own reference, which need not equal the page
        /// number.
        /// </summary>
        public int DAFindPage(int handle, int page) { return page >= 1 && page <= DAGetPageCount(handle) ? page : 0; }

        /// <summary>A blank page of the page's size in the given format (7 TIFF, 5 PNG, 1 JPEG, 0 BMP).</summary>
        public byte[] DARenderPageToString(int handle, int pageRef, int format, int dpi)
        {
            string path;
            if (!_daFiles.TryGetValue(handle, out path)) return new byte[0];
            using (var doc = Open(path, PdfDocumentOpenMode.Import))
            using (var page = BlankPage(doc.Pages[pageRef - 1], dpi))
            using (var stream = new MemoryStream())
            {
                if (format == 7 || format == 10) { var file = Path.GetTempFileName(); TiffFrames.Write(new[] { page }, file); var bytes = File.ReadAllBytes(file); File.Delete(file); return bytes; }
                page.Save(stream, Format(format));
                return stream.ToArray();
            }
        }

        static Bitmap BlankPage(PdfPage page, int dpi)
        {
            var bitmap = new Bitmap(Math.Max(1, (int)(page.Width.Point / 72 * dpi)), Math.Max(1, (int)(page.Height.Point / 72 * dpi)), PixelFormat.Format24bppRgb);
            bitmap.SetResolution(dpi, dpi);
            using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.White);
            return bitmap;
        }

        static ImageFormat Format(int format)
        {
            switch (format)
            {
                case 0: return ImageFormat.Bmp;
                case 1: return ImageFormat.Jpeg;
                case 5: return ImageFormat.Png;
                case 6: return ImageFormat.Gif;
                default: return ImageFormat.Tiff;
            }
        }

        /// <summary>
        /// Renders the pages of the selected document (blank, see the top of the file): TIFF formats
        /// into one multi-page file, other formats one file a page, numbered before the extension.
        /// </summary>
        public int RenderDocumentToFile(int dpi, int startPage, int endPage, int format, string fileName)
        {
            fileName = Local(fileName);
            var pages = Enumerable.Range(startPage, endPage - startPage + 1).Select(p => BlankPage(Selected.Pdf.Pages[p - 1], dpi)).ToList();
            if (format == 7 || format == 10)
            {
                TiffFrames.Write(pages, fileName);
            }
            else
            {
                for (int i = 0; i < pages.Count; i++)
                {
                    var name = pages.Count == 1 ? fileName : Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + (startPage + i) + Path.GetExtension(fileName));
                    pages[i].Save(name, Format(format));
                }
            }
            pages.ForEach(p => p.Dispose());
            return 1;
        }
    }
}
