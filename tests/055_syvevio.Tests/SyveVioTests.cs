/*
 * Tests two syvevio plug-ins. The first is a batch import that merges the PDFs of indexed folders
 * into one PDF per barcode. The second is an export that writes a document and its barcode into a
 * client folder. PDFs are built and counted with PdfSharp, and Batch lays out a folder with an
 * optional Folder.idx and numbered PDFs. The import keeps a static _lastRun and runs at most once
 * a minute per process, so the page-order test resets that field through reflection. Export tests
 * bind a client mock that maps client 7 to external number 10001, and a log mock whose Insert
 * calls are verified.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Moq;
using Ninject;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace syvevio.Tests
{
    /// <summary>
    /// The input station (143) and the export station (050) create the plug-ins by the type name that the
    /// profile stores, through 030's AssemblyService, and call their hooks; so do these tests.
    /// </summary>
    public class SyveVioTests
    {
        private readonly string _directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        private readonly Mock<ILogService> _logService = new Mock<ILogService>();

        /// <summary>
        /// typeName is the full assembly-qualified name, type then comma then assembly.
        /// </summary>
        private static T Create<T>(string typeName)
        {
            return new AssemblyService().GetInterfaceObject<T>(typeName);
        }

        /// <summary>
        /// Saves a PDF with the given number of blank pages, so a merge can be checked by page
        /// count alone.
        /// </summary>
        private static void WritePdf(string fileName, int pages)
        {
            using (var pdf = new PdfDocument())
            {
                for (int i = 0; i < pages; i++) pdf.AddPage();
                pdf.Save(fileName);
            }
        }

        private static int PageCount(string fileName)
        {
            // Import mode is enough to read the page count.
            using (var pdf = PdfReader.Open(fileName, PdfDocumentOpenMode.Import)) return pdf.PageCount;
        }

        /// <summary>
        /// Makes in/name below the test folder. With a barcode it writes a Folder.idx naming it. It
        /// then writes one PDF per entry of pdfPages, named 1.pdf, 2.pdf and so on, each with that
        /// many pages. A null barcode means no index file, and no counts means no PDFs.
        /// </summary>
        private string Batch(string name, string barcode, params int[] pdfPages)
        {
            var dir = Directory.CreateDirectory(Path.Combine(_directory, "in", name)).FullName;
            if (barcode != null)
                File.WriteAllText(Path.Combine(dir, "Folder.idx"), "[Folder]\r\nSeparation_Barcodes=Barcode1\r\nPages=3\r\nBarcode1=" + barcode + "\r\n");
            for (int i = 0; i < pdfPages.Length; i++) WritePdf(Path.Combine(dir, (i + 1) + ".pdf"), pdfPages[i]);
            return dir;
        }

        [Fact]
        public void BatchImportMergesEachIndexedFolderIntoItsBarcodePdfOncePerMinuteAndRemovesOldBatches()
        {
            // batch1 has PDFs of one and two pages, so its merged BC-4711.pdf must have three.
            var merged = Batch("batch1", "BC-4711", 1, 2);
            var single = Batch("batch2", "BC-4712", 1);
            var noIndex = Batch("batch3", null, 1);
            // This barcode would name a file outside the target folder; the assertions below show
            // no PDF is written for it, not even in the folder above.
            var escaping = Batch("batch4", "../BC-4713", 1);
            var noPdf = Batch("batch5", "BC-4714");
            var old = Batch("batch6", "BC-4715", 1);
            // The done file holds the time the batch was finished; eight days back is past the
            // seven-day limit.
            File.WriteAllText(Path.Combine(old, "importedToCaptureThis.done"), DateTime.Now.AddDays(-8).ToString());
            var target = Path.Combine(_directory, "target");
            var profile = new Profile();
            profile.CustomSettings["SYVEVIO_IMPORT_PATH"] = Path.Combine(_directory, "in");
            var import = Create<IPreInputBatchProcessing>("syvevio.SyveVioBatchImport, syvevio");

            import.Process(target, profile);

            Assert.Equal(3, PageCount(Path.Combine(target, "BC-4711.pdf")));
            Assert.Equal(1, PageCount(Path.Combine(target, "BC-4712.pdf")));
            // Only the two valid batches give files, so the target holds exactly two.
            Assert.Equal(2, Directory.GetFiles(target).Length);
            // Only batches that gave a PDF are marked done; the others are tried again on a later run.
            Assert.True(File.Exists(Path.Combine(merged, "importedToCaptureThis.done")));
            Assert.True(File.Exists(Path.Combine(single, "importedToCaptureThis.done")));
            Assert.False(File.Exists(Path.Combine(noIndex, "importedToCaptureThis.done")));
            Assert.False(File.Exists(Path.Combine(escaping, "importedToCaptureThis.done")));
            Assert.False(File.Exists(Path.Combine(noPdf, "importedToCaptureThis.done")));
            Assert.False(File.Exists(Path.Combine(_directory, "BC-4713.pdf")));
            // A batch done more than seven days ago is deleted, a new one is kept.
            Assert.False(Directory.Exists(old));
            Assert.True(Directory.Exists(merged));

            // Within the same minute a second run does nothing.
            Batch("batch7", "BC-4716", 1);
            Create<IPreInputBatchProcessing>("syvevio.SyveVioBatchImport, syvevio").Process(target, profile);
            Assert.False(File.Exists(Path.Combine(target, "BC-4716.pdf")));
        }

        [Fact]
        public void BatchImportMergesPagesNamedByNumberInPageOrder()
        {
            // The import runs at most once a minute in a process; this test starts its own run.
            var lastRun = typeof(SyveVioBatchImport).GetField("_lastRun", BindingFlags.NonPublic | BindingFlags.Static);
            // Setting _lastRun to its minimum makes the import see its last run as long past,
            // whatever ran earlier in the process.
            lastRun.SetValue(null, DateTime.MinValue);
            var batch = Batch("batch1", "BC-4720");
            // Ten one-page PDFs named 1.pdf to 10.pdf, each 100 plus its number points wide. A
            // text sort would put 10.pdf right after 1.pdf, so widths 101 to 110 in order prove
            // the pages are sorted by number.
            for (int i = 1; i <= 10; i++)
                using (var pdf = new PdfDocument())
                {
                    pdf.AddPage().Width = XUnit.FromPoint(100 + i);
                    pdf.Save(Path.Combine(batch, i + ".pdf"));
                }
            var target = Path.Combine(_directory, "target");
            var profile = new Profile();
            profile.CustomSettings["SYVEVIO_IMPORT_PATH"] = Path.Combine(_directory, "in");

            try
            {
                Create<IPreInputBatchProcessing>("syvevio.SyveVioBatchImport, syvevio").Process(target, profile);
            }
            finally
            {
                // Reset again so a later test in the same process is not held off by this run.
                lastRun.SetValue(null, DateTime.MinValue);
            }

            using (var merged = PdfReader.Open(Path.Combine(target, "BC-4720.pdf"), PdfDocumentOpenMode.Import))
                Assert.Equal(Enumerable.Range(101, 10), merged.Pages.Cast<PdfPage>().Select(p => (int)p.Width.Point));
        }

        private IPreExportFileProcessing CreateExport()
        {
            var clientService = new Mock<IClientService>();
            // Only client 7 is set up; the document's ClientId is 7, so the export folder is named
            // 10001.
            clientService.Setup(s => s.Get(7)).Returns(new Client { ExternalNumber = "10001" });
            Kernel.Instance.Rebind<IClientService>().ToConstant(clientService.Object);
            Kernel.Instance.Rebind<ILogService>().ToConstant(_logService.Object);
            return Create<IPreExportFileProcessing>("syvevio.ExportToSyveVioDMS, syvevio");
        }

        private static DocumentContainer CreateDocument(string barcode)
        {
            var document = new DocumentContainer { Barcode = barcode };
            document.Header.DocumentId = Guid.NewGuid();
            document.Header.ClientId = 7;
            // This text is what the exported PDF must contain.
            document.CreateDocumentFile("scan.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            return document;
        }

        [Fact]
        public void ExportWritesThePdfAndTheBarcodeIndexIntoTheClientFolderAndSkipsTheNormalExport()
        {
            var export = CreateExport();
            var document = CreateDocument("BC-4711");

            export.Process(_directory, new Profile(), document, out var skipNormalExport);

            Assert.True(skipNormalExport);
            Assert.Equal("%PDF-1.4 test", File.ReadAllText(Path.Combine(_directory, "10001", "BC-4711.pdf")));
            Assert.Equal("BC-4711", File.ReadAllText(Path.Combine(_directory, "10001", "BC-4711.txt")));
            _logService.Verify(s => s.Insert(document.Header.DocumentId.ToString(), It.Is<string>(m => m.StartsWith("Write File to")),
                "BC-4711", "Info", It.IsAny<string>(), "Export"));
        }

        [Fact]
        public void ExportRefusesABarcodeThatLeavesTheExportDirectory()
        {
            var export = CreateExport();
            var exportDirectory = Directory.CreateDirectory(Path.Combine(_directory, "export")).FullName;

            // A barcode with ../../ would climb out of the export directory, so the export throws
            // instead of writing.
            Assert.Throws<InvalidOperationException>(() =>
                export.Process(exportDirectory, new Profile(), CreateDocument("../../BC-4711"), out _));

            // The search covers the whole test folder, so no file whose name begins with BC-4711
            // was written anywhere.
            Assert.Empty(Directory.GetFileSystemEntries(_directory, "BC-4711*", SearchOption.AllDirectories));
            // The refusal is logged as an Error entry that carries the barcode, under the station
            // Export.
            _logService.Verify(s => s.Insert(It.IsAny<string>(), It.IsAny<string>(), "../../BC-4711", "Error", It.IsAny<string>(), "Export"));
        }
    }
}
