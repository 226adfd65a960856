/*
 * Loads the TorderelDesktopApi export plug-in by type name and runs it against a local HTTP server
 * that stands in for the accounting service. CreateInvoice binds fakes for the services the
 * export's lookups call and fills a document container with invoice fields. CreateProfile points
 * the plug-in at the server with a login, client and document system. One test checks the posted
 * accounting sequence field by field. The other shows that a refused request makes Process throw
 * after the service's error text has been logged.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using valreza.CaptureThis.Common.Doctypes;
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
using valreza.Workflow.Core;
using Newtonsoft.Json.Linq;
using Xunit;

namespace valreza.TorderelDesktopApi.Tests
{
    public class TorderelDesktopApiExportTests
    {
        /// <summary>
        /// The same client id goes into the profile and into the expected request path.
        /// </summary>
        private const string ClientGuid = "6f1c2a3b-0000-4000-8000-000000000001";

        // The accounting service of the customer stands here as an HTTP server on this machine that
        // records the one request it gets and answers with the given status and body.
        private sealed class AccountingServer : IDisposable
        {
            /// <summary>
            /// Dispose closes this listener, which also ends a GetContext still waiting.
            /// </summary>
            private readonly HttpListener _listener = new HttpListener();
            public string Url { get; }
            /// <summary>
            /// Completes once the single request has been answered, holding the path, Authorization
            /// header and body it carried.
            /// </summary>
            public Task<(string Path, string Authorization, string Body)> Request { get; }

            public AccountingServer(int status, string answer)
            {
                // A free port is found by binding a socket to port 0 and releasing it. The HTTP
                // listener then takes that port.
                var socket = new TcpListener(IPAddress.Loopback, 0);
                socket.Start();
                var port = ((IPEndPoint)socket.LocalEndpoint).Port;
                socket.Stop();
                Url = $"http://127.0.0.1:{port}";
                _listener.Prefixes.Add(Url + "/");
                _listener.Start();
                // Only one request is served; the task finishes after answering it.
                Request = Task.Run(() =>
                {
                    var context = _listener.GetContext();
                    string body;
                    // The body is read in full before the answer is written, so the recorded body
                    // is complete.
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                    var bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                    // The request's values are returned only after the response has been closed
                    // and sent.
                    return (context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"], body);
                });
            }

            public void Dispose() => _listener.Close();
        }

        private static Profile CreateProfile(string url)
        {
            var profile = new Profile();
            // The plug-in reads its endpoint, login, client and document system from the profile's
            // custom settings.
            profile.CustomSettings[ProfileCustomSettingConstants.TorderelApi_Url] = url;
            profile.CustomSettings[ProfileCustomSettingConstants.TorderelApi_User] = "buchhaltung";
            profile.CustomSettings[ProfileCustomSettingConstants.TorderelApi_Password] = "geheim";
            profile.CustomSettings[ProfileCustomSettingConstants.TorderelApi_ClientGuid] = ClientGuid;
            profile.CustomSettings[ProfileCustomSettingConstants.TorderelApi_DocumentSystem] = "VALREZA";
            return profile;
        }

        private static DocumentContainer CreateInvoice()
        {
            ServiceFake<ILogService>.Bind();
            // The services of the database layer (part 030) that the export's field lookup asks.
            ServiceFake<IFieldService>.Bind();
            // The handlers answer by method name and return null for every other call. GetDoctype
            // returns doctype 3 as an invoice, matching the Doctype field set below.
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung", StandardDoctype = StandardDoctype.InvoiceFi } : null);
            ServiceFake<IValueListService>.Bind();
            ServiceFake<IClientService>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            ServiceFake<IFieldFormatParser>.Bind();
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? new Profile() : null);
            var container = new DocumentContainer { Barcode = "BC0815" };
            container.Header.DocumentId = Guid.NewGuid();
            container.GetOrCreateDocumentField("Doctype").Set("Rechnung", 3);
            container.GetOrCreateDocumentField("InvoiceDate").Set(new DateTime(2024, 3, 15));
            container.GetOrCreateDocumentField("InvoiceNumber").Set("RE-4711", "RE-4711");
            container.GetOrCreateDocumentField("CurrencyUnit").Set("EUR", "EUR");
            // The personal account is written with a space and is expected in the request as the
            // integer 70001.
            container.GetOrCreateDocumentField("PersonalAccount").Set("70 001", "70 001");
            // The last eight characters of this VIN, XW000001, are expected as the cost centre id.
            container.GetOrCreateDocumentField("VIN").Set("WVWZZZ1JZXW000001", "WVWZZZ1JZXW000001");
            container.GetOrCreateDocumentField("Gross").Set(119.00m);
            container.GetOrCreateDocumentField("PostingAccount").Set(3400);
            return container;
        }

        private static IPreExportFileProcessing CreateExport()
        {
            // AssemblyService resolves the type and assembly from this name at run time.
            return new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.TorderelDesktopApi.Export.TorderelDesktopApiExport, valreza.TorderelDesktopApi.Api");
        }

        [Fact]
        public void ExportPostsTheInvoiceAsOneAccountingSequenceOfItsFiscalYear()
        {
            using (var server = new AccountingServer(200, "{}"))
            {
                // The export station creates the plug-in by its type name and calls it before its normal export.
                CreateExport().Process(Path.GetTempPath(), CreateProfile(server.Url), CreateInvoice(), out var skipNormalExport);

                // False means the station's normal export still runs after the plug-in has posted.
                Assert.False(skipNormalExport);
                // Result waits on the server task, so this line blocks until the request has
                // arrived and been answered.
                var request = server.Request.Result;
                // The fiscal-year segment is the first day of the invoice date's year, written as
                // year, month and day digits.
                Assert.Equal($"/api/accounting/v1/clients/{ClientGuid}/fiscal-years/20240101/accounting-sequences", request.Path);
                // Basic authentication joins the profile's user and password with a colon, encodes
                // the pair as UTF-8 and then as Base64.
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("buchhaltung:geheim")), request.Authorization);
                var body = JObject.Parse(request.Body);
                // The sequence spans the calendar month of the invoice date, from its first day to
                // its last.
                Assert.Equal(new DateTime(2024, 3, 1), (DateTime)body["date_from"]);
                Assert.Equal(new DateTime(2024, 3, 31), (DateTime)body["date_to"]);
                var record = (JObject)Assert.Single(body["accounting_records"]);
                Assert.Equal(119.00m, (decimal)record["amount"]);
                // The contra account comes from the personal account and the account number from
                // the posting account.
                Assert.Equal(70001, (int)record["contra_account_number"]);
                Assert.Equal(3400, (int)record["account_number"]);
                // An invoice is booked on the credit side ("H"), which this service expects swapped.
                Assert.Equal("S", (string)record["debit_credit_identifier"]);
                Assert.Equal("XW000001", (string)record["kost2_cost_center_id"]);
                Assert.Equal("BC0815", (string)record["document_link"]);
            }
        }

        [Fact]
        public void ARefusedSequenceFailsTheExportAndLogsTheServicesMessages()
        {
            using (var server = new AccountingServer(400, "{\"error\":\"invalid_request\",\"error_description\":\"Geschäftsjahr fehlt\"}"))
            {
                var invoice = CreateInvoice();
                var logged = new System.Collections.Generic.List<string>();
                // Binding the log fake again after CreateInvoice replaces the plain one. Each
                // Insert call is recorded as its fourth argument, a colon and its second argument.
                ServiceFake<ILogService>.Bind((m, a) => { if (m == "Insert") logged.Add(a[3] + ": " + a[1]); return null; });

                // The 400 answer makes Process throw an AggregateException; the log entries are
                // checked afterwards.
                Assert.Throws<AggregateException>(() =>
                    CreateExport().Process(Path.GetTempPath(), CreateProfile(server.Url), invoice, out _));

                Assert.Contains(logged, l => l.StartsWith("Error: ########### TORDEREL Export fehlgeschlagen!"));
                // The service's error_description is expected inside the logged response text.
                Assert.Contains(logged, l => l.StartsWith("Error: Response:") && l.Contains("Geschäftsjahr fehlt"));
            }
        }
    }
}
