/*
 * Declares a WCF service contract through which clients drive a workflow remotely: checking the
 * connection, loading settings, carrying out actions on or moving a document, resetting, shutting
 * down, setting values on a document and running a duplicate check. Most operations pass a
 * RemoteCallRequest, byte-array payloads and an identity description, and answer with a
 * RemoteCallResult. Every method marked OperationContract declares SupervisorConnectionFault as a
 * typed fault, so clients can catch it as a FaultException of that type.
 */
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Supervisor;
using System.Collections.Generic;
using System.ServiceModel;

namespace valreza.Workflow.TransportLayer
{
  [ServiceContract]
  public interface IWorkflowTransportService 
  {
    /// <summary>
    /// Without OperationContract, WCF leaves this method out of the service contract, so remote
    /// clients cannot call it; only code holding the implementation directly can.
    /// </summary>
    bool Initialize();

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    bool CheckConnection();

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    string GetUsedDatabase();

    /// <summary>
    /// With ref, WCF sends the caller's array to the service and hands back whatever array the
    /// service left in the parameter, replacing the caller's reference.
    /// </summary>
    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult LoadConfigSettings(RemoteCallRequest remoteCallRequest, ref byte[] settingsInOut, byte[] identityDescIn);

    /// <summary>
    /// The container is one-way here; use CarryOutAnActionAndGetResult when the updated container
    /// is needed back.
    /// </summary>
    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult CarryOutAnAction(RemoteCallRequest remoteCallRequest, byte[] containerIn, byte[] identityDescIn);

    /// <summary>
    /// Same input as CarryOutAnAction, but the container is ref, so the service's changed container
    /// returns to the caller.
    /// </summary>
    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult CarryOutAnActionAndGetResult(RemoteCallRequest remoteCallRequest, ref byte[] containerInOut, byte[] identityDescIn);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult MoveDocumentToStation(RemoteCallRequest remoteCallRequest, byte[] containerIn, byte[] identityDescIn, StationType2 targetStation);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult CheckForReset(RemoteCallRequest remoteCallRequest, byte[] identityDescIn);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult ResetInProcessingDocuments(RemoteCallRequest remoteCallRequest, byte[] identityDescIn);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult ShutDown(RemoteCallRequest remoteCallRequest, byte[] identityDescIn);

    /// <summary>
    /// The station is chosen by workflow id and station name; the settings come back through the
    /// ref array.
    /// </summary>
    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult LoadStationSettings(RemoteCallRequest remoteCallRequest, int workflowId, string stationName, ref byte[] stationSettings);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult GetAssemblies(out List<string> assemblies);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult LoadFullConfigData(RemoteCallRequest remoteCallRequest, int workflowId, ref byte[] fullConfigData);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult SetSupplierToDocument(string documentId, int supplierId);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult SetClientToDocument(string documentId, int clientId);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult SetReceiverOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> receiverLevelValues);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult SetCompanyOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> companyLevelValues);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult SetPersonalAccountToDocument(string archiveId, string personalAccountKey);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult SetDocumentInputTypeToDocument(string archiveId, string documentInputType);

    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult SetValueToDocument(string archiveId, string internalNameOfField, string key);


    [FaultContract(typeof(SupervisorConnectionFault))]
    [OperationContract]
    RemoteCallResult RunDuplicateCheck(DuplicateRecordDto duplicateRecordDto);
  }
}
