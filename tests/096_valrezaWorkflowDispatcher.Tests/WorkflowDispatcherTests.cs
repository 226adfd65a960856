/*
 * Drives the dispatcher's DecisionMaker and RoutingRules through station chains built by Config.
 * DecisionMaker.Decide turns a document's flags and current step into a DocumentStatus.
 * RoutingRules.Evaluate turns that status into a RouteLocation, whose NextStep is where the
 * document goes and which may also set or clear the document's ProcessedDark flag. The tests cover
 * the normal walk, dark processing of complete documents, parking and waiting, custom routing
 * objects and where deletion is allowed.
 */
using System.Collections.Generic;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Dispatcher;
using Xunit;

namespace valreza.Workflow.Dispatcher.Tests
{
    public class WorkflowDispatcherTests
    {
        // OCR 10 -> RemoteIndexing 20 -> Validation 30 -> Verification 40 -> Export 50
        private static WorkflowFullConfigData Config(params StationType2[] types)
        {
            // Each station type gets step (index + 1) * 10 with one workstation whose Id is index
            // + 1 as text. For example, Config(Verification, Archiv) gives Verification step 10
            // and Archiv step 20.
            var config = new WorkflowFullConfigData { Id = "WF", ProcessingConfigDataByStep = new Dictionary<int, List<WorkstationConfigData>>() };
            for (int i = 0; i < types.Length; i++)
                config.ProcessingConfigDataByStep.Add((i + 1) * 10, new List<WorkstationConfigData> { new WorkstationConfigData { Id = (i + 1).ToString(), ProcessingStep = (i + 1) * 10, Type = types[i] } });
            return config;
        }

        private static readonly StationType2[] Chain = { StationType2.Ocr, StationType2.RemoteIndexing, StationType2.Validation, StationType2.Verification, StationType2.Export };

        private static WorkflowDispatcherImpl Dispatcher(WorkflowFullConfigData config)
        {
            // The DecisionMaker gets no config here; the tests reach both parts through the
            // dispatcher's DecisionMaker and Router after Initialize has been given the config.
            var dispatcher = new WorkflowDispatcherImpl(new RoutingRules(), new DecisionMaker(null));
            dispatcher.Initialize(new Dictionary<string, string>(), config);
            return dispatcher;
        }

        /// <summary>
        /// Each document holds one file, so GetFirstDocumentFile has something to return. AllValid
        /// and CanProcessDark must both be true before a document counts as complete.
        /// </summary>
        private static DocumentContainer Doc(bool allValid = false, bool canProcessDark = false)
        {
            var doc = new DocumentContainer();
            doc.GetOrCreateDocumentFile("invoice.pdf", new byte[] { 1 });
            doc.AllValid = allValid;
            doc.CanProcessDark = canProcessDark;
            return doc;
        }

        [Fact]
        public void DocumentWalksTheStationsUpToExport()
        {
            var dispatcher = Dispatcher(Config(Chain));
            var doc = Doc();
            var visited = new List<int>();
            int step = 10;
            // Four decisions move the document from 10 through 20, 30 and 40 to 50, and each
            // NextStep feeds the next Decide.
            for (int i = 0; i < 4; i++)
            {
                var status = dispatcher.DecisionMaker.Decide(doc, step);
                step = dispatcher.Router.Evaluate(status, doc, step).NextStep;
                visited.Add(step);
            }
            Assert.Equal(new[] { 20, 30, 40, 50 }, visited);
            // With both flags false, no station on the walk marks the document as processed dark.
            Assert.False(doc.ProcessedDark);
            Assert.Equal(DocumentStatus.Exported, dispatcher.DecisionMaker.Decide(doc, 50));
        }

