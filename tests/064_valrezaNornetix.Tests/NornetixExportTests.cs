/*
 * Tests the document export plug-ins of valreza.Nornetix.Export, each loaded by type name through
 * AssemblyService. BindServices fills the kernel with fakes that know one invoice-number field and
 * one doctype. CreateInvoice builds a container with a PDF, an invoice number, a doctype and a
 * gross amount. The file-based exports write the image and a var file into the target directory,
 * mark them as failed, and end in a Win32Exception when they try to start the connector from a
 * folder with no executable. The web-service export is checked against a local HttpListener that
 * captures the posted request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.Nornetix.Tests
{
    public class NornetixExportTests
    {
        /// <summary>
        /// Every service the exports resolve gets a fake; the handlers answer by method name and
        /// first argument and return null for any other call.
        /// </summary>
        private static void BindServices()
        {
            ServiceFake<ILogService>.Bind();
            var invoiceNumber = new Field { Id = 1, Name = "Rechnungsnummer", InternalName = "InvoiceNumber" };
            // The field is found only by its internal name InvoiceNumber, through either lookup
            // method.
            ServiceFake<IFieldService>.Bind((m, a) => (m == "GetFieldByInternalName" || m == "GetField") && Equals(a[0], "InvoiceNumber") ? invoiceNumber : null);
            // Any GetDoctype call returns doctype 3, Rechnung, whose only field is the invoice
            // number.
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung" }
                : m == "GetFieldsForDoctype" ? new List<Field> { invoiceNumber } : (object)null);
            ServiceFake<IValueListService>.Bind();
            ServiceFake<IClientService>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            ServiceFake<IFieldFormatParser>.Bind();
            ServiceFake<ITaxRateService>.Bind();
            ServiceFake<ICIService>.Bind();
            ServiceFake<ILineItemService>.Bind((m, a) => m == "GetTables" ? new List<valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable>() : null);
            // Makes the invoice number the only relevant field and returns an empty profile as the
            // default profile.
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetRelevantFieldsForProfile" ? new List<Field> { invoiceNumber } : m == "GetDefaultProfile" ? new Profile() : null);
        }

        private static DocumentContainer CreateInvoice()
        {
            // The barcode names the exported files: BC4711 gives BC4711.pdf and BC4711.txt.
            var container = new DocumentContainer { Barcode = "BC4711" };
            container.Header.DocumentId = Guid.NewGuid();
            // The content is only a PDF header, so the file type is written explicitly as Pdf.
            var file = new DocumentContainerFile("Rechnung.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            container.GetOrCreateDocumentField("InvoiceNumber", "Rechnungsnummer").Set("RE-4711");
            container.GetOrCreateDocumentField("Doctype", "Dokumenttyp").Set("Rechnung", 3);
            // Gross carries both the text as entered, 119,00, and the decimal value 119.
            container.GetOrCreateDocumentField("Gross", "Brutto").Set("119,00", 119m);
            return container;
        }

        private static string NewDirectory()
        {
            var directory = Path.Combine(Path.GetTempPath(), "064_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// Loads the export by its assembly-qualified name from valreza.Nornetix.Export as an
        /// IPreExportFileProcessing.
        /// </summary>
        private static IPreExportFileProcessing CreateExport(string typeName)
        {
            return new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>(typeName + ", valreza.Nornetix.Export");
        }

        [Fact]
        public void XtConExportWritesImageAndVarFileAndGoesUpToStartingTheConnector()
        {
            BindServices();
            var directory = NewDirectory();
            var profile = new Profile();
            // The connector's folder holds no XtCon.exe: XtCon is not on this machine.
            profile.CustomSettings[ProfileCustomSettingConstants.XtCon_BIN_Path] = directory;

            var export = CreateExport("valreza.Nornetix.Export.NornetixExportV27");
            // The image and var file already exist when the connector start fails, so they can be
            // checked after the exception.
            Assert.Throws<Win32Exception>(() => export.Process(directory, profile, CreateInvoice(), out _));

            Assert.True(File.Exists(Path.Combine(directory, "BC4711.pdf")));
            // The var file is marked as failed, and the error file names the failure.
            var varFile = File.ReadAllText(Path.Combine(directory, "BC4711.txt.err"), Encoding.Unicode);
            // It holds the invoice number and a Dateipfad entry with the full path of the exported
            // PDF.
            Assert.Contains("RE-4711", varFile);
            Assert.Contains("Dateipfad=" + Path.Combine(directory, "BC4711.pdf"), varFile);
            Assert.True(File.Exists(Path.Combine(directory, "BC4711.err")));
        }

        [Fact]
        public void ABarcodeWithASlashStaysOneFileNameInTheExportDirectory()
        {
            BindServices();
            var directory = NewDirectory();
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.XtCon_BIN_Path] = directory;
            var invoice = CreateInvoice();
            // A slash in a file name would be read as a directory separator.
            invoice.Barcode = "2025/4711";

            Assert.Throws<Win32Exception>(() => CreateExport("valreza.Nornetix.Export.NornetixExportV27").Process(directory, profile, invoice, out _));

            // The slash becomes an underscore in both file names, and both stay directly in the
            // export directory.
            Assert.True(File.Exists(Path.Combine(directory, "2025_4711.pdf")));
            Assert.True(File.Exists(Path.Combine(directory, "2025_4711.txt.err")));
        }

        [Fact]
        public void CustomExportWritesTheVarFileFromTheConfiguredColumns()
        {
            BindServices();
            var directory = NewDirectory();
            var config = Path.Combine(directory, "Nscale.csv");
            // A semicolon-separated CSV with a header row, written in the ANSI code page because
            // of the umlaut. Its one data row maps column Belegnummer, type Text, length 20, to
            // the field with internal name InvoiceNumber.
            File.WriteAllText(config, "Spaltenname;Feldtyp;Länge;InternalName\r\nBelegnummer;Text;20;InvoiceNumber\r\n", Encoding.Default);
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.CUSTOM_NSCALE_EXPORT_CONFIG_FILES] = config;
            profile.CustomSettings[ProfileCustomSettingConstants.XtCon_BIN_Path] = directory;

            Assert.Throws<Win32Exception>(() => CreateExport("valreza.Nornetix.Export.NornetixCustomExport").Process(directory, profile, CreateInvoice(), out _));

            // The configured column name, not the field name, becomes the key in the var file.
            Assert.Contains("Belegnummer=RE-4711", File.ReadAllText(Path.Combine(directory, "BC4711.txt.err"), Encoding.Unicode));
        }

        [Fact]
        public void WebServiceExportPostsTheCimFieldsAndTheDocumentToTheNscaleService()
        {
            BindServices();
            var directory = NewDirectory();
            var listener = new HttpListener();
            // A random port from 20000 to 39999 lowers the chance of clashing with another
            // listener on the machine.
            var port = new Random().Next(20000, 40000);
            var url = "http://127.0.0.1:" + port + "/nscale/";
            listener.Prefixes.Add(url);
            listener.Start();
            // Serves exactly one request on a worker task: reads the body as UTF-8, keeps the
            // Authorization header, answers 200 and returns both values for the asserts.
            var received = Task.Run(() =>
            {
                var context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var authorization = context.Request.Headers["Authorization"];
                context.Response.StatusCode = 200;
                context.Response.Close();
                return Tuple.Create(body, authorization);
            });
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.NornetixWebService] = url;
            profile.CustomSettings[ProfileCustomSettingConstants.NornetixWebService_Username] = "capture";
            profile.CustomSettings[ProfileCustomSettingConstants.NornetixWebService_Password] = "secret";
            profile.CustomSettings[ProfileCustomSettingConstants.NornetixWebService_Folder_ID] = "Eingang";
            profile.CustomSettings[ProfileCustomSettingConstants.NornetixWebService_DokumentenBereich] = "Rechnungen";
            try
            {
                CreateExport("valreza.Nornetix.Export.NscaleWebServiceExportV2.NscaleWebServiceStandardExport")
                    .Process(directory, profile, CreateInvoice(), out var skipNormalExport);
                // The out flag tells the caller to skip the normal file export after a successful
                // post.
                Assert.True(skipNormalExport);
                // Waits up to ten seconds; the task completes only after the request has been
                // answered.
                Assert.True(received.Wait(10000));
            }
            finally
            {
                // Closing the listener in finally makes a GetContext that is still waiting throw,
                // so the worker task does not block forever.
                listener.Close();
            }

            var json = JObject.Parse(received.Result.Item1);
            // The credentials travel as HTTP Basic: base64 of user:password encoded in UTF-8.
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("capture:secret")), received.Result.Item2);
            Assert.Equal("Rechnungen", (string)json["documentArea"]);
            Assert.Equal("Eingang", (string)json["folder"]);
            // The invoice number is sent under the field name CIM_IN_CaptureThis_Belegnummer1.
            Assert.Equal("RE-4711", (string)json["fields"]["CIM_IN_CaptureThis_Belegnummer1"]);
            // The media object holds exactly one property, whose value is the base64 of the file
            // bytes; decoding it gives back the PDF content.
            var media = ((JObject)json["media"]).Properties().Single();
            Assert.Equal("%PDF-1.4 test", Encoding.ASCII.GetString(Convert.FromBase64String((string)media.Value)));
        }
    }
}
