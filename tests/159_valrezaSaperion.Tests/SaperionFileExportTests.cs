/*
 * Tests of the archive export step. A RealProxy fake answers the host's log and text-builder
 * services, and a small HttpListener on loopback plays the archive's SOAP endpoints. Each test
 * binds the fakes, starts a server, loads the pre-export step by type name through
 * AssemblyService, and calls Process on a container with a fixed barcode and PDF bytes. The server
 * records every request body, so the tests check the order of login, archive and logoff, the
 * fields sent, the keys written back to the container, and how a rejected login or a SOAP fault
 * stops the export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Saperion.WebServiceClients;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Saperion.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the host).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// RealProxy needs T to be an interface or a MarshalByRefObject type to build its
        /// transparent proxy.
        /// </summary>
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public T Service => (T)GetTransparentProxy();
        /// <summary>
        /// Every call on the proxy arrives here. The delegate gets the method name and arguments,
        /// and its value becomes the call's return value, with no out arguments.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    // A SOAP endpoint on 127.0.0.1 that answers the archive's authentication and archive operations.
    internal sealed class ArchiveServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = SaperionClient.ServiceNamespace;
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Holds the first element inside each request's SOAP Body, in arrival order. Writes are
        /// locked because the list is filled on the server thread.
        /// </summary>
        public readonly List<XElement> Calls = new List<XElement>();
        /// <summary>
        /// Null lets archive calls succeed. Any text makes them fail with a SOAP fault that carries
        /// this text.
        /// </summary>
        public string FaultOnArchive;

        public ArchiveServer()
        {
            // Port 0 makes the system pick a free port, which is released again and used for the
            // HTTP prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/scr-webservices/soap/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // A background thread, so it does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the loop.
                try { context = _listener.GetContext(); } catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
                var call = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
                lock (Calls) Calls.Add(call);
                object answer;
                // Login returns the token "T-17" only for the password "geheim". Any other
                // password gets "0", which the rejected-login test expects to end in "Login
                // failed.".
                if (call.Name == Ns + "loginUser")
                    answer = new XElement(Ns + "loginUserResponse", new XElement(Ns + "token", (string)call.Element(Ns + "password") == "geheim" ? "T-17" : "0"));
                else if (call.Name == Ns + "archive" && FaultOnArchive == null)
                    answer = new XElement(Ns + "archiveResponse", new XElement(Ns + "hDocId", "H-0815"), new XElement(Ns + "sapDocId", "S-4711"));
                else if (call.Name == Ns + "logOff")
                    answer = new XElement(Ns + "logOffResponse");
                else
                {
                    // Any other call, including archive while FaultOnArchive is set, gets status
                    // 500 and a SOAP Fault whose faultstring is FaultOnArchive.
                    context.Response.StatusCode = 500;
                    answer = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", FaultOnArchive));
                }
                var bytes = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XElement(Soap + "Body", answer)).ToString());
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }

    public class SaperionFileExportTests
    {
        /// <summary>
        /// The content only has to round-trip through base64, so a short byte string suffices.
        /// </summary>
        private static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4 Rechnung");

        // The host's text builder (part 030) is not in the build: this one fills the {Barcode} of the template.
        private static void BindHostServices()
        {
            // Log calls return null and do nothing.
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) => null).Service);
            // Replaces {Barcode} in the template (first argument) with the adapter's barcode
            // (second argument), so "ER_{Barcode}" with barcode "RE-4711" becomes "ER_RE-4711".
            Kernel.Instance.Rebind<IFieldTextBuilder>().ToConstant(new ServiceFake<IFieldTextBuilder>((m, a) =>
                ((string)a[0]).Replace("{Barcode}", ((DocumentContainerGetFieldTextAdapter)a[1]).Barcode)).Service);
        }

        private static Profile CreateProfile(ArchiveServer server, string password)
        {
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Saperion_UserName, "archiv");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Saperion_Pw, password);
            // Both URLs share the server's one prefix; the server tells the calls apart by the
            // body element, not by the path.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Saperion_UrlAuth, server.Url + "AuthenticationService");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Saperion_UrlArchiv, server.Url + "ArchiveService");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Saperion_DDC, "RECHNUNG");
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Saperion_FileName, "ER_{Barcode}");
            return profile;
        }

        private static DocumentContainer CreateContainer()
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.Barcode = "RE-4711";
#pragma warning disable 618
            container.DocumentFile = Pdf;
#pragma warning restore 618
            return container;
        }

        [Fact]
        public void LogsInArchivesTheDocumentAndKeepsItsArchiveKeys()
        {
            BindHostServices();
            using (var server = new ArchiveServer())
            {
                var container = CreateContainer();

                // skipNormalExport is expected to be true after a successful archive.
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Saperion.PreExportFileProcessing, valreza.Saperion").Process("out", CreateProfile(server, "geheim"), container, out var skipNormalExport);

                Assert.Equal(new[] { "loginUser", "archive", "logOff" }, server.Calls.Select(c => c.Name.LocalName));
                var archive = server.Calls[1];
                XNamespace ns = SaperionClient.ServiceNamespace;
                Assert.Equal("T-17", (string)archive.Element(ns + "token"));
                Assert.Equal("RECHNUNG", (string)archive.Element(ns + "ddc"));
                Assert.Equal("ER_RE-4711", (string)archive.Element(ns + "fileName"));
                Assert.Equal(Pdf, Convert.FromBase64String((string)archive.Element(ns + "content")));
                // Keys written back: hDocId becomes ExternalArchiveKey, sapDocId becomes the
                // SapDocId field, and the built file name becomes the SapFilename field.
                Assert.Equal("H-0815", container.ExternalArchiveKey);
                Assert.Equal("S-4711", container.FieldCollection["SapDocId"].Text);
                Assert.Equal("ER_RE-4711", container.FieldCollection["SapFilename"].Text);
                Assert.True(skipNormalExport);
            }
        }

        [Fact]
        public void RejectedLoginStopsBeforeTheUpload()
        {
            BindHostServices();
            using (var server = new ArchiveServer())
            {
                var container = CreateContainer();

                var error = Assert.Throws<OperationCanceledException>(() =>
                    new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Saperion.PreExportFileProcessing, valreza.Saperion").Process("out", CreateProfile(server, "falsch"), container, out _));

                // Only loginUser reached the server, and the container's archive key stays empty.
                Assert.Equal("Login failed.", error.Message);
                Assert.Equal(new[] { "loginUser" }, server.Calls.Select(c => c.Name.LocalName));
                Assert.Equal("", container.ExternalArchiveKey);
            }
        }

        [Fact]
        public void ArchiveFaultStopsTheExportWithItsText()
        {
            BindHostServices();
            using (var server = new ArchiveServer { FaultOnArchive = "DDC RECHNUNG unbekannt" })
            {
                var container = CreateContainer();

                var error = Assert.Throws<InvalidOperationException>(() =>
                    new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Saperion.PreExportFileProcessing, valreza.Saperion").Process("out", CreateProfile(server, "geheim"), container, out _));

                Assert.Contains("DDC RECHNUNG unbekannt", error.Message);
                // A fault leaves the container without a SapDocId field.
                Assert.False(container.FieldCollection.ContainsKey("SapDocId"));
            }
        }
    }
}
