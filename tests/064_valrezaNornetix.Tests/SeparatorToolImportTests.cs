/*
 * Tests the batch pre-processing step that looks for separator-tool folders below the profile's
 * TrennToolDir. It merges the TIFF pages of each such folder into one file in the import
 * directory, naming that file after the folder path, and then renames the folder with a "_ready"
 * suffix. Each test works in a fresh temp root, so runs do not see each other's files.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace valreza.Nornetix.Tests
{
    public class SeparatorToolImportTests
    {
        [Fact]
        public void EachSeparatorToolFolderIsMergedIntoOneImportTifAndMarkedReady()
        {
            // A GUID without hyphens gives a unique root folder for each run.
            var root = Path.Combine(Path.GetTempPath(), "064_" + Guid.NewGuid().ToString("N"));
            var separatorDir = Path.Combine(root, "trenntool");
            var importDir = Path.Combine(root, "import");
            // The document folder sits two levels below the separator dir; its path A/B gives the
            // output name A_B.tif.
            var documentDir = Path.Combine(separatorDir, "A", "B");
            Directory.CreateDirectory(documentDir);
            Directory.CreateDirectory(importDir);
            // One page: libgdiplus under Mono cannot append frames to a TIFF.
            using (var page = new Bitmap(20, 20)) page.Save(Path.Combine(documentDir, "1.tif"), ImageFormat.Tiff);
            var profile = new Profile();
            // The plug-in reads the separator folder only from this custom setting.
            profile.CustomSettings[ProfileCustomSettingConstants.TrennToolDir] = separatorDir;

            // The input station (143) creates the batch plug-in by the type name that the profile stores.
            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("valreza.Nornetix.Import.PreInputBatchProcessingValreza, valreza.Nornetix.Export")
                .Process(importDir, profile);

            // A width of 20 matches the bitmap written above, which shows the page reached the
            // merged file.
            using (var imported = Image.FromFile(Path.Combine(importDir, "A_B.tif")))
                Assert.Equal(20, imported.Width);
            // No intermediate merged file is left in the ready folder.
            Assert.False(File.Exists(Path.Combine(documentDir + "_ready", "1.tif.merged.tif")));
            Assert.True(Directory.Exists(documentDir + "_ready"));
            // The folder is renamed rather than copied: the original path no longer exists.
            Assert.False(Directory.Exists(documentDir));
        }

        [Fact]
        public void NestedSeparatorToolFoldersAreEachMergedInnermostFirst()
        {
            var root = Path.Combine(Path.GetTempPath(), "064_" + Guid.NewGuid().ToString("N"));
            var separatorDir = Path.Combine(root, "trenntool");
            var importDir = Path.Combine(root, "import");
            var outerDir = Path.Combine(separatorDir, "A", "B");
            // C lies inside B, and each of the two folders holds one page.
            var innerDir = Path.Combine(outerDir, "C");
            Directory.CreateDirectory(innerDir);
            Directory.CreateDirectory(importDir);
            foreach (var dir in new[] { outerDir, innerDir })
                using (var page = new Bitmap(20, 20)) page.Save(Path.Combine(dir, "1.tif"), ImageFormat.Tiff);
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.TrennToolDir] = separatorDir;

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("valreza.Nornetix.Import.PreInputBatchProcessingValreza, valreza.Nornetix.Export")
                .Process(importDir, profile);

            Assert.True(File.Exists(Path.Combine(importDir, "A_B.tif")));
            // The inner folder's output is named A_C, not A_B_C.
            Assert.True(File.Exists(Path.Combine(importDir, "A_C.tif")));
            // C_ready lies inside B_ready, so C was renamed before B got its suffix: the innermost
            // folder is handled first.
            Assert.True(Directory.Exists(Path.Combine(outerDir + "_ready", "C_ready")));
        }
    }
}
