using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.DocuWare.CommonDataExchange;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.DocuWare.Tests
{
    public class CabinetLookupTests
    {
        // A platform endpoint on 127.0.0.1 with two organizations, each with one basket; it answers the listed paths.
        private sealed class TwoOrganizationsServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            public readonly List<string> Paths = new List<string>();

            private static readonly Dictionary<string, string> Answers = new Dictionary<string, string>
            {
                ["Account/Logon"] = "{}",
                ["Organizations"] = "[{\"Id\":\"org-1\",\"Name\":\"Muster GmbH\"},{\"Id\":\"org-2\",\"Name\":\"Muster AG\"}]",
                ["FileCabinets?orgid=org-1"] = "{\"FileCabinet\":[{\"Id\":\"fc-42\",\"Name\":\"Eingangskorb\",\"IsBasket\":true}]}",
                ["FileCabinets?orgid=org-2"] = "{\"FileCabinet\":[{\"Id\":\"fc-60\",\"Name\":\"Ausgangskorb\",\"IsBasket\":true}]}",
                ["FileCabinets/fc-42/Stamps"] = "{\"Stamp\":[]}",
                ["FileCabinets/fc-60/Stamps"] = "{\"Stamp\":[]}",
                ["FileCabinets/fc-42/Documents"] = "{\"Id\":7}",
                ["FileCabinets/fc-42/Documents/7"] = "{\"Id\":7}",
                ["FileCabinets/fc-42/Documents/7/Annotation"] = "{}",
            };

            public TwoOrganizationsServer()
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
                    var path = context.Request.Url.PathAndQuery.Substring("/DocuWare/Platform/".Length);
                    lock (Paths) Paths.Add(path);
                    Answers.TryGetValue(path, out var answer);
                    context.Response.StatusCode = answer == null ? 404 : 200;
                    var bytes = Encoding.UTF8.GetBytes(answer ?? "");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }

            public void Dispose() => _listener.Close();
        }

        private static Profile CreateProfile(TwoOrganizationsServer server)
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
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_password, "geheim");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_stampID_barcode, "stamp-barcode");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.docuware_stampID_department, "stamp-department");
            return profile;
        }

        [Fact]
        public void ExportsADocumentWithoutDoctypeIntoTheBasketOfTheFirstOrganization()
        {
            using (var server = new TwoOrganizationsServer())
            {
                var directory = Path.Combine(Path.GetTempPath(), "108_" + Guid.NewGuid().ToString("N"));
                var container = new DocumentContainer();
                container.Header.DocumentId = Guid.NewGuid();
                container.Barcode = "BC-4711";
                var file = new DocumentContainerFile("Brief.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 Brief"));
                file.WriteFileType(FileType.Pdf);
                container.DocumentFiles.Add(file);
                container.GetOrCreateDocumentField("CompanyOrganizationvalreZa6").Set("fc-42", "fc-42");
                container.GetOrCreateDocumentField("CompanyOrganizationvalreZa7").Set("Einkauf", "Einkauf");

                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.DocuWare.Export.DocuwareExport, valreza.DocuWare")
                    .Process(directory, CreateProfile(server), container, out _);

                Assert.Contains("FileCabinets/fc-42/Documents", server.Paths);
                Assert.Equal(1, server.Paths.Count(p => p.EndsWith("/Annotation")));
                Assert.Empty(Directory.GetFiles(Path.Combine(directory, "DocuwareTemp")));
            }
        }

        [Fact]
        public void KeysOfAConfiguredCabinetTargetAreTheLoadedBaskets()
        {
            using (var server = new TwoOrganizationsServer())
            {
                var profile = CreateProfile(server);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Docuware_FileCabinetTargetName, "FIRMAORGANISATIONSEBENE7");
                ServiceFake<IValueMappingService>.Bind((m, a) => m == "GetMappedValue" ? a[2] : null);
                var repository = new DocuwareRepository(profile);

                Assert.NotNull(repository.GetData("FIRMAORGANISATIONSEBENE7", "12", DateTime.MinValue, true));

                Assert.Equal(new[] { "fc-42", "fc-60" }, repository.GetKeysForClient("FIRMAORGANISATIONSEBENE7", "12", true, "Nummer"));
            }
        }
    }
}
