/*
 * Drives the mapping creation dialog through its controls by typing a name and clicking create. It
 * then checks the JSON written from the base mapping and the path and model handed back to the
 * owning editor. Finally it checks what the field editor shows for that model.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels;
using valreza.ElectronicDataInterchange.SchemaMapper;
using Newtonsoft.Json.Linq;
using Xunit;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool.Tests
{
    public class MappingToolTests
    {
        [Fact]
        public void NewMappingIsWrittenFromTheBaseMappingAndItsFieldsAreShown()
        {
            string newFile = Path.Combine(SchemaMappings.MappingFolder, "Kunde A_B.json");
            // Clears a file left from an earlier run so the asserts only see what this run writes;
            // File.Delete does not throw when the file is absent.
            File.Delete(newFile);
            using (var owner = new FrmEditCaptureThisToEdiMapping())
            {
                owner.Show();
                var baseMapping = new MappingFileSelectionModel { FilePath = Path.Combine(SchemaMappings.MappingFolder, "UBL.json") };
                using (var frmCreate = new FrmCreateNewMapping(baseMapping))
                {
                    frmCreate.Show(owner);
                    // The name contains a slash; the expected file name has an underscore in its
                    // place, while the stored Name keeps the slash.
                    frmCreate.Controls.Find("tbNewMappingFileName", true).Single().Text = "Kunde A/B";
                    ((Button)frmCreate.Controls.Find("btnCreate", true).Single()).PerformClick();
                }

                var written = JObject.Parse(File.ReadAllText(newFile));
                Assert.Equal("Kunde A/B", (string)written["Name"]);
                Assert.Equal("InvoiceNumber", (string)written["FieldMappings"][0]["SchemaFieldName"]);
                // The create dialog reports the new path and model back to the form it was shown
                // over.
                Assert.Equal(newFile, owner.FilePath);
                Assert.Equal("InvoiceNumber", owner.CaptureThisToEdiMappingModel.FieldMappings[0].SchemaFieldModel.Name);

                using (var frmEdit = new FrmSchemaFieldsEdit(owner.CaptureThisToEdiMappingModel))
                {
                    frmEdit.Show();
                    Assert.Equal("Kunde A/B", frmEdit.Controls.Find("lblMappingName", true).Single().Text);
                    Assert.Contains("/*/cac:InvoiceLine", frmEdit.Controls.Find("txtPositionDataXpath", true).Single().Text);
                }
            }
            File.Delete(newFile);
        }
    }
}
