/*
 * Builds a two-page TIFF with a Code 128 barcode on each page, runs the DTK recognizer over a
 * profile's import folder and checks the split output. The profile activates Code 128 with lengths
 * from 4 to 10. It names each part as the barcode and a counter joined by an underscore. Pages
 * DOC1 and DOC2 therefore become DOC1_1.tif and DOC2_2.tif, and the source scan is expected in the
 * backup folder.
 */
using System.IO;
using System.Linq;
using valreza.BarcodeRecognition;
using valreza.BarcodeRecognition.Profile;
using valreza.BarcodeRecognition.Profiles;
using Xunit;

public class DTKBarcodeRecognizerTests
{
    /// <summary>
    /// ZXing renders the text as a 400 by 150 Code 128 image, which TiffPages wraps as one TIFF
    /// page.
    /// </summary>
    private static System.Drawing.Bitmap BarcodePage(string barcode)
    {
        return TiffPages.Page(new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.CODE_128, Options = { Width = 400, Height = 150 } }.Write(barcode));
    }

    [Fact]
    public void RunSplitsTheImportTiffAtValidBarcodesAndNamesThePartsWithBarcodeAndCounter()
    {
        var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        SplitThisStatics.SplitThisPath = root;
        var profile = new SplitThisProfileSettings
        {
            ImportPath = Directory.CreateDirectory(Path.Combine(root, "in")).FullName,
            ExportPath = Directory.CreateDirectory(Path.Combine(root, "out")).FullName,
            BackupPath = Directory.CreateDirectory(Path.Combine(root, "backup")).FullName,
            DeleteEmptyPages = false,
        };
        var code128 = profile.ProfileBarcodes.SplitThisBarcodes.Single(b => b.BarcodeType == BarcodeType.Code128);
        code128.Active = true;
        code128.MaxLength = 10;
        code128.MinLength = 4;
        profile.NameConfiguration.FileNameSeparator = "_";
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Barcode });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Zähler });
        TiffPages.WriteTiff(Path.Combine(profile.ImportPath, "scan.tif"), BarcodePage("DOC1"), BarcodePage("DOC2"));

        new DTKBarcodeRecognizer(profile).Run();

        Assert.Equal(new[] { "DOC1_1.tif", "DOC2_2.tif" }, Directory.GetFiles(profile.ExportPath).Select(Path.GetFileName).OrderBy(x => x));
        Assert.True(File.Exists(Path.Combine(profile.BackupPath, "scan.tif")));
        // The written part is read back with the DTK reader, showing that the second page landed
        // in the file named after its own barcode.
        using (var part = new System.Drawing.Bitmap(Path.Combine(profile.ExportPath, "DOC2_2.tif")))
            Assert.Equal("DOC2", new DTKBarReaderLib.BarcodeReader().ReadFromBitmap(part).Single().BarcodeString);
    }
}
