/*
 * Builds test pages and writes them as a multi-page TIFF by hand. Each page's directory is linked
 * from the pointer slot left by the header or by the previous page.
 */
using System.Drawing;
using System.IO;

/// <summary>
/// Test pages: a white page with an image or a black box on it, written as an uncompressed 8 bit grey multi-page TIFF (libgdiplus cannot add frames to a TIFF).
/// </summary>
public static class TiffPages
{
    /// <summary>
    /// Returns a 600 by 800 white page with a 400 by 300 black box at (100, 100), or with the given
    /// image drawn there instead.
    /// </summary>
    public static Bitmap Page(Image content)
    {
        var page = new Bitmap(600, 800);
        using (var g = Graphics.FromImage(page))
        {
            g.Clear(Color.White);
            if (content == null)
                g.FillRectangle(Brushes.Black, 100, 100, 400, 300);
            else
                g.DrawImage(content, 100, 100);
        }
        return page;
    }

    public static void WriteTiff(string path, params Bitmap[] pages)
    {
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(new byte[] { 0x49, 0x49, 42, 0 });
            // The zero written here is a placeholder; after each page's pixels the directory
            // position is patched into it, and a final zero closes the chain.
            long nextPointer = w.BaseStream.Position;
            w.Write(0);
            foreach (var page in pages)
            {
                int strip = (int)w.BaseStream.Position;
                for (int y = 0; y < page.Height; y++)
                    for (int x = 0; x < page.Width; x++)
                        w.Write(page.GetPixel(x, y).R);
                int ifd = (int)w.BaseStream.Position;
                w.Seek((int)nextPointer, SeekOrigin.Begin);
                w.Write(ifd);
                w.Seek(0, SeekOrigin.End);
                var tags = new[] { (256, page.Width), (257, page.Height), (258, 8), (259, 1), (262, 1), (273, strip), (277, 1), (278, page.Height), (279, page.Width * page.Height) };
                w.Write((short)tags.Length);
                foreach (var (tag, value) in tags)
                {
                    w.Write((short)tag);
                    // A 600 by 800 page has 480000 strip bytes, which is above 65535, so that
                    // entry gets code 4, while the 600 width gets code 3.
                    w.Write((short)(value > ushort.MaxValue ? 4 : 3));
                    w.Write(1);
                    w.Write(value);
                }
                nextPointer = w.BaseStream.Position;
                w.Write(0);
            }
        }
    }
}
