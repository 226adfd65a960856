// Stand-in for the FreeImage .NET wrapper (FreeImageAPI): bitmaps and multi-page TIFF files are read,
// converted and written with System.Drawing; only the members that the tree calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace FreeImageAPI
{
    public enum FREE_IMAGE_FORMAT { FIF_UNKNOWN = -1, FIF_BMP = 0, FIF_JPEG = 2, FIF_PNG = 13, FIF_TIFF = 18, FIF_GIF = 25 }
    [Flags]
    public enum FREE_IMAGE_SAVE_FLAGS { DEFAULT = 0, JPEG_SUBSAMPLING_422 = 0x2000, TIFF_CCITTFAX4 = 0x2000, TIFF_JPEG = 0x8000 }
    public enum FREE_IMAGE_COLOR_DEPTH { FICD_AUTO = 0, FICD_01_BPP = 1, FICD_08_BPP = 8, FICD_24_BPP = 24, FICD_32_BPP = 32 }
    public enum FREE_IMAGE_FILTER { FILTER_BOX, FILTER_BICUBIC, FILTER_BILINEAR }
    public enum FREE_IMAGE_DITHER { FID_FS, FID_BAYER4x4 }

    /// <summary>Handle of a bitmap held by the stand-in.</summary>
    public struct FIBITMAP
    {
        internal int Id;
        public bool IsNull { get { return Id == 0; } }
        public void SetNull() { Id = 0; }
    }

    /// <summary>Handle of a multi-page file held by the stand-in.</summary>
    public struct FIMULTIBITMAP
    {
        internal int Id;
        public bool IsNull { get { return Id == 0; } }
    }

    public static class FreeImage
    {
        class Multi { public string Path; public bool ReadOnly; public List<Bitmap> Pages = new List<Bitmap>(); }

        static readonly Dictionary<int, Bitmap> _bitmaps = new Dictionary<int, Bitmap>();
        static readonly Dictionary<int, Multi> _multis = new Dictionary<int, Multi>();
        static int _next;

        static FIBITMAP Add(Bitmap b) { lock (_bitmaps) { _bitmaps[++_next] = b; return new FIBITMAP { Id = _next }; } }
        internal static Bitmap Get(FIBITMAP dib) { lock (_bitmaps) { Bitmap b; return _bitmaps.TryGetValue(dib.Id, out b) ? b : null; } }

        static Bitmap Copy(Image source)
        {
            var copy = new Bitmap(source);
            if (source.HorizontalResolution > 0 && source.VerticalResolution > 0) copy.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            return copy;
        }

        /// <summary>Opens a multi-page file: its pages are read now and written on closing when it was created.</summary>
        public static FIMULTIBITMAP OpenMultiBitmap(FREE_IMAGE_FORMAT fif, string filename, bool createNew, bool readOnly, bool keepCacheInMemory = false)
        {
            var multi = new Multi { Path = filename, ReadOnly = readOnly };
            if (!createNew)
            {
                if (!File.Exists(filename)) return new FIMULTIBITMAP();
                try
                {
                    using (var img = Image.FromStream(new MemoryStream(File.ReadAllBytes(filename))))
                        for (int i = 0; i < img.GetFrameCount(FrameDimension.Page); i++)
                        {
                            img.SelectActiveFrame(FrameDimension.Page, i);
                            multi.Pages.Add(Copy(img));
                        }
                }
                catch (Exception) { return new FIMULTIBITMAP(); }
            }
            lock (_multis) { _multis[++_next] = multi; return new FIMULTIBITMAP { Id = _next }; }
        }

        static Multi Get(FIMULTIBITMAP m) { lock (_multis) { Multi x; return _multis.TryGetValue(m.Id, out x) ? x : null; } }

        public static int GetPageCount(FIMULTIBITMAP bitmap) { return Get(bitmap)?.Pages.Count ?? 0; }

        public static FIBITMAP LockPage(FIMULTIBITMAP bitmap, int page) { return Add(Get(bitmap).Pages[page]); }

        /// <summary>Releases the page; with changed the page held by the file is kept as it is now.</summary>
        public static void UnlockPage(FIMULTIBITMAP bitmap, FIBITMAP page, bool changed)
        {
            lock (_bitmaps) _bitmaps.Remove(page.Id);
        }

        public static void AppendPage(FIMULTIBITMAP bitmap, FIBITMAP page) { Get(bitmap).Pages.Add(Copy(Get(page))); }

        public static bool CloseMultiBitmap(FIMULTIBITMAP bitmap, FREE_IMAGE_SAVE_FLAGS flags = FREE_IMAGE_SAVE_FLAGS.DEFAULT)
        {
            var multi = Get(bitmap);
            if (multi == null) return false;
            lock (_multis) _multis.Remove(bitmap.Id);
            if (!multi.ReadOnly && multi.Pages.Count > 0) SaveTiff(multi.Pages, multi.Path);
            multi.Pages.ForEach(p => p.Dispose());
            return true;
        }

        static void SaveTiff(IList<Bitmap> pages, string path) { TiffFrames.Write(pages, path); }

        public static FIBITMAP Clone(FIBITMAP dib) { return Add(Copy(Get(dib))); }

        public static FIBITMAP LoadEx(string filename, ref FREE_IMAGE_FORMAT format)
        {
            try
            {
                var img = Image.FromStream(new MemoryStream(File.ReadAllBytes(filename)));
                format = img.RawFormat.Equals(ImageFormat.Tiff) ? FREE_IMAGE_FORMAT.FIF_TIFF : img.RawFormat.Equals(ImageFormat.Jpeg) ? FREE_IMAGE_FORMAT.FIF_JPEG
                    : img.RawFormat.Equals(ImageFormat.Png) ? FREE_IMAGE_FORMAT.FIF_PNG : img.RawFormat.Equals(ImageFormat.Gif) ? FREE_IMAGE_FORMAT.FIF_GIF : FREE_IMAGE_FORMAT.FIF_BMP;
                using (img) return Add(Copy(img));
            }
            catch (Exception) { return new FIBITMAP(); }
        }

        public static void UnloadEx(ref FIBITMAP dib)
        {
            lock (_bitmaps) { Bitmap b; if (_bitmaps.TryGetValue(dib.Id, out b)) { b.Dispose(); _bitmaps.Remove(dib.Id); } }
            dib.SetNull();
        }

        public static bool SaveEx(FIBITMAP dib, string filename, FREE_IMAGE_FORMAT format)
        {
            return SaveEx(ref dib, filename, format, FREE_IMAGE_SAVE_FLAGS.DEFAULT, FREE_IMAGE_COLOR_DEPTH.FICD_AUTO, false);
        }

        /// <summary>Writes the bitmap in the colour depth asked for; with unloadSource the bitmap is freed after.</summary>
        public static bool SaveEx(ref FIBITMAP dib, string filename, FREE_IMAGE_FORMAT format, FREE_IMAGE_SAVE_FLAGS flags, FREE_IMAGE_COLOR_DEPTH colorDepth, bool unloadSource)
        {
            var bitmap = Get(dib);
            if (bitmap == null) return false;
            var converted = colorDepth == FREE_IMAGE_COLOR_DEPTH.FICD_AUTO ? null : Get(ConvertColorDepth(dib, colorDepth));
            var image = converted ?? bitmap;
            var imageFormat = format == FREE_IMAGE_FORMAT.FIF_JPEG ? ImageFormat.Jpeg : format == FREE_IMAGE_FORMAT.FIF_TIFF ? ImageFormat.Tiff
                : format == FREE_IMAGE_FORMAT.FIF_PNG ? ImageFormat.Png : format == FREE_IMAGE_FORMAT.FIF_GIF ? ImageFormat.Gif : ImageFormat.Bmp;
            if (imageFormat.Equals(ImageFormat.Tiff)) SaveTiff(new[] { image }, filename);
            else
                using (var stream = new MemoryStream())
                {
                    image.Save(stream, imageFormat);
                    File.WriteAllBytes(filename, stream.ToArray());
                }
            converted?.Dispose();
            if (unloadSource) UnloadEx(ref dib);
            return true;
        }

        public static bool SetResolutionX(FIBITMAP dib, uint res) { var b = Get(dib); if (b == null) return false; b.SetResolution(res, b.VerticalResolution); return true; }
        public static bool SetResolutionY(FIBITMAP dib, uint res) { var b = Get(dib); if (b == null) return false; b.SetResolution(b.HorizontalResolution, res); return true; }
        public static uint GetResolutionX(FIBITMAP dib) { return (uint)Math.Round(Get(dib)?.HorizontalResolution ?? 0); }
        public static uint GetResolutionY(FIBITMAP dib) { return (uint)Math.Round(Get(dib)?.VerticalResolution ?? 0); }

        public static FIBITMAP Rescale(FIBITMAP dib, int width, int height, FREE_IMAGE_FILTER filter)
        {
            var source = Get(dib);
            var scaled = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            if (source.HorizontalResolution > 0 && source.VerticalResolution > 0) scaled.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            using (var g = Graphics.FromImage(scaled))
            {
                g.InterpolationMode = filter == FREE_IMAGE_FILTER.FILTER_BICUBIC ? InterpolationMode.HighQualityBicubic : filter == FREE_IMAGE_FILTER.FILTER_BOX ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBilinear;
                g.DrawImage(source, 0, 0, width, height);
            }
            return Add(scaled);
        }

        static readonly int[,] Bayer = { { 0, 8, 2, 10 }, { 12, 4, 14, 6 }, { 3, 11, 1, 9 }, { 15, 7, 13, 5 } };

        public static FIBITMAP Dither(FIBITMAP dib, FREE_IMAGE_DITHER algorithm) { return Add(ToMonochrome(Get(dib), (x, y) => (Bayer[y % 4, x % 4] + 0.5) * 16)); }

        /// <summary>1 bpp by threshold at the middle gray; other depths as 24 bpp or 32 bpp colour.</summary>
        public static FIBITMAP ConvertColorDepth(FIBITMAP dib, FREE_IMAGE_COLOR_DEPTH depth)
        {
            var source = Get(dib);
            if (depth == FREE_IMAGE_COLOR_DEPTH.FICD_01_BPP) return Add(ToMonochrome(source, (x, y) => 128));
            var converted = new Bitmap(source.Width, source.Height, depth == FREE_IMAGE_COLOR_DEPTH.FICD_32_BPP ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb);
            if (source.HorizontalResolution > 0 && source.VerticalResolution > 0) converted.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            using (var g = Graphics.FromImage(converted)) { g.Clear(Color.White); g.DrawImage(source, 0, 0, source.Width, source.Height); }
            return Add(converted);
        }

        static Bitmap ToMonochrome(Bitmap source, Func<int, int, double> threshold)
        {
            var mono = new Bitmap(source.Width, source.Height, PixelFormat.Format1bppIndexed);
            if (source.HorizontalResolution > 0 && source.VerticalResolution > 0) mono.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            var data = mono.LockBits(new Rectangle(0, 0, mono.Width, mono.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            var bytes = new byte[data.Stride * mono.Height];
            for (int y = 0; y < source.Height; y++)
                for (int x = 0; x < source.Width; x++)
                {
                    var c = source.GetPixel(x, y);
                    if (c.R * 0.299 + c.G * 0.587 + c.B * 0.114 >= threshold(x, y)) bytes[y * data.Stride + x / 8] |= (byte)(0x80 >> (x % 8));
                }
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
            mono.UnlockBits(data);
            return mono;
        }
    }
}
