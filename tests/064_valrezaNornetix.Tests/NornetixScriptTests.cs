/*
 * Tests for a customer completion script's tax-rate-key helper and for the import hook that fills
 * a document's barcode and client number. Each test first binds service fakes through
 * ServiceFake<T>.Bind, whose handler gets the method name and its arguments, so the code under
 * test reaches field, profile and client services without a database. Each test then builds a
 * DocumentContainer, runs one piece of logic and checks the document's results. The import tests
 * create their plug-in from an assembly-qualified type name through AssemblyService.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Nornetix.Services;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Nornetix.Tests
{
    // A customer's completion script, which hands itself to the helper classes of the part.
    internal class CustomerScript : CompletionEventBase
    {
    }

    public class NornetixScriptTests
    {
        [Fact]
        public void TaxRateKeysAreClearedForEmptyNetAmountsAndLeftToTheUserForFilledOnes()
        {
            // Binds the log service fake with no handler; nothing in this test reads what it
            // receives.
            ServiceFake<ILogService>.Bind();
            var fields = new List<Field>();
            // Ids run from 1 to 6 in list order, because Count is read before each Add.
            foreach (var name in new[] { "Net", "Net2", "Net3", "TaxRateKey1", "TaxRateKey2", "TaxRateKey3" })
                fields.Add(new Field { Id = fields.Count + 1, Name = name, InternalName = name });
            // The field fake answers only GetFieldByInternalName, by looking the name up in the
            // list; any other method, or a name not in the list, yields null.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetFieldByInternalName" ? fields.Find(f => f.InternalName == (string)a[0]) : null);
            var document = new DocumentContainer();
            // Only Net2 gets an amount, so Net and Net3 stay empty; TaxRateKey1 starts with a
            // value that the logic has to clear.
            document.GetOrCreateDocumentField("Net2").Set("100,00", 100m);
            document.GetOrCreateDocumentField("TaxRateKey1").Set("V19", "V19");
            var script = new CustomerScript();
            // A null control container is passed; the cast selects the overload.
            script.Initialize(document, (CompletionControlContainer)null, null);
            var logic = new TaxRateKeyLogic();
            logic.Intialize(script, null);

            // Expected outcome: key 1 is emptied and marked Safe because Net is empty, while key 2
            // stays Unsafe because Net2 holds 100 and is left for the user.
            logic.Set4All();

            Assert.Equal("", document.GetResultByInternalName("TaxRateKey1").Text);
            Assert.Equal(ValidityState.Safe, document.GetResultByInternalName("TaxRateKey1").Validity.State);
            Assert.Equal(ValidityState.Unsafe, document.GetResultByInternalName("TaxRateKey2").Validity.State);
        }

        [Fact]
        public void ImportSetsTheBarcodeFromTheFileNameAndTheOnlyClient()
        {
            var defaultProfile = new Profile();
            // The default profile switches this setting off explicitly; the test with several
            // clients leaves it unset.
            defaultProfile.CustomSettings[ProfileCustomSettingConstants.Use411ClientSyncLogic] = "false";
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? defaultProfile : null);
            // There is exactly one client, so the import can take it without any default; its
            // external number 4711 is what the field should receive.
            ServiceFake<IClientService>.Bind((m, a) => m == "GetClients" ? new List<Client> { new Client { Id = 7, ExternalNumber = "4711" } } : null);
            var document = new DocumentContainer();
            document.Header.DocumentFileName = "BC0815.pdf";

            // The processor is created by type name, as a station would do it, and is run on the
            // file name together with a fresh profile.
            new AssemblyService().GetInterfaceObject<IPreInputFileProcessing>("valreza.Nornetix.Import.MandantSetterByImport, valreza.Nornetix.Export")
                .Process("BC0815.pdf", new Profile(), document);

            // "BC0815.pdf" gives the barcode "BC0815", which is the file name without its
            // extension.
            Assert.Equal("BC0815", document.Barcode);
            Assert.Equal("4711", document.GetResultByInternalName("ExternalClientNumber").Text);
        }

        [Fact]
        public void WithSeveralClientsAndNoDefaultClientTheImportGoesOnWithoutAClientNumber()
        {
            var defaultProfile = new Profile();
            ServiceFake<IProfileService>.Bind((m, a) => m == "GetDefaultProfile" ? defaultProfile : null);
            // With two clients and no default client set, there is no single client to choose.
            ServiceFake<IClientService>.Bind((m, a) => m == "GetClients" ? new List<Client> { new Client { Id = 7, ExternalNumber = "4711" }, new Client { Id = 8, ExternalNumber = "4712" } } : null);
            var document = new DocumentContainer();
            document.Header.DocumentFileName = "BC0816.pdf";

            new AssemblyService().GetInterfaceObject<IPreInputFileProcessing>("valreza.Nornetix.Import.MandantSetterByImport, valreza.Nornetix.Export")
                .Process("BC0816.pdf", new Profile(), document);

            Assert.Equal("BC0816", document.Barcode);
            // Accepts either null or empty text, because no client number is set.
            Assert.True(string.IsNullOrEmpty(document.GetResultByInternalName("ExternalClientNumber").Text));
        }
    }
}
