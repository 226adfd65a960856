/*
 * Runs the AMS pre-export plug-in on an invoice built in memory and reads the XML it writes.
 * BindServices replaces the database services the export queries with fakes, and CreateInvoice
 * fills a document container with header fields and one PDF. CreateExport loads the plug-in by
 * type name, as the export station does. Each test writes into a fresh temp folder, taking the
 * metafile directory from a profile custom setting, and then checks the REBUCHK invoice record,
 * its positions and its document reference. BindServices must run before the export so that the
 * doctype and default profile come from the fakes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.AMS.Tests
{
    public class AmsExportTests
    {
        // The services of the database layer (part 030) that the export asks.
        private static void BindServices()
        {
            ServiceFake<ILogService>.Bind();
            ServiceFake<IFieldService>.Bind();
            // Only GetDoctype answers, with doctype 3; its ExportValue ER is what the export
            // writes as KLASSIFIKATION.
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung", InternalName = "Rechnung", ExportValue = "ER" } : null);
            ServiceFake<IValueListService>.Bind();
            ServiceFake<IClientService>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            ServiceFake<IFieldFormatParser>.Bind();
            ServiceFake<ITaxRateService>.Bind();
            // GetDefaultProfile gives an empty profile; every other method of these two fakes
            // returns null.
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? new Profile() : null);
        }

        private static DocumentContainer CreateInvoice()
        {
            var container = new DocumentContainer { Barcode = "BC4711" };
            container.Header.DocumentId = Guid.NewGuid();
            var file = new DocumentContainerFile("Rechnung.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            // Doctype 3 matches the Id the fake doctype service returns.
            container.GetOrCreateDocumentField("Doctype").Set("Rechnung", 3);
            container.GetOrCreateDocumentField("InvoiceNumber").Set("RE-4711", "RE-4711");
            container.GetOrCreateDocumentField("InvoiceDate").Set(new DateTime(2025, 3, 14));
            container.GetOrCreateDocumentField("CreationTime").Set(new DateTime(2025, 3, 17));
            container.GetOrCreateDocumentField("SupplierRefId").Set("70001", "70001");
            // Net 100 plus VAT 19 gives gross 119, at rate 19 with key V19. The export writes
            // amounts with a comma and two places, so 100 becomes 100,00.
            container.GetOrCreateDocumentField("NetTotal").Set(100m);
            container.GetOrCreateDocumentField("Gross").Set(119m);
            container.GetOrCreateDocumentField("VAT").Set(19m);
            container.GetOrCreateDocumentField("TaxRate1").Set(19m);
            container.GetOrCreateDocumentField("TaxRateKey1").Set("V19", "V19");
            // The document-level posting account, which the single position carries when there are
            // no line items.
            container.GetOrCreateDocumentField("PostingAccount").Set("3400", "3400");
            return container;
        }

        private static string NewDirectory()
        {
            // A GUID in N format, without hyphens, makes the folder unique per test.
            var directory = Path.Combine(Path.GetTempPath(), "004_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        private static IPreExportFileProcessing CreateExport()
        {
            // Resolves the plug-in from its assembly-qualified type name and returns it as the
            // pre-export interface.
            return new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.AMS.AmsExport, valreza.AMS");
        }

        [Fact]
        public void ExportWritesTheDocumentAndItsAmsXmlIntoTheMetafileDirectory()
        {
            BindServices();
            var directory = NewDirectory();
            var metafileDirectory = Path.Combine(directory, "ams");
            var profile = new Profile();
            // Set only in this profile; the XML goes there, while the document files go under the
            // export path.
            profile.CustomSettings[ProfileCustomSettingConstants.AMS_EXPORT_METAFILE_DIRECTORY] = metafileDirectory;

            // The export station creates the plug-in by its type name and calls it before its normal export.
            CreateExport().Process(Path.Combine(directory, "export"), profile, CreateInvoice(), out var skipNormalExport);

            // The plug-in reports through the out parameter that the normal export is to be
            // skipped.
            Assert.True(skipNormalExport);
            // The PDF may sit in a subfolder, so all levels are searched, and Single requires
            // exactly one.
            var pdf = Assert.Single(Directory.GetFiles(Path.Combine(directory, "export"), "*.pdf", SearchOption.AllDirectories));
            var invoice = XDocument.Load(Assert.Single(Directory.GetFiles(metafileDirectory, "*.xml"))).Root.Element("REBUCHK");
            Assert.Equal("ER", invoice.Element("KLASSIFIKATION").Value);
            Assert.Equal("70001", invoice.Element("LIEFERANT").Value);
            Assert.Equal("100,00", invoice.Element("PREIS").Value);
            // The invoice date is written in day.month.year form.
            Assert.Equal("14.03.2025", invoice.Element("VORGANGDAT").Value);
            Assert.Equal("19,00", invoice.Element("MWS_BETR1").Value);
            Assert.Equal("V19", invoice.Element("MWS_SATZ1").Value);
            // Without line items one position carries the whole invoice.
            var position = Assert.Single(invoice.Element("POSITIONEN").Elements("REBUCHP"));
            Assert.Equal("100,00", position.Element("PREIS").Value);
            Assert.Equal("3400", position.Element("KONTO").Value);
            var document = invoice.Descendants("DOC_STORE").Single();
            // The document reference names the PDF by file name and folder separately.
            Assert.Equal(Path.GetFileName(pdf), document.Element("FILENAME_L").Value);
            Assert.Equal(Path.GetDirectoryName(pdf), document.Element("FILEPATH_L").Value);
        }

        [Fact]
        public void EachLineItemPositionCarriesItsOwnPostingAccount()
        {
            BindServices();
            var directory = NewDirectory();
            var profile = new Profile();
            // Here the metafile directory is the test folder itself and the export path a
            // subfolder of it; the XML search below looks only at the top level.
            profile.CustomSettings[ProfileCustomSettingConstants.AMS_EXPORT_METAFILE_DIRECTORY] = directory;
            var container = CreateInvoice();
            // Tax key and price come from the document, the account from each row.
            container.GetOrCreateDocumentField("TaxRateKey").Set("V19", "V19");
            container.GetOrCreateDocumentField("TotalPrice").Set(50m);
            // One line item table whose Konto column maps to PostingAccount; each of the two rows
            // gets its own account.
            var table = new LineItemDataTable("Positionen", 1) { InternalName = "Invoice Line Items" };
            table.Columns.Add("Konto", "PostingAccount", null, 1);
            foreach (var account in new[] { "4711", "4712" })
                table.CreateNewRow().GetOrCreateCell("Konto").Set(account, account);
            container.AddResult(table);

            CreateExport().Process(Path.Combine(directory, "export"), profile, container, out _);

            var positions = XDocument.Load(Assert.Single(Directory.GetFiles(directory, "*.xml"))).Root.Element("REBUCHK").Element("POSITIONEN").Elements("REBUCHP");
            // There is one position per row, in row order, and each has the account of its row
            // instead of the document's 3400.
            Assert.Equal(new[] { "4711", "4712" }, positions.Select(p => p.Element("KONTO").Value));
        }

        [Fact]
        public void AMissingMandatoryFieldStopsTheExportBeforeAnyXmlIsWritten()
        {
            BindServices();
            var directory = NewDirectory();
            var container = CreateInvoice();
            // Clearing the invoice number leaves a mandatory field empty, and the error names it
            // by its AMS element RE_NR.
            container.GetOrCreateDocumentField("InvoiceNumber").Set("", "");

            var e = Assert.Throws<InvalidDataException>(() => CreateExport().Process(directory, new Profile(), container, out _));

            Assert.Contains("'RE_NR'", e.Message);
            // The check runs before anything is written, so no XML exists anywhere below the
            // folder.
            Assert.Empty(Directory.GetFiles(directory, "*.xml", SearchOption.AllDirectories));
        }
    }
}
