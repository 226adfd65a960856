using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using valreza.SplitThis.DocumentProcessing;
using valreza.SplitThis.DocumentProcessing.ExportNameComposing;
using valreza.SplitThis.DocumentProcessing.Profile;
using valreza.SplitThis.DocumentProcessing.Profiles;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;
using Xunit;
using SplitThisStatics = valreza.BarcodeRecognition.SplitThisStatics;

public class DocumentProcessingTests
{
    private static ProfileSettings NewProfile()
    {
        var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        SplitThisStatics.SplitThisPath = root;
        var profile = new ProfileSettings
        {
            ImportPath = Directory.CreateDirectory(Path.Combine(root, "in")).FullName,
            ExportPath = Directory.CreateDirectory(Path.Combine(root, "out")).FullName,
            BackupPath = Directory.CreateDirectory(Path.Combine(root, "backup")).FullName,
            DeleteEmptyPages = false,
        };
        profile.ProfileBarcodesAll.SplitThisBarcodes.Single(b => b.BarcodeType == ValrezaBarcodeType.Code128).Active = true;
        profile.NameConfiguration.FileNameSeparator = "_";
        return profile;
    }

    [Fact]
    public void RunSetsAFileWithoutBarcodesAsideIntoTheErrorFolder()
    {
        var profile = NewProfile();
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Barcode });
        using (var page = new Bitmap(600, 800))
        {
            using (var g = Graphics.FromImage(page))
                g.Clear(Color.White);
            page.Save(Path.Combine(profile.ImportPath, "scan.tif"), ImageFormat.Tiff);
        }

        new DocumentProcessingCore().RunUnitTest(profile);

        Assert.Empty(Directory.GetFiles(profile.ImportPath));
        Assert.True(File.Exists(Path.Combine(profile.ErrorPath, "scan.tif")));
        Assert.Contains("keine Barcodes", File.ReadAllText(Path.Combine(profile.ErrorPath, "errorLog.txt")));
    }

    [Fact]
    public void ExportNamesJoinTheNamePartsWithCountersPerExportPathAndPerBarcode()
    {
        var profile = NewProfile();
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.ErsteXZeichenVomBarcode, Value = "3" });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Freitext, Value = "Rechnung" });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Zähler });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.BarcodeZähler });
        CounterManager.Initialise();
        CounterManager.LoadCounters();

        Assert.Equal("ABC_Rechnung_1_1", ExportNameComposer.GenerateDocumentFileName("ABC123", false, "scan.tif", profile));
        Assert.Equal("ABC_Rechnung_2_2", ExportNameComposer.GenerateDocumentFileName("ABC123", false, "scan.tif", profile));
        Assert.Equal("XYZ_Rechnung_3_1", ExportNameComposer.GenerateDocumentFileName("XYZ9", false, "scan.tif", profile));
    }
}
