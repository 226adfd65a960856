using System;
using System.Collections.Generic;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Core.Validation;

namespace valreza.Workflow.Core
{
    public interface IDocumentManager
    {
        void Initialize();

        // get the current state of the workflow server connection

        bool CheckConnection();
        /// <summary>
        /// Overload that bounds the connection check by a timeout given in seconds.
        /// </summary>
        bool CheckConnection(int maxSecondsForTimeout);

        // get the used db
        string GetUsedDatabase();

        // get the initialization data for the requestor
        RemoteCallResult LoadStationSettings(int workflowId, string stationName,
            ref WorkstationConfigData stationSettings);
        /// <summary>
        /// Fills a flat key/value dictionary; because it is passed by ref, the implementation can
        /// replace the caller's dictionary instance.
        /// </summary>
        RemoteCallResult LoadConfigSettings(ref Dictionary<string, string> settingsOut, WorkstationConfigData identityDescIn);
        /// <summary>
        /// Nested overload: an outer dictionary of inner key/value dictionaries, passed by ref so
        /// it travels in both directions.
        /// </summary>
        RemoteCallResult LoadConfigSettings(ref Dictionary<string, Dictionary<string, string>> profileSettingsInOut, WorkstationConfigData identityDescIn);

        // document handling
        RemoteCallResult CreateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        /// <summary>
        /// The container goes in without ref, unlike IWorkflowSupervisor.OpenDocument, so the
        /// caller keeps its reference to the same object it passed.
        /// </summary>
        RemoteCallResult OpenDocument(DocumentContainer docInOut, WorkstationConfigData identityDescIn);
        RemoteCallResult OpenNewestExistingDocument(DocumentContainer docInOut, WorkstationConfigData identityDescIn);
        RemoteCallResult ReopenDocument(DocumentContainer docInOut, WorkstationConfigData identityDescIn);
        RemoteCallResult SaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        RemoteCallResult ReplaceDocumentInStorage(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        RemoteCallResult CloseDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        RemoteCallResult DeleteDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        RemoteCallResult RecoverDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        RemoteCallResult InvalidateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        RemoteCallResult PresaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        RemoteCallResult SuspendDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        RemoteCallResult SinkDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        /// <summary>
        /// Validation reports through its own ValidationResult rather than RemoteCallResult, with
        /// the identity passed beside the context.
        /// </summary>
        ValidationResult ValidateData(ValidationContext contextIn, WorkstationConfigData idInfoIn);

        // check that requestor may enter system
        RemoteCallResult CheckForReset(WorkstationConfigData idInfoIn);
        /// <summary>
        /// Counterpart to CheckForReset; both take only the caller's identity and no document.
        /// </summary>
        RemoteCallResult ResetInProcessingDocuments(WorkstationConfigData idInfoIn);

        // get every assembly of the System
        RemoteCallResult GetAssemblies(out List<string> assemblies);

        // shut down the system
        RemoteCallResult ShutDown(WorkstationConfigData idInfoIn);

        // shut down the manager
        void Close();

        // get whole configuration data
        RemoteCallResult LoadFullConfigData(int workflowId, ref WorkflowFullConfigData fullConfigData);

        // returns the compression engine currently used for compression
        CompressionEngine GetCompressionEngine();

        // move the document to the desired station
        RemoteCallResult MoveToStation(DocumentContainer currentDocument, WorkstationConfigData identity, StationType2 targetStation);

        // Debtor
        RemoteCallResult SetSupplierToDocument(string documentId, int supplierId);
        /// <summary>
        /// Supplier and client are assigned by integer id to a document addressed by a string id,
        /// not by a container.
        /// </summary>
        RemoteCallResult SetClientToDocument(string documentId, int clientId);

        //Receiver Organizational Levels
        RemoteCallResult SetReceiverOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> receiverLevelValues);

        //Company Organizational Levels
        RemoteCallResult SetCompanyOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> companyLevelValues);

        //Personal Account
        RemoteCallResult SetPersonalAccountToDocument(string archiveId, string personalAccountKey);

        //Document Input Type
        RemoteCallResult SetDocumentInputTypeToDocument(string archiveId, string documentInputType);

        //Value
        RemoteCallResult SetValueToDocument(string archiveId, string internalNameOfField, string key);

        //Duplicate Check
        RemoteCallResult RunDuplicateCheck(DuplicateRecordDto duplicateRecordDto);
    }
}
