using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.LearningSolution;
using Xunit;

namespace valreza.Recognition.Tests
{
    public class TrainingTests
    {
        /// <summary>
        /// The training of a sender opens a document as the learning tool does: the stored recognition of the document
        /// fills the learning file's pages, and a page keeps the fingerprint found by the recognition only where that
        /// fingerprint belongs to the sender in training. The learning services that read the database answer through fakes.
        /// </summary>
        [Fact]
        public void TrainingTakesOnlyTheSendersOwnFingerprintsOfTheRecognizedPages()
        {
            Kernel.SearchModules = false;
            Kernel.Reset();
            var supplier = new Supplier { Id = 5 };
            var document = new RecognitionDocument { ArchiveId = "A1", ClientId = 1 };
            document.GetOrCreatePage(1).FingerprintByVariantFingerprint = new VariantFingerprint { Id = 7 };
            document.GetOrCreatePage(2).FingerprintByVariantFingerprint = new VariantFingerprint { Id = 8 };
            H40ServiceFake<IRecognitionDocumentService>.Bind((m, a) => m == nameof(IRecognitionDocumentService.GetByArchiveId) && (string)a[0] == "A1" ? document : null);
            var session = H40ServiceFake<ITrainingSession>.Create((m, a) => m == "get_CurrentSupplierInTraining" ? supplier : null);
            Kernel.Instance.Rebind<ITrainingSession>().ToConstant(session);
            var sendersFingerprint = H40ServiceFake<IFingerprint>.Create((m, a) => m == "get_Id" ? (object)7 : null);
            H40ServiceFake<IFingerprintService>.Bind((m, a) =>
                m == nameof(IFingerprintService.GetVariantFingerprintsForSupplier) && (int)a[0] == 5 ? new List<IFingerprint> { sendersFingerprint } : null);
            H40ServiceFake<IPerformanceLogger>.Bind();
            H40ServiceFake<IResultService>.Bind();
            H40ServiceFake<IFileService>.Bind();
            H40ServiceFake<IDoctypeService>.Bind();
            H40ServiceFake<IClientService>.Bind();
            H40ServiceFake<IFieldService>.Bind();
            Kernel.Instance.Rebind<LearningSettings>().ToConstant(new LearningSettings());
            var learningFile = new LearningFile { ArchiveId = "A1", Supplier = supplier };

            var recognized = new ManagerForTraining().Recognize(learningFile, new Profile { Id = 1 }, new List<int>(), supplier, 0);

            Assert.Same(document, recognized);
            Assert.Equal(7, learningFile.Pages[1].FingerprintId);
            Assert.NotEqual(8, learningFile.Pages[2].FingerprintId);
            Assert.Equal(valreza.CaptureThis.Common.Recognition.RecognitionState.Finished, learningFile.RecognitionState);
        }
    }
}
