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
using valreza.CaptureThis.Common.Profiles;
using valreza.DocuWare.Export;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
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
        private readonly Func<string, object[], object> _answer;
        private ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        public static void Bind(Func<string, object[], object> answer = null) =>
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy());
    }

    // A platform endpoint on 127.0.0.1 in the stand-in client's JSON protocol (stubs/DocuWare): one organization
    // with one basket; it keeps every request it gets.
    internal sealed class PlatformServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly List<(string Method, string Path, string Body)> Requests = new List<(string, string, string)>();

        public PlatformServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/DocuWare/Platform/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); } catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var path = context.Request.Url.PathAndQuery.Substring("/DocuWare/Platform/".Length);
                lock (Requests) Requests.Add((context.Request.HttpMethod, path, body));
                string answer;
                if (path == "Account/Logon")
                    answer = body.Contains("Password=geheim") ? "{}" : null;
                else if (path == "Organizations")
                    answer = "[{\"Id\":\"org-1\",\"Name\":\"Muster GmbH\"}]";
                else if (path.StartsWith("FileCabinets?orgid=org-1"))
                    answer = "{\"FileCabinet\":[{\"Id\":\"fc-42\",\"Name\":\"Eingangskorb\",\"IsBasket\":true},{\"Id\":\"fc-50\",\"Name\":\"Archiv\",\"IsBasket\":false}]}";
                else if (path == "FileCabinets/fc-42/Stamps" || path == "FileCabinets/fc-50/Stamps")
                    answer = "{\"Stamp\":[]}";
                else if (path == "FileCabinets/fc-42/Documents" || path == "FileCabinets/fc-42/Documents/7")
                    answer = "{\"Id\":7}";
                else if (path == "FileCabinets/fc-42/Documents/7/Annotation")
                    answer = "{}";
                else
                    answer = null;
                context.Response.StatusCode = answer == null ? 401 : 200;
                var bytes = Encoding.UTF8.GetBytes(answer ?? "");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }

    public class DocuwareExportTests
    {
        private static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4 Rechnung");

        private static Profile CreateProfile(PlatformServer server, string password)
        {
            ServiceFake<ILogService>.Bind();
            ServiceFake<IValueListService>.Bind();
            ServiceFake<IFieldService>.Bind();
            ServiceFake<IDoctypeService>.Bind();
            ServiceFake<IProfileService>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_uri, server.Url);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_userName, "capture");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_password, password);
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_stampID_barcode, "stamp-barcode");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_stampID_department, "stamp-department");
            return profile;
        }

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

        [Fact]
        public void UploadsTheDocumentWithItsIndexFieldsIntoTheBasketAndStampsIt()
        {
            using (var server = new PlatformServer())
            {
                var directory = Path.Combine(Path.GetTempPath(), "108_" + Guid.NewGuid().ToString("N"));
                var profile = CreateProfile(server, "geheim");

                // The export station creates the plug-in by its type name through 030's AssemblyService
                // (not yet in the build): here it is created with new.
                new DocuwareExport().Process(directory, profile, CreateInvoice(), out var skipNormalExport);

                Assert.True(skipNormalExport);
                var upload = server.Requests.Single(r => r.Method == "POST" && r.Path == "FileCabinets/fc-42/Documents");
                Assert.Contains("\"FieldName\":\"Barcode\",\"Item\":\"BC-4711\"", upload.Body);
                Assert.Contains("\"FieldName\":\"DOK_TYP\",\"Item\":\"Rechnung-Eingang\"", upload.Body);
                Assert.Contains("%PDF-1.4 Rechnung", upload.Body);
                var stamps = server.Requests.Where(r => r.Path.EndsWith("/Annotation")).Select(r => r.Body).ToList();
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

                Assert.ThrowsAny<Exception>(() => new DocuwareExport().Process(Path.GetTempPath(), profile, CreateInvoice(), out _));

                Assert.Equal(new[] { "Account/Logon" }, server.Requests.Select(r => r.Path));
            }
        }

        [Fact]
        public void MasterDataSourceListsTheBasketsAsOrganisationalUnitsWithTheirMappedNames()
        {
            using (var server = new PlatformServer())
            {
                var profile = CreateProfile(server, "geheim");
                ServiceFake<IValueMappingService>.Bind((m, a) => m == "GetMappedValue" ? "Eingang " + a[2] : null);

                // The master-data sync (MasterDataSyncFromDocuware) reads the organisational units through this repository.
                var table = new CommonDataExchange.DocuwareRepository(profile).GetData("FIRMAORGANISATIONSEBENE6", "12", DateTime.MinValue, true);

                var row = Assert.Single(table.Rows.Cast<System.Data.DataRow>());
                Assert.Equal("fc-42", row["Nummer"]);
                Assert.Equal("Eingang Eingangskorb", row["Firma Organisationseinheit 3"]);
                Assert.Equal("fc-42", row[table.Columns.Count - 1]);
            }
        }
    }
}