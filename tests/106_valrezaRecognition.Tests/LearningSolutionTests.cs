using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.CaptureThis.Common.Workflow;
using valreza.Data;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.VersionManagement;
using valreza.Recognition.LearningSolution;
using valreza.Recognition.LearningSolution.PrototypeMergingAndValidation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Xunit;

namespace valreza.Recognition.Tests
{
    public class LearningSolutionTests
    {
        private const string ClosedSqlServer = "Data Source=127.0.0.1,1;User ID=qs;Password=qs;Connect Timeout=2";

        /// <summary>
        /// The kernel as the programs set it up: the learning system's modules and the database connection (a closed port).
        /// </summary>
        private static void RegisterModules()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            Kernel.Instance.Register(new RepositoryModule());
            Kernel.Instance.Register(new ServiceModule());
            Kernel.Instance.Register(new LearningModule());
            Kernel.Instance.Get<IDBConnectionFactory>().Setup(ClosedSqlServer);
        }

        /// <summary>
        /// A recognition station's manager, started as the stations start it: the learning system's modules, then the
        /// manager on the station's connection, which sets up the connection factory and the learning facade. Here the
        /// facade stops at the database (a closed port).
        /// </summary>
        [Fact]
        public void RecognitionManagerStartsOnTheStationsConnectionUpToTheDatabase()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            Kernel.Instance.Register(new RepositoryModule());
            Kernel.Instance.Register(new ServiceModule());
            Kernel.Instance.Register(new LearningModule());
            Kernel.Instance.Rebind<valreza.Learning.Core.IServices.ILearningProcessor>().To<LearningProcessor>();
            H40ServiceFake<IVersionUpdater>.Bind();

            var exception = Record.Exception(() => new ThreadSafeRecognitionManagerWrapper(new DBConnection(ClosedSqlServer)));

