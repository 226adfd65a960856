/*
 * Tests core workflow pieces in isolation: payload compression of document containers, trimming a
 * container for transfer, the WCF host helper, the supervisor's file log, and two storages. IEcho
 * and EchoService form a minimal service contract, so that the host helper can be opened and
 * called over a real endpoint. MemoryStorage fills only the abstract members of InternalStorage
 * with a dictionary, so the base class's initialisation, step lookup and error reporting can be
 * tested without disk access. ServerFileSystemStorage is exercised on a temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Logging;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Core.Util;
using Xunit;

namespace valreza.Workflow.Core.Tests
{
    [ServiceContract]
    public interface IEcho
    {
        [OperationContract]
        string Echo(string text);
    }

    public class EchoService : IEcho
    {
        /// <summary>
        /// The echo: prefix shows that the reply was produced by the service.
        /// </summary>
        public string Echo(string text) => "echo:" + text;
    }

    /// <summary>A storage as the supervisor loads one: only the abstract members are filled.</summary>
    public class MemoryStorage : InternalStorage
    {
        /// <summary>
        /// Keyed by document id, and public so tests can inspect what was saved.
        /// </summary>
        public readonly Dictionary<Guid, DocumentContainer> Saved = new Dictionary<Guid, DocumentContainer>();
        /// <summary>
        /// TryGetValue replaces the caller's container with the saved instance, so a load hands
        /// back the very object that was saved; for an unknown id the reference becomes null and
        /// false is returned.
        /// </summary>
        public override bool LoadDocument(ref DocumentContainer docInOut, int step, List<string> names) => Saved.TryGetValue(docInOut.Header.DocumentId, out docInOut);
        /// <summary>
        /// A second save under the same id overwrites the first.
        /// </summary>
        public override bool SaveDocument(DocumentContainer docIn, int step) { Saved[docIn.Header.DocumentId] = docIn; return true; }
        public override bool FinalizeDocument(DocumentHeader header, int step) => true;
        public override bool PrepareDocument(DocumentHeader header, int step, int nextStep) => true;
        public override void WriteFieldsToStoragePath(DocumentContainer docIn, string trackingid, string stepdir, string location, string docid) { }
        /// <summary>
        /// Removing an id that was never saved does nothing.
        /// </summary>
        public override void DeleteDocument(DocumentHeader header) => Saved.Remove(header.DocumentId);
    }

    public class WorkflowCoreTests
    {
        /// <summary>
        /// Creates a fresh folder under the temp path for one test.
        /// </summary>
        private static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        /// <summary>
        /// Every engine, None included, must restore the container it packed.
        /// </summary>
        [Theory]
        [InlineData(CompressionEngine.QuickLZ)]
        [InlineData(CompressionEngine.Ionic)]
        [InlineData(CompressionEngine.GZipStream)]
        [InlineData(CompressionEngine.None)]
        public void DocumentContainerSurvivesThePayloadRoundTrip(CompressionEngine engine)
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            container.setProperty("Batch", "B-17");
            // A full path is given, but the file is later looked up by its name alone.
            var file = container.GetOrCreateDocumentFile(@"C:\in\invoice.pdf", new byte[] { 1, 2, 3, 4 });

            var bytes = container.ObjectToCompressedBytes(engine);
            var copy = (DocumentContainer)bytes.CompressedBytesToObject(engine, true);

            Assert.Equal(container.Header.DocumentId, copy.Header.DocumentId);
            Assert.Equal("B-17", copy.getProperty("Batch"));
            // RowId has to survive the round trip so the copied file is recognisable as the same
            // row.
            var copiedFile = copy.GetDocumentFile("invoice.pdf");
            Assert.Equal(file.RowId, copiedFile.RowId);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, copiedFile.FileContent);
        }

        [Fact]
        public void PayloadOfAnotherEngineIsFoundByTheCompressionTest()
        {
            var bytes = new Dictionary<string, string> { { "a", "b" } }.ObjectToCompressedBytes(CompressionEngine.Ionic);
            // The payload was packed with Ionic while QuickLZ is passed, so the compression test
            // has to detect the real engine before unpacking.
            var result = (Dictionary<string, string>)bytes.CompressedBytesToObjectWithCompressionTest(CompressionEngine.QuickLZ, true);
            Assert.Equal("b", result["a"]);
        }

        [Fact]
        public void TransferKeepsOnlyTheDataThatTheHeaderAsksFor()
        {
            var container = new DocumentContainer();
            container.Header.DocumentId = Guid.NewGuid();
            // With the completion member list, transfer preparation drops the OCR XML but keeps
            // the same page instance and the file content.
            container.Header.ItemizedMemberList = RelevantDocumentData.CompletionDataGet;
            var file = container.GetOrCreateDocumentFile("scan.pdf", new byte[] { 1 });
            file.OcrXmlFiles[AF.Common.PageOcr.OcrType.Unknown] = new byte[] { 2 };
            var page = new DocumentPage();
            file.PageCollection[1] = page;

            // Works on the container in place, which is why the file captured earlier reflects the
            // result.
            Document.DocumentContainerTransferHelper.PrepareDocumentContainer(container);

            Assert.Empty(file.OcrXmlFiles);
            Assert.Same(page, file.PageCollection[1]);
            Assert.Equal(new byte[] { 1 }, file.FileContent);
        }

        [Fact]
        public void HostListensOnHostAndPortFromTheArguments()
        {
            var args = new[] { "/Workflow=127.0.0.1", "/Port=18749" };
            // The host address and port come from the /Workflow and /Port arguments.
            var host = ServicePortHelper.CreateHost(typeof(EchoService), "EchoTest", args);
            host.AddServiceEndpoint(typeof(IEcho), ServicePortHelper.CreateDefaultBinding(), "");
            host.Open();
            try
            {
                var uri = ServicePortHelper.CreateUri("EchoTest", args);
                // The URI is the host and port from the arguments plus the service name, ending in
                // a slash.
                Assert.Equal("http://127.0.0.1:18749/EchoTest/", uri.ToString());
                // The binding is chosen from the URI scheme: plain HTTP here, while an https URI
                // yields BasicHttpsBinding.
                var factory = new ChannelFactory<IEcho>(ServicePortHelper.CreateDefaultBinding(uri), new EndpointAddress(uri));
                Assert.Equal("echo:x", factory.CreateChannel().Echo("x"));
                factory.Close();
            }
            finally
            {
                host.Close();
            }
            Assert.IsType<BasicHttpsBinding>(ServicePortHelper.CreateDefaultBinding(new Uri("https://server:443/EchoTest/")));
        }

        [Fact]
        public void SupervisorLogWritesIntoTheConfiguredFile()
        {
            // Initialize gets logs/supervisor, yet the test expects exactly one log file directly
            // in logs.
            var root = Path.Combine(TempDir(), "logs", "supervisor");
            var log = new SimpleSupervisorLogImpl();
            Assert.True(log.Initialize(new Dictionary<string, string> { { "LogFileServer", root } }));

            log.OnLoggingEvent("document stored", LogMessageType.Error, "Save", "Storage", "step 3");
            // Once deactivated, logging drops later events, so the file holds exactly one line.
            log.Activate(false);
            log.OnLoggingEvent("not written");

            var line = File.ReadAllLines(Directory.GetFiles(Path.GetDirectoryName(root)).Single()).Single();
            // Fields are tab separated: a leading part, the level in brackets, then the message
            // and the three further arguments in the order given.
            Assert.EndsWith("\t[ERROR]\tdocument stored\tSave\tStorage\tstep 3", line);
        }

        [Fact]
        public void StorageIsInitializedWithTheWorkflowAndReportsErrors()
        {
            var station = new WorkstationConfigData { Id = "7", Name = "Export", ProcessingStep = 5, Type = StationType2.Export };
            var config = new WorkflowFullConfigData { Id = "1", ProcessingConfigDataByStep = new Dictionary<int, List<WorkstationConfigData>> { { 5, new List<WorkstationConfigData> { station } } } };
            var memory = new MemoryStorage();
            IInternalStorage storage = memory;
            var errors = new List<Exception>();
            storage.LastErrorChanged += e => errors.Add(e.LastError);

            // Null arguments are rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => storage.Initialize(null, null));
            // The workflow config given here is what GetConfigDataForProcessingStep answers from
            // below.
            storage.Initialize(new Dictionary<string, string>(), config);
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            Assert.True(storage.SaveDocument(doc, 5));
            var loaded = new DocumentContainer();
            loaded.Header.DocumentId = doc.Header.DocumentId;
            Assert.True(storage.LoadDocument(ref loaded, 5, null));
            Assert.Same(doc, loaded);
            // Step 5 yields its single station, while step 4 has no stations and yields null.
            Assert.Same(station, memory.GetConfigDataForProcessingStep(5));
            Assert.Null(memory.GetConfigDataForProcessingStep(4));

            // Setting LastError raises LastErrorChanged, which the handler above records, and
            // ClearError resets HasError.
            storage.LastError = new InvalidOperationException("disk full");
            Assert.True(storage.HasError);
            Assert.Equal("disk full", errors.Single().Message);
            storage.ClearError();
            Assert.False(storage.HasError);
        }

        [Fact]
        public void FileSystemStorageSavesLoadsPreparesAndDeletesADocument()
        {
            var root = TempDir();
            IInternalStorage storage = new ServerFileSystemStorage(new WorkflowFullConfigData());
            // The storage root is read from the settings under InternalStorageRootLocation.
            storage.Initialize(new Dictionary<string, string> { { WorkflowKeyConstants.InternalStorageRootLocation, root } }, new WorkflowFullConfigData());
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            doc.Header.TrackingId = Guid.NewGuid();
            doc.setProperty("Batch", "B-17");

            Assert.True(storage.SaveDocument(doc, 2));
            // Saving assigns the storage location that a later load needs to find the document.
            Assert.False(string.IsNullOrEmpty(doc.Header.StorageLocation));
            // Preparing moves the document from step 2 to step 3, so it loads at step 3 but not at
            // step 4, and the failed load sets LastError.
            Assert.True(storage.PrepareDocument(doc.Header, 2, 3));
            var loaded = new DocumentContainer();
            loaded.Header.DocumentId = doc.Header.DocumentId;
            loaded.Header.StorageLocation = doc.Header.StorageLocation;
            Assert.True(storage.LoadDocument(ref loaded, 3, null));
            Assert.Equal("B-17", loaded.getProperty("Batch"));
            Assert.False(storage.LoadDocument(ref loaded, 4, null));
            Assert.NotNull(storage.LastError);

            storage.DeleteDocument(doc.Header);
            // Deleting removes the document's folder below the root and its storage location,
            // after which a load fails.
            Assert.False(Directory.Exists(Path.Combine(root, doc.Header.StorageLocation, doc.Header.DocumentId.ToString())));
            Assert.False(storage.LoadDocument(ref loaded, 3, null));
        }
    }
}
