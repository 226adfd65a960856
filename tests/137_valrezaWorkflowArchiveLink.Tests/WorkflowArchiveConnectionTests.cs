/*
 * Hosts a WCF transport service in the test process on a fixed local port and runs
 * WorkflowArchiveConnection against it through SupervisorProxyImpl, then checks what GetBatch
 * writes into a temporary folder. TransportHost keeps the documents a test stores and answers only
 * OpenDocument requests for a known id; every other operation throws. The constructor opens the
 * host and creates the folder, and Dispose closes and deletes both. xUnit builds a new instance
 * for each test, so every test gets a fresh host, store and folder, and the fixed port allows only
 * one open host at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Text;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Stations;
using valreza.Workflow.Stations.SupervisorProxy;
using Xunit;

// Mono's HTTP listener does not take two services opening at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Workflow.ArchiveLink.Tests
{
    /// <summary>
    /// The transport service as the test hosts it: it answers an opened document from its stored documents, with only the requested data, as the supervisor does.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TransportHost : IWorkflowTransportService
    {
        /// <summary>
        /// Keyed by document id. StoreDocument fills it through _service, and the service reads the
        /// same dictionary because the host uses that very instance.
        /// </summary>
        public readonly Dictionary<Guid, DocumentContainer> Documents = new Dictionary<Guid, DocumentContainer>();

        public bool CheckConnection() => true;

        /// <summary>
        /// The request container is decompressed with the engine that the request names. Anything
        /// but OpenDocument for a stored id gets SpecifiedDocumentNotFound, which GetBatch reports
        /// as FailedRequest.
        /// </summary>
        public RemoteCallResult CarryOutAnActionAndGetResult(RemoteCallRequest request, ref byte[] containerInOut, byte[] identityDescIn)
        {
            var requested = (DocumentContainer)containerInOut.CompressedBytesToObject(request.CompressionEngine);
            DocumentContainer stored;
            if (requested.Header.CurrentAction != DocumentControlAction.OpenDocument || !Documents.TryGetValue(requested.Header.DocumentId, out stored))
                return new RemoteCallResult(CallReturnValue.SpecifiedDocumentNotFound, "not found", "Dokument nicht gefunden");
            // Serializing and deserializing makes a new object graph, so the header swap and the
            // preparation below leave the stored document untouched for later calls.
            var answer = (DocumentContainer)stored.ObjectToCompressedBytes(CompressionEngine.None).CompressedBytesToObject(CompressionEngine.None);
            // The answer takes the caller's header, with its action and document id.
            answer.Header = requested.Header;
            DocumentContainerTransferHelper.PrepareDocumentContainer(answer);
            // The answer goes back through the ref parameter uncompressed, and the result states
            // CompressionEngine.None so the caller reads it the same way.
            containerInOut = answer.ObjectToCompressedBytes(CompressionEngine.None);
            return new RemoteCallResult { CompressionEngine = CompressionEngine.None };
        }

        /// <summary>
        /// The remaining operations throw, so any call to them fails the test instead of returning
        /// an empty answer.
        /// </summary>
        public string GetUsedDatabase() => throw new NotSupportedException();
        public RemoteCallResult LoadConfigSettings(RemoteCallRequest request, ref byte[] settingsInOut, byte[] identityDescIn) => throw new NotSupportedException();
        public RemoteCallResult CarryOutAnAction(RemoteCallRequest request, byte[] containerIn, byte[] identityDescIn) => throw new NotSupportedException();
        public RemoteCallResult MoveDocumentToStation(RemoteCallRequest request, byte[] containerIn, byte[] identityDescIn, StationType2 targetStation) => throw new NotSupportedException();
        public RemoteCallResult GetAssemblies(out string[] assemblies) => throw new NotSupportedException();
        public RemoteCallResult SetSupplierToDocument(string documentId, int supplierId) => throw new NotSupportedException();
        public RemoteCallResult CheckForReset(RemoteCallRequest request, byte[] identityDescIn) => throw new NotSupportedException();
        public RemoteCallResult ResetInProcessingDocuments(RemoteCallRequest request, byte[] identityDescIn) => throw new NotSupportedException();
        public RemoteCallResult ShutDown(RemoteCallRequest request, byte[] identityDescIn) => throw new NotSupportedException();
        public RemoteCallResult LoadStationSettings(RemoteCallRequest request, int workflowId, string stationName, ref byte[] stationSettings) => throw new NotSupportedException();
        public RemoteCallResult LoadFullConfigData(RemoteCallRequest request, int workflowId, ref byte[] fullConfigData) => throw new NotSupportedException();
        public RemoteCallResult SetClientToDocument(string documentId, int clientId) => throw new NotSupportedException();
        public RemoteCallResult SetReceiverOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> receiverLevelValues) => throw new NotSupportedException();
        public RemoteCallResult SetCompanyOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> companyLevelValues) => throw new NotSupportedException();
        public RemoteCallResult SetPersonalAccountToDocument(string archiveId, string personalAccountKey) => throw new NotSupportedException();
        public RemoteCallResult SetDocumentInputTypeToDocument(string archiveId, string documentInputType) => throw new NotSupportedException();
        public RemoteCallResult SetValueToDocument(string archiveId, string internalNameOfField, string key) => throw new NotSupportedException();
        public RemoteCallResult RunDuplicateCheck(DuplicateRecordDto duplicateRecordDto) => throw new NotSupportedException();
    }

    public partial class WorkflowArchiveConnectionTests : IDisposable
    {
        private readonly TransportHost _service = new TransportHost();
        private readonly ServiceHost _host;
        /// <summary>
        /// A unique folder for each instance under the temp path; format "N" writes the GUID as 32
        /// digits without hyphens.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "archivelink-" + Guid.NewGuid().ToString("N"));

        public WorkflowArchiveConnectionTests()
        {
            // ServiceHost is given an instance, which requires InstanceContextMode.Single on the
            // service type; TransportHost declares it, so calls reach _service itself.
            _host = new ServiceHost(_service, ServicePortHelper.CreateUri("WorkflowTransportService", "127.0.0.1", "18792", false));
            _host.AddServiceEndpoint(typeof(IWorkflowTransportService), ServicePortHelper.CreateDefaultBinding(), "");
            // Open takes the fixed port. Dispose closes the host so that the next test can open it
            // again.
            _host.Open();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            _host.Close();
            // The recursive delete removes everything GetBatch wrote.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Stores a container with a new id holding the given files and returns that id, which
        /// tests pass as the batch id.
        /// </summary>
        private Guid StoreDocument(params DocumentContainerFile[] files)
        {
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            foreach (var file in files) doc.DocumentFiles.Add(file);
            _service.Documents[doc.Header.DocumentId] = doc;
            return doc.Header.DocumentId;
        }

        /// <summary>
        /// Builds a file from its name and UTF-8 content and records its type. The OCR map starts
        /// out non-null, so tests can add OCR by type.
        /// </summary>
        private static DocumentContainerFile File(string name, string content, FileType type)
        {
            var file = new DocumentContainerFile(name, Encoding.UTF8.GetBytes(content));
            file.WriteFileType(type);
            return file;
        }

        private static string Read(string path) => System.IO.File.ReadAllText(path);

        /// <summary>
        /// Of the three files, only scan.pdf and its OCR end up in ShortFileNames, in that order,
        /// and the status stays Ok. Closing the proxy afterwards flips Corrupted, so the connection
        /// follows the state of its proxy.
        /// </summary>
        [Fact]
        public void GetBatchWritesTheViewableFilesAndTheirOcrIntoTheFolder()
        {
            var scan = File("scan.pdf", "%PDF", FileType.Pdf);
            scan.OcrXmlFiles[OcrType.Nuance] = Encoding.UTF8.GetBytes("<nuance/>");
            scan.OcrXmlFiles[OcrType.Abbyy] = Encoding.UTF8.GetBytes("<abbyy/>");
            var id = StoreDocument(scan, File("mail.eml", "From:", FileType.Eml), File("../outside.pdf", "%PDF", FileType.Pdf));

            var proxy = new SupervisorProxyImpl("127.0.0.1", "18792", false);
            IArchiveConnection connection = new WorkflowArchiveConnection(proxy);
            var settings = new ArchiveSettings(_folder, id.ToString(), "Eingangsrechnungen", OcrType.Abbyy);
            connection.GetBatch(settings);

            Assert.Equal(FileStatusInArchive.Ok, settings.FileStatusInArchive);
            Assert.Equal(new[] { "scan.pdf", "scan.ocrXml" }, settings.ShortFileNames);
            Assert.Equal("%PDF", Read(Path.Combine(_folder, "scan.pdf")));
            // Neither a file that the viewer cannot show nor one whose name leads out of the folder is written.
            Assert.False(System.IO.File.Exists(Path.Combine(_folder, "mail.eml")));
            Assert.False(System.IO.File.Exists(Path.Combine(_folder, "..", "outside.pdf")));
            // The requested OCR type is written; the file's first OCR type is recorded by its row id.
            Assert.Equal("<abbyy/>", Read(Path.Combine(_folder, "scan.ocrXml")));
            // Nuance was added to the file first, so it is the type recorded, even though Abbyy
            // was written.
            Assert.Equal(OcrType.Nuance, settings.OcrFileOcrTypes[scan.RowId]);

            Assert.False(((WorkflowArchiveConnection)connection).Corrupted);
            proxy.Close();
            Assert.True(((WorkflowArchiveConnection)connection).Corrupted);
        }

        /// <summary>
        /// With GetImageFile false only scan.ocrXml is written, and its content is the
        /// WorkflowOcrXml entry rather than the requested Abbyy one.
        /// </summary>
        [Fact]
        public void WithoutImagesOnlyTheOcrIsWrittenAndTheWorkflowOcrWins()
        {
            var scan = File("scan.tif", "II*", FileType.TIFF);
            scan.OcrXmlFiles[OcrType.Abbyy] = Encoding.UTF8.GetBytes("<abbyy/>");
            scan.OcrXmlFiles[OcrType.WorkflowOcrXml] = Encoding.UTF8.GetBytes("<workflow/>");
            var id = StoreDocument(scan);

            var settings = new ArchiveSettings(_folder, id.ToString(), "Eingangsrechnungen", OcrType.Abbyy) { GetImageFile = false };
            new WorkflowArchiveConnection(new SupervisorProxyImpl("127.0.0.1", "18792", false)).GetBatch(settings);

            Assert.Equal(FileStatusInArchive.Ok, settings.FileStatusInArchive);
            Assert.Equal(new[] { "scan.ocrXml" }, settings.ShortFileNames);
            Assert.Equal("<workflow/>", Read(Path.Combine(_folder, "scan.ocrXml")));
        }

        /// <summary>
        /// A GUID the host does not know yields FailedRequest and leaves the folder empty; a batch
        /// id that is not a GUID makes GetBatch throw NotSupportedException.
        /// </summary>
        [Fact]
        public void AnUnknownDocumentIsAFailedRequestAndABatchIdThatIsNoGuidIsRefused()
        {
            var connection = new WorkflowArchiveConnection(new SupervisorProxyImpl("127.0.0.1", "18792", false));

            var unknown = new ArchiveSettings(_folder, Guid.NewGuid().ToString(), "Eingangsrechnungen", OcrType.Abbyy);
            connection.GetBatch(unknown);
            Assert.Equal(FileStatusInArchive.FailedRequest, unknown.FileStatusInArchive);
            Assert.Empty(Directory.GetFiles(_folder));

            Assert.Throws<NotSupportedException>(() => connection.GetBatch(new ArchiveSettings(_folder, @"\\archiv\0815", "Eingangsrechnungen", OcrType.Abbyy)));
        }
    }
}
