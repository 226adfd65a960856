/*
 * Checks that importing a standard XML data file adds its fields to a document container that
 * already holds a field. The field service mock resolves the XML field name to a field with id 3
 * and a different internal name. The importer is resolved from the shared kernel only after that
 * rebinding.
 */
using System.IO;
using System.Linq;
using Moq;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Learning.Core.Services.Tests
{
    [Collection("Kernel")]
    public class StandardFileImportTests
    {
        [Fact]
        public void TheStandardXmlFilesFieldsJoinTheOpenDocument()
        {
            Modules.Register();
            var fields = new Mock<IFieldService>();
            fields.Setup(f => f.TryGetField("Rechnungsnummer")).Returns(new Field(3) { Name = "Rechnungsnummer", InternalName = "InvoiceNo" });
            Kernel.Instance.Rebind<IFieldService>().ToConstant(fields.Object);
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Data><Fields><Field name=\"Rechnungsnummer\">RE-2024-17</Field></Fields></Data>");
            var document = new DocumentContainer();
            // A field set before the import must keep its text, so the import has to add fields
            // rather than replace the document's fields.
            document.GetOrCreateDocumentField("Gross", "Brutto").Set("119,00", 119m);

            Kernel.Instance.Get<ICaptureThisStandardFileImporter>().Import(document, file);
            File.Delete(file);

            // The lookup uses the internal name from the mock, not the name in the XML, so a match
            // shows the name was resolved through the field service.
            var imported = document.FieldCollection.Values.Single(f => f.InternalNameOfField == "InvoiceNo");
            Assert.Equal("RE-2024-17", imported.Text);
            Assert.Equal(3, imported.FieldId);
            Assert.Equal("119,00", document.FieldCollection.Values.Single(f => f.InternalNameOfField == "Gross").Text);
        }
    }
}
