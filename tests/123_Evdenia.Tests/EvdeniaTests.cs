/*
 * Tests the Evdenia plug-ins. The SEPA pre-export turns a document container into a credit
 * transfer and, when the container is refused, logs the error and rethrows. The MT940 pre-input
 * step parses a statement file and searches for a document per transaction. ServiceFake and its
 * Bind come from valreza.ImportExport.Tests, and the fakes collect log lines and search arguments
 * for the assertions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.MT940;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Xunit;

namespace Evdenia.Tests
{
    public class EvdeniaTests
    {
        [Fact]
        public void SepaExportBuildsTheCreditTransferOfTheContainer()
        {
            var logged = new List<string>();
            // Keeps the second argument of every log call as a string, so the number of log calls
            // can be counted before and after a failing export.
            ServiceFake<ILogService>.Bind((m, a) => { logged.Add((string)a[1]); return null; });
            // Get yields a client with external number "7", and GetAddressesForClient yields one
            // address with IBAN and bank code. Every other call returns null.
            ServiceFake<IClientService>.Bind((m, a) =>
                m == "Get" ? new Client { ExternalNumber = "7" }
                : m == "GetAddressesForClient" ? new List<Address> { new Address { Name = "Lieferant GmbH", Iban1 = "DE02120300000000202051", BankCode = "BYLADEM1001" } }
                : (object)null);
            var doc = new DocumentContainer { ExternalArchiveKey = "EAK-1" };
            doc.Header.DocumentId = Guid.NewGuid();
            // Each field gets the same string as text and internal value.
            foreach (var (name, text) in new[] { ("Barcode", "4711"), ("Gross", "12.505"), ("ServiceDate", "03.02.2025"), ("IntendedUse", "Rechnung 4711") })
                doc.GetOrCreateDocumentField(name).Set(text, text);
            var export = new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("Evdenia.PreExportFileProcessing, Evdenia");

            export.Process(Path.GetTempPath(), new Profile(), doc, out _);
            // Count of log lines after the successful export, used as the baseline for the failing
            // call.
            var written = logged.Count;

            // A container the SEPA document refuses is logged to the document and rethrown.
            doc.ExternalArchiveKey = null;
            Assert.ThrowsAny<Exception>(() => export.Process(Path.GetTempPath(), new Profile(), doc, out _));
            // The failure adds exactly one log line.
            Assert.Equal(written + 1, logged.Count);
        }

        [Fact]
        public void Mt940ImportSearchesEachTransactionByReferenceAccountAndAmount()
        {
            // de-DE makes the statement's amounts, written with a decimal comma such as "250,50",
            // read as decimals.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var searches = new List<object[]>();
            ServiceFake<ILogService>.Bind();
            // Records the arguments of every SearchValue call. Null means no document is found.
            ServiceFake<IMt940Service>.Bind((m, a) => { if (m == "SearchValue") searches.Add(a); return null; });
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // A statement with one credit line (:61:) of 250,50 and its details line (:86:).
            File.WriteAllText(Path.Combine(folder, "auszug.STA"),
@":20:STARTUMS
:25:37040044/532013000
:28C:00012/001
:60F:C240301EUR1000,00
:61:2403050305C250,50NTRFNONREF
:86:166?00GUTSCHRIFT?20SVWZ+RE 4711?21Danke?32Max Mustermann
:62F:C240306EUR1250,50
-
");

            new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("Evdenia.PreInputProcessing, Evdenia").Process(folder, new Profile());

            // No document matches: the statement stays where it is.
            var search = Assert.Single(searches);
            // The purpose text joins the ?20 and ?21 subfields, each followed by a space. The
            // account is the part of :25: after the slash, and the amount is a decimal.
            Assert.Equal("SVWZ+RE 4711 Danke ", search[0]);
            Assert.Equal("532013000", search[1]);
            Assert.Equal(250.50m, search[2]);
            Assert.True(File.Exists(Path.Combine(folder, "auszug.STA")));
        }
    }
}
