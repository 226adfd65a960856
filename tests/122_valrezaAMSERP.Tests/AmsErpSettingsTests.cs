/*
 * Checks that the AMS ERP export still fills the DMS node from the general ExportAMS.csv when the
 * doctype service returns nothing and the container has no Doctype field. It uses the ServiceFake
 * helper and kernel bindings of AmsErpExportTests. The output file name and the Belegnummer value
 * are the only things asserted.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Enums;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

// These tests and the project's other class bind services in the one kernel, so they do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.AMS.ERP.Tests
{
    public class AmsErpSettingsTests
    {
        [Fact]
        public void WithoutADoctypeTheGeneralExportAmsFileStillFillsTheDmsNode()
        {
            ServiceFake<ILogService>.Bind();
            ServiceFake<IClientService>.Bind();
            ServiceFake<IFieldService>.Bind();
            // Bound without an answer, so GetDoctype returns null.
            ServiceFake<IDoctypeService>.Bind();
            var work = Path.Combine(Path.GetTempPath(), "122_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(work, "ExportConfigurationFiles"));
            const string header = "Spaltenname;Feldtyp;Länge;InternalName;Fixwert\r\n";
            // The general file maps Belegnummer to InvoiceNumber, and no doctype-specific file
            // exists here.
            File.WriteAllText(Path.Combine(work, "ExportConfigurationFiles", "ExportAMS.csv"), header + "Belegnummer;Text;20;InvoiceNumber;\r\n", Encoding.Default);
            File.WriteAllText(Path.Combine(work, "ExportConfigurationFiles", "ExportAMS_Gutschrift.csv"), header + "Gutschrift;Text;20;;ja\r\n", Encoding.Default);
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            var file = new DocumentContainerFile("Rechnung.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            // "BC4712" gives the output file name BC4712.pdf.amsDocInfo.
            container.GetOrCreateDocumentField("Barcode").Set("BC4712");
            container.GetOrCreateDocumentField("InvoiceNumber").Set("RE-4712");

            var previous = Directory.GetCurrentDirectory();
            // The export reads ExportConfigurationFiles relative to the current directory. The old
            // directory is restored in finally.
            Directory.SetCurrentDirectory(work);
            try
            {
                // The skip flag is discarded because only the written XML is checked.
                new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.AMS.ERP.AmsErpExport, valreza.AMS.ERP").Process(Path.Combine(work, "out"), new Profile(), container, out _);
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
            }

            var dms = XDocument.Load(Path.Combine(work, "out", "BC4712.pdf.amsDocInfo")).Root.Element("DMS");
            // With no doctype, the value comes from InvoiceNumber through the general file.
            Assert.Equal("RE-4712", dms.Element("Belegnummer").Value);
        }
    }
}
