/*
 * Checks how the export and the repository pick file cabinets when the platform server offers two
 * organizations. The first test exports a container that has no Doctype field and expects the
 * upload to land in the basket named by the organisational field, with one stamp. The second test
 * points the cabinet target setting at the organisational-unit level and expects the basket keys
 * of both organizations.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.DocuWare.CommonDataExchange;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.DocuWare.Tests
{
    public class CabinetLookupTests
    {
        [Fact]
        public void ExportsADocumentWithoutDoctypeIntoTheBasketOfTheFirstOrganization()
        {
            // secondOrganization adds org-2 to the server's organization list, and org-2 lists its
            // own basket fc-60.
            using (var server = new PlatformServer(secondOrganization: true))
            {
                var directory = Path.Combine(Path.GetTempPath(), "108_" + Guid.NewGuid().ToString("N"));
                var container = new DocumentContainer();
                container.Header.DocumentId = Guid.NewGuid();
                container.Barcode = "BC-4711";
                var file = new DocumentContainerFile("Brief.pdf", Encoding.ASCII.GetBytes("%PDF-1.4 Brief"));
                file.WriteFileType(FileType.Pdf);
                container.DocumentFiles.Add(file);
                // The value fc-42 in this organisational field names the basket that receives the
                // upload; Einkauf is the value the department stamp takes in the invoice test.
                container.GetOrCreateDocumentField("CompanyOrganizationvalreZa6").Set("fc-42", "fc-42");
                container.GetOrCreateDocumentField("CompanyOrganizationvalreZa7").Set("Einkauf", "Einkauf");

                var profile = DocuwareExportTests.CreateProfile(server, "geheim");

                DocuwareExportTests.CreateExport().Process(directory, profile, container, out _);

                Assert.Contains(server.Requests, r => r.Path == "FileCabinets/fc-42/Documents");
                // Exactly one annotation request is expected here, where the invoice test in the
                // export tests sees two.
                Assert.Equal(1, server.Requests.Count(r => r.Path.EndsWith("/Annotation")));
                // The export's work folder below the given directory must be empty after the
                // upload; Directory.GetFiles throws if the folder is missing, so this also proves
                // it was created.
                Assert.Empty(Directory.GetFiles(Path.Combine(directory, "DocuwareTemp")));
            }
        }

        [Fact]
        public void KeysOfAConfiguredCabinetTargetAreTheLoadedBaskets()
        {
            using (var server = new PlatformServer(secondOrganization: true))
            {
                var profile = DocuwareExportTests.CreateProfile(server, "geheim");
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Docuware_FileCabinetTargetName, "FIRMAORGANISATIONSEBENE7");
                // The mapping fake returns its third argument unchanged, so basket names pass
                // through without being mapped.
                ServiceFake<IValueMappingService>.Bind((m, a) => m == "GetMappedValue" ? a[2] : null);
                var repository = new DocuwareRepository(profile);

                // A null result from GetData fails the test before the keys are compared.
                Assert.NotNull(repository.GetData("FIRMAORGANISATIONSEBENE7", "12", DateTime.MinValue, true));

                // fc-42 is the only basket of org-1 (fc-50 has IsBasket false) and fc-60 is the
                // basket of org-2, so the keys hold the baskets of both organizations in that
                // order.
                Assert.Equal(new[] { "fc-42", "fc-60" }, repository.GetKeysForClient("FIRMAORGANISATIONSEBENE7", "12", true, "Nummer"));
            }
        }
    }
}
