using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using System.IO;
using System.Text;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Enums;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.ImportExport.Tests
{
    public class FileExportTests
    {
        // The export station creates a plug-in by the type name that the profile stores.
        private static IPreExportFileProcessing CreateExport(string typeName)
        {
            var type = Type.GetType(typeName + ", valreza.ImportExport", true);
            return (IPreExportFileProcessing)Activator.CreateInstance(type);
        }

        private static DocumentContainer CreateDocument()
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            var file = new DocumentContainerFile("Rechnung.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            container.GetOrCreateDocumentField("InvoiceNumber", "Rechnungsnummer").Set("RE-4711");
            return container;
        }

        private static string NewDirectory()
        {
            var directory = Path.Combine(Path.GetTempPath(), "025_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        [Fact]
        public void WelvorioXmlExportWritesTheDocumentFileAndItsFieldsAsXml()
        {
            ServiceFake<ILogService>.Bind();
            ServiceFake<IFieldService>.Bind();
            ServiceFake<IDoctypeService>.Bind();
            ServiceFake<ILineItemService>.Bind();
            ServiceFake<IProfileService>.Bind((m, a) =>
                m == "GetRelevantFieldsForProfile" ? new List<Field> { new Field { Name = "Rechnungsnummer", InternalName = "InvoiceNumber" } }
                : m == "GetRelevantTablesForProfile" ? new List<LineItemTable>() : (object)null);
            var directory = NewDirectory();

            CreateExport("valreza.ImportExport.DocumentContainerExport.WelvorioXmlExport")
                .Process(directory, new Profile(), CreateDocument(), out var skipNormalExport);

            Assert.True(skipNormalExport);
            var files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
            Assert.Contains(files, f => f.EndsWith(".pdf"));
            var xml = File.ReadAllText(Assert.Single(files, f => f.EndsWith(".welvorio")));
            Assert.Contains("RE-4711", xml);
        }
    }
}
