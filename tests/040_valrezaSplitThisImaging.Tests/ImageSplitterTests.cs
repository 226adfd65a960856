/*
 * Splits a three-page TIFF into two PDFs by page index and checks the page counts and the log.
 */
using System.Collections.Generic;
using System.IO;
using valreza.SplitThis.Imaging;
using Xunit;

public class ImageSplitterTests
{
    [Fact]
    public void SplitFileWritesOnePdfPerTargetAndReportsMissingPages()
    {
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        var scan = Path.Combine(dir, "scan.tif");
        TiffPages.WriteTiff(scan, TiffPages.Page(null), TiffPages.Page(null), TiffPages.Page(null));
        var first = Path.Combine(dir, "first.pdf");
        var second = Path.Combine(dir, "second.pdf");

        string logMsg;
        using (var splitter = new ImageSplitter(scan))
            splitter.SplitFile(new Dictionary<string, int[]> { { first, new[] { 0, 2 } }, { second, new[] { 1, 3 } } }, false, out logMsg);

        using (var pdf = new ImageSplitter(first))
            Assert.Equal(2, pdf.PageCount);
        using (var pdf = new ImageSplitter(second))
            Assert.Equal(1, pdf.PageCount);
        Assert.Contains("Seite 4", logMsg);
    }
}
