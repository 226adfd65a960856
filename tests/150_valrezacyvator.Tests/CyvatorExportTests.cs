/*
 * Runs three export plug-ins end to end against one invoice. The constructor binds every service
 * the plug-ins resolve from the process-wide Ninject kernel to a RealProxy that answers through a
 * delegate. Invoice builds the document, and Export loads a plug-in by type name, runs it into the
 * test's own folder and returns the text of the file written beside the copied PDF. Each test only
 * sets the profile setting that points its plug-in at a configuration, then reads the generated
 * XML or text line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.cyvator.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Decides the result of every intercepted call from the method name and the argument
        /// array; arguments arrive by position, so the delegates below read the first parameter as
        /// a[0].
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null answer for a value-type return is replaced by that type's default, for
            // example false for bool or 0 for int, so the caller receives a value; void and
            // reference returns keep null.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // No out arguments are handed back: the array is null and its count 0.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Rebind replaces any earlier binding of T in the shared kernel with one proxy instance;
        /// without a delegate every call answers null, which Invoke turns into a default for
        /// value-type returns.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer = null) => Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy());
    }

    public class CyvatorExportTests
    {
        /// <summary>
        /// One unique folder per test instance; xUnit creates a new instance for each test, so
        /// tests never share output or configuration files.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "150_" + Guid.NewGuid().ToString("N"));

        public CyvatorExportTests()
        {
            // The field service matches its first argument against InternalName, so
            // GetField("InvoiceNumber") yields field 1 and any unknown name, such as Remark,
            // yields null.
            var fields = new[]
            {
                new Field { Id = 1, Name = "Rechnungsnummer", InternalName = "InvoiceNumber" },
                new Field { Id = 2, Name = "Dateiname", InternalName = "FileName" },
            };
            ServiceFake<ILogService>.Bind();
            ServiceFake<IClientService>.Bind();
            ServiceFake<IAddressService>.Bind();
            ServiceFake<IDocumentService>.Bind();
            ServiceFake<ITranslationService>.Bind();
            ServiceFake<IValueListService>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            ServiceFake<IFieldFormatParser>.Bind();
            ServiceFake<ITaxRateService>.Bind();
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? new Profile() : null);
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" || m == "GetField" ? fields.FirstOrDefault(f => Equals(a[0], f.InternalName)) : null);
            // Every doctype lookup returns doctype 3, the id the invoice's Doctype field carries,
            // and GetFieldsForDoctype lists both fields.
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung", ExportValue = "RE", StandardDoctype = StandardDoctype.InvoiceFi }
                : m == "GetFieldsForDoctype" ? fields.ToList() : (object)null);
            Directory.CreateDirectory(_directory);
        }

        /// <summary>
        /// Builds the invoice every export reads: one PDF whose bytes are the ASCII text asserted
        /// after each export, and header fields that reappear in the outputs, such as Net 100 and
        /// VAT 19 adding up to Gross 119.
        /// </summary>
        private static DocumentContainer Invoice()
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            var file = new DocumentContainerFile("scan.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            container.GetOrCreateDocumentField("Doctype", "Dokumenttyp").Set("Rechnung", 3);
            // The barcode becomes the base name of every output file: BC4711.pdf and BC4711.xml or
            // BC4711.txt.
            container.GetOrCreateDocumentField("Barcode").Set("BC4711");
            container.GetOrCreateDocumentField("InvoiceNumber", "Rechnungsnummer").Set("RE-4711");
            container.GetOrCreateDocumentField("SupplierRefId").Set("70001");
            container.GetOrCreateDocumentField("Gross").Set(119m);
            container.GetOrCreateDocumentField("Net").Set(100m);
            container.GetOrCreateDocumentField("VAT").Set(19m);
            container.GetOrCreateDocumentField("TaxRate1").Set(19m);
            return container;
        }

        // The export station creates the plug-in by its type name through 030's AssemblyService.
        private string Export(string typeName, Profile profile, string extension)
        {
            var export = new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>(typeName);
            export.Process(Path.Combine(_directory, "out"), profile, Invoice(), out var skipNormalExport);

            // Each plug-in must report that it did the export itself and must have copied the
            // scanned file unchanged under the barcode name.
            Assert.True(skipNormalExport);
            Assert.Equal("%PDF-1.4 test", File.ReadAllText(Path.Combine(_directory, "out", "BC4711.pdf")));
            return File.ReadAllText(Path.Combine(_directory, "out", "BC4711." + extension));
        }

        [Fact]
        public void StandardXmlExportSerializesTheInvoiceHeadBesideTheDocument()
        {
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.CYVATOR_XSD_FILE_PATH] = Path.Combine(_directory, "cyvator.xsd");

            var root = XDocument.Parse(Export("valreza.cyvator.YAMBSXMLExport, valreza.cyvator", profile, "xml")).Root;

            // Only the root carries the namespace; the child lookups below use names without a
            // namespace, so the child elements must be written unqualified.
            Assert.Equal(XName.Get("cyvator", "http://cyvator.eu/xsd/cyvator"), root.Name);
            var invo = root.Element("invo");
            Assert.Equal("RE-4711", invo.Element("renum").Value);
            Assert.Equal("70001", invo.Element("lifnr").Value);
            // Decimals are written with two places and a point: Gross 119m becomes 119.00.
            Assert.Equal("119.00", invo.Element("brubt").Value);
            Assert.Equal("40", invo.Element("ktbsl").Value);
            var steuer = invo.Element("steuer");
            // The tax block holds Net, TaxRate1 and Gross, each formatted as above, followed by
            // the fixed type text.
            Assert.Equal(new[] { "100.00", "19.00", "119.00", "voll" }, new[] { "netto", "stsatz", "brutto", "sttyp" }.Select(n => steuer.Element(n).Value));
        }

        [Fact]
        public void ConfiguredXmlExportWritesTheFieldsAlongTheConfiguredPaths()
        {
            var config = Path.Combine(_directory, "cyvator.csv");
            // Semicolon-separated with a header row; each row gives a slash path below the root, a
            // type, a length, the InternalName to read and an optional fixed value. The second row
            // has only the fixed value DE, and the third names Remark, which the invoice lacks.
            File.WriteAllText(config, "Spaltenname;Feldtyp;Länge;InternalName;Fixwert\r\n/invo/renum;Text;16;InvoiceNumber;\r\n/invo/lifaddr/land;Text;3;;DE\r\n/invo/notiz;Text;20;Remark;\r\n", Encoding.Default);
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.CUSTOM_CYVATOR_XML_EXPORT_CONFIG_FILE] = config;

            var invo = XDocument.Parse(Export("valreza.cyvator.XML.CYVATORCustomXMLExport, valreza.cyvator", profile, "xml")).Root.Element("invo");

            Assert.Equal("RE-4711", invo.Element("renum").Value);
            Assert.Equal("DE", invo.Element("lifaddr").Element("land").Value);
            // A configured field without a value produces no element rather than an empty one.
            Assert.Null(invo.Element("notiz"));
            // The tax block is written although no configuration row names it.
            Assert.Equal("119.00", invo.Element("steuer").Element("brutto").Value);
        }

        [Fact]
        public void ConfiguredCsvExportWritesOneLineOfNameValuePairsAndTheImagePath()
        {
            var config = Path.Combine(_directory, "cyvator.csv");
            File.WriteAllText(config, "Spaltenname;Feldtyp;Länge;InternalName\r\nRechnungsnummer;Text;20;InvoiceNumber\r\n", Encoding.Default);
            var profile = new Profile();
            profile.CustomSettings[ProfileCustomSettingConstants.CUSTOM_CYVATOR_CSV_EXPORT_CONFIG_FILE] = config;

            var line = Export("valreza.cyvator.CustomYAMBSCSVExport, valreza.cyvator", profile, "txt");

            // The line consists of quoted name and value pairs joined by commas and ends with the
            // copied PDF.
            Assert.StartsWith("\"Rechnungsnummer\",\"RE-4711\",", line);
            Assert.EndsWith("BC4711.pdf", line);
        }
    }
}
