/*
 * Checks that the exported XML takes BUKRS from the document's ExternalClientNumber field when the
 * client service finds no client. The fake client service answers null to every call, so the value
 * "2000" from the field is what ends up in the file. It reuses the Container helper and
 * ServiceFake declared beside OracleXmlExportTests.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

// The tests bind their services in the shared kernel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Oracle.Tests
{
    public class ClientNumberFallbackTests
    {
        [Fact]
        public void UnknownClientFallsBackToTheDocumentsClientNumber()
        {
            Kernel.Instance.Rebind<ILogService>().ToConstant(new ServiceFake<ILogService>((m, a) => null).Service);
            Kernel.Instance.Rebind<IClientService>().ToConstant(new ServiceFake<IClientService>((m, a) => null).Service);
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var doc = OracleXmlExportTests.Container(("Barcode", "4711"), ("SapFilename", "INV-4711"), ("ExternalClientNumber", "2000"));
            doc.ExternalArchiveKey = "H-1";

            // The directory does not exist beforehand, so the file loaded below shows that Process
            // creates it and names the file after SapFilename.
            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Oracle.PreExportFileProcessing, valreza.Oracle").Process(dir, new Profile(), doc, out _);

            Assert.Equal("2000", XDocument.Load(Path.Combine(dir, "INV-4711.xml")).Root.Element("Fields").Element("BUKRS").Attribute("contents").Value);
        }
    }
}
