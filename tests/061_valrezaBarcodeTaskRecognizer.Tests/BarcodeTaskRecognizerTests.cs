/*
 * Runs the barcode task recognizer program end to end against a saved profile that has one blank
 * TIFF page in its import folder. It expects a normal exit code 0, the licence-refusal message in
 * the output, the page left where it was and nothing exported.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using valreza.BarcodeRecognition;
using valreza.BarcodeRecognition.Profile;
using valreza.BarcodeRecognition.Profiles;
using valreza.Tests.Shared;
using Xunit;

public class BarcodeTaskRecognizerTests
{
    [Fact]
    public void AScheduledRunEndsAtTheRefusedSplitThisLicenceAndSplitsNothing()
    {
        var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // The static root is redirected to a random temp folder before the profile is saved, so
        // SaveProfile and the program both work under it.
        SplitThisStatics.SplitThisPath = root;
        var profile = new SplitThisProfileSettings
        {
            Name = "Eingang",
            ImportPath = Directory.CreateDirectory(Path.Combine(root, "in")).FullName,
            ExportPath = Directory.CreateDirectory(Path.Combine(root, "out")).FullName,
        };
        new SplitThisSettingsController().SaveProfile(profile);
        using (var page = new Bitmap(600, 800))
            page.Save(Path.Combine(profile.ImportPath, "scan.tif"), ImageFormat.Tiff);

        // The program type is loaded by name from its assembly and started with the root as
        // working folder, a /p: switch and the profile name.
        var run = ProgramRunner.Run(System.Reflection.Assembly.Load("valreza.BarcodeTaskRecognizer").GetType("valreza.BarcodeTaskRecognizer.Program"), root, "/p:" + root, "Eingang");

        Assert.Equal(0, run.ExitCode);
        Assert.Contains("Vollversion ist abgelaufen oder ungültig", run.Output);
        Assert.True(File.Exists(Path.Combine(profile.ImportPath, "scan.tif")));
        Assert.Empty(Directory.GetFiles(profile.ExportPath));
    }
}
