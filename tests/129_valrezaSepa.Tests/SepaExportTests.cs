/*
 * Builds documents in memory, runs SepaExport on them and checks the serialized pain.001 credit
 * transfer. The checks cover the message id, execution date, creditor IBAN, amount and remittance
 * text, and the refusal of a document without an external archive key. The export's log and client
 * services come from the shared Ninject kernel. The constructor replaces them with RealProxy fakes
 * that answer each call through one delegate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Sepa;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Sepa.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in the database layer).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the method name and arguments of each call; the returned object becomes the
        /// call's result.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public T Service => (T)GetTransparentProxy();
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The reply has no out arguments and no exception, so every call succeeds with the
            // delegate's value.
            return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
        }
    }

    public class SepaExportTests
    {
        /// <summary>
        /// xUnit constructs this class once per test, so the kernel holds these fakes at the start
        /// of each test.
        /// </summary>
        public SepaExportTests()
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) => null).Service);
            // Addresses come back only when the first argument is the int 7. The passing test
            // therefore shows that the export hands over the client's external number "7"
            // converted to an int. Any other int gives null, and the unboxing cast throws if the
            // argument is not an int.
            Kernel.Instance.Rebind<IClientService>().ToConstant(new ServiceFake<IClientService>((m, a) =>
                m == "Get" ? new Client { ExternalNumber = "7" }
                : m == "GetAddressesForClient" && (int)a[0] == 7 ? new List<Address> { new Address { Name = "Lieferant GmbH", Iban1 = "DE02120300000000202051", BankCode = "BYLADEM1001" } }
                : (object)null).Service);
        }

        /// <summary>
        /// Like the helper of OracleXmlExportTests: a new DocumentId, one field per pair, and a
        /// repeated name keeps its last field.
        /// </summary>
        private static DocumentContainer Container(params (string name, string text)[] fields)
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
        public void ExportBuildsOneCreditTransferForTheClientsFirstAddress()
        {
            var doc = Container(("Barcode", "4711"), ("Gross", "12.50"),
                ("ServiceDate", "03.02.2025"), ("ReceiverName", "Empfänger"), ("IntendedUse", "Rechnung 4711"));
            // Required: without it Export throws OperationCanceledException, as the next test
            // shows.
            doc.ExternalArchiveKey = "EAK-1";

            var xml = XDocument.Parse(new SepaExport().Export(doc, new SepaConfig(), null).Serialize());

            XNamespace ns = "urn:iso:std:iso:20022:tech:xsd:pain.001.002.03";
            var tx = xml.Root.Element(ns + "CstmrCdtTrfInitn").Element(ns + "PmtInf").Element(ns + "CdtTrfTxInf");
            // The group header's message id is the document's ArchiveId.
            Assert.Equal(doc.ArchiveId, xml.Root.Element(ns + "CstmrCdtTrfInitn").Element(ns + "GrpHdr").Element(ns + "MsgId").Value);
            // The execution date is the ServiceDate field rewritten from day.month.year to the ISO
            // year-month-day form.
            Assert.Equal("2025-02-03", xml.Root.Element(ns + "CstmrCdtTrfInitn").Element(ns + "PmtInf").Element(ns + "ReqdExctnDt").Value);
            // The creditor IBAN is Iban1 of the address that the client service returned for
            // client number 7.
            Assert.Equal("DE02120300000000202051", tx.Element(ns + "CdtrAcct").Element(ns + "Id").Element(ns + "IBAN").Value);
            Assert.Equal("12.50", tx.Element(ns + "Amt").Element(ns + "InstdAmt").Value);
            Assert.Equal("Rechnung 4711", tx.Element(ns + "RmtInf").Element(ns + "Ustrd").Value);
            // No charge bearer element is written at all.
            Assert.Null(tx.Element(ns + "ChrgBr"));
        }

        [Fact]
        public void ExportRefusesAContainerWithoutExternalArchiveKey()
        {
            var doc = Container(("Barcode", "4711"), ("Gross", "12.50"));

            // The call itself throws, so no XML is produced for this document.
            Assert.Throws<OperationCanceledException>(() => new SepaExport().Export(doc, new SepaConfig(), null));
        }
    }
}
