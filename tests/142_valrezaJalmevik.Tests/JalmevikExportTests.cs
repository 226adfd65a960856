/*
 * Tests the pre-export plug-in that posts an invoice and its bookings to a SOAP service.
 * ServiceFake rebinds each host service in the global IoC kernel to a transparent proxy whose
 * calls all go to one delegate. KvasyServer listens on a free loopback port, records every SOAP
 * call and answers it. Each test creates the plug-in by type name, runs it on a built invoice, and
 * checks the recorded calls, the thrown error and the profile updates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Jalmevik.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// RealProxy can stand in only for an interface or a MarshalByRefObject type, so T must be
        /// one of these.
        /// </summary>
        private ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Every call on the transparent proxy arrives here as a message and is answered by the
        /// delegate, given the method name and arguments.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // The proxy cannot return null for a value-type result, so null becomes that type's
            // default, for example 0 for int; void counts as a value type too and is excluded.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // Only the result goes back; no out or ref values are returned.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Rebind replaces any earlier binding for T, and ToConstant makes every resolve return
        /// this one proxy; with no answer given, every call yields null or a default.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer = null) =>
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy());
    }

    // The kVASy incoming-invoice SOAP service on 127.0.0.1: it keeps each call, answers the invoice with the
    // stored invoice record (or a rejection), and accepts the bookings.
    internal sealed class KvasyServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        public static readonly XNamespace Ns = "http://providing.webservices.kvasy.jalmevik.de/";
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Holds the call bodies in arrival order; the serving thread adds to it under a lock.
        /// </summary>
        public readonly List<XElement> Calls = new List<XElement>();
        /// <summary>
        /// When this is set, the invoice call is answered with N and this text instead of J.
        /// </summary>
        public string RejectInvoiceWith;

        public KvasyServer()
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // for the HTTP listener to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/ep/webservices/apiimp_rechngeingang_w10/service/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // Runs on a background thread, so an open listener does not keep the test process
            // alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        private static XElement Result(string success, string error) =>
            new XElement(Ns + "erfolgJN", success, new XElement(Ns + "fehlertext", error));

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the loop and the
                // thread.
                try { context = _listener.GetContext(); } catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
                var call = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
                lock (Calls) Calls.Add(call);
                XElement answer;
                if (call.Name == Ns + "setEingangRechnungElement")
                {
                    var resultRec = RejectInvoiceWith == null
                        ? new XElement(Ns + "resultRec", new XElement(Ns + "erfolgJN", "J"))
                        : new XElement(Ns + "resultRec", new XElement(Ns + "erfolgJN", "N"), new XElement(Ns + "fehlertext", RejectInvoiceWith));
                    // Copies the submitted invoice under the record name, so the answer echoes
                    // what was sent.
                    var record = new XElement(call.Element(Ns + "rechnungImp")) { Name = Ns + "rechnungImpRec" };
                    answer = new XElement(Ns + "setEingangRechnungResponseElement", new XElement(Ns + "result", resultRec, record));
                }
                else
                    answer = new XElement(Ns + call.Name.LocalName.Replace("Element", "ResponseElement"),
                        new XElement(Ns + "result", new XElement(Ns + "erfolgJN", "J")));
                var bytes = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XElement(Soap + "Body", answer)).ToString());
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }

    public class JalmevikExportTests
    {
        private static readonly XNamespace Ns = KvasyServer.Ns;
        /// <summary>
        /// xUnit creates a new instance for each test, so this list starts empty every time; it
        /// collects every profile passed to Update.
        /// </summary>
        private readonly List<Profile> _updatedProfiles = new List<Profile>();

        // The services of the host (part 030): the log, the doctypes and the stored default profile.
        private Profile BindHostServices(KvasyServer server)
        {
            var profile = new Profile();
            // Services bound without an answer return null or a default for every call.
            ServiceFake<ILogService>.Bind();
            // Doctype id 3 matches the value set on the invoice's doctype field, and its export
            // value ER is expected on the invoice call.
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung", ExportValue = "ER" } : null);
            ServiceFake<IFieldService>.Bind();
            ServiceFake<IValueListService>.Bind();
            ServiceFake<IFieldFormatParser>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            // Records each Update and serves the profile built here as the default profile;
            // because the lambda captures the profile, the settings added below are visible
            // through it.
            ServiceFake<IProfileService>.Bind((m, a) =>
            {
                if (m == "Update") _updatedProfiles.Add((Profile)a[0]);
                return m == "GetDefaultProfile" ? profile : null;
            });
            // The service address points the export at this test's server, and BK1 is expected
            // back as the bookings' buchungskreis.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.JALMEVIK_KVASY_URL, server.Url);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.JALMEVIK_KVASY_BUCHUNGSKREIS, "BK1");
            return profile;
        }

        /// <summary>
        /// Builds an invoice with the header fields the export sends and one accounting row; the
        /// tax key is a parameter so a test can leave it empty.
        /// </summary>
        private static DocumentContainer CreateInvoice(string taxKey = "V19")
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.Barcode = "BC-4711";
            container.GetOrCreateDocumentField("Doctype", "Dokumenttyp").Set("Rechnung", 3);
            container.GetOrCreateDocumentField("MandantNo").Set("12", "12");
            container.GetOrCreateDocumentField("InvoiceNumber").Set("RE-815", "RE-815");
            container.GetOrCreateDocumentField("InvoiceDate").Set("05.03.2024", new DateTime(2024, 3, 5));
            container.GetOrCreateDocumentField("SupplierRefId").Set("K70001", "K70001");
            container.GetOrCreateDocumentField("Gross").Set("119", 119m);
            container.GetOrCreateDocumentField("CurrencyUnit").Set("EUR", "EUR");
            // The table is stored under key 1; its row's net of 100 and gross of 119 differ by the
            // 19 expected as the tax amount.
            var table = new LineItemDataTable("AccountingTable", 1) { InternalName = "AccountingTable" };
            foreach (var column in new[] { "TaxRateKey", "PostingAccount", "PostingNet", "PostingGross" })
                table.Columns.Add(column, column, new string[0], 0);
            var row = table.CreateNewRow();
            row.AddDataCell("TaxRateKey", taxKey, taxKey);
            row.AddDataCell("PostingAccount", "4400", "4400");
            row.AddDataCell("PostingNet", "100", 100m);
            row.AddDataCell("PostingGross", "119", 119m);
            container.LineItemData.Add(1, table);
            return container;
        }

        [Fact]
        public void PostsTheInvoiceThenItsBookingsAndCountsTheVoucherNumberOn()
        {
            using (var server = new KvasyServer())
            {
                var profile = BindHostServices(server);

                // The export station creates the plug-in by its type name through 030's AssemblyService.
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Jalmevik.PreExportFileProcessing, valreza.Jalmevik.142").Process("out", profile, CreateInvoice(), out var skipNormalExport);

                Assert.True(skipNormalExport);
                // The invoice must be posted first and the bookings second.
                Assert.Equal(new[] { "setEingangRechnungElement", "setBuchungenEingangRechngElement" }, server.Calls.Select(c => c.Name.LocalName));
                var invoice = server.Calls[0].Element(Ns + "rechnungImp");
                // Voucher number 242000 is expected on both the invoice and its booking.
                Assert.Equal("242000", (string)invoice.Element(Ns + "belegNr"));
                Assert.Equal("12", (string)invoice.Element(Ns + "betriebNr"));
                // K70001 from the supplier field is expected without its leading letter.
                Assert.Equal("70001", (string)invoice.Element(Ns + "kundenNrKreditor"));
                Assert.Equal("05.03.2024", (string)invoice.Element(Ns + "rechnungDatum"));
                Assert.Equal(119m, (decimal)invoice.Element(Ns + "betragBrutto"));
                Assert.Equal("ER", (string)invoice.Element(Ns + "eingangsrechngArtNr"));
                var bookings = server.Calls[1];
                Assert.Equal("2024.03-03", (string)bookings.Element(Ns + "periode"));
                Assert.Equal("BK1", (string)bookings.Element(Ns + "buchungskreis"));
                var booking = Assert.Single(bookings.Elements(Ns + "buchungen"));
                Assert.Equal("242000", (string)booking.Element(Ns + "belegNr"));
                Assert.Equal("4400", (string)booking.Element(Ns + "fibuKontoNr"));
                Assert.Equal(19m, (decimal)booking.Element(Ns + "steuerbetrag"));
                // Exactly one profile update stores the next voucher number, 242001, which is one
                // past the number used; it can be read both globally and for client 12.
                var stored = Assert.Single(_updatedProfiles);
                Assert.Equal("242001", stored.GetCustomSettingValue(ProfileCustomSettingConstants.JALMEVIK_KVASY_NAECHSTE_BELEGNUMMER, ""));
                Assert.Equal("242001", stored.GetCustomSettingValueByArgumentOrForClientOrGlobal(ProfileCustomSettingConstants.JALMEVIK_KVASY_NAECHSTE_BELEGNUMMER, "", "12"));
            }
        }

        [Fact]
        public void RejectedInvoiceStopsTheExportWithTheServiceTextAndSendsNoBookings()
        {
            using (var server = new KvasyServer { RejectInvoiceWith = "Kreditor unbekannt" })
            {
                var profile = BindHostServices(server);

                var error = Assert.Throws<OperationCanceledException>(() =>
                    new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Jalmevik.PreExportFileProcessing, valreza.Jalmevik.142").Process("out", profile, CreateInvoice(), out _));

                // The service's rejection text follows a fixed prefix in the exception message.
                Assert.Equal("Fehler im Export: Kreditor unbekannt", error.Message);
                // Only the invoice call went out, and the absence of any update shows the voucher
                // number was not counted on.
                Assert.Single(server.Calls);
                Assert.Empty(_updatedProfiles);
            }
        }

        [Fact]
        public void BookingRowWithoutTaxKeyStopsBeforeTheBookingsAreSent()
        {
            using (var server = new KvasyServer())
            {
                var profile = BindHostServices(server);

                var error = Assert.Throws<OperationCanceledException>(() =>
                    new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Jalmevik.PreExportFileProcessing, valreza.Jalmevik.142").Process("out", profile, CreateInvoice(taxKey: ""), out _));

                Assert.Equal("Das Steuerkennzeichen/Steuerschlüssel ist pflicht", error.Message);
                // The invoice is still posted; the empty tax key stops the export before the
                // bookings call.
                Assert.Equal(new[] { "setEingangRechnungElement" }, server.Calls.Select(c => c.Name.LocalName));
            }
        }
    }
}