            while (exception != null && !(exception is SqlException))
                exception = exception.InnerException;
            Assert.IsType<SqlException>(exception);
            Assert.Equal(ClosedSqlServer, Kernel.Instance.Get<IDBConnectionFactory>().Create().GetConnectionString());
        }

        /// <summary>
        /// A recognition's validation, as the manager runs it on the final results, takes its configuration from the
        /// factory that the learning system's modules bind (030's), which reads the tax rates and keys from the
        /// database: here it ends there (a closed port).
        /// </summary>
        [Fact]
        public void ValidationOfARecognitionTakesItsConfigurationFromTheModulesFactoryUpToTheDatabase()
        {
            RegisterModules();

            var exception = Record.Exception(() => new DocumentValidator().Validate(new RecognitionDocument { ClientId = 1 }, new Profile { Id = 1, Name = "Default" }, true));

            Assert.Contains("ValidationConfigContainerFactory.Create", exception.StackTrace);
            while (exception != null && !(exception is SqlException))
                exception = exception.InnerException;
            Assert.IsType<SqlException>(exception);
        }

        /// <summary>
        /// The training rules of the sender's layout (variant fingerprint 7) are applied to the OCR page as the
        /// recognition runs them: two rules that find the same word give one result, of source Learning, tied to its
        /// rule and the archive, under the field's id. The learning services that read the database answer through fakes.
        /// </summary>
        [Fact]
        public void LearningProcessorAppliesTheRulesOfTheSendersLayoutToThePage()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            var profile = new Profile { Id = 1, Name = "Default" };
            var field = new Field { Id = 10, Name = "Rechnungsnummer", InternalName = "InvoiceNo" };
            var rules = new List<LearningField>
            {
                new LearningField(3) { FieldId = 10, Keyword = "Rechnungsnummer", NormalizationContainerId = -1 },
                new LearningField(4) { FieldId = 10, Keyword = "Rechnung", NormalizationContainerId = -1 }
            };
            H40ServiceFake<ILearningFieldService>.Bind((method, args) =>
            {
                if (method == nameof(ILearningFieldService.GetLearningFieldsForRecognition) && (int)args[0] == 7)
                    return new Dictionary<int, List<LearningField>> { { 10, rules } };
                if (method == nameof(ILearningFieldService.Recognize))
                {
                    // each rule finds the value right of its keyword
                    var page = (SinglePageResultReader)args[0];
                    var value = page.Words.First(w => w.Text.StartsWith("R-"));
                    return new RecognitionResult { FieldId = 10, FieldName = field.Name, Text = value.Text, InternalValue = value.Text, Page = page.Page, Region = value.Region, LinkedOcrItem = value };
                }
                return null;
            });
            H40ServiceFake<IProfileService>.Bind((method, args) =>
                method == nameof(IProfileService.GetRelevantFieldsForProfile) ? new List<Field> { field }
                : method == nameof(IProfileService.GetRelevantTablesForProfile) ? new List<LineItemTable>() : (object)null);
            H40ServiceFake<IFieldService>.Bind((method, args) => method == nameof(IFieldService.GetDoctypeFieldsForProfile) ? new List<Field>() : null);
            H40ServiceFake<INormalizationService>.Bind();
            H40ServiceFake<ILogService>.Bind();
            H40ServiceFake<IPerformanceLogger>.Bind();
            H40ServiceFake<ILineItemRecognitionService>.Bind();
            H40ServiceFake<IRecognizedLineItemService>.Bind();
            Kernel.Instance.Rebind<LearningSettings>().ToConstant(new LearningSettings());
            Kernel.Instance.Rebind<IServiceFactory>().To<ServiceFactory>();
            // bound as the programs bind it
            Kernel.Instance.Rebind<valreza.Learning.Core.IServices.ILearningProcessor>().To<LearningProcessor>();

            string ocrFile = Path.Combine(Path.GetTempPath(), "106-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(ocrFile,
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"A1.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"200\" t=\"300\" r=\"800\" b=\"340\">Rechnungsnummer</wd>\n" +
                "<wd l=\"900\" t=\"300\" r=\"1200\" b=\"340\">R-4711</wd>\n" +
                "</page></pages></document>");
            var ocrResults = new MultiPageResultReaderFactory().Create(ocrFile);
            var document = new RecognitionDocument { ArchiveId = "A1", ClientId = 1 };
            var recognitionPage = document.GetOrCreatePage(1);
            recognitionPage.FingerprintByVariantFingerprint = new VariantFingerprint { Id = 7 };
            recognitionPage.FingerprintIdByVariantFingerprint = 7;

            Kernel.Instance.Get<valreza.Learning.Core.IServices.ILearningProcessor>().Process(profile, document, ocrResults, ManagerMode.Recognition, TrainControlMode.Normal, "A1");

            var result = Assert.Single(document.Pages[1].Results[10]);
            Assert.Equal("R-4711", result.Text);
            Assert.Equal(RecognitionSource.SenderTraining, result.RecognitionSource);
            Assert.Equal(3, result.LearningFieldId);
            Assert.Equal("A1", result.ArchiveId);
        }
        /// <summary>
        /// The learning tool refreshes the statistic of one document of a sender: indexing fields all recognized give
        /// "OK", a line item field short of its count gives "NOK".
        /// </summary>
        [Fact]
        public void LearningToolRefreshesTheFieldStatusOfADocumentFromTheSendersStatistic()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            var overview = new StatisticOverviewDataContainer();
            overview.FillSplittedFieldOverviewData(
                new List<StatisticOverviewData> { new StatisticOverviewData { RecognizedCount = 2, DocumentCount = 2 } },
                new List<StatisticOverviewData> { new StatisticOverviewData { RecognizedCount = 1, DocumentCount = 3 } });
            H40ServiceFake<IStatisticService>.Bind((method, args) =>
                method == nameof(IStatisticService.GetStatisticOverviewDataForLearningTool) && ((List<string>)args[4]).Single() == "A1" ? overview : null);
            var learningFile = new LearningFile { ArchiveId = "A1", Supplier = new Supplier { Id = 5 } };
            var loader = new DocumentLoaderForLearningTool();
            loader.Initialize(ManagerMode.LearningPlugin);

            loader.RefreshStatisticForDocument(learningFile, new Profile { Id = 1 });

            Assert.Same(overview, learningFile.OverviewDatas);
            Assert.Equal("OK", learningFile.DocumentFieldStatus);
            Assert.Equal("NOK", learningFile.RuleFieldStatus);
        }
        /// <summary>
        /// The background line item recognition takes two documents of equal priority in the order they were queued.
        /// The learning services that read the database answer through fakes.
        /// </summary>
        [Fact]
        public void BackgroundLineItemRecognitionTakesEqualPrioritiesInRequestOrder()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            H40ServiceFake<IFileService>.Bind((method, args) => new List<valreza.Learning.Domain.Entities.Files.File> { new valreza.Learning.Domain.Entities.Files.File { ProfileId = 1 } });
            H40ServiceFake<IProfileService>.Bind((method, args) =>
                method == nameof(IProfileService.GetById) ? new Profile { Id = 1 } : method == nameof(IProfileService.GetRelevantTablesForProfile) ? new List<LineItemTable>() : (object)null);
            H40ServiceFake<IMultiPageService>.Bind();
            H40ServiceFake<valreza.Learning.Core.IServices.Programmability.IArchiveConnection>.Bind();
            H40ServiceFake<IFileCommunication>.Bind();
            H40ServiceFake<ILineItemRecognitionService>.Bind();
            H40ServiceFake<IRecognizedLineItemService>.Bind();
            H40ServiceFake<IResultService>.Bind();
            var recognized = new List<string>();
            var worker = new BackgroundRecognitionWorkerForLineItems();
            worker.DocumentRecognized += (sender, args) => { lock (recognized) recognized.Add(args.ArchiveId); };
            worker.AddToQueue("B2", RecognitionSource.Capture, 1);
            System.Threading.Thread.Sleep(20);
            worker.AddToQueue("A1", RecognitionSource.Capture, 1);

            worker.Start();
            for (int i = 0; i < 100 && recognized.Count < 2; i++)
                System.Threading.Thread.Sleep(50);
            worker.Stop(true);

            Assert.Equal(new[] { "B2", "A1" }, recognized);
        }

        /// <summary>
        /// The direct recognition of a scanned document as the recognition station runs it (RecognitionAdapter with
        /// the manager, the learning system's modules on a closed database port), with licensing on for this machine
        /// and no licence loaded: the run ends at the licence check, before any file of the document is recognised.
        /// </summary>
        [Fact]
        public void DirectRecognitionWithoutAValidLicenceEndsAtTheLicenceCheck()
        {
            RegisterModules();
            Kernel.Instance.Rebind<valreza.Learning.Core.IServices.ILearningProcessor>().To<LearningProcessor>();
            // the document log and the stored document would also need the database
            H40ServiceFake<ILogService>.Bind();
            H40ServiceFake<IDocumentService>.Bind();
            var file = new DocumentContainerFile("A1.tif", new byte[] { 1 });
            file.WriteFileType(FileType.TIFF);
            file.OcrXmlFiles[OcrType.Nuance] = Encoding.UTF8.GetBytes(
                "<!--XML document generated using CaptureThis! Internal OCR FORMAT-->\n" +
                "<document><version>1.0</version><source file=\"A1.tif\" /><pages>\n" +
                "<page page=\"1\" dpix=\"300\" dpiy=\"300\" width=\"2480\" height=\"3508\">\n" +
                "<wd l=\"200\" t=\"300\" r=\"800\" b=\"340\">Rechnung</wd>\n" +
                "</page></pages></document>");
            var profile = new Profile { Id = 1, Name = "Default" };
            var manager = new RecognitionManager { Mode = ManagerMode.DirectRecognition };
            var adapter = new RecognitionAdapter();

            var exception = Record.Exception(() => adapter.RecognizeDocumentFiles(new List<DocumentContainerFile> { file }, Guid.NewGuid().ToString(), "B1",
                new Client { Id = 1 }, profile, null, false, false, new DocumentContainer(), false, new RecognitionSettings(profile),
                Kernel.Instance.Get<IFieldService>(), manager, null));

            Assert.True(LicensingHelper.UseLicensing());
            Assert.IsType<OperationCanceledException>(exception);
            Assert.Equal("Lizenzeinstellungen wurden nicht geladen!", exception.Message);
            Assert.Empty(adapter.Exceptions);
        }
    }
}
