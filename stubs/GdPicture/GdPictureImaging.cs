// Stand-in for GdPictureImaging of GdPicture.NET (versions 8, 12 and 14): images live in memory as
// System.Drawing bitmaps (one per TIFF frame or PDF page), barcodes are read with ZXing.Net.
// PDF pages come in with only their embedded images drawn (see GdPicturePDF.RenderPage): no served
// package renders the text and vector graphics of PDF pages here.
// The library's own key registration needs no key in this stand-in.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
#if GDPICTURE12
namespace GdPicture12
#elif GDPICTURE8
namespace GdPicture
#else
namespace GdPicture14
#endif
{
    /// <summary>One image: its frames (pages) and the selected one.</summary>
    internal class GdImage
    {
        public List<Bitmap> Frames = new List<Bitmap>();
        public int Selected;
        public int Compression = 1;
        public Bitmap Current { get { return Frames[Selected]; } set { Frames[Selected] = value; } }
    }

    /// <summary>Images by id, shared by every object of the library as in the original.</summary>
    internal static class GdImages
    {
        static readonly Dictionary<int, GdImage> _images = new Dictionary<int, GdImage>();
        static int _next;

        public static int Add(GdImage image) { lock (_images) { _images[++_next] = image; return _next; } }
        public static int Add(Bitmap bitmap) { var i = new GdImage(); i.Frames.Add(bitmap); return Add(i); }
        public static GdImage Get(int id) { lock (_images) { GdImage i; return _images.TryGetValue(id, out i) ? i : null; } }
        public static void Remove(int id) { lock (_images) { GdImage i; if (_images.TryGetValue(id, out i)) { i.Frames.ForEach(f => f.Dispose()); _images.Remove(id); } } }

        /// <summary>Reads every frame of an image file, or every page of a PDF as rendered by GdPicturePDF.</summary>
        public static GdImage Load(string path)
        {
            var image = new GdImage();
            if (GdPictureDocumentUtilities.GetDocumentFormat(path) == DocumentFormat.DocumentFormatPDF)
            {
                using (var pdf = new GdPicturePDF())
                {
                    if (pdf.LoadFromFile(path, false) != GdPictureStatus.OK) return null;
                    for (int p = 1; p <= pdf.GetPageCount(); p++) { pdf.SelectPage(p); image.Frames.Add(pdf.RenderPage(200)); }
                }
                return image;
            }
            using (var img = Image.FromStream(new MemoryStream(File.ReadAllBytes(path))))
            {
                var compression = img.PropertyIdList.Contains(0x103) ? img.GetPropertyItem(0x103) : null;
                if (compression != null) image.Compression = BitConverter.ToUInt16(compression.Value, 0);
                int count = img.RawFormat.Equals(ImageFormat.Tiff) || img.RawFormat.Equals(ImageFormat.Gif) ? img.GetFrameCount(FrameDimension.Page) : 1;
                for (int i = 0; i < count; i++)
                {
                    if (count > 1) img.SelectActiveFrame(FrameDimension.Page, i);
                    var frame = new Bitmap(img);
                    if (img.HorizontalResolution > 0 && img.VerticalResolution > 0) frame.SetResolution(img.HorizontalResolution, img.VerticalResolution);
                    image.Frames.Add(frame);
                }
            }
            return image;
        }

        /// <summary>Writes all frames as one TIFF file (LZW, or CCITT 4 for 1 bpp pages).</summary>
        public static void SaveTiff(IList<Bitmap> frames, string path, TiffCompression compression)
        {
            TiffFrames.Write(frames, path);
        }
    }

    public class GdPictureImaging : IDisposable
    {
        GdPictureStatus _stat;
        List<KeyValuePair<string, string>> _barcodes = new List<KeyValuePair<string, string>>();
        readonly Dictionary<int, KeyValuePair<string, List<Bitmap>>> _multiPageFiles = new Dictionary<int, KeyValuePair<string, List<Bitmap>>>();

        public GdPictureStatus GetStat() { return _stat; }

        /// <summary>Needs no key in this stand-in.</summary>
        public bool SetLicenseNumber(string key) { return true; }

        GdPictureStatus Do(int id, Action<GdImage> action)
        {
            var image = GdImages.Get(id);
            if (image == null) return _stat = GdPictureStatus.InvalidParameter;
            try { action(image); return _stat = GdPictureStatus.OK; }
            catch (Exception) { return _stat = GdPictureStatus.GenericError; }
        }

        T Get<T>(int id, Func<GdImage, T> func)
        {
            T result = default(T);
            Do(id, i => result = func(i));
            return result;
        }

        public int CreateGdPictureImageFromFile(string path)
        {
            try
            {
                var image = GdImages.Load(path);
                _stat = image == null ? GdPictureStatus.PdfError : GdPictureStatus.OK;
                return image == null ? 0 : GdImages.Add(image);
            }
            catch (FileNotFoundException) { _stat = GdPictureStatus.FileNotFound; return 0; }
            catch (Exception) { _stat = GdPictureStatus.UnknownImageFormat; return 0; }
        }

        public int TiffCreateMultiPageFromFile(string path) { return CreateGdPictureImageFromFile(path); }

        public int CreateGdPictureImageFromBitmap(Bitmap bitmap)
        {
            _stat = GdPictureStatus.OK;
            return GdImages.Add(new Bitmap(bitmap));
        }

        public int CreateNewGdPictureImage(int width, int height, PixelFormat pixelFormat, Color backColor)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bitmap)) g.Clear(backColor);
            _stat = GdPictureStatus.OK;
            return GdImages.Add(bitmap);
        }

        public Bitmap GetBitmapFromGdPictureImage(int id) { return Get(id, i => new Bitmap(i.Current)); }

        public GdPictureStatus ReleaseGdPictureImage(int id) { GdImages.Remove(id); return _stat = GdPictureStatus.OK; }

        public int GetPageCount(int id) { return Get(id, i => i.Frames.Count); }
        public int TiffGetPageCount(int id) { return GetPageCount(id); }
        public int GetWidth(int id) { return Get(id, i => i.Current.Width); }
        public int GetHeight(int id) { return Get(id, i => i.Current.Height); }
        public GdPictureStatus SelectPage(int id, int page) { return Do(id, i => i.Selected = page - 1 < i.Frames.Count ? page - 1 : throw new ArgumentOutOfRangeException()); }
        public GdPictureStatus TiffSelectPage(int id, int page) { return SelectPage(id, page); }

        public float GetHorizontalResolution(int id) { return Get(id, i => i.Current.HorizontalResolution); }
        public float GetVerticalResolution(int id) { return Get(id, i => i.Current.VerticalResolution); }
        public GdPictureStatus SetHorizontalResolution(int id, float dpi) { return Do(id, i => i.Current.SetResolution(dpi, i.Current.VerticalResolution)); }
        public GdPictureStatus SetVerticalResolution(int id, float dpi) { return Do(id, i => i.Current.SetResolution(i.Current.HorizontalResolution, dpi)); }

        public TiffCompression GetTiffCompression(int id)
        {
            switch (Get(id, i => i.Compression))
            {
                case 2: case 3: return TiffCompression.TiffCompressionCCITT3;
                case 4: return TiffCompression.TiffCompressionCCITT4;
                case 5: return TiffCompression.TiffCompressionLZW;
                case 6: case 7: return TiffCompression.TiffCompressionJPEG;
                case 32773: return TiffCompression.TiffCompressionRLE;
                default: return TiffCompression.TiffCompressionNONE;
            }
        }

        public GdPictureStatus Rotate(int id, RotateFlipType rotation) { return Do(id, i => i.Current.RotateFlip(rotation)); }

        /// <summary>
        /// Finds the skew by the sharpest row profile of dark pixels between -maxAngle and +maxAngle and
        /// turns the selected page back by it, filling the corners with backColor.
        /// </summary>
        public GdPictureStatus AutoDeskew(int id, float maxAngle, Color backColor, float accuracy = 0.1f, bool returnLastRotationAngle = false)
        {
            return Do(id, i =>
            {
                var angle = FindSkew(i.Current, maxAngle, Math.Max(accuracy, 0.1f));
                if (Math.Abs(angle) < 0.05) return;
                var source = i.Current;
                var rotated = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
                if (source.HorizontalResolution > 0 && source.VerticalResolution > 0) rotated.SetResolution(source.HorizontalResolution, source.VerticalResolution);
                using (var g = Graphics.FromImage(rotated))
                {
                    g.Clear(backColor);
                    g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                    g.TranslateTransform(source.Width / 2f, source.Height / 2f);
                    g.RotateTransform((float)-angle);
                    g.TranslateTransform(-source.Width / 2f, -source.Height / 2f);
                    g.DrawImage(source, 0, 0, source.Width, source.Height);
                }
                i.Current = rotated;
                source.Dispose();
            });
        }

        static double FindSkew(Bitmap bitmap, float maxAngle, float step)
        {
            double scale = Math.Min(1.0, 400.0 / Math.Max(bitmap.Width, bitmap.Height));
            int w = Math.Max(1, (int)(bitmap.Width * scale)), h = Math.Max(1, (int)(bitmap.Height * scale));
            var dark = new List<PointF>();
            using (var small = new Bitmap(bitmap, w, h))
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                        if (small.GetPixel(x, y).GetBrightness() < 0.5f) dark.Add(new PointF(x - w / 2f, y - h / 2f));
            double best = 0, bestScore = -1;
            for (double a = -maxAngle; a <= maxAngle + 1e-6; a += Math.Max(step, 0.25))
            {
                double rad = a * Math.PI / 180, sin = Math.Sin(rad), cos = Math.Cos(rad);
                var rows = new Dictionary<int, int>();
                foreach (var p in dark)
                {
                    int row = (int)Math.Round(p.Y * cos - p.X * sin);
                    int n; rows.TryGetValue(row, out n); rows[row] = n + 1;
                }
                double score = rows.Values.Sum(v => (double)v * v);
                if (score > bestScore + 1e-9 || (Math.Abs(score - bestScore) < 1e-9 && Math.Abs(a) < Math.Abs(best))) { bestScore = score; best = a; }
            }
            return best;
        }

        public GdPictureStatus ConvertTo8BppGrayScale(int id)
        {
            return Do(id, i =>
            {
                var source = i.Current;
                var gray = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
                for (int y = 0; y < source.Height; y++)
                    for (int x = 0; x < source.Width; x++)
                    {
                        var c = source.GetPixel(x, y);
                        int l = (int)Math.Round(c.R * 0.299 + c.G * 0.587 + c.B * 0.114);
                        gray.SetPixel(x, y, Color.FromArgb(l, l, l));
                    }
                i.Current = gray;
                source.Dispose();
            });
        }

        /// <summary>Counts the pixels of each gray value of the selected page.</summary>
        public GdPictureStatus HistogramGet8Bpp(int id, ref int[] histogram)
        {
            var result = new int[256];
            var status = Do(id, i =>
            {
                for (int y = 0; y < i.Current.Height; y++)
                    for (int x = 0; x < i.Current.Width; x++)
                        result[i.Current.GetPixel(x, y).R]++;
            });
            histogram = result;
            return status;
        }

        public int CreateThumbnail(int id, int width, int height)
        {
            var thumb = Get(id, i => Fit(i.Current, width, height, Color.White));
            return thumb == null ? 0 : GdImages.Add(thumb);
        }

        internal static Bitmap Fit(Image source, int width, int height, Color backColor)
        {
            var thumb = new Bitmap(width, height);
            double scale = Math.Min((double)width / source.Width, (double)height / source.Height);
            int w = (int)(source.Width * scale), h = (int)(source.Height * scale);
            using (var g = Graphics.FromImage(thumb))
            {
                g.Clear(backColor);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, (width - w) / 2, (height - h) / 2, w, h);
            }
            return thumb;
        }

        public GdPictureStatus DrawLine(int id, float x1, float y1, float x2, float y2, float width, Color color, bool antiAlias)
        {
            return Do(id, i => { using (var g = Graphics.FromImage(i.Current)) using (var pen = new Pen(color, width)) { if (antiAlias) g.SmoothingMode = SmoothingMode.AntiAlias; g.DrawLine(pen, x1, y1, x2, y2); } });
        }

        public GdPictureStatus DrawLineArrow(int id, float x1, float y1, float x2, float y2, float width, Color color, bool antiAlias)
        {
            return Do(id, i => { using (var g = Graphics.FromImage(i.Current)) using (var pen = new Pen(color, width) { CustomEndCap = new AdjustableArrowCap(4, 4) }) { if (antiAlias) g.SmoothingMode = SmoothingMode.AntiAlias; g.DrawLine(pen, x1, y1, x2, y2); } });
        }

