/*
 * Abstract base for a workflow supervisor. It holds the dispatcher and validator set from outside,
 * the storage field, the workflow configuration and LtDbConnectionString, and it inherits
 * LastError handling. Every document, settings and lookup operation is abstract and reports
 * through RemoteCallResult or ValidationResult, so all behaviour lives in the derived class.
 */
using System.Collections.Generic;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Exceptions;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Core.Validation;

namespace valreza.Workflow.Core.Supervisor
{
    /// <summary>
    /// Base of a workflow supervisor: keeps the injected dispatcher and validator, the workflow's configuration and
    /// the error handling; the document calls are left to the implementation.
    /// </summary>
    public abstract class WorkflowSupervisorBase : ObjectWithErrorHandling, IWorkflowSupervisor
    {
        public string LtDbConnectionString { get; set; }

        /// <summary>
        /// Protected, so derived classes call the dispatcher and validator directly; the public
        /// properties below only set them.
        /// </summary>
        protected IWorkflowDispatcher _dispatcher;
        protected IValidator _validator;
        /// <summary>
        /// No member here assigns the storage, so a derived class must set it before using it.
        /// </summary>
        protected IInternalStorage _storage;

        /// <summary>
        /// Write-only: the value can be injected but not read back through this property.
        /// </summary>
        public IWorkflowDispatcher Dispatcher
        {
            set { _dispatcher = value; }
        }

        public IValidator Validator
        {
            set { _validator = value; }
        }

        public WorkflowFullConfigData WorkflowFullConfigData { get; set; }

        /// <summary>
        /// Returns true without any check unless a derived class overrides it.
        /// </summary>
        public virtual bool CheckConnection()
        {
            return true;
        }

        public abstract bool Initialize();
        /// <summary>
        /// Ref parameters, as here and in OpenDocument and ReopenDocument, let the implementation
        /// replace the caller's object rather than only modify it.
        /// </summary>
        public abstract RemoteCallResult LoadConfigSettings(ref Dictionary<string, Dictionary<string, string>> profileSettingsOut, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult LoadStationSettings(int workflowId, string stationName, ref WorkstationConfigData stationSettings);
        public abstract RemoteCallResult CreateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult OpenDocument(ref DocumentContainer docInOut, WorkstationConfigData identityDescIn);
        /// <summary>
        /// The overloads without WorkstationConfigData, here and for RecoverDocument, leave the
        /// caller's identity out of the call.
        /// </summary>
        public abstract RemoteCallResult OpenDocument(ref DocumentContainer docInOut);
        public abstract RemoteCallResult ReopenDocument(ref DocumentContainer docInOut, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult SaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult ReplaceDocumentInStorage(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult CloseDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult DeleteDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult RecoverDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult RecoverDocument(DocumentContainer docIn);
        public abstract RemoteCallResult InvalidateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult PresaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult SuspendDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult SinkDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn);
        /// <summary>
        /// The target station is given as a StationType2, alongside the caller's identity.
        /// </summary>
        public abstract RemoteCallResult MoveDocumentToStation(DocumentContainer docIn, WorkstationConfigData identityDescIn, StationType2 targetStation);
        public abstract ValidationResult ValidateData(ValidationContext contextIn, WorkstationConfigData idInfoIn);
        public abstract RemoteCallResult CheckForReset(WorkstationConfigData identityDescIn);
        public abstract RemoteCallResult ResetInProcessingDocuments(WorkstationConfigData identityDescriptor);
        /// <summary>
        /// The assembly list is an out parameter, so an implementation must assign it on every path
        /// that returns normally.
        /// </summary>
        public abstract RemoteCallResult LoadAssemblies(out List<string> assemblies);
        public abstract RemoteCallResult ShutDown(WorkstationConfigData identityDescIn);
        public abstract string GetUsedDatabase();
        public abstract RemoteCallResult LoadFullConfigData(int workflowId, ref WorkflowFullConfigData fullConfigData);
        public abstract CompressionEngine GetCompressionEngine();
        /// <summary>
        /// The Set methods identify the document by a string id, documentId or archiveId, rather
        /// than by a container.
        /// </summary>
        public abstract RemoteCallResult SetSupplierToDocument(string documentId, int supplierId);
        public abstract RemoteCallResult SetClientToDocument(string documentId, int clientId);
        public abstract RemoteCallResult SetReceiverOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> receiverLevelValues);
        public abstract RemoteCallResult SetCompanyOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> companyLevelValues);
        public abstract RemoteCallResult SetPersonalAccountToDocument(string archiveId, string personalAccountKey);
        public abstract RemoteCallResult SetDocumentInputTypeToDocument(string archiveId, string documentInputType);
        public abstract RemoteCallResult SetValueToDocument(string archiveId, string internalNameOfField, string key);
        /// <summary>
        /// The duplicate check takes a DTO instead of a container or an identity.
        /// </summary>
        public abstract RemoteCallResult RunDuplicateCheck(DuplicateRecordDto duplicateRecordDto);
    }
}
