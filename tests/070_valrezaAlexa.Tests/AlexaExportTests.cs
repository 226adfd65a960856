/*
 * Checks the export plug-in, which is created from its type name. A document that carries the BTE
 * file it was imported from gets that file written back under its barcode with the .inv extension,
 * and the normal export is skipped. One profile has the INVSUM line rewritten on the way out. A
 * document without such a file gets a new BTE file, built from record tables that are handed to
 * the CSV service. Each test writes into a fresh temp directory, and the fakes for log and CSV
 * calls are bound before the plug-in runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Alexa.Tests
{
    public class AlexaExportTests
    {
        /// <summary>
        /// Amounts carry two implied decimals and a trailing sign: 10000+ is 100.00 and 11900+ is
        /// 119.00. The order of the INVSUM fields matters to the rewrite test.
        /// </summary>
        private const string ImportedFile = "BTEINV;4711\r\nINVKOP;380;RE-1\r\nINVSUM;10000+;1900+;10000+;0+;11900+;0+";

        // A document that the BTE file import brought in, with the original file in its extended data.
        private static DocumentContainer CreateImportedDocument()
        {
            // The fakes are bound here, so every test that builds its document with this helper
            // has log and CSV services answered before the plug-in runs.
            ServiceFake<ILogService>.Bind();
            ServiceFake<ICSVImportExportService>.Bind();
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.GetOrCreateDocumentField("Barcode").Set("BC4711", "BC4711");
            // The key and the UTF-8 encoding must match what the plug-in reads, because the first
            // test expects the written file to read back as exactly ImportedFile.
            container.ExtendedData.Add("BTE_FILE_FROM_IMPORT", Encoding.UTF8.GetBytes(ImportedFile));
            return container;
        }

        private static Profile CreateProfile(string displayName, string exportPath)
        {
            var profile = new Profile { DisplayName = displayName };
            // The plug-in takes its target directory from this custom setting. The display name is
            // the second input, and it is what the sum-line test varies.
            profile.CustomSettings[ProfileCustomSettingConstants.ALEXA_EXPORT_PATH] = exportPath;
            return profile;
        }

        // The export station creates the plug-in by the type name that the profile stores.
        private static IPreExportFileProcessing Create() =>
            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Alexa.AlexaExport, valreza.Alexa");

        /// <summary>
        /// The name holds a GUID without hyphens, so each test gets a directory that does not exist
        /// yet, and no .inv file from another run can satisfy its assertions.
        /// </summary>
        private static string NewDirectory() => Path.Combine(Path.GetTempPath(), "070_" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void ExportWritesTheImportedBteFileUnderTheBarcode()
        {
            var directory = NewDirectory();
            var document = CreateImportedDocument();

            // The export station creates the plug-in and calls it before its normal export.
            Create().Process(Path.GetTempPath(), CreateProfile("Standard", directory), document, out var skipNormalExport);

            // True tells the export station not to run its own export afterwards, because the
            // plug-in already wrote the file.
            Assert.True(skipNormalExport);
            // The file name is the text of the Barcode field plus .inv, so BC4711 gives
            // BC4711.inv.
            Assert.Equal(ImportedFile, File.ReadAllText(Path.Combine(directory, "BC4711.inv")));
        }

        [Fact]
        public void LorlalixProfilesGetTheSumLineRewrittenToTheGrossOfItsTaxRate()
        {
            var directory = NewDirectory();
            var document = CreateImportedDocument();

            Create().Process(Path.GetTempPath(), CreateProfile("Lorlalix Eingang", directory), document, out _);

            var lines = File.ReadAllLines(Path.Combine(directory, "BC4711.inv"));
            // The head line passes through unchanged; only the INVSUM line differs.
            Assert.Equal("INVKOP;380;RE-1", lines[1]);
            // 100.00 net and 119.00 gross give 19 %: the VAT field goes to zero, the gross into field 4.
            Assert.Equal("INVSUM;10000+;000+;10000+;11900+;10000+;10000+", lines[2]);
        }

        [Fact]
        public void ExportWritesANewBteFileByTheRecordLayouts()
        {
            var directory = NewDirectory();
            // Gets each DataTable that the plug-in passes as the second argument of
            // ExportDataToFile, in call order, so the assertions can index the records.
            var written = new List<DataTable>();
            ServiceFake<ILogService>.Bind();
            // The services of the database layer (part 030); the CSV writer records the tables it gets.
            ServiceFake<ICSVImportExportService>.Bind((m, a) => { if (m == "ExportDataToFile") written.Add((DataTable)a[1]); return null; });
            // Only SupplierRefId and InvoiceNumber resolve to fields. SupplierRefId resolves to
            // the document field named Kreditor, and every other name yields null.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" && Equals(a[0], "SupplierRefId") ? new Field { Name = "Kreditor", InternalName = "SupplierRefId" }
                : m == "GetFieldByInternalName" && Equals(a[0], "InvoiceNumber") ? new Field { Name = "InvoiceNumber", InternalName = "InvoiceNumber" } : null);
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetFieldsForDoctype" ? new List<Field>() : null);
            ServiceFake<IClientService>.Bind();
            ServiceFake<IAddressService>.Bind();
            ServiceFake<ILineItemService>.Bind();
            ServiceFake<ICreditDebitSignService>.Bind();
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.GetOrCreateDocumentField("Barcode").Set("BC4712", "BC4712");
            container.GetOrCreateDocumentField("MandantNo").Set("", "");
            container.GetOrCreateDocumentField("Kreditor").Set("", "");
            container.GetOrCreateDocumentField("InvoiceNumber").Set("RE-4712", "RE-4712");
            // The date is set without a text. The head record must still show it as eight digits
            // in column 3.
            container.GetOrCreateDocumentField("InvoiceDate").Set(new DateTime(2025, 3, 14));

            Create().Process(Path.GetTempPath(), CreateProfile("Standard", directory), container, out _);

            // The three tables come in the order BTEINV record, INVKOP head and INVSUM sums.
            Assert.Equal(3, written.Count);
            Assert.Equal("BTEINV", written[0].Rows[0][0]);
            var head = written[1].Rows[0].ItemArray;
            Assert.Equal(new object[] { "INVKOP", "380", "RE-4712", "20250314" }, head.Take(4));
            // Column 46 of the head record carries the barcode, the same column that the batch
            // import fills with the new barcode.
            Assert.Equal("BC4712", head[46]);
            Assert.Equal("INVSUM", written[2].Rows[0][0]);
            // The record lines go to the file one after the other; between head and sums stands an empty position.
            Assert.Contains("INVPOS;", File.ReadAllText(Path.Combine(directory, "BC4712.inv")));
        }
    }
}
