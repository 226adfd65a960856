/*
 * Exports one document through SepaExport and reads the payment information of the resulting
 * pain.001 XML. The tests check how the amount and the debtor's BIC are taken from document
 * fields. The export reads the client and its addresses from services in the shared kernel, so
 * every export first binds fakes there. The ServiceFake used is the one declared next to
 * SepaExportTests in this namespace.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Workflow.Core;
using Xunit;

// These tests and the project's other class bind services in the one kernel, so they do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Sepa.Tests
{
    public class SepaAmountAndBankTests
    {
        /// <summary>
        /// The pain.001 namespace of ISO 20022; every element below is looked up in it.
        /// </summary>
        private static readonly XNamespace Ns = "urn:iso:std:iso:20022:tech:xsd:pain.001.002.03";

        /// <summary>Exports a container with the standard fields and the given ones; returns its payment information.</summary>
        private static XElement Export(params (string name, string text)[] fields)
        {
            // Binding here rather than in a constructor keeps each export on these fakes, whatever
            // another test bound before. The addresses answer ignores its arguments, unlike the
            // fake in SepaExportTests.
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) => null).Service);
            Kernel.Instance.Rebind<IClientService>().ToConstant(new ServiceFake<IClientService>((m, a) =>
                m == "Get" ? new Client { ExternalNumber = "7" }
                : m == "GetAddressesForClient" ? new List<Address> { new Address { Name = "Lieferant GmbH", Iban1 = "DE02120300000000202051", BankCode = "BYLADEM1001" } }
                : (object)null).Service);
            // The export refuses a document without ExternalArchiveKey, so the key is always set.
            var doc = new DocumentContainer { ExternalArchiveKey = "EAK-1" };
            doc.Header.DocumentId = Guid.NewGuid();
            doc.FieldCollection = new Dictionary<string, DocumentField>();
            // The given fields come after the standard ones, so a repeated name replaces the
            // standard field.
            foreach (var (name, text) in new[] { ("Barcode", "4711"), ("ServiceDate", "03.02.2025"), ("ReceiverName", "Empfänger") }.Concat(fields))
            {
                var field = new DocumentField { FieldName = name, InternalNameOfField = name };
                field.Set(text, text);
                doc.FieldCollection[name] = field;
            }
            var xml = XDocument.Parse(new SepaExport().Export(doc, new SepaConfig(), null).Serialize());
            return xml.Root.Element(Ns + "CstmrCdtTrfInitn").Element(Ns + "PmtInf");
        }

        [Fact]
        public void GrossWithADecimalCommaIsTheAmountUnderAGermanCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under this culture the comma is the decimal separator, so "12,50" is read as twelve
            // and a half and written with a point, as XML decimals require.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var pmtInf = Export(("Gross", "12,50"));

                Assert.Equal("12.50", pmtInf.Element(Ns + "CtrlSum").Value);
                Assert.Equal("12.50", pmtInf.Element(Ns + "CdtTrfTxInf").Element(Ns + "Amt").Element(Ns + "InstdAmt").Value);
            }
            finally
            {
                // Restoring the culture in finally keeps later tests on this thread from running
                // under German settings.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DebtorBicIsTheSendersBankCodeFromTheDatabase()
        {
            // The amount uses a point and the culture is left as it is. The BIC comes from this
            // field, not from the BankCode of the client's address, which differs.
            var pmtInf = Export(("Gross", "12.50"), ("SenderBankCodeFromDatabase", "COBADEFFXXX"));

            Assert.Equal("COBADEFFXXX", pmtInf.Element(Ns + "DbtrAgt").Element(Ns + "FinInstnId").Element(Ns + "BIC").Value);
        }
    }
}
