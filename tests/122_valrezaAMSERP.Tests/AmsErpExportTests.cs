/*
 * Runs the AMS ERP pre-export plug-in on one PDF container and checks the .amsDocInfo XML it
 * writes. The test binds fakes for the log, client, field and doctype services in the shared
 * kernel. It then writes the ExportAMS CSV files that the export reads relative to the current
 * directory, and switches into that temp directory only for the call. The assertions show how the
 * general file, the doctype-specific file and the credit-note file combine into the DMS node.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Enums;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.AMS.ERP.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and arguments and supplies the call's result.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The declared return type of the intercepted method decides whether a null answer has
            // to be replaced.
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // Methods returning a value type such as int or bool get its default (0 or false)
            // instead of null. Void methods keep null.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Without an answer delegate, every method returns null or the return type's default.
        /// Rebind makes this fake replace any earlier binding of T in the kernel.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer = null) => Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy());
    }

    public class AmsErpExportTests
    {
        [Fact]
        public void ProcessWritesTheAmsDocInfoOfTheDocumentFromTheExportAmsFiles()
        {
            ServiceFake<ILogService>.Bind();
            ServiceFake<IClientService>.Bind();
            ServiceFake<IFieldService>.Bind();
            // Only GetDoctype answers, with doctype 3 whose ExportValue "Eingang/Rechnung" matches
            // the ExportAMS_Eingang_Rechnung.csv file written below.
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung", ExportValue = "Eingang/Rechnung" } : null);
            // The export reads ExportConfigurationFiles\ExportAMS*.csv from the working directory, as the export station runs it.
            var work = Path.Combine(Path.GetTempPath(), "122_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(work, "ExportConfigurationFiles"));
            // Semicolon-separated columns: output column name, field type, length, internal field
            // name(s), fixed value.
            const string header = "Spaltenname;Feldtyp;Länge;InternalName;Fixwert\r\n";
            File.WriteAllText(Path.Combine(work, "ExportConfigurationFiles", "ExportAMS.csv"), header +
                "Belegnummer;Text;20;InvoiceNumber;\r\nBetrag (Brutto);Betrag;20;Gross;\r\nBelegdatum;Datum;10;InvoiceDate;\r\nMandant;Text;10;;100\r\nSchnittstellenversion;Text;5;;2\r\nBestellnummer;Text;20;OrderNumber;\r\n", Encoding.Default);
            // This doctype-specific row lists DocumentNumber before InvoiceNumber, and the test
            // expects "D-1" from DocumentNumber rather than "RE-4711" from the general file.
            File.WriteAllText(Path.Combine(work, "ExportConfigurationFiles", "ExportAMS_Eingang_Rechnung.csv"), header + "Belegnummer;Text;20;DocumentNumber,InvoiceNumber;\r\n", Encoding.Default);
            // The credit-note file has a fixed Gutschrift value, which the test expects to stay
            // out of this invoice's output.
            File.WriteAllText(Path.Combine(work, "ExportConfigurationFiles", "ExportAMS_Gutschrift.csv"), header + "Gutschrift;Text;20;;ja\r\n", Encoding.Default);

            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            var file = new DocumentContainerFile("Rechnung.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            // Marks the file as a PDF; its name "Rechnung.pdf" is expected as the first element of
            // the XML.
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            container.GetOrCreateDocumentField("Doctype", "Dokumenttyp").Set("Rechnung", 3);
            // The barcode names the output file: "BC4711" becomes BC4711.pdf.amsDocInfo.
            container.GetOrCreateDocumentField("Barcode").Set("BC4711");
            container.GetOrCreateDocumentField("DocumentNumber").Set("D-1");
            container.GetOrCreateDocumentField("InvoiceNumber").Set("RE-4711");
            // The gross amount is given with a decimal comma and expected in the output as
            // "119.00".
            container.GetOrCreateDocumentField("Gross").Set("119,00");
            // DateTime.ToString uses the current culture, and the export is expected to write it
            // as yyyyMMdd, here "20200305".
            container.GetOrCreateDocumentField("InvoiceDate").Set(new DateTime(2020, 3, 5).ToString());

            var previous = Directory.GetCurrentDirectory();
            // The current directory belongs to the whole process, so it is restored in finally
            // even when Process throws.
            Directory.SetCurrentDirectory(work);
            bool skipNormalExport;
            try
            {
                // The export station creates the plug-in by its type name through 030's AssemblyService.
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.AMS.ERP.AmsErpExport, valreza.AMS.ERP").Process(Path.Combine(work, "out"), new Profile(), container, out skipNormalExport);
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
            }

            // The plug-in reports through the out flag that the station's normal export should be
            // skipped.
            Assert.True(skipNormalExport);
            var root = XDocument.Load(Path.Combine(work, "out", "BC4711.pdf.amsDocInfo")).Root;
            Assert.Equal("AmsDocInfo", root.Name.LocalName);
            // The first three elements are the file name, the doctype's ExportValue and "de", in
            // that order.
            Assert.Equal(new[] { "Rechnung.pdf", "Eingang/Rechnung", "de" }, root.Elements().Take(3).Select(e => e.Value));
            var dms = root.Element("DMS");
            Assert.Equal("D-1", dms.Element("Belegnummer").Value);
            // The column "Betrag (Brutto)" appears as element BetragBrutto, without the space and
            // parentheses.
            Assert.Equal("119.00", dms.Element("BetragBrutto").Value);
            Assert.Equal("20200305", dms.Element("Belegdatum").Value);
            Assert.Equal("100", dms.Element("Mandant").Value);
            // The test expects no elements for these three configured rows.
            Assert.Null(dms.Element("Schnittstellenversion"));
            Assert.Null(dms.Element("Bestellnummer"));
            Assert.Null(dms.Element("Gutschrift"));
        }
    }
}
