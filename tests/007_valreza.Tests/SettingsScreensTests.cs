/*
 * Drives the SplitThis settings screens as Windows Forms controls inside the test process. Each
 * test shows a control on a plain form, sets text boxes or combo boxes found by control name, and
 * clicks buttons with PerformClick. Profiles are written under a random temporary SplitThis folder
 * and read back through a new SettingsController to prove what a screen saved. Dialogs the screens
 * open are closed by a timer, and private members of the separator sheet printer are reached
 * through reflection. The last test runs the settings program's entry point, with a timer acting
 * on its main window once its message loop runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using valreza.BarcodeRecognizer;
using valreza.SplitThis.DocumentProcessing;
using valreza.SplitThis.DocumentProcessing.Profile;
using valreza.SplitThis.DocumentProcessing.Profiles;
using valreza.SplitThis.Ui;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;
using Xunit;
using SplitThisStatics = valreza.BarcodeRecognition.SplitThisStatics;

public class SettingsScreensTests
{
    /// <summary>Answers every dialog that opens beside the given forms (message boxes, print preview, print dialog) by closing it.</summary>
    private static IDisposable CloseDialogs(params Form[] keep)
    {
        // A Windows Forms timer ticks on the UI thread whenever messages are pumped, including
        // inside a modal dialog's own loop. It can therefore close a dialog that blocks the click
        // that opened it. Every 300 ms it closes each open form not in keep, and returning it as
        // IDisposable lets a using block stop it.
        var timer = new Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            // ToList copies the open forms first, because closing a form removes it from
            // Application.OpenForms while that collection is being enumerated.
            foreach (var form in Application.OpenForms.Cast<Form>().Except(keep).ToList())
                form.Close();
        };
        timer.Start();
        return timer;
    }

    /// <summary>
    /// Points the static SplitThis folder at a new random directory and creates in, out and backup
    /// folders under it, so every path in the profile exists before a screen or the engine touches
    /// it.
    /// </summary>
    private static ProfileSettings NewProfile(string name)
    {
        var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        SplitThisStatics.SplitThisPath = root;
        return new ProfileSettings
        {
            Name = name,
            ImportPath = Directory.CreateDirectory(Path.Combine(root, "in")).FullName,
            ExportPath = Directory.CreateDirectory(Path.Combine(root, "out")).FullName,
            BackupPath = Directory.CreateDirectory(Path.Combine(root, "backup")).FullName,
            DeleteEmptyPages = false,
        };
    }

    private static T Find<T>(Control parent, string name) where T : Control
    {
        // Passing true to Controls.Find searches all nested containers, and Single fails if the
        // name is missing or appears twice.
        return (T)parent.Controls.Find(name, true).Single();
    }

    [Fact]
    public void TheProfileSettingsShowAProfileAndSaveItsChangedImportFolder()
    {
        var profile = NewProfile("Eingang");
        var newImportPath = Directory.CreateDirectory(Path.Combine(profile.ImportPath, "neu")).FullName;
        using (var form = new Form())
        {
            var settings = new UiProfileSettings { Dock = DockStyle.Fill };
            form.Controls.Add(settings);
            form.Show();
            // Init runs after Show, so the control and its children exist when the profile's
            // values are written into them.
            settings.Init(profile);
            Assert.Equal(profile.ImportPath, Find<TextBox>(settings, "tbImportPath").Text);

            Find<TextBox>(settings, "tbImportPath").Text = newImportPath;
            // Keeping only the test form lets any confirmation box from Save be closed, so
            // PerformClick returns.
            using (CloseDialogs(form))
                Find<Button>(settings, "btnSave").PerformClick();
        }

        // A new controller reads the profile from disk, so the assertion sees what Save wrote
        // rather than the object in memory.
        Assert.Equal(newImportPath, new SettingsController().LoadProfile("Eingang").ImportPath);
    }

    [Fact]
    public void SettingAMiddleFilenamePartToNoneRemovesItWithoutRepeatingALaterPart()
    {
        var profile = NewProfile("Eingang");
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Barcode });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Freitext, Value = "A" });
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Datum });
        using (var form = new Form())
        {
            var settings = new UiProfileSettings { Dock = DockStyle.Fill };
            form.Controls.Add(settings);
            form.Show();
            settings.Init(profile);
            // The parts start as Barcode, Freitext, Datum. Setting the second combo box to Keine
            // must leave Barcode, Datum: the middle part is dropped and the last part moves up
            // without being duplicated. The assertion reads the same profile object that Init
            // received.
            Find<ComboBox>(settings, "cbxPart2").SelectedItem = PartType.Keine;
        }

        Assert.Equal("Barcode,Datum", string.Join(",", profile.NameConfiguration.NameParts));
    }

    [Fact]
    public void SplittingFromTheProfileSettingsRunsTheEngineOnTheImportFolderOfTheStandardProfile()
    {
        // The split button is clicked without any Init call, so the profile must be saved under
        // the standard name and with an active Code128 barcode for the engine to find it.
        var profile = NewProfile(SplitThisStatics.StandardProfileName);
        profile.ProfileBarcodesAll.SplitThisBarcodes.Single(b => b.BarcodeType == ValrezaBarcodeType.Code128).Active = true;
        profile.NameConfiguration.NameParts.Add(new NamePart { Type = PartType.Barcode });
        new SettingsController().SaveProfile(profile);
        // A blank white 600 by 800 page saved as TIFF is the only file in the import folder.
        using (var page = new Bitmap(600, 800))
        {
            using (var g = Graphics.FromImage(page))
                g.Clear(Color.White);
            page.Save(Path.Combine(profile.ImportPath, "scan.tif"), ImageFormat.Tiff);
        }
        using (var form = new Form())
        {
            var settings = new UiProfileSettings { Dock = DockStyle.Fill };
            form.Controls.Add(settings);
            form.Show();
            Find<Button>(settings, "btnSplit").PerformClick();
        }

        // A file that the barcode reader cannot load is set aside into the error folder with its reason.
        Assert.Empty(Directory.GetFiles(profile.ImportPath));
        Assert.True(File.Exists(Path.Combine(profile.ErrorPath, "scan.tif")));
        Assert.Contains("konnte die Datei nicht laden", File.ReadAllText(Path.Combine(profile.ErrorPath, "errorLog.txt")));
    }

    [Fact]
    public void TheSeparatorSheetShowsItsPreviewAndRendersTheBarcodeOnThePage()
    {
        // The printer type is looked up by name in frmSettings' assembly. Passing true lets
        // CreateInstance use a non-public parameterless constructor.
        var printerType = typeof(frmSettings).Assembly.GetType("valreza.BarcodeRecognizer.SeperatorSheetPrinter");
        var printer = Activator.CreateInstance(printerType, true);
        // The non-public printDocument field is read so the page handler below can be invoked with
        // the same document as its sender.
        var document = (PrintDocument)printerType.GetField("printDocument", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(printer);

        // Print shows the preview and the print dialog; both are closed, so nothing reaches a printer here.
        using (CloseDialogs())
            printerType.GetMethod("Print").Invoke(printer, new object[] { "4711" });

        // No printer is installed here, so the page handler draws the sheet into a bitmap.
        using (var page = new Bitmap(827, 1169))
        using (var graphics = Graphics.FromImage(page))
        {
            var bounds = new Rectangle(0, 0, page.Width, page.Height);
            printerType.GetMethod("printDocument_PrintPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(printer, new object[] { document, new PrintPageEventArgs(graphics, bounds, bounds, null) });
            // Samples every fourth pixel down the vertical centre line, which is 292 samples for a
            // height of 1169. The check passes if any sample is opaque with red below 128, meaning
            // something dark was drawn there.
            Assert.Contains(Enumerable.Range(0, page.Height / 4).Select(y => page.GetPixel(page.Width / 2, y * 4)), c => c.A > 0 && c.R < 128);
        }
    }

    [Fact]
    public void TheDirectoryViewerListsTheFilesAndLetsTheUserChooseTheProcessingDirection()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        File.WriteAllText(Path.Combine(folder, "scan.tif"), "");
        using (var form = new Form())
        {
            // ShowCompleteDirection is set before the form is shown; the Visible assertion on the
            // date radio button depends on it.
            var viewer = new DirectoryViewer { Dock = DockStyle.Fill, ShowCompleteDirection = true };
            form.Controls.Add(viewer);
            form.Show();
            viewer.ShowItems(folder);
            var chosen = new List<valreza.SplitThis.Ui.CompleteDirection>();
            viewer.CompleteDirectionChanged += (s, e) => chosen.Add(e.Direction);

            // The single list item reads "scan", which is the file name without its extension.
            Assert.Equal("scan", Find<ListView>(viewer, "listView").Items.Cast<ListViewItem>().Single().Text);
            Assert.True(Find<RadioButton>(viewer, "rbtnSortByDate").Visible);
            // Clicking date and then name must raise CompleteDirectionChanged twice, in that
            // order, and leave Direction on Name.
            Find<RadioButton>(viewer, "rbtnSortByDate").PerformClick();
            Find<RadioButton>(viewer, "rbtnSortByName").PerformClick();

            Assert.Equal("Date,Name", string.Join(",", chosen));
            Assert.Equal(valreza.SplitThis.Ui.CompleteDirection.Name, viewer.Direction);
        }
    }

    [Fact]
    public void TheBarcodeSettingsFormIsBuiltAndThenAsksTheServiceControlManagerForTheSplitThisService()
    {
        // Mono on Linux has no service control manager to list services.
        var e = Assert.Throws<NotImplementedException>(() => new frmBarcodeSettings());
        Assert.Contains("GetServiceController", e.StackTrace);
    }

    [Fact]
    public void TheSettingsStartShowsTheScreensAndSavesTheStandardProfileThatTheServiceReads()
    {
        var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        var importPath = Directory.CreateDirectory(Path.Combine(root, "in")).FullName;
        string failure = null;
        // Invoking the entry point runs the settings program's own message loop and returns only
        // when its window closes. This timer fires inside that loop and drives the window.
        var timer = new Timer { Interval = 500 };
        timer.Tick += (s, e) =>
        {
            // The timer is stopped first, so the handler runs once. Any exception is stored in
            // failure instead of being thrown into the message loop, and the window is always
            // closed so the entry point returns.
            timer.Stop();
            var window = Application.OpenForms.Cast<Form>().Single(f => f.Text == "SplitThis! Einstellungen");
            try
            {
                // The folders, barcode types and service settings stand beside the profile.
                Find<Button>(window, "btnBarcodeSettings");
                Find<TextBox>(window, "tbImportPath").Text = importPath;
                using (CloseDialogs(window))
                    Find<Button>(window, "btnSave").PerformClick();
            }
            catch (Exception ex)
            {
                failure = ex.ToString();
            }
            window.Close();
        };
        timer.Start();

        // The root folder is passed as "/p:" plus the path, and the assertion after the call
        // expects SplitThisPath to equal that root.
        Assembly.Load("SplitThis!.Settings").EntryPoint.Invoke(null, new object[] { new[] { "/p:" + root } });

        Assert.Null(failure);
        Assert.Equal(root, SplitThisStatics.SplitThisPath);
        // LoadProfile without a name must return the import path that was typed into the screen
        // and saved.
        Assert.Equal(importPath, new SettingsController().LoadProfile().ImportPath);
    }
}
