using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bookkeepers.Export;
using Bookkeepers.Input;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Ninject;
using Xunit;

// The tests bind their services in the shared kernel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bookkeepers.Tests
{
    public class MissingValuesAndMailImportTests
    {
        [Fact]
        public void ExportToPortalStoresNoAmountAndNoDateWhenTheDocumentHasNone()
        {
            BookkeepersTests.BindProfileAndClientServices();
            var repositories = new RecordingRepositoryFactory();
            Kernel.Instance.Rebind<IRepositoryFactory>().ToConstant(repositories);
            ServiceFake<IUnitOfWorkFactory>.Bind((m, a) => new UnitOfWorkForWeb());
            var doc = BookkeepersTests.CreateInvoice();
            doc.FieldCollection.Remove("Brutto");
            doc.FieldCollection["Rechnungsdatum"] = new DocumentField { FieldName = "Rechnungsdatum" };

            new AssemblyService().GetInterfaceObject<IPreExportFileProcessing>("Bookkeepers.Export.ExportToPortal, Bookkeepers").Process("out", new Profile(), doc, out bool skip);

            var record = repositories.Records.Single();
            Assert.Null(record.Betrag);
            Assert.Null(record.Rechnungsdatum);
        }

        [Fact]
        public void FileImportWithoutMandantTagTakesTheOnlyClient()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "4711_scan.txt"), "<Belegart>ER</Belegart>\n");
            var defaultProfile = new Profile();
            defaultProfile.SetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, false);
            ServiceFake<IProfileService>.Bind((m, a) => defaultProfile);
            ServiceFake<IClientService>.Bind((m, a) => new List<Client> { new Client { Id = 1, ExternalNumber = "M1" } });
            var doc = new DocumentContainer();
            doc.Header.DocumentFileName = "4711_scan.pdf";
            doc.CreateDocumentFile("4711_scan.pdf", new byte[] { 1 }, Path.Combine(folder, "4711_scan.pdf"));

            new AssemblyService().GetInterfaceObject<IPreInputFileProcessing>("Bookkeepers.Input.FileImport, Bookkeepers").Process("4711_scan.pdf", new Profile(), doc, false);

            Assert.Equal("M1", doc.FieldCollection.Values.Single(f => f.InternalNameOfField == "ExternalClientNumber").Text);
            Assert.Equal("1", doc.PropertyCollection["ClientId"].Value);
        }

        [Fact]
        public void FileImportForEmailTakesTheAttachmentBesideTheMailPdfAndImportsEachMailOnce()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var mail = Path.Combine(root, "mails", "mail1");
            var target = Path.Combine(root, "in");
            Directory.CreateDirectory(mail);
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(mail, "a.welvorio"), "<welvorio/>");
            File.WriteAllText(Path.Combine(mail, "email.pdf"), "mail");
            File.WriteAllText(Path.Combine(mail, "Rechnung.pdf"), "invoice");
            var profile = new Profile();
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.EMAIL_INPUT_DIR, Path.Combine(root, "mails"));
            var import = new AssemblyService().GetInterfaceObject<IPreInputBatchProcessing>("Bookkeepers.Input.FileImportForEmail, Bookkeepers");

            import.Process(target, profile);
            import.Process(target, profile);

            var welvorio = Assert.Single(Directory.GetFiles(target, "*.welvorio"));
            Assert.Equal("invoice", File.ReadAllText(Path.ChangeExtension(welvorio, ".pdf")));
        }
    }
}
