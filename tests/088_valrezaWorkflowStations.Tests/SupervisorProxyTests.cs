using System;
using System.Collections.Generic;
using System.ServiceModel;
using valreza.CaptureThis.Common;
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

namespace valreza.Workflow.Stations.Tests
{
    /// <summary>
    /// The transport service as the test hosts it: it unpacks the payloads with the engine of the request, as the supervisor's service does.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TransportHost : IWorkflowTransportService
    {
        public readonly List<string> Calls = new List<string>();

        private T Unpack<T>(byte[] bytes, RemoteCallRequest request) => (T)bytes.CompressedBytesToObject(request.CompressionEngine);

        public bool CheckConnection() => true;
        public string GetUsedDatabase() => "LearningDB";

        public RemoteCallResult LoadConfigSettings(RemoteCallRequest request, ref byte[] settingsInOut, byte[] identityDescIn)
        {
            var settings = Unpack<Dictionary<string, string>>(settingsInOut, request);
            settings["Station"] = Unpack<WorkstationConfigData>(identityDescIn, request).Name;
            settingsInOut = settings.ObjectToCompressedBytes(CompressionEngine.GZipStream);
            return new RemoteCallResult { CompressionEngine = CompressionEngine.GZipStream };
        }

        public RemoteCallResult CarryOutAnAction(RemoteCallRequest request, byte[] containerIn, byte[] identityDescIn)
        {
            var doc = Unpack<DocumentContainer>(containerIn, request);
            if (doc.Header.CurrentAction == DocumentControlAction.DeleteDocument)
                throw new FaultException<SupervisorConnectionFault>(new SupervisorConnectionFault("Dokument gesperrt"), "Dokument gesperrt");
            Calls.Add(doc.Header.CurrentAction + " " + doc.Header.DocumentId + " by " + Unpack<WorkstationConfigData>(identityDescIn, request).Name);
            return new RemoteCallResult();
        }

        public RemoteCallResult CarryOutAnActionAndGetResult(RemoteCallRequest request, ref byte[] containerInOut, byte[] identityDescIn)
        {
            var doc = Unpack<DocumentContainer>(containerInOut, request);
            doc.Header.AssignedProfileName = "Eingangsrechnungen";
            containerInOut = doc.ObjectToCompressedBytes(CompressionEngine.None);
            return new RemoteCallResult { CompressionEngine = CompressionEngine.None };
        }

        public RemoteCallResult MoveDocumentToStation(RemoteCallRequest request, byte[] containerIn, byte[] identityDescIn, StationType2 targetStation)
        {
            Calls.Add(Unpack<DocumentContainer>(containerIn, request).Header.CurrentAction + " to " + targetStation);
            return new RemoteCallResult();
        }

        public RemoteCallResult GetAssemblies(out string[] assemblies)
        {
            assemblies = new[] { "Customer.Plugin.dll" };
            return new RemoteCallResult();
        }

        public RemoteCallResult SetSupplierToDocument(string documentId, int supplierId)
        {
            Calls.Add("supplier " + supplierId + " for " + documentId);
            return new RemoteCallResult();
        }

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

    public class SupervisorProxyTests
    {
        [Fact]
        public void StationsDocumentActionsReachTheTransportService()
        {
            var service = new TransportHost();
            var host = new ServiceHost(service, ServicePortHelper.CreateUri("WorkflowTransportService", "127.0.0.1", "18771", false));
            host.AddServiceEndpoint(typeof(IWorkflowTransportService), ServicePortHelper.CreateDefaultBinding(), "");
            host.Open();
            try
            {
                // A station builds its proxy from its command line.
                IDocumentManager proxy = new SupervisorProxyImpl(new LearningArgumentParser(new[] { "/Workflow=127.0.0.1", "/Port=18771" }));
                var station = new WorkstationConfigData { Name = "Erkennung", ProcessingStep = 3 };
                var doc = new DocumentContainer();
                doc.Header.DocumentId = Guid.NewGuid();

                Assert.True(proxy.CheckConnection());
                Assert.Equal("LearningDB", proxy.GetUsedDatabase());

                var settings = new Dictionary<string, string>();
                Assert.True(proxy.LoadConfigSettings(ref settings, station).Success);
                Assert.Equal("Erkennung", settings["Station"]);

                Assert.True(proxy.CreateDocument(doc, station).Success);
                Assert.Equal("CreateDocument " + doc.Header.DocumentId + " by Erkennung", service.Calls[0]);

                // An opened document comes back as the service changed it.
                var opened = proxy.OpenDocument(doc, station);
                Assert.True(opened.Success);
                Assert.Equal("Eingangsrechnungen", opened.LinkedDocument.Header.AssignedProfileName);

                Assert.True(proxy.MoveToStation(doc, station, StationType2.Recognition).Success);
                Assert.Equal("MoveDocument to Recognition", service.Calls[1]);

                Assert.True(proxy.SetSupplierToDocument("A-1", 42).Success);
                Assert.Equal("supplier 42 for A-1", service.Calls[2]);

                Assert.True(proxy.GetAssemblies(out var assemblies).Success);
                Assert.Equal(new[] { "Customer.Plugin.dll" }, assemblies);

                // A fault of the supervisor becomes a connection result that the station's processing state reads as such.
                var deleted = proxy.DeleteDocument(doc, station);
                Assert.Equal(CallReturnValue.ConnectionSupervisorFault, deleted.ReturnValue);
                Assert.Equal("Dokument gesperrt", deleted.Message);
                Assert.Equal(CommandOrActionResult.ConnectionError, new DocumentProcesingState(CommandOrActionResult.Undefined, doc).ReadExternalCommandResult(deleted).CurrentProcessingState);
                proxy.Close();
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void WithoutTheServiceAnActionReturnsACommunicationError()
        {
            IDocumentManager proxy = new SupervisorProxyImpl("127.0.0.1", "18772", false);
            var doc = new DocumentContainer();
            var result = proxy.MoveToStation(doc, new WorkstationConfigData { Name = "Erkennung" }, StationType2.Recognition);
            Assert.Equal(CallReturnValue.CommunicationError, result.ReturnValue);
            Assert.Equal(CommandOrActionResult.ConnectionError, new DocumentProcesingState(CommandOrActionResult.Undefined, doc).ReadExternalCommandResult(result).CurrentProcessingState);
        }
    }
}