#if GDPICTURE12 || GDPICTURE8
        public GdPictureStatus DrawTextBox(int id, string text, int left, int top, int width, int height, float fontSize, TextAlign alignment, FontStyle style, Color color, string fontName, bool drawBackground, bool antiAlias)
        {
            return DrawText(id, text, left, top, width, height, fontSize, alignment == TextAlign.TextAlignCenter ? StringAlignment.Center : alignment == TextAlign.TextAlignRight ? StringAlignment.Far : StringAlignment.Near, (System.Drawing.FontStyle)(int)style, color, fontName, antiAlias);
        }

        public GdPictureStatus DrawTextBox(int id, string text, int left, int top, int width, int height, float fontSize, TextAlignment alignment, FontStyle style, Color color, string fontName, bool drawBackground, bool antiAlias)
        {
            return DrawText(id, text, left, top, width, height, fontSize, Align(alignment), (System.Drawing.FontStyle)(int)style, color, fontName, antiAlias);
        }
#else
        public GdPictureStatus DrawTextBox(int id, string text, int left, int top, int width, int height, float fontSize, TextAlignment alignment, System.Drawing.FontStyle style, Color color, string fontName, bool drawBackground, bool antiAlias)
        {
            return DrawText(id, text, left, top, width, height, fontSize, Align(alignment), style, color, fontName, antiAlias);
        }
