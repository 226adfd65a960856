/*
 * Tests the Torderel side: starting the external importer, moving a failed file into "err",
 * converting nested TIFF folders into import files, and exporting the booking month and year. Each
 * test gets a fresh instance with its own temporary folder, whose name has a space in it, and
 * Dispose deletes that folder afterwards. The importer is a shell script that records the
 * arguments it was started with. Test parallelization is switched off for the whole assembly
 * because the kernel bindings are shared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using Xunit;

// These tests and the project's other class bind services in the one kernel, so they do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torderel.Tests
{
    public class ImportFoldersAndPeriodTests : IDisposable
    {
        /// <summary>
        /// The space in "118 " makes every path contain one, so the tests also check how paths are
        /// quoted.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "118 " + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            // The recursive delete also removes the script, the log and any output folders.
            Directory.Delete(_folder, true);
        }

        private string PathOf(params string[] names) => Path.Combine(_folder, Path.Combine(names));

        /// <summary>An importer that writes each argument it is started with on a line of its own and ends with the exit code.</summary>
        private string Importer(int exitCode)
        {
            var importer = PathOf("importer.sh");
            // The script overwrites importer-args.txt on each run, one argument per line, and
            // exits with the given code.
            File.WriteAllText(importer, "#!/bin/sh\nfor a in \"$@\"; do echo \"$a\"; done > \"" + PathOf("importer-args.txt") + "\"\nexit " + exitCode + "\n");
            // Setting the execute bit needs a Unix chmod; waiting for it ensures the script can be
            // run once this method returns.
            System.Diagnostics.Process.Start("chmod", "+x \"" + importer + "\"").WaitForExit();
            return importer;
        }

        [Fact]
        public void ImporterGetsAFolderWithASpaceAsOneArgument()
        {
            File.WriteAllText(PathOf("EXTF_10000_2024_6.csv"), "\"EXTF\"");

            new TorderelImporter().RunImport(_folder, Importer(0));

            // The folder must arrive as a single line, so the space did not split it; the data
            // file is passed by its name alone.
            Assert.Equal(new[] { "-p" + _folder, "-dEXTF_10000_2024_6.csv", "-x", "-z", "-l" + PathOf("log") }, File.ReadAllLines(PathOf("importer-args.txt")));
        }

        [Fact]
        public void FailedFileIsMovedToErrBesideAnEarlierOneOfTheSameName()
        {
            Directory.CreateDirectory(PathOf("err"));
            File.WriteAllText(PathOf("err", "EXTF_10000_2024_6.csv"), "earlier");
            File.WriteAllText(PathOf("EXTF_10000_2024_6.csv"), "\"EXTF\"");

            // An exit code of 3 from the importer must surface as an ApplicationException.
            Assert.Throws<ApplicationException>(() => new TorderelImporter().RunImport(_folder, Importer(3)));

            // Both the earlier file and the failed one must be found under "err", so the failed
            // one was stored under another name instead of overwriting the earlier file.
            Assert.Equal(2, Directory.GetFiles(PathOf("err"), "EXTF_10000_2024_6*.csv").Length);
            Assert.Empty(Directory.GetFiles(_folder, "EXTF*.csv"));
        }

        private static void Tiff(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A blank 40 by 60 bitmap is enough to be a valid single-page TIFF.
            using (var bitmap = new Bitmap(40, 60))
                bitmap.Save(path, ImageFormat.Tiff);
        }

        [Fact]
        public void IrisConverterTakesANestedDocumentFolderToo()
        {
            Tiff(PathOf("iris", "Stapel7", "D0001", "seite1.tif"));
            Tiff(PathOf("iris", "Stapel7", "D0001", "D0002", "seite1.tif"));
            // A batch index holding the TaxMandant value 10000.
            File.WriteAllText(PathOf("iris", "Stapel7", "stapel.idx"), "<TaxMandant>10000</TaxMandant>");
            var import = Directory.CreateDirectory(PathOf("import")).FullName;
            var profile = new Profile();
            profile.SetCustomSettingValue("IRIS_DIR", PathOf("iris"));

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("Torderel.PreInputBatchProcessing, Torderel").Process(import, profile);

            // Each document folder, the nested D0002 included, becomes its own file named after
            // the batch and that folder.
            Assert.True(File.Exists(Path.Combine(import, "Stapel7_D0001.tif")));
            Assert.True(File.Exists(Path.Combine(import, "Stapel7_D0002.tif")));
        }

        [Fact]
        public void SeparatorToolConverterTakesANestedDocumentFolderToo()
        {
            Tiff(PathOf("trenntool", "B1", "Doc1", "p1.tif"));
            Tiff(PathOf("trenntool", "B1", "Doc1", "Beilage", "p1.tif"));
            var import = Directory.CreateDirectory(PathOf("import")).FullName;
            var profile = new Profile();
            profile.SetCustomSettingValue("TRENNTOOL_DIR", PathOf("trenntool"));

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("Torderel.PreInputBatchProcessingValreza, Torderel").Process(import, profile);

            Assert.True(File.Exists(Path.Combine(import, "B1_Doc1.tif")));
            // The nested "Beilage" folder is named on its own, not as "Doc1_Beilage".
            Assert.True(File.Exists(Path.Combine(import, "B1_Beilage.tif")));
        }

        [Fact]
        public void WithoutAnAccountingPeriodTheBookingMonthAndYearAreExported()
        {
            var gross = new Field { Id = 12, Name = "Betrag", InternalName = "PostingGross" };
            var type = new LineItemType();
            type.AddField(gross);
            var table = new LineItemTable { Id = 5, InternalName = "AccountingTable" };
            table.Types.Add(type);
            // Every call other than GetRelevantTablesForProfile gets an empty field list; the cast
            // to object lets both branches share one type.
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetRelevantTablesForProfile" ? new List<LineItemTable> { table } : (object)new List<Field>());
            ServiceFake<IClientService>.Bind((m, a) => null);
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            // The month and year are given as "06" and "24", with no accounting period set.
            doc.GetOrCreateDocumentField("TaxBuchungsmonat").Set("06", null);
            doc.GetOrCreateDocumentField("TaxBuchungsjahr").Set("24", null);
            var rows = new LineItemDataTable("AccountingTable", 5);
            rows.Columns.Add(gross.Name, gross.InternalName, null, gross.Id);
            var row = new LineItemDataRow();
            rows.Rows.Add(row);
            row.GetOrCreateCell("Betrag").Set("119", "119");
            // The rows are keyed by 5, the table's Id, so the export can link them to the
            // profile's AccountingTable.
            doc.LineItemData[5] = rows;

            var exported = new TorderelExport().ExportAsDataTable(doc, new Profile()).Rows[0];

            // The export must drop the leading zero from the month and expand the two-digit year,
            // so "06" becomes "6" and "24" becomes "2024".
            Assert.Equal(("6", "2024"), ((string)exported["Monat"], (string)exported["Jahr"]));
        }
    }
}
