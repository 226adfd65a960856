/*
 * Runs each document export plug-in against fake services and checks what it leaves behind. A test
 * binds the services it needs and builds a container with one PDF file and the invoice number
 * RE-4711. It then creates the export by type name and calls Process on a fresh temporary
 * directory. Finally it inspects the written files, the table handed to the CSV writer, or the
 * statuses the export set. Bindings are made through static calls before each export is created,
 * so every test sets up the services it relies on itself. The database export is expected to throw
 * a SqlException against a closed local port, which shows it got as far as opening the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using System.IO;
using System.Text;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.CSVImportExport;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Enums;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.ImportExport.Export;
using Xunit;

namespace valreza.ImportExport.Tests
{
    public class FileExportTests
    {
        // The export station creates a plug-in by the type name that the profile stores, through 030's AssemblyService.
        private static IPreExportFileProcessing CreateExport(string typeName)
        {
            // Appending ", valreza.ImportExport" makes the name assembly-qualified, so the type is
            // looked up in the export assembly and not in the calling one.
            return new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>(typeName + ", valreza.ImportExport");
        }

        private static DocumentContainer CreateDocument()
        {
            var container = new DocumentContainer();
            // The batch tests match this id against Document.Id to say which stored document
            // belongs to this container.
            container.Header.DocumentId = Guid.NewGuid();
            // The bytes are just a PDF header and some text.
            // DocumentFileExportWritesEveryDocumentFile compares the written file with exactly
            // this content, and the file assertions look for the Rechnung.pdf name.
            var file = new DocumentContainerFile("Rechnung.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            // RE-4711 is the marker the export assertions search for; the internal name
            // InvoiceNumber matches the field the fake IFieldService returns in BindServices.
            container.GetOrCreateDocumentField("InvoiceNumber", "Rechnungsnummer").Set("RE-4711");
            // The 3 here equals the Id of the doctype the fake IDoctypeService returns.
            container.GetOrCreateDocumentField("Doctype", "Dokumenttyp").Set("Rechnung", 3);
            return container;
        }

        // The services of the database layer (part 030) that every export asks.
        private static void BindServices()
        {
            ServiceFake<ILogService>.Bind();
            var invoiceNumber = new Field { Id = 1, Name = "Rechnungsnummer", InternalName = "InvoiceNumber" };
            // Only a lookup whose first argument is InvoiceNumber resolves; every other field
            // lookup gets null, so the invoice number is the one field the exports can resolve.
            ServiceFake<IFieldService>.Bind((m, a) => (m == "GetFieldByInternalName" || m == "GetField") && Equals(a[0], "InvoiceNumber") ? invoiceNumber : null);
            // GetDoctype returns doctype 3 named Rechnung whatever is asked, and its field list
            // holds the invoice number alone.
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung" }
                : m == "GetFieldsForDoctype" ? new List<Field> { invoiceNumber } : (object)null);
            ServiceFake<IValueListService>.Bind();
            ServiceFake<IClientService>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            ServiceFake<IFieldFormatParser>.Bind();
            ServiceFake<ITaxRateService>.Bind();
        }

        private static string NewDirectory()
        {
            // The "N" format writes the GUID as 32 hex digits without hyphens, so each call gets
            // its own directory under the temp path.
            var directory = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        [Fact]
        public void WelvorioXmlExportWritesTheDocumentFileAndItsFieldsAsXml()
        {
            BindServices();
            ServiceFake<ILineItemService>.Bind();
            // The profile reports one relevant field and no line-item tables, so the invoice
            // number is the only field this export has to write.
            ServiceFake<IProfileService>.Bind((m, a) =>
                m == "GetRelevantFieldsForProfile" ? new List<Field> { new Field { Name = "Rechnungsnummer", InternalName = "InvoiceNumber" } }
                : m == "GetRelevantTablesForProfile" ? new List<LineItemTable>() : (object)null);
            var directory = NewDirectory();

            CreateExport("valreza.ImportExport.DocumentContainerExport.WelvorioXmlExport")
                .Process(directory, new Profile(), CreateDocument(), out var skipNormalExport);

            // Through the out flag the plug-in reports that the normal export should be skipped;
            // it has already written the PDF and the .welvorio file itself.
            Assert.True(skipNormalExport);
            var files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
            Assert.Contains(files, f => f.EndsWith(".pdf"));
            // Assert.Single requires exactly one .welvorio file and returns its path for reading.
            var xml = File.ReadAllText(Assert.Single(files, f => f.EndsWith(".welvorio")));
            Assert.Contains("RE-4711", xml);
        }
        [Fact]
        public void ConfiguredCsvExportHandsTheDocumentFieldsToTheCsvWriter()
        {
            BindServices();
            // These capture what the export passes to the fake CSV writer, since the fake writes
            // no file.
            DataTable written = null;
            string writtenTo = null;
            // The CSV writer is a service of the database layer (part 030).
            ServiceFake<ICSVImportExportService>.Bind((m, a) =>
            {
                // ExportDataToFile receives the DataTable as its second argument and the target
                // path as its third; the fake only records them and returns null.
                if (m == "ExportDataToFile") { written = (DataTable)a[1]; writtenTo = (string)a[2]; }
                return null;
            });
            var directory = NewDirectory();
            var config = Path.Combine(directory, "Kopfdaten.csv");
            // The configuration is semicolon-separated with a header row; its one data row maps
            // the column Rechnungsnummer, type Text, length 20, to the field InvoiceNumber.
            // Encoding.Default is used for writing it.
            File.WriteAllText(config, "Spaltenname;Feldtyp;Länge;InternalName\r\nRechnungsnummer;Text;20;InvoiceNumber\r\n", Encoding.Default);
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.CUSTOM_CSV_EXPORT_CONFIG_FILES] = config;

            // The target "out" does not exist yet, so the PDF found there shows that the export
            // creates its own target directory.
            CreateExport("valreza.ImportExport.DocumentContainerExport.StandardExport.CustomCSVExport")
                .Process(Path.Combine(directory, "out"), profile, CreateDocument(), out _);

            Assert.Contains(Directory.GetFiles(Path.Combine(directory, "out"), "*", SearchOption.AllDirectories), f => f.EndsWith(".pdf"));
            Assert.EndsWith(".csv", writtenTo);
            // The column name comes from the configuration's Spaltenname and the value from the
            // container's InvoiceNumber field.
            Assert.Equal("RE-4711", written.Rows[0]["Rechnungsnummer"]);
        }
        [Fact]
        public void ConfiguredDatabaseExportRunsUpToTheSqlServerConnection()
        {
            BindServices();
            ServiceFake<IDocumentService>.Bind();
            // As the program's repository module binds them.
            Kernel.Instance.Rebind<IDBConnectionFactory>().To<DBConnectionFactory>().InSingletonScope();
            Kernel.Instance.Rebind<IUnitOfWorkFactory>().To<UnitOfWorkFactory>();
            var directory = NewDirectory();
            var config = Path.Combine(directory, "Kopfdaten.csv");
            File.WriteAllText(config, "Spaltenname;Feldtyp;Länge;InternalName\r\nRechnungsnummer;Text;20;InvoiceNumber\r\n", Encoding.Default);
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.CUSTOM_DB_EXPORT_CONFIG_FILES] = config;
            // No SQL Server here: a closed port on this machine.
            profile.CustomSettings[ProfileCustomSettingConstants.EXPORT_CONNECTION_STRING] = "Data Source=127.0.0.1,1;Initial Catalog=Export;User ID=sa;Password=x;Connect Timeout=3";

            // ThrowsAny also accepts subclasses of SqlException; the 3-second Connect Timeout
            // bounds how long the failing connection attempt waits.
            Assert.ThrowsAny<System.Data.SqlClient.SqlException>(() => CreateExport("valreza.ImportExport.DocumentContainerExport.StandardExport.CustomDatabaseExport")
                .Process(directory, profile, CreateDocument(), out _));
            // The PDF is present even though Process threw, so the document file is written before
            // the database connection is opened.
            Assert.Contains(Directory.GetFiles(directory, "*.pdf", SearchOption.AllDirectories), f => f.EndsWith("Rechnung.pdf"));
        }
        [Fact]
        public void CsvIndexExportFailsAndWritesNoIndexWhenTheRecordCannotBeBuilt()
        {
            BindServices();
            // Rebinding after BindServices replaces the plain client fake with one that throws on
            // every call, so building the index record fails.
            ServiceFake<IClientService>.Bind((m, a) => throw new InvalidOperationException("Mandantendienst nicht erreichbar"));
            var directory = NewDirectory();
            // FirstLineContainsNames asks for a header row of column names, and
            // ExportDataFormat.Csv picks the CSV exporter from the factory.
            var export = new valreza.ImportExport.DocumentContainerExport.ExportFactory { FirstLineContainsNames = true }.CreateExport(ExportDataFormat.Csv);

            Assert.ThrowsAny<Exception>(() => export.Export(CreateDocument(), new Profile(), new List<string> { "Rechnungsnummer" }, directory));
            // After the failure no .csv may exist anywhere under the directory, so a half-built
            // index never remains.
            Assert.Empty(Directory.GetFiles(directory, "*.csv", SearchOption.AllDirectories));
        }
        [Fact]
        public void DocumentFileExportWritesEveryDocumentFile()
        {
            BindServices();
            var directory = NewDirectory();
            var container = CreateDocument();
            // The barcode is set as it is for real containers; this export's check covers only the
            // PDF content.
            container.Barcode = "BC4711";

            CreateExport("valreza.ImportExport.DocumentContainerExport.StandardExport.DocumentFileExport")
                .Process(directory, new Profile(), container, out var skipNormalExport);

            Assert.True(skipNormalExport);
            var pdf = Assert.Single(Directory.GetFiles(directory, "*.pdf", SearchOption.AllDirectories));
            // The written file must hold the bytes from CreateDocument unchanged.
            Assert.Equal("%PDF-1.4 test", File.ReadAllText(pdf));
        }

        [Fact]
        public void ConvertToPdfExportTurnsTheExportedTiffIntoAPdf()
        {
            var directory = NewDirectory();
            var container = CreateDocument();
            container.Barcode = "BC4711";
            // The export looks for a TIFF named after the container's barcode in the target
            // directory, so a 200 by 100 white bitmap at 200 dpi is saved there as BC4711.tif.
            using (var bitmap = new System.Drawing.Bitmap(200, 100))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.Clear(System.Drawing.Color.White);
                bitmap.SetResolution(200, 200);
                bitmap.Save(Path.Combine(directory, "BC4711.tif"), System.Drawing.Imaging.ImageFormat.Tiff);
            }

            CreateExport("valreza.ImportExport.DocumentContainerExport.ConvertToPdfExport")
                .Process(directory, new Profile(), container, out _);

            // The result is checked only by the %PDF signature at the start of BC4711.pdf, which
            // carries the same barcode name.
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(directory, "BC4711.pdf")));
        }
        [Fact]
        public void ConfiguredXmlExportWritesTheDocumentFieldsAsXml()
        {
            BindServices();
            var directory = NewDirectory();
            var config = Path.Combine(directory, "Kopfdaten.csv");
            File.WriteAllText(config, "Spaltenname;Feldtyp;Länge;InternalName\r\nRechnungsnummer;Text;20;InvoiceNumber\r\n", Encoding.Default);
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.CUSTOM_XML_EXPORT_CONFIG_FILES] = config;

            CreateExport("valreza.ImportExport.DocumentContainerExport.StandardExport.XML.CustomXmlExport")
                .Process(Path.Combine(directory, "out"), profile, CreateDocument(), out _);

            // Rechnung.xml lands beside the copied Rechnung.pdf inside the "out" directory, which
            // the export creates.
            var xml = System.Xml.Linq.XDocument.Load(Path.Combine(directory, "out", "Rechnung.xml"));
            Assert.Contains(xml.Descendants("Field"), e => e.Value == "RE-4711");
            Assert.True(File.Exists(Path.Combine(directory, "out", "Rechnung.pdf")));
        }
        [Fact]
        public void BatchExportWaitsWhileDocumentsOfTheBatchAreNotReadyForExport()
        {
            BindServices();
            var container = CreateDocument();
            // The unit-3 field exists without a value, and the batch number Stapel-1 is the
            // argument the fake document service matches to return the batch.
            container.GetOrCreateDocumentField("CompanyOrganizationvalreZa3");
            container.GetOrCreateDocumentField("ImportBatchNumber").Set("Stapel-1");
            // ready shares the container's id and is already at the Export step; notReady still
            // awaits Completion, which holds the batch back.
            var ready = new Document { Id = container.Header.DocumentId.ToString(), NextStep = ProcessingStepConstants.Export };
            var notReady = new Document { Id = Guid.NewGuid().ToString(), NextStep = ProcessingStepConstants.Completion };
            var updated = new List<Document>();
            // Update calls are collected to show which documents the export saved.
            ServiceFake<IDocumentService>.Bind((m, a) =>
            {
                if (m == "GetDocumentsByImportBatch" && Equals(a[0], "Stapel-1")) return new List<Document> { ready, notReady };
                if (m == "Update") updated.Add((Document)a[0]);
                return null;
            });
            var profile = new Profile();
            // The setting is read as the string "true" and switches batch handling on.
            profile.CustomSettings[ProfileCustomSettingConstants.EXPORT_BATCH_ACTIVE] = "true";

            CreateExport("valreza.ImportExport.DocumentContainerExport.DocumentBatchExport").Process(NewDirectory(), profile, container, out _);

            // Only the ready document is updated. It is set to Wait, stored as an int, and the
            // container's own DocumentStatus property is set to Wait as well, because another
            // document of batch Stapel-1 is not ready.
            Assert.Equal(new[] { ready }, updated);
            Assert.Equal((int)DocumentStatus.Wait, ready.Status);
            Assert.Equal(DocumentStatus.Wait, container.PropertyCollection[DocumentPropertyConstants.DocumentStatus].Value);
        }
        [Fact]
        public void BatchExportGivesTheContainerTheStatusWrittenForItWhenADocumentLacksTheGroupCriterion()
        {
            BindServices();
            // Both cases run in one test: first the current document has the sender number and the
            // other lacks it, then the reverse.
            foreach (var currentHasCriterion in new[] { true, false })
            {
                var container = CreateDocument();
                container.GetOrCreateDocumentField("CompanyOrganizationvalreZa3");
                container.GetOrCreateDocumentField("ImportBatchNumber").Set("Stapel-1");
                // SenderNumber 70001 acts as the group criterion here; in each pass exactly one of
                // the two documents carries it, and both are at the Export step.
                var current = new Document { Id = container.Header.DocumentId.ToString(), NextStep = ProcessingStepConstants.Export, SenderNumber = currentHasCriterion ? "70001" : null };
                var other = new Document { Id = Guid.NewGuid().ToString(), NextStep = ProcessingStepConstants.Export, SenderNumber = currentHasCriterion ? null : "70001" };
                ServiceFake<IDocumentService>.Bind((m, a) => m == "GetDocumentsByImportBatch" ? new List<Document> { current, other } : null);
                var profile = new Profile();
                profile.CustomSettings[ProfileCustomSettingConstants.EXPORT_BATCH_ACTIVE] = "true";

                CreateExport("valreza.ImportExport.DocumentContainerExport.DocumentBatchExport").Process(NewDirectory(), profile, container, out _);

                // With the criterion the current document gets Wait, without it WaitForManual; in
                // both passes the container must mirror whatever status was written to the current
                // Document.
                Assert.Equal(currentHasCriterion ? DocumentStatus.Wait : DocumentStatus.WaitForManual, (DocumentStatus)current.Status);
                Assert.Equal((DocumentStatus)current.Status, container.PropertyCollection[DocumentPropertyConstants.DocumentStatus].Value);
            }
        }
        [Fact]
        public void LineItemXmlExportWritesTheStructureOfItsTables()
        {
            // GetTable answers with table 1 named Positionen, and the export writes those as the
            // table's id and name attributes.
            ServiceFake<ILineItemService>.Bind((m, a) => m == "GetTable" ? new LineItemTable { Id = 1, TableName = "Positionen" } : null);
            ILineItemDataTableExport export = new valreza.ImportExport.Export.LineItemDataTableXmlExportWithStructure();

            // The LineItemDataTable is named Invoice Line Items, so the name Positionen in the XML
            // can only come from the service lookup by id 1.
            var xml = export.Transform(new[] { new LineItemDataTable("Invoice Line Items", 1) });

            Assert.Contains("<table id=\"1\" name=\"Positionen\">", xml);
        }

        // An invoice with a position table and no booking table, as the standard exports get it.
        private static DocumentContainer CreateInvoiceWithPositions()
        {
            var container = CreateDocument();
            // Gross carries the display text 119,00 and the decimal 119; the CSV booking row takes
            // its amount from here because there is no booking table.
            container.GetOrCreateDocumentField("Gross", "Brutto").Set("119,00", 119m);
            var positions = new LineItemDataTable("Invoice Line Items", 1) { InternalName = "Invoice Line Items" };
            foreach (var column in new[] { "ArticleNo", "TotalPrice" })
                positions.Columns.Add(column, column, new string[0], 0);
            var row = positions.CreateNewRow();
            row.AddDataCell("ArticleNo", "A-1", "A-1");
            row.AddDataCell("TotalPrice", "100,00", 100m);
            // The positions go into LineItemData under key 1, the same id the LineItemDataTable
            // was created with.
            container.LineItemData.Add(1, positions);
            // GetTables returns an empty list, so no table definitions come from the line-item
            // service.
            ServiceFake<ILineItemService>.Bind((m, a) => m == "GetTables" ? new List<LineItemTable>() : null);
            return container;
        }

        [Fact]
        public void StandardCsvExportWritesHeaderBookingAndPositionRowsByTheShippedConfiguration()
        {
            BindServices();
            // The real CSV service is bound here, so an actual .csv file is written and read back.
            Kernel.Instance.Rebind<ICSVImportExportService>().To<CSVImportExportService>();
            var directory = NewDirectory();

            CreateExport("valreza.ImportExport.DocumentContainerExport.StandardExport.StandardCSVExportLatestVersion")
                .Process(directory, new Profile(), CreateInvoiceWithPositions(), out _);

            var lines = File.ReadAllLines(Assert.Single(Directory.GetFiles(directory, "*.csv", SearchOption.AllDirectories)));
            // One header for the rows of every configuration file; files without data (delivery notes,
            // order confirmations) write no rows, the booking data falls back to the header amounts.
            Assert.StartsWith("Zeilentyp;Barcode;ExternalArchiveKey;Dokumenttyp;Kreditor;Rechnungsnummer", lines[0]);
            // The first field of each data row is the quoted row type: exactly one header, one
            // booking and one position row, in that order.
            Assert.Equal(new[] { "Kopfdaten", "Buchungsdaten", "Positionsdaten" }, lines.Skip(1).Select(l => l.Split(';')[0].Trim('"')));
            Assert.All(lines.Skip(1), l => Assert.Contains("RE-4711", l));
            // The third line is the booking row; its last column is the gross amount 119,00 taken
            // from the header field.
            Assert.EndsWith("119,00", lines[2].TrimEnd('"'));
            Assert.Contains("A-1", lines[3]);
            // Index 21 of the semicolon-split position row holds TotalPrice, 100,00.
            Assert.EndsWith("100,00", lines[3].Split(';')[21].TrimEnd('"'));
        }

        [Fact]
        public void StandardXmlExportWritesFieldsAndPositionTableByTheShippedConfiguration()
        {
            BindServices();
            var directory = NewDirectory();

            CreateExport("valreza.ImportExport.DocumentContainerExport.StandardExport.XML.StandardXMLExportLatestVersion")
                .Process(directory, new Profile(), CreateInvoiceWithPositions(), out _);

            var xml = System.Xml.Linq.XDocument.Load(Path.Combine(directory, "Rechnung.xml"));
            Assert.Contains(xml.Descendants("Field"), e => (string)e.Attribute("Name") == "Rechnungsnummer" && e.Value == "RE-4711");
            // Only the position table is written, named Positionsdaten by the shipped
            // configuration and not Invoice Line Items.
            var table = Assert.Single(xml.Descendants("Table"));
            Assert.Equal("Positionsdaten", (string)table.Attribute("Name"));
            // The ArticleNo column appears under its configured name Artikelnummer with the value
            // A-1.
            Assert.Contains(table.Descendants("LineItem"), e => (string)e.Attribute("ColumnName") == "Artikelnummer" && e.Value == "A-1");
            Assert.True(File.Exists(Path.Combine(directory, "Rechnung.pdf")));
        }
    }
}
