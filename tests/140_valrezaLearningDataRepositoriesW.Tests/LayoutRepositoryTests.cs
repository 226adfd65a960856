/*
 * Round-trips a configured layout through the JSON repository in a temporary file and checks that
 * the revision, the doctype and a child item's data source come back.
 */
using System.IO;
using valreza.CompletionV2.Common.ConfiguredLayout;
using valreza.Learning.Data.IRepositories.Completion.ConfiguredLayout;
using valreza.Learning.Data.Repositories.Web.Completion.ConfiguredLayout;
using Xunit;

namespace valreza.Learning.Data.Repositories.Web.Tests
{
    public class LayoutRepositoryTests
    {
        [Fact]
        public void JsonLayoutIsSavedAndReadBackWithTheNextRevision()
        {
            ILayoutRepository repository = new JsonLayoutRepository();
            // GetTempFileName creates an empty file, which the first save overwrites; the finally
            // block removes it even when an assert fails.
            var fileName = Path.GetTempFileName();
            try
            {
                var layout = new ConfiguredLayoutContainer { Revision = 4, DoctypeInternalName = "Rechnung" };
                layout.Root.Childs.Add(new LayoutItem("TextBox", "InvoiceNumber") { DataSourceName = "Rechnungsnummer" });

                repository.SaveToFile(layout, fileName);
                // Saving a second time overwrites the file and counts on from the first save.
                repository.SaveToFile(layout, fileName);

                var read = repository.ReadFromFile(fileName);
                // The layout starts at revision 4, and two saves bring it to 6, one step per save.
                Assert.Equal(6, read.Revision);
                Assert.Equal("Rechnung", read.DoctypeInternalName);
                Assert.Equal("Rechnungsnummer", read.Root.GetChildByName("InvoiceNumber").DataSourceName);
            }
            finally
            {
                File.Delete(fileName);
            }
        }
    }
}
