/*
 * Server-side workflow contract. Dispatcher and Validator are injected through set-only
 * properties, and LtDbConnectionString is read and written directly. The rest mirrors the
 * station-facing document operations. Opening, reopening and full config loading pass their data
 * by ref, so an implementation can hand back a different object. OpenDocument and RecoverDocument
 * each have an overload without the WorkstationConfigData identity, and document-level setters
 * address a stored document by string id.
 */
using System.Collections.Generic;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Core.Validation;

namespace valreza.Workflow.Core.Supervisor
{
    public interface IWorkflowSupervisor
    {
        string LtDbConnectionString { get; set; }

        /// <summary>
        /// Set-only: the dispatcher can be supplied but not read back through this interface.
        /// </summary>
        IWorkflowDispatcher Dispatcher { set; }
        /// <summary>
        /// Also set-only, with no getter, so callers cannot inspect the validator through this
        /// interface.
        /// </summary>
        IValidator Validator { set; }

        bool Initialize();

        bool CheckConnection();

        /// <summary>
        /// Only the nested, per-profile overload exists here; IDocumentManager also offers a flat
        /// one.
        /// </summary>
        RemoteCallResult LoadConfigSettings(ref Dictionary<string, Dictionary<string, string>> profileSettingsOut, WorkstationConfigData identityDescIn);

        RemoteCallResult LoadStationSettings(int workflowId, string stationName,
            ref WorkstationConfigData stationSettings);

        RemoteCallResult CreateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        /// <summary>
        /// By ref, so the implementation may replace the caller's container rather than only fill
        /// it.
        /// </summary>
        RemoteCallResult OpenDocument(ref DocumentContainer docInOut, WorkstationConfigData identityDescIn);

        // called from Doc-Input, because Document state is not adapted in time
        RemoteCallResult OpenDocument(ref DocumentContainer docInOut);

        RemoteCallResult ReopenDocument(ref DocumentContainer docInOut, WorkstationConfigData identityDescIn);

        RemoteCallResult SaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        RemoteCallResult ReplaceDocumentInStorage(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        RemoteCallResult CloseDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        RemoteCallResult DeleteDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        RemoteCallResult RecoverDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        RemoteCallResult RecoverDocument(DocumentContainer docIn);

        RemoteCallResult InvalidateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        RemoteCallResult PresaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        RemoteCallResult SuspendDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        RemoteCallResult SinkDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);

        /// <summary>
        /// Named MoveToStation on IDocumentManager; the target is one of the StationType2 values.
        /// </summary>
        RemoteCallResult MoveDocumentToStation(DocumentContainer docIn, WorkstationConfigData identityDescIn,
            StationType2 targetStation);

        ValidationResult ValidateData(ValidationContext contextIn, WorkstationConfigData idInfoIn);

        RemoteCallResult CheckForReset(WorkstationConfigData identityDescIn);

        RemoteCallResult ResetInProcessingDocuments(WorkstationConfigData identityDescriptor);

        /// <summary>
        /// Corresponds to IDocumentManager.GetAssemblies; as an out parameter, the list must be
        /// assigned before any normal return.
        /// </summary>
        RemoteCallResult LoadAssemblies(out List<string> assemblies);

        RemoteCallResult ShutDown(WorkstationConfigData identityDescIn);

        string GetUsedDatabase();

        /// <summary>
        /// By ref, so the caller passes an existing configuration object that may come back
        /// replaced.
        /// </summary>
        RemoteCallResult LoadFullConfigData(int workflowId, ref WorkflowFullConfigData fullConfigData);

        CompressionEngine GetCompressionEngine();

        /// <summary>
        /// Supplier and client are given as integer ids, while later setters take strings or a
        /// dictionary of values.
        /// </summary>
        RemoteCallResult SetSupplierToDocument(string documentId, int supplierId);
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
