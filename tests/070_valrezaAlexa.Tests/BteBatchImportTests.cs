/*
 * Checks the batch import plug-in that the input station runs before it reads its input folder.
 * One batch .inv file with several INVKOP heads is split into one .inv file per document. Each
 * document is renamed to a new barcode and moved, together with its image, into the input
 * directory. Fake services number the barcodes and keep import states in _states. A
 * forceBatchImport marker file makes the run happen at once. The tests cover the split itself, a
 * document whose image is missing, and an image with the .tiff extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.ImportExport;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace valreza.Alexa.Tests
{
    public class BteBatchImportTests
    {
        /// <summary>
        /// Filled by the GetOrCreate fake and read by GetStates, so a test can see which file ended
        /// in which state. xUnit makes a new instance per test, so the list starts empty each time.
        /// </summary>
        private readonly List<DocumentImportState> _states = new List<DocumentImportState>();

        // The barcode and import-state services of the database layer (part 030): numbered barcodes,
        // states kept in a list.
        private void BindServices()
        {
            // The counter is local to one BindServices call, so the first barcode is BTE0001 and
            // the second BTE0002. A tenth would be BTE00010, because the prefix is fixed.
            var next = 0;
            ServiceFake<IBarcodeService>.Bind((m, a) => m == "CreateBarcode" ? "BTE000" + ++next : null);
            ServiceFake<IDocumentImportStateService>.Bind((m, a) =>
            {
                switch (m)
                {
                    case "GetOrCreate":
                        // a[0] is the file name and a[1] the type name. Every call adds a new
                        // state, even for a file that was seen before.
                        var state = new DocumentImportState(0) { FileName = (string)a[0], TypeName = (string)a[1] };
                        _states.Add(state);
                        return state;
                    case "GetStates":
                        // a[1] is cast to ImportState, and only states with that value are
                        // returned.
                        return _states.Where(s => s.State == (ImportState)a[1]).ToList();
                    default:
                        return null;
                }
            });
            ServiceFake<IMailService>.Bind();
            ServiceFake<ILogService>.Bind();
        }

        // The input station creates the plug-in by the type name that the profile stores.
        private static IPreInputBatchProcessing Create() =>
            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("valreza.Alexa.BteBatchImport, valreza.Alexa");

        /// <summary>
        /// The fixed part fills columns 0 to 6, the image fills column 7, and forty empty columns
        /// follow, 48 in all. This is why index 46 exists when the plug-in writes the barcode
        /// there.
        /// </summary>
        private static string Invkop(string image) =>
            "INVKOP;380;RE-1;20250314;20250314;LS-1;;" + image + ";" + string.Join(";", Enumerable.Repeat("", 40));

        private static (string importDirectory, string inputDirectory, Profile profile) CreateBatch(params string[] images)
        {
            var root = Path.Combine(Path.GetTempPath(), "070_" + Guid.NewGuid().ToString("N"));
            var importDirectory = Path.Combine(root, "bte");
            var inputDirectory = Path.Combine(root, "input");
            Directory.CreateDirectory(importDirectory);
            Directory.CreateDirectory(inputDirectory);
            var batch = Path.Combine(importDirectory, "batch.inv");
            // The first head has an INVPOS line and the second has none. The split files are
            // expected to repeat the BTEINV line and the closing INVSUM line for every document.
            File.WriteAllLines(batch, new[] { "BTEINV;4711;20250314", Invkop("scan01.p06"), "INVPOS;1;Schrauben", Invkop("scan02.p06"), "INVSUM;100,00" });
            // The last write time is set five minutes back, so the batch file does not carry the
            // current time when the plug-in looks at it.
            File.SetLastWriteTime(batch, DateTime.Now.AddMinutes(-5));
            // Only the names and the presence of the image files matter to the assertions.
            foreach (var image in images) File.WriteAllText(Path.Combine(importDirectory, image), "II*");
            // A file named forceBatchImport runs the import at once, whatever the interval.
            File.WriteAllText(Path.Combine(importDirectory, "forceBatchImport"), "");
            var profile = new Profile();
            // The plug-in reads the batch from this setting. The directory passed to Process is
            // only the target.
            profile.CustomSettings[ProfileCustomSettingConstants.BTEImportDir] = importDirectory;
            return (importDirectory, inputDirectory, profile);
        }

        [Fact]
        public void BatchIsSplitIntoOneInvFilePerDocumentBesideItsImage()
        {
            BindServices();
            var (importDirectory, inputDirectory, profile) = CreateBatch("scan01.tif", "scan02.tif");

            // The input station creates the plug-in and calls it before it reads its input folder.
            Create().Process(inputDirectory, profile);

            // Both files of a document are named after its new barcode, and the batch file itself
            // never appears in the input directory.
            Assert.Equal(new[] { "BTE0001.inv", "BTE0001.tif", "BTE0002.inv", "BTE0002.tif" },
                Directory.GetFiles(inputDirectory).Select(Path.GetFileName).OrderBy(f => f));
            var lines = File.ReadAllLines(Path.Combine(inputDirectory, "BTE0002.inv"));
            Assert.Equal("BTEINV;4711;20250314", lines[0]);
            var invkop = lines[1].Split(';');
            // The image column changes from scan02.p06 to the new barcode with .tif, and column 46
            // receives the barcode.
            Assert.Equal("BTE0002.tif", invkop[7]);
            Assert.Equal("BTE0002", invkop[46]);
            Assert.Equal("INVSUM;100,00", lines[2]);
            // The original batch file is kept under Backup inside the import directory.
            Assert.True(File.Exists(Path.Combine(importDirectory, "Backup", "batch.inv")));
        }

        [Fact]
        public void ADocumentWithoutItsImageStaysInTheImportFolderAsAnError()
        {
            BindServices();
            var (importDirectory, inputDirectory, profile) = CreateBatch("scan01.tif");

            Create().Process(inputDirectory, profile);

            // Only the first document reaches the input directory, because scan02.tif is missing.
            Assert.Equal(new[] { "BTE0001.inv", "BTE0001.tif" }, Directory.GetFiles(inputDirectory).Select(Path.GetFileName).OrderBy(f => f));
            // The second document's split file stays in the import directory with the .splitted
            // extension and is recorded with ImportError.
            Assert.True(File.Exists(Path.Combine(importDirectory, "BTE0002.splitted")));
            Assert.Contains(_states, s => s.FileName.EndsWith("BTE0002.splitted") && s.State == ImportState.ImportError);
        }

        [Fact]
        public void AnImageSpeltTiffGoesOnWithItsDocumentAsTif()
        {
            BindServices();
            var (_, inputDirectory, profile) = CreateBatch("scan01.tiff", "scan02.tif");

            Create().Process(inputDirectory, profile);

            // The image scan01.tiff arrives as BTE0001.tif, the same as an image spelt .tif.
            Assert.Equal(new[] { "BTE0001.inv", "BTE0001.tif", "BTE0002.inv", "BTE0002.tif" },
                Directory.GetFiles(inputDirectory).Select(Path.GetFileName).OrderBy(f => f));
        }
    }
}
