/*
 * Runs the SplitThis document processing on scanned PDFs built by the test. NewProfile points the
 * static SplitThisStatics.SplitThisPath at a fresh root and creates the import, export and backup
 * folders there. ScannedPage and WriteScannedPdf draw 100 dpi pages with a Code 128 barcode or
 * text and wrap them in a PDF as a scanner would. Most tests call RunUnitTest and inspect the
 * export, import and error folders; one tests the name composer's counters, and the last starts
 * the service under mono to time the pause between runs.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using valreza.SplitThis.DocumentProcessing;
using valreza.SplitThis.DocumentProcessing.ExportNameComposing;
using valreza.SplitThis.DocumentProcessing.Profile;
using valreza.SplitThis.DocumentProcessing.Profiles;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using SplitThisStatics = valreza.BarcodeRecognition.SplitThisStatics;

public class DocumentProcessingTests
{
    /// <summary>
    /// Each call changes the static path, so a profile's folders match SplitThisStatics only until
    /// the next call. The Code 128 barcode type is switched on, and name parts are joined with "_".
    /// </summary>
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
        WriteScannedPdf(Path.Combine(profile.ImportPath, "scan.pdf"), BlankPage());

        // A blank page has no barcode to name the document by, so the file leaves the import
        // folder for the error folder, with an entry in the log.
        new DocumentProcessingCore().RunUnitTest(profile);

        Assert.Empty(Directory.GetFiles(profile.ImportPath));
        Assert.True(File.Exists(Path.Combine(profile.ErrorPath, "scan.pdf")));
        Assert.Contains("keine Barcodes", File.ReadAllText(Path.Combine(profile.ErrorPath, "errorLog.txt")));
    }

    [Fact]
    public void ExportNamesJoinTheNamePartsWithCountersPerExportPathAndPerBarcode()
    {
        var profile = NewProfile();
        // With the value 3 this part keeps the first three characters of the barcode, so "ABC123"
        // gives "ABC".
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.ErsteXZeichenVomBarcode, Value = "3" });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Freitext, Value = "Rechnung" });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Zähler });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.BarcodeZähler });
        // The counters are initialised and loaded before any name is composed, and the test
        // expects both to start at 1 for the fresh profile folders.
        CounterManager.Initialise();
        CounterManager.LoadCounters();

        // Zähler counts every name composed (1, 2, 3), while BarcodeZähler counts per barcode
        // value: the second "ABC123" gives 2, and the first "XYZ9" starts again at 1.
        Assert.Equal("ABC_Rechnung_1_1", ExportNameComposer.GenerateDocumentFileName("ABC123", false, "scan.tif", profile));
        Assert.Equal("ABC_Rechnung_2_2", ExportNameComposer.GenerateDocumentFileName("ABC123", false, "scan.tif", profile));
        Assert.Equal("XYZ_Rechnung_3_1", ExportNameComposer.GenerateDocumentFileName("XYZ9", false, "scan.tif", profile));
    }

    /// <summary>A scanned page at 100 dpi: a Code 128 barcode or a line of text on white.</summary>
    private static Bitmap ScannedPage(string barcode, string text)
    {
        // At 100 dpi, 850 by 1100 pixels is an 8.5 by 11 inch page.
        var page = new Bitmap(850, 1100);
        using (var g = Graphics.FromImage(page))
        {
            g.Clear(Color.White);
            // With a barcode the text is ignored; BlankPage passes an empty text, which leaves a
            // white page.
            if (barcode != null)
                using (var code = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.CODE_128, Options = { Width = 400, Height = 120 } }.Write(barcode))
                    g.DrawImage(code, 100, 100);
            else
                g.DrawString(text, new Font(FontFamily.GenericSansSerif, 24), Brushes.Black, 100, 100);
        }
        return page;
    }

    /// <summary>A PDF whose pages each hold one page image, as a scanner writes it.</summary>
    private static void WriteScannedPdf(string path, params Bitmap[] pages)
    {
        using (var pdf = new PdfDocument())
        {
            foreach (var bitmap in pages)
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    var page = pdf.AddPage();
                    // Dividing the pixel size by 100 dpi and multiplying by 72 points per inch
                    // gives 612 by 792 points for an 850 by 1100 page, and the image is drawn over
                    // the whole page.
                    page.Width = XUnit.FromPoint(bitmap.Width * 72.0 / 100);
                    page.Height = XUnit.FromPoint(bitmap.Height * 72.0 / 100);
                    using (var image = XImage.FromStream(stream))
                    using (var gfx = XGraphics.FromPdfPage(page))
                        gfx.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
                }
            pdf.Save(path);
        }
    }

    [Fact]
    public void RunSplitsAScannedPdfAtItsBarcodePagesIntoDocumentsNamedAfterTheBarcodes()
    {
        var profile = NewProfile();
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Barcode });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Freitext, Value = "Rechnung" });
        // The barcode pages 1 and 3 each start a document, and each document takes the text page
        // that follows its barcode page.
        WriteScannedPdf(Path.Combine(profile.ImportPath, "scan.pdf"),
            ScannedPage("A100", null), ScannedPage(null, "Rechnung A, Seite 2"), ScannedPage("B200", null), ScannedPage(null, "Rechnung B, Seite 2"));

        new DocumentProcessingCore().RunUnitTest(profile);

        // Each name is the barcode and the free text joined by the "_" separator, with a .pdf
        // extension.
        Assert.Equal(new[] { "A100_Rechnung.pdf", "B200_Rechnung.pdf" }, Directory.GetFiles(profile.ExportPath).Select(Path.GetFileName).OrderBy(n => n));
        foreach (var export in Directory.GetFiles(profile.ExportPath))
            using (var pdf = PdfReader.Open(export, PdfDocumentOpenMode.Import))
                Assert.Equal(2, pdf.PageCount);
        Assert.Empty(Directory.GetFiles(profile.ImportPath));
    }

    private static Bitmap BlankPage()
    {
        return ScannedPage(null, "");
    }

    [Fact]
    public void SeparatorSheetFirstDropsTheBlankPagesOfEveryDocumentNotOnlyOfTheLast()
    {
        var profile = NewProfile();
        // With DeleteEmptyPages on, blank page 3 is dropped from A100 (3 pages to 2) and blank
        // page 7 from B200 (5 pages to 4). Only the Barcode part names these files.
        profile.DeleteEmptyPages = true;
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Barcode });
        // Barcodes on pages 1 and 4, blank pages 3 and 7.
        WriteScannedPdf(Path.Combine(profile.ImportPath, "scan.pdf"),
            ScannedPage("A100", null), ScannedPage(null, "Rechnung A, Seite 2"), BlankPage(),
            ScannedPage("B200", null), ScannedPage(null, "Rechnung B, Seite 2"), ScannedPage(null, "Rechnung B, Seite 3"), BlankPage(), ScannedPage(null, "Rechnung B, Seite 5"));

        new DocumentProcessingCore().RunUnitTest(profile);

        using (var first = PdfReader.Open(Path.Combine(profile.ExportPath, "A100.pdf"), PdfDocumentOpenMode.Import))
            Assert.Equal(2, first.PageCount);
        using (var second = PdfReader.Open(Path.Combine(profile.ExportPath, "B200.pdf"), PdfDocumentOpenMode.Import))
            Assert.Equal(4, second.PageCount);
    }

    [Fact]
    public void AFirstPageWithOnlyAnInvalidBarcodeSetsTheFileAsideInsteadOfDroppingItsFirstPages()
    {
        var profile = NewProfile();
        // X999 fails the pattern ^[AB] while B200 matches, so the first page carries only an
        // invalid barcode.
        profile.ProfileBarcodesAll.SplitThisBarcodes.Single(b => b.BarcodeType == ValrezaBarcodeType.Code128).RegEx = "^[AB]";
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Barcode });
        WriteScannedPdf(Path.Combine(profile.ImportPath, "scan.pdf"),
            ScannedPage("X999", null), ScannedPage(null, "Seite 2"), ScannedPage("B200", null), ScannedPage(null, "Rechnung B, Seite 2"));

        new DocumentProcessingCore().RunUnitTest(profile);

        // Nothing is exported, not even the valid B200 document, and the whole file goes to the
        // error folder with a log entry naming the first page.
        Assert.Empty(Directory.GetFiles(profile.ExportPath));
        Assert.True(File.Exists(Path.Combine(profile.ErrorPath, "scan.pdf")));
        Assert.Contains("ersten Seite", File.ReadAllText(Path.Combine(profile.ErrorPath, "errorLog.txt")));
    }

    [Fact]
    public void TheServiceWaitsTheIntervalOfItsProfileBetweenRuns()
    {
        var profile = NewProfile();
        // The profile is saved under the standard profile name with a 5 second interval, and the
        // service below is pointed at its folder by the /p: argument.
        profile.Name = SplitThisStatics.StandardProfileName;
        profile.ServiceIntervalInSeconds = 5;
        new SettingsController().SaveProfile(profile);

        var exe = new Uri(typeof(valreza.SplitThis.Service.SplitThisService).Assembly.CodeBase).LocalPath;
        // The service assembly runs under mono in console mode with standard input redirected, so
        // the test can end it by writing a line.
        var info = new ProcessStartInfo("mono", "\"" + exe + "\" /debugconsole \"/p:" + SplitThisStatics.SplitThisPath + "\"")
        {
            UseShellExecute = false,
            RedirectStandardInput = true
        };
        // MONO_IOMAP=all makes mono ignore case and separator differences in paths.
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var service = Process.Start(info))
        {
            // Each run starts by writing the lock file into the import folder.
            var lockFile = Path.Combine(profile.ImportPath, "SplitThis.lock.tmp");
            var watch = Stopwatch.StartNew();
            // Waits up to 30 seconds for the first run's lock file, pauses half a second and then
            // deletes the file, so its next appearance marks the second run.
            while (!File.Exists(lockFile) && watch.Elapsed < TimeSpan.FromSeconds(30))
                Thread.Sleep(100);
            Thread.Sleep(500);
            File.Delete(lockFile);
            watch.Restart();
            // The watch restarts at the deletion. If no second run comes within 20 seconds, the
            // loop gives up and the elapsed time falls outside the expected range.
            while (!File.Exists(lockFile) && watch.Elapsed < TimeSpan.FromSeconds(20))
                Thread.Sleep(100);
            var secondRunAfter = watch.Elapsed;

            // Enter ends the console.
            service.StandardInput.WriteLine();
            // The process gets 30 seconds to end after Enter and is killed otherwise.
            if (!service.WaitForExit(30000))
                service.Kill();
            // The range of 3 to 10 seconds brackets the 5 second interval with room for timing
            // slack.
            Assert.InRange(secondRunAfter, TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(10));
        }
    }
}