        [Fact]
        public void CompleteDocumentGoesDarkToExportFromEveryStationBeforeVerification()
        {
            var dispatcher = Dispatcher(Config(Chain));
            // OCR, RemoteIndexing and Validation each send a complete document straight to Export
            // at 50 and mark it processed dark.
            foreach (var step in new[] { 10, 20, 30 })
            {
                var doc = Doc(true, true);
                var status = dispatcher.DecisionMaker.Decide(doc, step);
                Assert.Equal(DocumentStatus.IntelligentlyCompleted, status);
                Assert.Equal(50, dispatcher.Router.Evaluate(status, doc, step).NextStep);
                Assert.True(doc.ProcessedDark);
            }
            // Verification sends it on to Export, but no longer dark.
            var verified = Doc(true, true);
            // The flag is set first so the test can see Verification clear it while still routing
            // to 50.
            verified.ProcessedDark = true;
            Assert.Equal(50, dispatcher.Router.Evaluate(dispatcher.DecisionMaker.Decide(verified, 40), verified, 40).NextStep);
            Assert.False(verified.ProcessedDark);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void OneDarkFlagAloneIsNotComplete(bool allValid, bool canProcessDark)
        {
            var decisionMaker = new DecisionMaker(Config(Chain));
            // With one flag missing, the status depends on the station: PendingIndexing at OCR
            // step 10 and plain Pending at Validation step 30. IsDocumentComplete returns false
            // for null instead of throwing.
            Assert.Equal(DocumentStatus.PendingIndexing, decisionMaker.Decide(Doc(allValid, canProcessDark), 10));
            Assert.Equal(DocumentStatus.Pending, decisionMaker.Decide(Doc(allValid, canProcessDark), 30));
            Assert.False(decisionMaker.IsDocumentComplete(null));
        }

        [Fact]
        public void OcrResultsSendTheDocumentToTrainingInValidation()
        {
            var config = Config(Chain);
            var doc = Doc();
            // One OCR result under the default OcrType key turns the status at step 10 into
            // PendingTraining, which routes to Validation at 30 and skips RemoteIndexing at 20.
            doc.GetFirstDocumentFile().OcrXmlFiles.Add(default(valreza.AF.Common.PageOcr.OcrType), new byte[] { 1 });
            var status = new DecisionMaker(config).Decide(doc, 10);
            Assert.Equal(DocumentStatus.PendingTraining, status);
            var router = new RoutingRules();
            // Settings and custom settings are null; the config alone is enough for the routing
            // table.
            router.Initialize(null, config, null);
            Assert.Equal(30, router.Evaluate(status, doc, 10).NextStep);
        }

        [Fact]
        public void ParkAndRecognitionWaitKeepTheDocument()
        {
            var config = Config(Chain);
            var decisionMaker = new DecisionMaker(config);
            var parked = Doc(true, true);
            parked.Park = true;
            // A parked document gets Park even when it is complete and already at Export.
            Assert.Equal(DocumentStatus.Park, decisionMaker.Decide(parked, 50));

            var waiting = Doc();
            waiting.WaitInRecognition = true;
            var status = decisionMaker.Decide(waiting, 30);
            Assert.Equal(DocumentStatus.WaitingRecognition, status);
            var router = new RoutingRules();
            router.Initialize(null, config, null);
            // WaitingRecognition routes back to step 30, so the document stays at Validation.
            Assert.Equal(30, router.Evaluate(status, waiting, 30).NextStep);
        }

        [Fact]
        public void ArchivTakesEverythingFromVerificationAndUnknownStationsKeepTheirStep()
        {
            // The steps here are Verification 10, Archiv 20, Export 30 and Input 40.
            var config = Config(StationType2.Verification, StationType2.Archiv, StationType2.Export, StationType2.Input);
            var router = new RoutingRules();
            router.Initialize(null, config, null);
            var doc = Doc();
            doc.ProcessedDark = true;
            // Verification sends even an IntelligentlyCompleted document to Archiv at 20 and
            // clears ProcessedDark, and Archiv passes Pending documents on to Export at 30.
            Assert.Equal(20, router.Evaluate(DocumentStatus.IntelligentlyCompleted, doc, 10).NextStep);
            Assert.False(doc.ProcessedDark);
            Assert.Equal(30, router.Evaluate(DocumentStatus.Pending, doc, 20).NextStep);

            doc.ProcessedDark = true;
            // Input at 40 is treated as unknown: the route keeps step 40, leaves ProcessedDark
            // null and does not touch the document's flag.
            var stay = router.Evaluate(DocumentStatus.Pending, doc, 40);
            Assert.Equal(40, stay.NextStep);
            Assert.Null(stay.ProcessedDark);
            Assert.True(doc.ProcessedDark);
            // A null document is rejected with ArgumentNullException rather than routed.
            Assert.Throws<System.ArgumentNullException>(() => router.Evaluate(DocumentStatus.Pending, null, 10));
        }

        /// <summary>
        /// Returns whatever is stored in Route, so a test can change it, even to null, after the
        /// router has been initialized.
        /// </summary>
        private class FixedRoute : IRoutingRules
        {
            public RouteLocation Route;
            public bool Initialize(Dictionary<string, string> settingsIn, WorkflowFullConfigData config, string customSettings) => true;
            public RouteLocation Evaluate(DocumentStatus statusIn, DocumentContainer documentContainer, int processingStepIn) => Route;
        }

        [Fact]
        public void CustomRoutingObjectReplacesTheTable()
        {
            var config = Config(Chain);
            var custom = new FixedRoute { Route = new RouteLocation { NextStep = 40, ProcessedDark = true } };
            // RoutingObject is set on step 10's config before router.Initialize reads it, and from
            // then on step 10 is routed by this object.
            config.GetConfigData(10).RoutingObject = custom;
            var router = new RoutingRules();
            router.Initialize(null, config, null);
            var doc = Doc();
            Assert.Equal(40, router.Evaluate(DocumentStatus.Pending, doc, 10).NextStep);
            // The custom route's ProcessedDark of true is copied onto the document.
            Assert.True(doc.ProcessedDark);

            custom.Route = null;
            // A null route from the custom object is returned as null, and the document's flag
            // keeps its earlier value.
            Assert.Null(router.Evaluate(DocumentStatus.Pending, doc, 10));
            Assert.True(doc.ProcessedDark);
        }

        [Fact]
        public void DeletingIsAllowedAtWorkingStationsAndAtExportOnlyWhenDone()
        {
            var decisionMaker = new DecisionMaker(Config(Chain));
            // While a document is pending, deletion is refused at OCR step 10 and Export step 50
            // and allowed at RemoteIndexing and Verification. At Export it is allowed only once
            // the document is Exported.
            Assert.False(decisionMaker.CanDelete(DocumentStatus.Pending, 10));
            Assert.True(decisionMaker.CanDelete(DocumentStatus.Pending, 20));
            Assert.True(decisionMaker.CanDelete(DocumentStatus.Pending, 40));
            Assert.False(decisionMaker.CanDelete(DocumentStatus.Pending, 50));
            Assert.True(decisionMaker.CanDelete(DocumentStatus.Exported, 50));
        }
    }
}
