/*
 * Covers two more ELO export cases with the helpers of EloExportTests. The DocXtractor export
 * looks up the client by the document's client number and writes the client's name. The XML
 * importer maps a layout row only when each comma-separated condition holds, with spaces around !=
 * and ==.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using Xunit;

namespace valreza.ELO.Tests
{
    public class MappingConditionAndClientNameTests
    {
        [Fact]
        public void DocXtractorExportWritesTheNameOfTheClient()
        {
            var profile = EloExportTests.BindHostServices();
            // Answers only GetByExternalNumber for "12", the MandantNo of the test invoice; every
            // other call gets null.
            ServiceFake<IClientService>.Bind((m, a) => m == "GetByExternalNumber" && (string)a[0] == "12" ? new Client { Id = 5, ExternalNumber = "12", Name = "Muster GmbH" } : null);
            var directory = EloExportTests.NewDirectory();

            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.ELO.XmlExportToELO, valreza.ELO").Process(directory, profile, EloExportTests.CreateInvoice(), out _);

            var fields = XElement.Load(Path.Combine(directory, EloExportTests.EloKey + ".xml")).Descendants("FIELD").ToDictionary(e => (string)e.Attribute("Name"), e => (string)e.Attribute("Value"));
            // The client's name, not its number, ends up in ELO_MANDANT_NAME.
            Assert.Equal("Muster GmbH", fields["ELO_MANDANT_NAME"]);
        }

        [Fact]
        public void XmlImporterMapsAFieldWhoseSpacedNotEqualsAndDoubleEqualsConditionsHold()
        {
            var profile = EloExportTests.BindHostServices();
            var directory = EloExportTests.NewDirectory();
            Directory.CreateDirectory(directory);
            var config = Path.Combine(directory, "ELO-XML-Importer-Config.csv");
            // InvoiceNumber is "RE-815", so both "!= RE-1" and "== RE-815" hold and the row is
            // mapped.
            File.WriteAllLines(config, new[] { "ExportName;InternalName;ParentElement;Condition", "RECHNUNGSNR;InvoiceNumber;indexlist;InvoiceNumber != RE-1, InvoiceNumber == RE-815" }, Encoding.GetEncoding(1252));
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.ELO_Export_Configfile_for_XML_Importer_Layout, config);
            var container = EloExportTests.CreateInvoice();

            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.ELO.XmlExportToXmlImporter, valreza.ELO").Process(directory, profile, container, out _);

            var index = XElement.Load(Path.Combine(directory, container.ArchiveId + ".xml")).Element("obj").Element("indexlist").Elements("index");
            // Single also shows the field is mapped exactly once.
            Assert.Equal("RE-815", (string)index.Single(e => (string)e.Attribute("name") == "RECHNUNGSNR").Attribute("value"));
        }
    }
}
