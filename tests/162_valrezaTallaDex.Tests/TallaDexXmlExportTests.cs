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
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.TallaDex.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        public static void Bind(Func<string, object[], object> answer = null) => Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy());
    }

    public class TallaDexXmlExportTests
    {
        internal static XElement Export(StandardDoctype standardDoctype, params (string taxKey, decimal net, decimal gross, string sign)[] rows)
        {
            ServiceFake<ILogService>.Bind();
            ServiceFake<IClientService>.Bind();
            ServiceFake<IFieldService>.Bind();
            ServiceFake<IValueListService>.Bind();
            ServiceFake<ICompletionFieldBehaviorService>.Bind();
            ServiceFake<IFieldFormatParser>.Bind();
            ServiceFake<ITaxRateService>.Bind();
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? new Profile() : null);
            ServiceFake<IDoctypeService>.Bind((m, a) => m == "GetDoctype" ? new Doctype { Id = 3, Name = "Rechnung", ExportValue = "ER", StandardDoctype = standardDoctype } : null);

            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            var file = new DocumentContainerFile("scan.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            container.GetOrCreateDocumentField("Doctype", "Dokumenttyp").Set("Rechnung", 3);
            container.GetOrCreateDocumentField("Barcode").Set("BC4711");
            container.GetOrCreateDocumentField("InvoiceNumber").Set("RE-4711-0000000000000");
            container.GetOrCreateDocumentField("SupplierRefId").Set("7000123456");
            container.GetOrCreateDocumentField("Gross").Set(rows.Sum(r => r.gross));
            container.GetOrCreateDocumentField("NetTotal").Set(rows.Sum(r => r.net));
            var table = new LineItemDataTable("Kontierung", 1) { InternalName = "AccountingTable" };
            foreach (var column in new[] { "TaxRateKey", "PostingNet", "PostingGross", "DebitAndCreditSign", "PostingAccount" })
                table.Columns.Add(column, column, new string[0], 0);
            foreach (var (taxKey, net, gross, sign) in rows)
            {
                var row = table.CreateNewRow();
                row.AddDataCell("TaxRateKey", taxKey, taxKey);
                row.AddDataCell("PostingNet", net.ToString(), net);
                row.AddDataCell("PostingGross", gross.ToString(), gross);
                row.AddDataCell("DebitAndCreditSign", sign, sign);
                row.AddDataCell("PostingAccount", "4711", "4711");
            }
            container.LineItemData.Add(1, table);

            var directory = Path.Combine(Path.GetTempPath(), "162_" + Guid.NewGuid().ToString("N"));
            // The export station creates the plug-in by its type name through 030's AssemblyService.
            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.TallaDex.XmlExport, valreza.TallaDex").Process(directory, new Profile(), container, out var skipNormalExport);

            Assert.True(skipNormalExport);
            Assert.Equal("%PDF-1.4 test", File.ReadAllText(Path.Combine(directory, "BC4711.pdf")));
            return XDocument.Load(Path.Combine(directory, "BC4711.xml")).Root;
        }

        [Fact]
        public void ProcessWritesTheDocumentAndBesideItTheBookingXml()
        {
            var root = Export(StandardDoctype.InvoiceFi, ("19", 100m, 119m, "H"), ("19", 50m, 59.5m, "H"));

            Assert.Equal("bausuappserver", root.Name.LocalName);
            Assert.Equal("ER", root.Element("description").Element("BTDOLLARDokumenttyp").Value);
            var booking = root.Element("objlist_ERKONTROLLE").Element("obj_ERKONTROLLE");
            Assert.Equal("BC4711", booking.Element("beleg").Value);
            Assert.Equal("70001234", booking.Element("hauptkonto").Value);
            Assert.Equal("RE-4711-0000000", booking.Element("extbelegnr").Value);
            Assert.Equal("178,50", booking.Element("brutto").Value);
            Assert.Equal("19", booking.Element("steuersatzid").Value);
            Assert.Equal("true", booking.Element("belegdatum").Attribute("isnull").Value);
            var splits = booking.Element("objlist_ERSPLITT");
            Assert.Equal("2", splits.Attribute("count").Value);
            Assert.Equal(new[] { "100,00", "50,00" }, splits.Elements("obj_ERSPLITT").Select(r => r.Element("netto").Value));
            Assert.Equal("9,50", splits.Elements("obj_ERSPLITT").Last().Element("steuerbetrag").Value);
            Assert.Null(splits.Element("obj_ERSPLITT").Element("steuersatzid"));
        }

        [Fact]
        public void CreditNoteIsInvertedAndMixedTaxKeysGoIntoTheRows()
        {
            var root = Export(StandardDoctype.CreditNoteFi, ("19", 100m, 119m, "H"), ("7", 100m, 107m, "S"));

            var booking = root.Element("objlist_ERKONTROLLE").Element("obj_ERKONTROLLE");
            Assert.Equal("-226,00", booking.Element("brutto").Value);
            Assert.Equal("99", booking.Element("steuersatzid").Value);
            var rows = booking.Element("objlist_ERSPLITT").Elements("obj_ERSPLITT").ToList();
            Assert.Equal(new[] { "19", "7" }, rows.Select(r => r.Element("steuersatzid").Value));
            Assert.Equal(new[] { "100,00", "-100,00" }, rows.Select(r => r.Element("netto").Value));
        }
    }
}
