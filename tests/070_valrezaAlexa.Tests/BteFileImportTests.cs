/*
 * Checks the per-file import plug-in. Given an image and the BTE0001.inv file beside it, it reads
 * the head and sum records into the document's fields. It maps the supplier GLN to a creditor
 * through a value list. It keeps the raw file in the container's extended data under
 * BTE_FILE_FROM_IMPORT, the key that the export tests read. BindServices fixes every lookup the
 * import makes, and it binds the real CSV service so that the .inv file is actually parsed. A GLN
 * without a creditor must cancel the import and send the same message by mail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.CSVImportExport;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Ninject;
using Xunit;

namespace valreza.Alexa.Tests
{
    public class BteFileImportTests
    {
        /// <summary>
        /// Field ids follow this order starting at 1. The GetField fake finds a field either by
        /// this name or by that id.
        /// </summary>
        private static readonly string[] FieldNames =
        {
            "SupplierRefId", "InvoiceNumber", "InvoiceDate", "AccountingPeriod", "PaymentValueDate", "DeliveryNoteNumber", "CurrencyUnit",
            "PaymentCDiscount1Percent", "PaymentCDiscount1ToDate", "PaymentCDiscount2Percent", "PaymentCDiscount2ToDate", "PaymentDueDate",
            "Barcode", "ServiceDate", "InvoiceValueOfGoods", "PackagingAndShipping", "NetTotal", "VatTotal", "Gross", "Net", "VAT", "Net2", "VAT2", "Net3"
        };

        // The services of the database layer (part 030): the profile's fields, one invoice doctype, the GLN value list
        // that knows the supplier 4012345000009 as creditor 70001, and a rule set that lets the document run dark.
        private static void BindServices()
        {
            var fields = FieldNames.Select((name, i) => new Field { Id = i + 1, Name = name, InternalName = name }).ToList();
            var profile = new Profile { Id = 7, Name = "BTE", DisplayName = "BTE" };
            var doctype = new Doctype { Id = 3, Name = "Rechnung", StandardDoctype = StandardDoctype.Invoice };
            // The real factory and the real CSV service are bound here, so the .inv file is parsed
            // by actual code and not answered by a fake.
            Kernel.Instance.Rebind<IServiceFactory>().To<ServiceFactory>();
            Kernel.Instance.Rebind<ICSVImportExportService>().To<CSVImportExportService>();
            ServiceFake<ILogService>.Bind((m, a) => m == "GetLogEntriesByOtherInfo" ? new List<valreza.Learning.Domain.Entities.Log.LogEntry>() : null);
            ServiceFake<IMailService>.Bind();
            // The fake returns BTE0001 whatever file name is passed, which matches column 46 of
            // the head record.
            ServiceFake<IBarcodeService>.Bind((m, a) => m == "LoadBarcodeFromFileNameAndSetToContainer" ? "BTE0001" : null);
            ServiceFake<IClientService>.Bind();
            // Any method whose name starts with GetBy returns the one profile with Id 7.
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetRelevantFieldsForProfile" ? fields : m.StartsWith("GetBy") ? profile : null);
            // Only 4012345000009 maps to creditor 70001. Any other GLN yields an empty list, which
            // is the case that the second test builds.
            ServiceFake<IValueListService>.Bind((m, a) => m != "GetColumnValuesFromValueList" ? null : Equals(a[0], "4012345000009") ? new List<object> { "70001" } : new List<object>());
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctypesForProfile" ? new List<Doctype> { doctype } : m == "GetDoctype" ? doctype : null);
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetDoctypeField" ? new Field { Id = 99, Name = "Dokumenttyp", InternalName = "Dokumenttyp" }
                : m == "TryGetField" || m == "GetField" ? fields.FirstOrDefault(f => Equals(f.Name, a[0]) || Equals(f.Id, a[0])) : null);
            // The cast is needed because the two branches of the conditional must share a type,
            // and bool and null do not.
            ServiceFake<IBookingTableRecognitionService>.Bind((m, a) => m == "CheckDoctype" ? (object)true : null);
            ServiceFake<IDocumentService>.Bind();
            ServiceFake<ICustomSettingProcessor>.Bind((m, a) =>
            {
                if (m != "RunCustomSettings") return null;
                ((DocumentContainer)a[2]).CanProcessDark = true;
                return new valreza.CaptureThis.Common.CaptureIntelligence.CustomSettingReaction();
            });
        }

        // The head record: type, document type, number, dates, delivery note, image, supplier GLN (10), currency (18), barcode (46).
        private static string Invkop(string gln)
        {
            // Unset columns stay null, and string.Join writes null as empty text, so the line has
            // 48 fields.
            var columns = new string[48];
            columns[0] = "INVKOP"; columns[1] = "380"; columns[2] = "RE-1"; columns[3] = "20250314"; columns[4] = "20250330";
            columns[5] = "LS-1"; columns[7] = "BTE0001.tif"; columns[10] = gln; columns[18] = "EUR"; columns[46] = "BTE0001";
            return string.Join(";", columns);
        }

        private static (string image, DocumentContainer container) CreateImport(string gln)
        {
            var directory = Path.Combine(Path.GetTempPath(), "070_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var image = Path.Combine(directory, "BTE0001.tif");
            File.WriteAllText(image, "II*");
            // In the sum line, the first field is the net 10000+ and the fifth is the gross
            // 11900+. Read with two implied decimals, they become 100.00 and 119.00.
            File.WriteAllLines(Path.Combine(directory, "BTE0001.inv"), new[] { "BTEINV;4711", Invkop(gln), "INVSUM;10000+;0+;10000+;1900+;11900+;;1900+;0+;0+;;10000+;0+;0+" });
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            // The container holds the image bytes under the same name that column 7 of the head
            // record gives.
            container.CreateDocumentFile("BTE0001.tif", File.ReadAllBytes(image));
            return (image, container);
        }

        // The input station creates the plug-in by its type name and hands it each file it imports.
        private static void Import(string image, DocumentContainer container) =>
            new AssemblyService().GetInterfaceObject<IPreInputFileProcessing>("valreza.Alexa.BteFileImport, valreza.Alexa")
                .Process(image, new Profile { Id = 7, Name = "BTE", DisplayName = "BTE" }, container);

        [Fact]
        public void BteFileIsReadIntoTheFieldsOfTheDocument()
        {
            BindServices();
            var (image, container) = CreateImport("4012345000009");

            Import(image, container);

            // The creditor comes from the GLN in column 10 through the value list, not from the
            // file directly.
            Assert.Equal("70001", container.GetResultByInternalName("SupplierRefId").Text);
            Assert.Equal("RE-1", container.GetResultByInternalName("InvoiceNumber").Text);
            // The eight digits of column 3 become a DateTime.
            Assert.Equal(new DateTime(2025, 3, 14), container.GetResultByInternalName("InvoiceDate").InternalValue);
            Assert.Equal("BTE0001", container.GetResultByInternalName("Barcode").Text);
            Assert.Equal(119.00m, container.GetResultByInternalName("Gross").InternalValue);
            // 100.00 net and 119.00 gross give 19 %: the amounts go into the fields of that rate.
            Assert.Equal(100.00m, container.GetResultByInternalName("Net").InternalValue);
            Assert.Equal(19.00m, container.GetResultByInternalName("VAT").InternalValue);
            Assert.True(container.CanProcessDark);
            // The raw file is kept for the export plug-in, which writes it back under the barcode.
            Assert.True(container.ExtendedData.ContainsKey("BTE_FILE_FROM_IMPORT"));
        }

        [Fact]
        public void ASupplierGlnThatNoCreditorHasStopsTheImportAndIsMailed()
        {
            BindServices();
            var mails = new List<string>();
            ServiceFake<IMailService>.Bind((m, a) => { if (m == "SendMail") mails.Add((string)a[2]); return null; });
            var (image, container) = CreateImport("4099999000004");

            // The cancellation is thrown out of Process itself, so the caller sees it.
            var error = Assert.Throws<OperationCanceledException>(() => Import(image, container));

            Assert.Contains("4099999000004", error.Message);
            Assert.Contains("BTE0001.tif", error.Message);
            // Exactly one mail is sent, and its third argument is the same text as the exception
            // message.
            Assert.Equal(error.Message, Assert.Single(mails));
        }
    }
}
