/*
 * Tests the export pre-processing step that AssemblyService creates from a type-name string.
 * Before each test, fakes for the log and client services are bound into the shared Ninject
 * kernel. A document container is then built from name/text pairs and passed to Process. One test
 * reads the written XML back and checks the mapped values; the other checks that a document
 * without an external archive key is cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Oracle.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and its arguments; whatever it returns becomes the
        /// call's return value.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// RealProxy needs T to be an interface or a MarshalByRefObject type to build a transparent
        /// proxy for it.
        /// </summary>
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        /// <summary>
        /// Each read creates a transparent proxy cast to T; every call made on it is routed to
        /// Invoke.
        /// </summary>
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The delegate's answer is handed back unchanged as the return value, with no out
            // arguments.
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    public class OracleXmlExportTests
    {
        /// <summary>
        /// xUnit creates one instance per test, so both fakes are rebound before every test; Rebind
        /// replaces whatever an earlier test left in the kernel.
        /// </summary>
        public OracleXmlExportTests()
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) => null).Service);
            // Only Get returns a client; its ExternalNumber "1000" is the value the first test
            // expects as BUKRS.
            Kernel.Instance.Rebind<IClientService>().ToConstant(new ServiceFake<IClientService>((m, a) =>
                m == "Get" ? new Client { ExternalNumber = "1000" } : null).Service);
        }

        /// <summary>
        /// Gives the container a fresh document id and one field per pair, keyed by name, with text
        /// and internal value both set to the given text; a repeated name overwrites the earlier
        /// field.
        /// </summary>
        internal static DocumentContainer Container(params (string name, string text)[] fields)
        {
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            doc.FieldCollection = new Dictionary<string, DocumentField>();
            foreach (var (name, text) in fields)
            {
                var field = new DocumentField { FieldName = name, InternalNameOfField = name };
                field.Set(text, text);
                doc.FieldCollection[name] = field;
            }
            return doc;
        }

        [Fact]
        public void ProcessWritesInvoiceXmlNamedAfterSapFilename()
        {
            // A unique folder name under the temp path, so runs do not see each other's files; it
            // is deleted recursively at the end.
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var doc = Container(("Barcode", "4711"), ("SapFilename", "INV-4711"), ("Doctype", "1"), ("Gross", "119,00"));
            doc.ExternalArchiveKey = "H-1";

            // The processor is created from an assembly-qualified type-name string, as a plug-in
            // would be; skipNormalExport comes back through the out parameter.
            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Oracle.PreExportFileProcessing, valreza.Oracle").Process(dir, new Profile(), doc, out var skipNormalExport);

            Assert.True(skipNormalExport);

            // The file is named after the SapFilename field plus ".xml"; each checked value sits
            // in a contents attribute of an element under Fields.
            var fields = XDocument.Load(Path.Combine(dir, "INV-4711.xml")).Root.Element("Fields");
            Assert.Equal("1000", fields.Element("BUKRS").Attribute("contents").Value);
            // Doctype "1" must come out as the text GUTSCHRIFT.
            Assert.Equal("GUTSCHRIFT", fields.Element("Document_Type").Attribute("contents").Value);
            // The comma-decimal "119,00" given as Gross must be written with a point, as
            // Total_Amount.
            Assert.Equal("119.00", fields.Element("Total_Amount").Attribute("contents").Value);
            // HDocID carries the container's ExternalArchiveKey.
            Assert.Equal("H-1", fields.Element("HDocID").Attribute("contents").Value);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ProcessCancelsWithoutExternalArchiveKey()
        {
            // Only a barcode is set and no ExternalArchiveKey, so the plain temp path is enough as
            // the target folder.
            var doc = Container(("Barcode", "4711"));

            Assert.Throws<OperationCanceledException>(() => new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Oracle.PreExportFileProcessing, valreza.Oracle").Process(Path.GetTempPath(), new Profile(), doc, out _));
        }
    }
}
