/*
 * Checks the XmlExport pre-export hook of valreza.Fibunet. A document with client number, invoice
 * number, date and gross amount is written as its file plus an XML with the same base name, and
 * the hook asks to skip the normal export. Without a client number it throws
 * OperationCanceledException naming "Mandant" and writes nothing. The constructor rebinds
 * ILogService in the shared Kernel to a fresh Moq mock before each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Moq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Enums;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.Fibunet.Tests
{
    /// <summary>
    /// The export station creates the plug-in by the type name that the profile stores (through 030's
    /// AssemblyService, as here) and calls its hook.
    /// </summary>
    public class XmlExportTests
    {
        public XmlExportTests()
        {
            // Rebind replaces any earlier binding, so log calls the export makes through the
            // kernel reach a mock that does nothing.
            Kernel.Instance.Rebind<ILogService>().ToConstant(new Mock<ILogService>().Object);
        }

        private static IPreExportFileProcessing CreateExport()
        {
            return new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("valreza.Fibunet.XmlExport, valreza.Fibunet");
        }

        private static DocumentContainer CreateDocument(string clientNumber)
        {
            var container = new DocumentContainer { Barcode = "BC-0815" };
            container.Header.DocumentId = Guid.NewGuid();
            var file = new DocumentContainerFile("Rechnung.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 test"));
            // The Pdf file type gives the exported file its .pdf extension, which the test checks
            // beside the XML.
            file.WriteFileType(FileType.Pdf);
            container.DocumentFiles.Add(file);
            // With null the client field is not created at all, which is the case the rejection
            // test uses.
            if (clientNumber != null)
                container.GetOrCreateDocumentField("ExternalClientNumber", "Mandant").Set(clientNumber);
            container.GetOrCreateDocumentField("InvoiceNumber", "Rechnungsnummer").Set("RE-4711");
            // The text is in German format. The XML is built from the DateTime internal value and
            // comes out in ISO form.
            container.GetOrCreateDocumentField("InvoiceDate", "Rechnungsdatum").Set("05.04.2024", new DateTime(2024, 4, 5));
            // The text "1.234,50" differs from the XML's "1234.50", which shows the export writes
            // the internal decimal with a point.
            container.GetOrCreateDocumentField("Gross", "Brutto").Set("1.234,50", 1234.50m);
            return container;
        }

        private static string NewDirectory()
        {
            // GetRandomFileName gives a fresh empty directory per test, so the file counts below
            // see only this export's output.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        [Fact]
        public void WritesTheDocumentAndTheArchiveRequestBesideIt()
        {
            var directory = NewDirectory();

            CreateExport().Process(directory, new Profile(), CreateDocument("K-100"), out var skipNormalExport);

            Assert.True(skipNormalExport);
            var xmlFile = Assert.Single(Directory.GetFiles(directory, "*.xml"));
            Assert.True(File.Exists(Path.ChangeExtension(xmlFile, ".pdf")));
            var invoice = XElement.Load(xmlFile).Element("invoice");
            Assert.Equal("BC-0815", invoice.Element("barcode").Value);
            Assert.Equal("K-100", invoice.Element("customer").Element("number").Value);
            Assert.Equal("RE-4711", invoice.Element("number").Value);
            Assert.Equal("2024-04-05", invoice.Element("invoicedate").Value);
            Assert.Equal("1234.50", invoice.Element("grossamount").Value);
            // The supplier number is not on the document, so its element is left out.
            Assert.Null(invoice.Element("supplier"));
        }

        [Fact]
        public void ADocumentWithoutClientIsNotExported()
        {
            var directory = NewDirectory();

            var error = Assert.Throws<OperationCanceledException>(() => CreateExport().Process(directory, new Profile(), CreateDocument(null), out _));

            Assert.Contains("Mandant", error.Message);
            // No file is left, so the client check runs before anything is written.
            Assert.Empty(Directory.GetFiles(directory));
        }
    }
}
