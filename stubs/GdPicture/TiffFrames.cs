// Part of the imaging stand-ins (GdPicture, Quick PDF, FreeImage): writes multi-page TIFF files with
// LibTiff.NET, as System.Drawing under Mono (libgdiplus) cannot add frames to a TIFF file.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using BitMiracle.LibTiff.Classic;

internal static class TiffFrames
{
    /// <summary>1 bpp frames as CCITT group 4 (white is 1), all others as 24 bit RGB with LZW.</summary>
    public static void Write(IList<Bitmap> frames, string path)
    {
        using (var tif = Tiff.Open(path, "w"))
        {
            for (int i = 0; i < frames.Count; i++)
            {
                var b = frames[i];
                bool mono = b.PixelFormat == PixelFormat.Format1bppIndexed;
                tif.SetField(TiffTag.IMAGEWIDTH, b.Width);
                tif.SetField(TiffTag.IMAGELENGTH, b.Height);
                tif.SetField(TiffTag.SAMPLESPERPIXEL, mono ? 1 : 3);
                tif.SetField(TiffTag.BITSPERSAMPLE, mono ? 1 : 8);
                tif.SetField(TiffTag.PHOTOMETRIC, mono ? Photometric.MINISBLACK : Photometric.RGB);
                tif.SetField(TiffTag.COMPRESSION, mono ? Compression.CCITTFAX4 : Compression.LZW);
                tif.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tif.SetField(TiffTag.ROWSPERSTRIP, b.Height);
                tif.SetField(TiffTag.XRESOLUTION, b.HorizontalResolution > 0 ? (double)b.HorizontalResolution : 96.0);
                tif.SetField(TiffTag.YRESOLUTION, b.VerticalResolution > 0 ? (double)b.VerticalResolution : 96.0);
                tif.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                tif.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                tif.SetField(TiffTag.PAGENUMBER, i, frames.Count);
                var row = new byte[mono ? (b.Width + 7) / 8 : b.Width * 3];
                for (int y = 0; y < b.Height; y++)
                {
                    System.Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < b.Width; x++)
                    {
                        var c = b.GetPixel(x, y);
                        if (mono) { if (c.GetBrightness() >= 0.5f) row[x / 8] |= (byte)(0x80 >> (x % 8)); }
                        else { row[x * 3] = c.R; row[x * 3 + 1] = c.G; row[x * 3 + 2] = c.B; }
                    }
                    tif.WriteScanline(row, y);
                }
                tif.WriteDirectory();
            }
        }
    }
}
