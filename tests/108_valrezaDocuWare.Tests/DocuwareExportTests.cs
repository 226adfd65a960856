/*
 * Runs the platform plug-in's import, export and master-data sync against a local HTTP server,
 * with every service the plug-ins resolve from the Ninject kernel replaced by proxy fakes.
 * ServiceFake turns each interface call into one delegate call. PlatformServer records each
 * request and answers by fixed path rules. CreateProfile rebinds the common services and writes
 * the server URL and credentials into a profile. Tests create the plug-ins by type name through
 * AssemblyService and then assert on the recorded requests and on files. Because the fakes live in
 * one shared kernel, test parallelization is turned off for the whole assembly.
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
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Enums;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.DocuWare.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the method name and argument array of each call and returns its result; null
        /// means no result.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Every call on the transparent proxy arrives here as a method-call message, whatever
        /// interface member was invoked.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null answer for a value-type return, such as bool or int, is replaced by that
            // type's default instance, so callers get false or 0; void returns keep null.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // A ReturnMessage with no out arguments hands the result back to the caller of the
            // proxy.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Replaces whatever the kernel holds for T with one constant proxy, so every later resolve
        /// of T sees this fake until something rebinds it. Without a delegate, every call answers
        /// null, or the default for value types.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer = null) =>
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy());
    }

    // A platform endpoint on 127.0.0.1 in the stand-in client's JSON protocol (stubs/DocuWare): one organization
    // with one basket, or a second one with its own basket; it keeps every request it gets.
    internal sealed class PlatformServer : IDisposable
    {
        /// <summary>
        /// The listener is started with the prefix found in the constructor and is closed in
        /// Dispose.
        /// </summary>
        private readonly HttpListener _listener = new HttpListener();
        private readonly bool _secondOrganization;
        /// <summary>
        /// Every request in arrival order, as HTTP method, path below the prefix (query string
        /// included) and body text.
        /// </summary>
        public readonly List<(string Method, string Path, string Body)> Requests = new List<(string, string, string)>();

        public PlatformServer(bool secondOrganization = false)
        {
            _secondOrganization = secondOrganization;
            // Port 0 lets the operating system choose a free loopback port; the probe is stopped
            // right away so the HttpListener can register that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Url ends with the path prefix that Serve strips again from every request path.
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/DocuWare/Platform/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // A background thread does not keep the test process alive; closing the listener ends
            // its loop.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose has closed the listener, which ends the thread.
                try { context = _listener.GetContext(); } catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                // PathAndQuery keeps the query string, so cabinet lists are matched as
                // "FileCabinets?orgid=org-1".
                var path = context.Request.Url.PathAndQuery.Substring("/DocuWare/Platform/".Length);
                // Requests is written on this thread and read by the test thread; the lock
                // serializes the writes.
                lock (Requests) Requests.Add((context.Request.HttpMethod, path, body));
                string answer;
                // Logon succeeds only if the form body carries the accepted password; any path
                // without a rule gets null, which becomes a 401 below.
                if (path == "Account/Logon")
                    answer = body.Contains("Password=geheim") ? "{}" : null;
                else if (path == "Organizations")
                    answer = "[{\"Id\":\"org-1\",\"Name\":\"Muster GmbH\"}" + (_secondOrganization ? ",{\"Id\":\"org-2\",\"Name\":\"Muster AG\"}" : "") + "]";
                else if (_secondOrganization && path == "FileCabinets?orgid=org-2")
                    answer = "{\"FileCabinet\":[{\"Id\":\"fc-60\",\"Name\":\"Ausgangskorb\",\"IsBasket\":true}]}";
                else if (path.StartsWith("FileCabinets?orgid=org-1"))
                    answer = "{\"FileCabinet\":[{\"Id\":\"fc-42\",\"Name\":\"Eingangskorb\",\"IsBasket\":true},{\"Id\":\"fc-50\",\"Name\":\"Archiv\",\"IsBasket\":false}]}";
                else if (path == "FileCabinets/fc-42/Stamps" || path == "FileCabinets/fc-50/Stamps" || path == "FileCabinets/fc-60/Stamps")
                    answer = "{\"Stamp\":[]}";
                else if (path == "FileCabinets/fc-42/Documents" || path == "FileCabinets/fc-42/Documents/7")
                    answer = "{\"Id\":7}";
                else if (path == "FileCabinets/fc-50/Documents")
                    answer = "{\"Items\":[" + ArchivedDocument(7, "0001") + "," + ArchivedDocument(8, "0002") + "]}";
                else if (path == "FileCabinets/fc-42/Documents/7/Annotation")
                    answer = "{}";
                else
                    answer = null;
                // A missing answer becomes 401 with an empty body, so a refused logon and an
                // unexpected request look alike to the client.
                context.Response.StatusCode = answer == null ? 401 : 200;
                var bytes = Encoding.UTF8.GetBytes(answer ?? "");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Builds one item of the archive cabinet's document list. For id 7 and client 0001,
        /// Barcode is 250402767 and Mandant is 0001, which the import test expects in the file
        /// name.
        /// </summary>
        private static string ArchivedDocument(int id, string client) =>
            "{\"Id\":" + id + ",\"CreatedAt\":\"2026-04-16T17:48:24\",\"Fields\":[{\"FieldName\":\"Barcode\",\"Item\":\"25040276" + id + "\"},{\"FieldName\":\"Mandant\",\"Item\":\"" + client + "\"}]}";

        /// <summary>
        /// Closing the listener also stops the Serve loop.
        /// </summary>
        public void Dispose() => _listener.Close();
    }

    public class DocuwareExportTests
    {
        /// <summary>
        /// Only a PDF header and a word: the tests compare these bytes and look for their text
        /// inside upload bodies.
        /// </summary>
        private static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4 Rechnung");

        /// <summary>
        /// Rebinds the services every plug-in resolves to fakes that answer null or defaults, then
        /// returns a profile pointing at the given server. The password decides whether Logon gets
        /// 200 or 401. Tests that need richer answers rebind single services after calling this.
        /// </summary>
        internal static Profile CreateProfile(PlatformServer server, string password)
        {
            ServiceFake<ILogService>.Bind();
            ServiceFake<IValueListService>.Bind();
            ServiceFake<IFieldService>.Bind();
            ServiceFake<IDoctypeService>.Bind();
            ServiceFake<IProfileService>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            // The master-data test binds a translation helper that answers null; the export runs without one.
            Kernel.Instance.Unbind<ISystemLogTranslationHelper>();
            // The stamp ids set below come back in the annotation bodies the upload test inspects.
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_uri, server.Url);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_userName, "capture");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_password, password);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_stampID_barcode, "stamp-barcode");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_stampID_department, "stamp-department");
            return profile;
        }

        /// <summary>
        /// Builds a container with one PDF, doctype Rechnung, the basket id fc-42 in the
        /// organisational field and Einkauf as the department value.
        /// </summary>
        private static DocumentContainer CreateInvoice()
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.Barcode = "BC-4711";
            var file = new DocumentContainerFile("Rechnung.pdf", Pdf);
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            container.GetOrCreateDocumentField("Doctype").Set("Rechnung", "Rechnung");
            container.GetOrCreateDocumentField("CompanyOrganizationvalreZa6").Set("fc-42", "fc-42");
            container.GetOrCreateDocumentField("CompanyOrganizationvalreZa7").Set("Einkauf", "Einkauf");
            return container;
        }

        /// <summary>
        /// The export type is loaded by its assembly-qualified name, so the tests refer to it only
        /// as a string.
        /// </summary>
        internal static IPreExportFileProcessing CreateExport() =>
            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.DocuWare.Export.DocuwareExport, valreza.DocuWare");

        [Fact]
        public void ImportCopiesTheArchivedPdfOfEachDocumentOfTheListedClientsIntoTheInputDirectory()
        {
            using (var server = new PlatformServer())
            {
                // A unique folder under the temp path keeps runs from seeing each other's files.
                var root = Path.Combine(Path.GetTempPath(), "108_" + Guid.NewGuid().ToString("N"));
                var archive = Path.Combine(root, "archive");
                var input = Directory.CreateDirectory(Path.Combine(root, "input")).FullName;
                // Archive layout per client: client, client.000001, three 000 levels, then the
                // ten-digit document id holding f0.pdf. Ids 7 and 8 match the two documents the
                // server lists in fc-50.
                foreach (var (client, id) in new[] { ("0001", "0000000007"), ("0002", "0000000008") })
                {
                    var folder = Directory.CreateDirectory(Path.Combine(archive, client, client + ".000001", "000", "000", "000", id)).FullName;
                    File.WriteAllBytes(Path.Combine(folder, "f0.pdf"), Pdf);
                }
                var profile = CreateProfile(server, "geheim");
                // Only client 0001 is listed, so document 8 of client 0002 must not be copied,
                // which leaves a single file.
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_client_numbers, "0001");
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.ImportBatchDirectory, archive);

                // The input station runs the batch processing types of the profile by their type names.
                new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("valreza.DocuWare.Import.BatchProcessingForDocuware, valreza.DocuWare")
                    .Process(input, profile);

                var imported = Assert.Single(Directory.GetFiles(input));
                // The expected name is the CreatedAt timestamp without separators, then the client
                // 0001, then the Barcode field 25040276 followed by id 7, joined by underscores.
                Assert.Equal("20260416174824_0001_250402767.pdf", Path.GetFileName(imported));
                Assert.Equal(Pdf, File.ReadAllBytes(imported));
            }
        }

        [Fact]
        public void UploadsTheDocumentWithItsIndexFieldsIntoTheBasketAndStampsIt()
        {
            using (var server = new PlatformServer())
            {
                var directory = Path.Combine(Path.GetTempPath(), "108_" + Guid.NewGuid().ToString("N"));
                var profile = CreateProfile(server, "geheim");

                // The export station creates the plug-in by its type name through 030's AssemblyService.
                CreateExport().Process(directory, profile, CreateInvoice(), out var skipNormalExport);

                // The export reports that the normal export is not needed after its own upload.
                Assert.True(skipNormalExport);
                // Single fails if the document was posted twice or not at all.
                var upload = server.Requests.Single(r => r.Method == "POST" && r.Path == "FileCabinets/fc-42/Documents");
                Assert.Contains("\"FieldName\":\"Barcode\",\"Item\":\"BC-4711\"", upload.Body);
                // DOK_TYP receives Rechnung-Eingang although the container's doctype is Rechnung,
                // so the export does not copy the doctype as it is.
                Assert.Contains("\"FieldName\":\"DOK_TYP\",\"Item\":\"Rechnung-Eingang\"", upload.Body);
                Assert.Contains("%PDF-1.4 Rechnung", upload.Body);
                var stamps = server.Requests.Where(r => r.Path.EndsWith("/Annotation")).Select(r => r.Body).ToList();
                // Two stamps arrive in order: first the barcode stamp carrying BC-4711, then the
                // stamp carrying the department value Einkauf.
                Assert.Equal(2, stamps.Count);
                Assert.Contains("\"StampId\":\"stamp-barcode\"", stamps[0]);
                Assert.Contains("\"Item\":\"BC-4711\"", stamps[0]);
                Assert.Contains("\"Item\":\"Einkauf\"", stamps[1]);
                Assert.Empty(Directory.GetFiles(Path.Combine(directory, "DocuwareTemp")));
            }
        }

        [Fact]
        public void RefusedLogonStopsBeforeAnyUpload()
        {
            using (var server = new PlatformServer())
            {
                var profile = CreateProfile(server, "falsch");

                // ThrowsAny accepts any exception type; only the failure itself matters here.
                Assert.ThrowsAny<Exception>(() => CreateExport().Process(Path.GetTempPath(), profile, CreateInvoice(), out _));

                // Only the logon request may reach the server: no organization lookup and no
                // upload follow a 401.
                Assert.Equal(new[] { "Account/Logon" }, server.Requests.Select(r => r.Path));
            }
        }

        [Fact]
        public void MasterDataSyncWritesTheBasketsWithTheirMappedNamesIntoTheOrganisationalUnitValueList()
        {
            using (var server = new PlatformServer())
            {
                var profile = CreateProfile(server, "geheim");
                // Names the organisational field as a global master-data field, so the sync fills
                // its value list.
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS, "CompanyOrganizationvalreZa6");
                // The fakes for clients, fields, value lists and the unit of work are bound before
                // the value-mapping fake below.
                var saved = BindMasterDataServices(profile);
                // The mapped name is "Eingang " plus the third argument, so basket Eingangskorb
                // becomes "Eingang Eingangskorb" in the second column.
                ServiceFake<IValueMappingService>.Bind((m, a) => m == "GetMappedValue" ? "Eingang " + a[2] : null);
                // Client number 12 matches the ExternalNumber of the client that
                // BindMasterDataServices fakes.
                var config = new ImportMasterDataConfig { DataToSync = new DataToSyncList(), ClientNumbersToSync = new List<string> { "12" } };
                config.DataToSync.Add("CompanyOrganizationvalreZa6");

                // The master-data sync host creates the sync by its type name.
                var report = new AssemblyService().GetInterfaceObject<ISyncMasterData>("valreza.DocuWare.CommonDataExchange.MasterDataSyncFromDocuware, valreza.DocuWare").Run(profile, config);

                // Only error entries for client 12 fail the test; other entry types are allowed.
                Assert.DoesNotContain(report.ReportEntries, e => e.ClientNumber == "12" && e.EntryType == ReportEntryType.Error);
                // fc-50 at org-1 has IsBasket false, so fc-42 is the only row saved.
                var row = Assert.Single(saved);
                Assert.Equal("fc-42", row.Values[0]);
                Assert.Equal("Eingang Eingangskorb", row.Values[1]);
            }
        }

        // The services the master-data sync reaches (part 030 and the database): the client, the value list
        // of the organisational unit field and a unit of work; returns the rows the sync saves.
        private static List<ValueListRow> BindMasterDataServices(Profile profile)
        {
            // Collects the rows the value-list fake receives on InsertOrUpdate.
            var saved = new List<ValueListRow>();
            var client = new Client { Id = 3, ExternalNumber = "12", Name = "Muster GmbH", IsActive = true };
            // GetByExternalNumber always returns this client, whatever number is asked for.
            ServiceFake<IClientService>.Bind((m, a) => m == "GetByExternalNumber" ? client : null);
            ServiceFake<IAddressService>.Bind();
            // A real EntityCache instance rather than a proxy fake.
            Kernel.Instance.Rebind<IEntityCache>().ToConstant(new EntityCache());
            ServiceFake<IDataSyncHistoryService>.Bind();
            ServiceFake<ISystemLogTranslationHelper>.Bind();
            // Id 6 matches the field's ValueListIds. Column 0, Nummer, is the key column and
            // column 1 is the text column that receives the mapped basket name.
            var valueList = new ValueList(6)
            {
                Name = "Briefkörbe",
                ValueListDescription = new ValueListDescription(),
                Columns = new List<ValueListColumn>
                {
                    new ValueListColumn { ColumnName = "Nummer", ColIndex = 0 },
                    new ValueListColumn { ColumnName = "Firma Organisationseinheit 3", ColIndex = 1 }
                }
            };
            valueList.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Nummer", ValueListColumnType = ValueListColumnType.Key });
            valueList.ValueListDescription.ValueListColumnDescriptions.Add(new ValueListColumnDescription { ColumnName = "Firma Organisationseinheit 3", ValueListColumnType = ValueListColumnType.Text });
            var field = new Field { Name = "Briefkorb", InternalName = "CompanyOrganizationvalreZa6", ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList), ValueListIds = new List<int> { 6 } };
            // Only the organisational field's internal name yields the field; every other name
            // answers null.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" && Equals(a[0], "CompanyOrganizationvalreZa6") ? field : null);
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? profile : null);
            ServiceFake<IValueListService>.Bind((m, a) =>
            {
                if (m == "GetValueList") return valueList;
                // The client has no keys in the database yet, so every basket counts as new.
                if (m == "GetKeysFromDatabaseForClient") return new List<string>();
                // Copies the list's RowsForDb at the moment of the call, so saved holds what the
                // sync wrote into the value list.
                if (m == "InsertOrUpdate") saved.AddRange(valueList.RowsForDb);
                return null;
            });
            // Declared before it is assigned so the lambda can capture the variable and return the
            // proxy itself from Begin.
            IUnitOfWork unitOfWork = null;
            // Begin hands back this same unit of work and IsActive answers true. Every other
            // member answers null, which Invoke turns into a default for value-type returns.
            unitOfWork = (IUnitOfWork)new ServiceFake<IUnitOfWork>((m, a) => m == "Begin" ? unitOfWork : (object)(m == "get_IsActive" ? true : (bool?)null)).GetTransparentProxy();
            // Every factory method returns the one unit of work built above.
            ServiceFake<IUnitOfWorkFactory>.Bind((m, a) => unitOfWork);
            return saved;
        }
    }
}
