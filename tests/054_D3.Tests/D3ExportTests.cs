/*
 * Tests the D3 export plug-in, loaded by type name through AssemblyService and called as a
 * pre-export file processor. The constructor binds a log mock and an empty field-service mock in
 * the shared kernel. It also switches the current directory to a fresh temp folder, where each
 * test puts the D3Mapping.csv it wants read. Test parallelisation is off for the assembly because
 * both the kernel and the current directory are process-wide. Export checks the common results,
 * that the normal export is skipped and that BC-0815.pdf exists, and then returns the text of the
 * .jpl index file.
 */
using System;
using System.IO;
using System.Text;
using Moq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace D3.Tests
{
    /// <summary>
    /// The export station creates the plug-in by the type name that the profile stores (through 030's
    /// AssemblyService, as here) and calls its hook.
    /// The mapping file D3Mapping.csv is read from the station's working directory.
    /// </summary>
    public class D3ExportTests
    {
        private readonly Mock<ILogService> _logService = new Mock<ILogService>();
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own random folder.
        /// </summary>
        private readonly string _directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public D3ExportTests()
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(_logService.Object);
            Kernel.Instance.Rebind<IFieldService>().ToConstant(new Mock<IFieldService>().Object);
            Directory.SetCurrentDirectory(_directory);
        }

        private static DocumentContainer CreateDocument()
        {
            // The barcode names both output files, BC-0815.pdf and BC-0815.jpl.
            var container = new DocumentContainer { Barcode = "BC-0815", DocumentFile = Encoding.ASCII.GetBytes("%PDF-1.4 test") };
            container.Header.DocumentId = Guid.NewGuid();
            container.Header.DocumentFileName = "Rechnung.pdf";
            container.GetOrCreateDocumentField("InvoiceNumber", "Rechnungsnummer").Set("RE:4711");
            // The amount has three decimals so the rounding to two can be checked: -1234.565
            // becomes -1234.57.
            container.GetOrCreateDocumentField("Gross", "Brutto").Set("-1.234,565", -1234.565m);
            container.GetOrCreateDocumentField("InvoiceDate", "Rechnungsdatum").Set("05.04.2024", new DateTime(2024, 4, 5));
            return container;
        }

        private string Export(DocumentContainer document)
        {
            var export = new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("D3.D3Export, D3");
            var output = Path.Combine(_directory, "out");
            Directory.CreateDirectory(output);
            // skipNormalExport reports that the plug-in did the whole export itself.
            export.Process(output, new Profile(), document, out var skipNormalExport);
            Assert.True(skipNormalExport);
            Assert.True(File.Exists(Path.Combine(output, "BC-0815.pdf")));
            return File.ReadAllText(Path.Combine(output, "BC-0815.jpl"));
        }

        [Fact]
        public void WritesTheDocumentUnderItsBarcodeWithTheMappedFieldsInTheJplFile()
        {
            // Mapping rows give the D3 name, source field, type and fixed value. BARCODE takes the
            // container's barcode, and an empty source with a fixed value writes that value.
            // SupplierRefId has no field in the document, so no line is written for it.
            File.WriteAllText("D3Mapping.csv",
                "D3_NAME;CT_NAME;Type;FixedValue\r\n" +
                "zeich_nr;BARCODE;Text;\r\n" +
                "dokuart;;Text;DLREC\r\n" +
                "dok_dat_feld[1];InvoiceNumber;Text;\r\n" +
                "dok_dat_feld[2];Gross;Decimal;\r\n" +
                "dok_dat_feld[3];InvoiceDate;Date;\r\n" +
                "dok_dat_feld[4];SupplierRefId;Text;\r\n");
            var document = CreateDocument();

            var jpl = Export(document);

            // Colons are escaped, amounts keep their sign and are rounded half away from zero.
            Assert.Equal(
                "zeich_nr = \"BC-0815\"\r\ndokuart = \"DLREC\"\r\ndok_dat_feld[1] = \"RE\\:4711\"\r\n" +
                "dok_dat_feld[2] = \"-1234.57\"\r\ndok_dat_feld[3] = \"05.04.2024\"\r\n",
                jpl.Replace(Environment.NewLine, "\r\n"));
            // The earlier entries of this station for the document are cleared first.
            _logService.Verify(s => s.ClearLogByArchiveId(document.Header.DocumentId.ToString(), "D3 Export"));
        }

        [Fact]
        public void TheShippedMappingFileGivesTheBuiltInFields()
        {
            // Copies the mapping file shipped beside the test binaries into the working directory,
            // where the plug-in reads it.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "D3Mapping.csv"), "D3Mapping.csv");

            var jpl = Export(CreateDocument());

            Assert.Contains("zeich_nr = \"BC-0815\"", jpl);
            Assert.Contains("dokuart = \"DLREC\"", jpl);
            // The value gescannt for field 32 comes only from the shipped mapping, since the
            // document has no such field.
            Assert.Contains("dok_dat_feld[32] = \"gescannt\"", jpl);
        }
    }
}