#endif

        static StringAlignment Align(TextAlignment a)
        {
            return a == TextAlignment.Center || a == TextAlignment.textAlignCenter ? StringAlignment.Center : a == TextAlignment.Right || a == TextAlignment.textAlignRight ? StringAlignment.Far : StringAlignment.Near;
        }

        GdPictureStatus DrawText(int id, string text, int left, int top, int width, int height, float fontSize, StringAlignment alignment, System.Drawing.FontStyle style, Color color, string fontName, bool antiAlias)
        {
            return Do(id, i =>
            {
                using (var g = Graphics.FromImage(i.Current))
                using (var font = new Font(fontName, fontSize, style, GraphicsUnit.Pixel))
                using (var brush = new SolidBrush(color))
                {
                    if (antiAlias) g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    g.DrawString(text, font, brush, new RectangleF(left, top, width, height), new StringFormat { Alignment = alignment });
                }
            });
        }

        public GdPictureStatus DrawGdPictureImageRectOnGraphics(int id, Graphics graphics, int dstLeft, int dstTop, int dstWidth, int dstHeight, int srcLeft, int srcTop, int srcWidth, int srcHeight, InterpolationMode interpolationMode)
        {
            return Do(id, i => { graphics.InterpolationMode = interpolationMode; graphics.DrawImage(i.Current, new Rectangle(dstLeft, dstTop, dstWidth, dstHeight), new Rectangle(srcLeft, srcTop, srcWidth, srcHeight), GraphicsUnit.Pixel); });
        }

        public GdPictureStatus DrawGdPictureImageRectOnGraphics(int id, Graphics graphics, float dstLeft, float dstTop, float dstWidth, float dstHeight, float srcLeft, float srcTop, float srcWidth, float srcHeight, InterpolationMode interpolationMode)
        {
            return Do(id, i => { graphics.InterpolationMode = interpolationMode; graphics.DrawImage(i.Current, new RectangleF(dstLeft, dstTop, dstWidth, dstHeight), new RectangleF(srcLeft, srcTop, srcWidth, srcHeight), GraphicsUnit.Pixel); });
        }

        /// <summary>Without effect: every TIFF written here is built in memory and saved whole.</summary>
        public GdPictureStatus TiffOpenMultiPageForWrite(bool value) { return _stat = GdPictureStatus.OK; }

        public GdPictureStatus TiffSaveMultiPageToFile(int id, string path, TiffCompression compression, int jpegQuality = 75)
        {
            return Do(id, i => GdImages.SaveTiff(i.Frames, path, compression));
        }

        /// <summary>Starts a TIFF file with the image; pages follow with TiffAddToMultiPageFile, and TiffCloseMultiPageFile writes it.</summary>
        public GdPictureStatus TiffSaveAsMultiPageFile(int id, string path, TiffCompression compression)
        {
            return Do(id, i => _multiPageFiles[id] = new KeyValuePair<string, List<Bitmap>>(path, new List<Bitmap> { new Bitmap(i.Current) }));
        }

        public GdPictureStatus TiffAddToMultiPageFile(int multiPageId, int id)
        {
            if (!_multiPageFiles.ContainsKey(multiPageId)) return _stat = GdPictureStatus.InvalidParameter;
            return Do(id, i => _multiPageFiles[multiPageId].Value.Add(new Bitmap(i.Current)));
        }

        public GdPictureStatus TiffCloseMultiPageFile(int multiPageId)
        {
            KeyValuePair<string, List<Bitmap>> file;
            if (!_multiPageFiles.TryGetValue(multiPageId, out file)) return _stat = GdPictureStatus.InvalidParameter;
            _multiPageFiles.Remove(multiPageId);
            GdImages.SaveTiff(file.Value, file.Key, TiffCompression.TiffCompressionLZW);
            file.Value.ForEach(b => b.Dispose());
            return _stat = GdPictureStatus.OK;
        }

        static readonly ZXing.BarcodeFormat[] _1D = { ZXing.BarcodeFormat.CODE_39, ZXing.BarcodeFormat.CODE_128, ZXing.BarcodeFormat.EAN_13, ZXing.BarcodeFormat.EAN_8, ZXing.BarcodeFormat.UPC_A, ZXing.BarcodeFormat.UPC_E, ZXing.BarcodeFormat.CODABAR, ZXing.BarcodeFormat.ITF };
        static readonly string[] _1DNames = { "Code39", "Code128", "EAN13", "EAN8", "UPCA", "UPCE", "Codebar", "Interleaved2of5" };

        GdPictureStatus Scan(int id, params ZXing.BarcodeFormat[] formats)
        {
            _barcodes = new List<KeyValuePair<string, string>>();
            var status = Do(id, i =>
            {
                var reader = new ZXing.BarcodeReader { AutoRotate = true, Options = { TryHarder = true, PossibleFormats = formats } };
                foreach (var r in reader.DecodeMultiple(i.Current) ?? new ZXing.Result[0])
                    _barcodes.Add(new KeyValuePair<string, string>(r.Text, _1DNames.ElementAtOrDefault(Array.IndexOf(_1D, r.BarcodeFormat))));
            });
            return status != GdPictureStatus.OK ? status : _barcodes.Count == 0 ? _stat = GdPictureStatus.BarcodeNotFound : status;
        }

        public GdPictureStatus Barcode1DReaderDoScan(int id) { return Scan(id, _1D); }
        public int Barcode1DReaderGetBarcodeCount() { return _barcodes.Count; }
        public string Barcode1DReaderGetBarcodeValue(int number) { return _barcodes[number - 1].Key; }
        public Barcode1DReaderType Barcode1DReaderGetBarcodeType(int number)
        {
            Barcode1DReaderType type;
            return Enum.TryParse("Barcode1DReader" + _barcodes[number - 1].Value, out type) ? type : Barcode1DReaderType.Barcode1DReaderNone;
        }

        public GdPictureStatus BarcodePDF417ReaderDoScan(int id) { return Scan(id, ZXing.BarcodeFormat.PDF_417); }
        public int BarcodePDF417ReaderGetBarcodeCount() { return _barcodes.Count; }
        public string BarcodePDF417ReaderGetBarcodeValue(int number) { return _barcodes[number - 1].Key; }

        public void Dispose()
        {
            foreach (var file in _multiPageFiles.Values) file.Value.ForEach(b => b.Dispose());
            _multiPageFiles.Clear();
        }
    }
}
