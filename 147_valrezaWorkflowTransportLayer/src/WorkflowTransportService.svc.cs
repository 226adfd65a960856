/*
 * Exposes workflow operations to remote clients by unpacking compressed byte payloads into
 * documents and workstation identities, forwarding them to one shared supervisor, and packing any
 * results back into bytes. Every instance delegates to the same static supervisor, so state lives
 * there, and each new instance re-runs its Initialize. Document actions are split across two entry
 * points. CarryOutAnActionAndGetResult handles actions that return a changed container,
 * CarryOutAnAction handles the rest, and each rejects the other's actions with an error result.
 * Most failures in unpacking or in the wrapped supervisor calls are logged and turned into Error
 * results rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Supervisor;

namespace valreza.Workflow.TransportLayer
{
  /// <summary>
  /// Allowed mode lets the service run whether or not the host enables ASP.NET compatibility.
  /// </summary>
  [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
  public sealed class WorkflowTransportServiceImpl : IWorkflowTransportService
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof (WorkflowTransportServiceImpl));
    /// <summary>
    /// Created once, when the type is first used, and shared by every service instance and every
    /// call, so any state or concurrency rules belong to the supervisor.
    /// </summary>
    private static readonly IWorkflowSupervisor _workflowSupervisor = new WorkflowSupervisorImpl();

    /// <summary>
    /// Gives other code in the host the same supervisor instance the service uses, so setup done
    /// through it affects all calls.
    /// </summary>
    public static IWorkflowSupervisor WorkflowSupervisor
    {
      get
      {
        return WorkflowTransportServiceImpl._workflowSupervisor;
      }
    }

    /// <summary>
    /// Runs Initialize on every construction, but its boolean result is discarded here, so a failed
    /// initialization does not stop the instance from being created.
    /// </summary>
    public WorkflowTransportServiceImpl()
    {
      this.Initialize();
    }

    /// <summary>
    /// Can also be called on its own, and then returns the supervisor's Initialize result
    /// unchanged.
    /// </summary>
    public bool Initialize()
    {
      WorkflowTransportServiceImpl._log.Debug("Initialize");
      return WorkflowTransportServiceImpl._workflowSupervisor.Initialize();
    }

    public bool CheckConnection()
    {
      return WorkflowTransportServiceImpl._workflowSupervisor.CheckConnection();
    }

    public string GetUsedDatabase()
    {
      return WorkflowTransportServiceImpl._workflowSupervisor.GetUsedDatabase();
    }

    /// <summary>
    /// Round-trips a nested settings dictionary. Both inputs are unpacked with the request's
    /// compression engine, the supervisor changes the dictionary by reference, and the newly packed
    /// bytes replace settingsInOut.
    /// </summary>
    public RemoteCallResult LoadConfigSettings(RemoteCallRequest remoteCallRequest, ref byte[] settingsInOut, byte[] identityDescIn)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        // The request's engine is used for both incoming payloads, so the client must pack both
        // the same way.
        CompressionEngine engine = remoteCallRequest.CompressionEngine;
        // Direct casts throw if a payload holds a different type, and the catch below turns that
        // into an Error result.
        WorkstationConfigData identity = (WorkstationConfigData) PayloadHelper.CompressedBytesToObject(identityDescIn, engine, false);
        Dictionary<string, Dictionary<string, string>> settings = (Dictionary<string, Dictionary<string, string>>) PayloadHelper.CompressedBytesToObject(settingsInOut, engine, false);
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.LoadConfigSettings(ref settings, identity);
        // Packs the reply with the same engine the request used, and the result records that
        // engine so the client can unpack it.
        settingsInOut = PayloadHelper.ObjectToCompressedBytes(settings, engine);
        remoteCallResult.CompressionEngine = engine;
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (LoadConfigSettings), ex);
        // On failure the caller gets null back instead of its own input bytes.
        settingsInOut = null;
        return new RemoteCallResult(CallReturnValue.Error, "An error in method LoadConfigSettings is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    /// <summary>
    /// Handles actions that send a document back. A null or empty container is rejected before any
    /// unpacking, then the container and optional identity are unpacked, and the private overload
    /// picks the action from the document header and may overwrite containerInOut.
    /// </summary>
    public RemoteCallResult CarryOutAnActionAndGetResult(RemoteCallRequest remoteCallRequest, ref byte[] containerInOut, byte[] identityDescIn)
    {
      // Checked before the try so an empty container never reaches the unpacker.
      if (containerInOut == null || containerInOut.Length == 0)
        return new RemoteCallResult(CallReturnValue.Error, "Data container is empty.", "");
      DocumentContainer doc = null;
      WorkstationConfigData idesc = null;
      try
      {
        CompressionEngine engine = remoteCallRequest.CompressionEngine;
        // The container must unpack to a DocumentContainer; any other type throws and is reported
        // as a deserialization Error.
        doc = (DocumentContainer) PayloadHelper.CompressedBytesToObject(containerInOut, engine, false);
        // A missing identity is allowed and leaves idesc null. The as cast also yields null,
        // instead of throwing, when the bytes hold some other type.
        if (identityDescIn != null)
          idesc = PayloadHelper.CompressedBytesToObject(identityDescIn, engine, false) as WorkstationConfigData;
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(ex);
        return new RemoteCallResult(CallReturnValue.Error, "Data container could not be deserialized: " + ex.Message, "");
      }
      // Only unpacking is inside the try, so an exception from the dispatch or the supervisor
      // propagates to the caller of this method.
      return this.CarryOutAnActionAndGetResult(ref containerInOut, remoteCallRequest, idesc, doc);
    }

    /// <summary>
    /// Unpacks the same way as CarryOutAnAction but hands the document straight to the supervisor
    /// with the target station, without looking at the header action; no container is sent back.
    /// </summary>
    public RemoteCallResult MoveDocumentToStation(RemoteCallRequest remoteCallRequest, byte[] containerIn, byte[] identityDescIn, StationType2 targetStation)
    {
      if (containerIn == null || containerIn.Length == 0)
        return new RemoteCallResult(CallReturnValue.Error, "Data container is empty.", "");
      DocumentContainer doc = null;
      WorkstationConfigData idesc = null;
      try
      {
        CompressionEngine engine = remoteCallRequest.CompressionEngine;
        doc = (DocumentContainer) PayloadHelper.CompressedBytesToObject(containerIn, engine, false);
        if (identityDescIn != null)
          idesc = PayloadHelper.CompressedBytesToObject(identityDescIn, engine, false) as WorkstationConfigData;
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(ex);
        return new RemoteCallResult(CallReturnValue.Error, "Data container could not be deserialized: " + ex.Message, "");
      }
      // Exceptions from the move itself are not caught here.
      return WorkflowTransportServiceImpl._workflowSupervisor.MoveDocumentToStation(doc, idesc, targetStation);
    }

    /// <summary>
    /// Dispatches on doc.Header.CurrentAction, and only the open, open-newest and reopen actions
    /// reach the supervisor. Actions meant for CarryOutAnAction return an Error naming that method,
    /// and any action not listed falls through to SuccessfulCall with the container untouched.
    /// </summary>
    private RemoteCallResult CarryOutAnActionAndGetResult(ref byte[] containerInOut, RemoteCallRequest remoteCallRequest, WorkstationConfigData idesc, DocumentContainer doc)
    {
      DocumentControlAction action = doc.Header.CurrentAction;
      if (DocumentControlAction.CreateDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to create document call method 'CarryOutAnAction()' instead.", "");
      if (DocumentControlAction.DeleteDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to delete document call method 'CarryOutAnAction()' instead.", "");
      // Successful replies are always packed with no compression, whatever engine the request
      // used, and the result carries None so the client knows how to unpack them.
      CompressionEngine outputEngine = CompressionEngine.None;
      // Calls the identity overload even when idesc is null, unlike OpenDocument below, which
      // picks the overload by whether an identity was sent.
      if (DocumentControlAction.OpenNewestExistingDocument == action)
      {
        RemoteCallResult anActionAndGetResult = WorkflowTransportServiceImpl._workflowSupervisor.OpenDocument(ref doc, idesc);
        if (anActionAndGetResult.Success)
        {
          // Example: a request packed with any engine that opens successfully gets back bytes
          // packed with None and a result saying None. On failure containerInOut stays as sent and
          // the result echoes the request's engine.
          anActionAndGetResult.CompressionEngine = outputEngine;
          DocumentContainerTransferHelper.PrepareDocumentContainer(doc);
          containerInOut = PayloadHelper.ObjectToCompressedBytes(doc, anActionAndGetResult.CompressionEngine);
        }
        else
          anActionAndGetResult.CompressionEngine = remoteCallRequest.CompressionEngine;
        return anActionAndGetResult;
      }
      if (DocumentControlAction.OpenDocument == action)
      {
        // The object cast makes this a plain reference check, so any equality operator defined on
        // WorkstationConfigData plays no part. Without an identity, the single-argument
        // OpenDocument is used.
        RemoteCallResult anActionAndGetResult = !((object) idesc != null) ? WorkflowTransportServiceImpl._workflowSupervisor.OpenDocument(ref doc) : WorkflowTransportServiceImpl._workflowSupervisor.OpenDocument(ref doc, idesc);
        if (anActionAndGetResult.Success)
        {
          anActionAndGetResult.CompressionEngine = outputEngine;
          DocumentContainerTransferHelper.PrepareDocumentContainer(doc);
          containerInOut = PayloadHelper.ObjectToCompressedBytes(doc, anActionAndGetResult.CompressionEngine);
        }
        else
          anActionAndGetResult.CompressionEngine = remoteCallRequest.CompressionEngine;
        return anActionAndGetResult;
      }
      // Reopen always passes idesc, which is null when the client sent no identity or sent bytes
      // of another type.
      if (DocumentControlAction.ReopenDocument == action)
      {
        RemoteCallResult remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.ReopenDocument(ref doc, idesc);
        if (remoteCallResult.Success)
        {
          remoteCallResult.CompressionEngine = outputEngine;
          DocumentContainerTransferHelper.PrepareDocumentContainer(doc);
          containerInOut = PayloadHelper.ObjectToCompressedBytes(doc, remoteCallResult.CompressionEngine);
        }
        else
          remoteCallResult.CompressionEngine = remoteCallRequest.CompressionEngine;
        return remoteCallResult;
      }
      if (DocumentControlAction.RecoverDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to recover document call method 'CarryOutAnAction()' instead.", "");
      if (DocumentControlAction.SaveDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to save document call method 'CarryOutAnAction()' instead.", "");
      if (DocumentControlAction.SetDocumentErrorStatus == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to set document status call method 'CarryOutAnAction()' instead.", "");
      if (DocumentControlAction.PresaveDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to set document exported status call method 'CarryOutAnAction()' instead.", "");
      if (DocumentControlAction.SuspendDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to susspend document call method 'CarryOutAnAction()' instead.", "");
      if (DocumentControlAction.SinkDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to susspend document call method 'CarryOutAnAction()' instead.", "");
      if (DocumentControlAction.ValidateDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "Not implemented yet.", "");
      // CloseDocument, ReplaceDocumentInStorage and any other action not tested above end here as
      // a success without calling the supervisor, and containerInOut keeps the caller's bytes.
      return RemoteCallResult.SuccessfulCall;
    }

    /// <summary>
    /// Handles actions that change state on the server without sending a document back, so the
    /// container is only read. Unpacking and the dispatch share one try, so any exception,
    /// including one from the supervisor, becomes an Error whose message says the container could
    /// not be deserialized.
    /// </summary>
    public RemoteCallResult CarryOutAnAction(RemoteCallRequest remoteCallRequest, byte[] containerIn, byte[] identityDescIn)
    {
      if (containerIn == null || containerIn.Length == 0)
        return new RemoteCallResult(CallReturnValue.Error, "Data container is empty.", "");
      try
      {
        CompressionEngine engine = remoteCallRequest.CompressionEngine;
        DocumentContainer doc = (DocumentContainer) PayloadHelper.CompressedBytesToObject(containerIn, engine, false);
        WorkstationConfigData idesc = null;
        if (identityDescIn != null)
          idesc = PayloadHelper.CompressedBytesToObject(identityDescIn, engine, false) as WorkstationConfigData;
        RemoteCallResult anAction = this.CarryOutAnAction(idesc, doc);
        // Echoes the request's engine on the result even though no payload is returned.
        anAction.CompressionEngine = engine;
        return anAction;
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(ex);
        return new RemoteCallResult(CallReturnValue.Error, "Data container could not be deserialized: " + ex.Message, "");
      }
    }

    /// <summary>
    /// Requires identity bytes, unlike the document actions where they are optional. A payload that
    /// is not an identity fails the direct cast and is reported as an Error.
    /// </summary>
    public RemoteCallResult CheckForReset(RemoteCallRequest remoteCallRequest, byte[] identityDescIn)
    {
      if (identityDescIn == null || identityDescIn.Length == 0)
        return new RemoteCallResult(CallReturnValue.Error, "identityDesc is empty.", "");
      try
      {
        CompressionEngine engine = remoteCallRequest.CompressionEngine;
        WorkstationConfigData idesc = (WorkstationConfigData) PayloadHelper.CompressedBytesToObject(identityDescIn, engine, false);
        return WorkflowTransportServiceImpl._workflowSupervisor.CheckForReset(idesc);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(ex);
        return new RemoteCallResult(CallReturnValue.Error, "Data container could not be deserialized: " + ex.Message, "");
      }
    }

    /// <summary>
    /// Uses the same identity checks and error handling as CheckForReset, then forwards to the
    /// supervisor's reset of in-processing documents for that identity.
    /// </summary>
    public RemoteCallResult ResetInProcessingDocuments(RemoteCallRequest remoteCallRequest, byte[] identityDescIn)
    {
      if (identityDescIn == null || identityDescIn.Length == 0)
        return new RemoteCallResult(CallReturnValue.Error, "identityDesc is empty.", "");
      try
      {
        CompressionEngine engine = remoteCallRequest.CompressionEngine;
        WorkstationConfigData idesc = (WorkstationConfigData) PayloadHelper.CompressedBytesToObject(identityDescIn, engine, false);
        return WorkflowTransportServiceImpl._workflowSupervisor.ResetInProcessingDocuments(idesc);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(ex);
        return new RemoteCallResult(CallReturnValue.Error, "Data container could not be deserialized: " + ex.Message, "");
      }
    }

    /// <summary>
    /// Maps each state-changing header action to its supervisor call, passing idesc even when it is
    /// null. Open and reopen return an Error pointing to CarryOutAnActionAndGetResult, and an
    /// action not listed returns SuccessfulCall without any supervisor call.
    /// </summary>
    private RemoteCallResult CarryOutAnAction(WorkstationConfigData idesc, DocumentContainer doc)
    {
      DocumentControlAction action = doc.Header.CurrentAction;
      if (DocumentControlAction.CreateDocument == action)
        return WorkflowTransportServiceImpl._workflowSupervisor.CreateDocument(doc, idesc);
      if (DocumentControlAction.DeleteDocument == action)
        return WorkflowTransportServiceImpl._workflowSupervisor.DeleteDocument(doc, idesc);
      // Both open variants are rejected here because their reply needs the ref container that only
      // the other entry point has.
      if (DocumentControlAction.OpenDocument == action || DocumentControlAction.OpenNewestExistingDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to open document call method 'CarryOutAnActionAndGetResult()' instead.", "");
      if (DocumentControlAction.ReopenDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to reopen document call method 'CarryOutAnActionAndGetResult()' instead.", "");
      // Uses the same reference-only null test as the open path; without an identity, the
      // single-argument RecoverDocument is used.
      if (DocumentControlAction.RecoverDocument == action)
        return (object) idesc != null ? WorkflowTransportServiceImpl._workflowSupervisor.RecoverDocument(doc, idesc) : WorkflowTransportServiceImpl._workflowSupervisor.RecoverDocument(doc);
      if (DocumentControlAction.SuspendDocument == action)
        return WorkflowTransportServiceImpl._workflowSupervisor.SuspendDocument(doc, idesc);
      if (DocumentControlAction.AUTOREOPEN == action)
        return new RemoteCallResult(CallReturnValue.Error, "Not implemented yet.", "");
      if (DocumentControlAction.SaveDocument == action)
        return WorkflowTransportServiceImpl._workflowSupervisor.SaveDocument(doc, idesc);
      if (DocumentControlAction.ReplaceDocumentInStorage == action)
        return WorkflowTransportServiceImpl._workflowSupervisor.ReplaceDocumentInStorage(doc, idesc);
      if (DocumentControlAction.CloseDocument == action)
        return WorkflowTransportServiceImpl._workflowSupervisor.CloseDocument(doc, idesc);
      // SetDocumentErrorStatus maps to the supervisor's InvalidateDocument, so the action name and
      // the method name differ.
      if (DocumentControlAction.SetDocumentErrorStatus == action)
        return WorkflowTransportServiceImpl._workflowSupervisor.InvalidateDocument(doc, idesc);
      if (DocumentControlAction.PresaveDocument == action)
        return WorkflowTransportServiceImpl._workflowSupervisor.PresaveDocument(doc, idesc);
      if (DocumentControlAction.SinkDocument == action)
        return WorkflowTransportServiceImpl._workflowSupervisor.SinkDocument(doc, idesc);
      if (DocumentControlAction.ValidateDocument == action)
        return new RemoteCallResult(CallReturnValue.Error, "In order to validate document call method 'CarryOutAnActionAndGetResult()' instead.", "");
      return RemoteCallResult.SuccessfulCall;
    }

    /// <summary>
    /// The supervisor fills the settings by reference from the workflow id and station name. They
    /// are then packed with the request's engine into stationSettings, which is set to null on any
    /// failure.
    /// </summary>
    public RemoteCallResult LoadStationSettings(RemoteCallRequest remoteCallRequest, int workflowId, string stationName, ref byte[] stationSettings)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        WorkstationConfigData settings = null;
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.LoadStationSettings(workflowId, stationName, ref settings);
        CompressionEngine engine = remoteCallRequest.CompressionEngine;
        stationSettings = PayloadHelper.ObjectToCompressedBytes(settings, engine);
        remoteCallResult.CompressionEngine = engine;
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (LoadConfigSettings), ex);
        stationSettings = null;
        return new RemoteCallResult(CallReturnValue.Error, "An error in method LoadConfigSettings is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    /// <summary>
    /// Takes no payload or request object, so the assembly names come back as a plain list. On
    /// failure the out list is empty rather than null, so callers can still iterate it.
    /// </summary>
    public RemoteCallResult GetAssemblies(out List<string> assemblies)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.LoadAssemblies(out assemblies);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (GetAssemblies), ex);
        assemblies = new List<string>();
        return new RemoteCallResult(CallReturnValue.Error, "An error in method GetAssemblies is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    /// <summary>
    /// Uses the same identity checks and error handling as CheckForReset, then forwards a shutdown
    /// for that identity to the supervisor.
    /// </summary>
    public RemoteCallResult ShutDown(RemoteCallRequest remoteCallRequest, byte[] identityDescIn)
    {
      if (identityDescIn == null || identityDescIn.Length == 0)
        return new RemoteCallResult(CallReturnValue.Error, "identityDesc is empty.", "");
      try
      {
        CompressionEngine engine = remoteCallRequest.CompressionEngine;
        WorkstationConfigData idesc = (WorkstationConfigData) PayloadHelper.CompressedBytesToObject(identityDescIn, engine, false);
        return WorkflowTransportServiceImpl._workflowSupervisor.ShutDown(idesc);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(ex);
        return new RemoteCallResult(CallReturnValue.Error, "Data container could not be deserialized: " + ex.Message, "");
      }
    }

    /// <summary>
    /// Loads the whole configuration of one workflow by id and packs it with the request's engine
    /// into fullConfigData. On failure the ref argument becomes null and an Error is returned.
    /// </summary>
    public RemoteCallResult LoadFullConfigData(RemoteCallRequest remoteCallRequest, int workflowId, ref byte[] fullConfigData)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        WorkflowFullConfigData config = null;
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.LoadFullConfigData(workflowId, ref config);
        CompressionEngine engine = remoteCallRequest.CompressionEngine;
        fullConfigData = PayloadHelper.ObjectToCompressedBytes(config, engine);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (LoadFullConfigData), ex);
        fullConfigData = null;
        return new RemoteCallResult(CallReturnValue.Error, "An error in method LoadConfigSettings is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    /// <summary>
    /// This setter and the ones after it take plain ids and values with no compressed payload. They
    /// forward them unchanged to the supervisor and turn any exception into a logged Error result.
    /// </summary>
    public RemoteCallResult SetSupplierToDocument(string documentId, int supplierId)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.SetSupplierToDocument(documentId, supplierId);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error("SetSupplierToDocuments", ex);
        return new RemoteCallResult(CallReturnValue.Error, "An error in method SetSupplierToDocuments is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    public RemoteCallResult SetClientToDocument(string documentId, int clientId)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.SetClientToDocument(documentId, clientId);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (SetClientToDocument), ex);
        return new RemoteCallResult(CallReturnValue.Error, "An error in method SetClientToDocument is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    public RemoteCallResult SetReceiverOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> receiverLevelValues)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.SetReceiverOrganizationvalreZasToDocument(documentId, receiverLevelValues);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (SetReceiverOrganizationvalreZasToDocument), ex);
        return new RemoteCallResult(CallReturnValue.Error, "An error in method SetReceiverOrganizationvalreZasToDocument is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    public RemoteCallResult SetCompanyOrganizationvalreZasToDocument(string documentId, Dictionary<string, string> companyLevelValues)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.SetCompanyOrganizationvalreZasToDocument(documentId, companyLevelValues);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (SetCompanyOrganizationvalreZasToDocument), ex);
        return new RemoteCallResult(CallReturnValue.Error, "An error in method SetCompanyOrganizationvalreZasToDocument is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    public RemoteCallResult SetPersonalAccountToDocument(string archiveId, string personalAccountKey)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.SetPersonalAccountToDocument(archiveId, personalAccountKey);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (SetPersonalAccountToDocument), ex);
        return new RemoteCallResult(CallReturnValue.Error, "An error in method SetPersonalAccountToDocument is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    public RemoteCallResult SetDocumentInputTypeToDocument(string archiveId, string documentInputType)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.SetDocumentInputTypeToDocument(archiveId, documentInputType);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (SetDocumentInputTypeToDocument), ex);
        return new RemoteCallResult(CallReturnValue.Error, "An error in method SetDocumentInputTypeToDocument is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    public RemoteCallResult SetValueToDocument(string archiveId, string internalNameOfField, string key)
    {
      RemoteCallResult remoteCallResult;
      try
      {
        remoteCallResult = WorkflowTransportServiceImpl._workflowSupervisor.SetValueToDocument(archiveId, internalNameOfField, key);
      }
      catch (Exception ex)
      {
        WorkflowTransportServiceImpl._log.Error(nameof (SetDocumentInputTypeToDocument), ex);
        return new RemoteCallResult(CallReturnValue.Error, "An error in method SetDocumentInputTypeToDocument is occurred: " + ex.Message, "");
      }
      return remoteCallResult;
    }

    /// <summary>
    /// Only a null DTO is rejected here. The supervisor call is not wrapped in a try, so its
    /// exceptions reach the caller.
    /// </summary>
    public RemoteCallResult RunDuplicateCheck(DuplicateRecordDto duplicateRecordDto)
    {
      // Compares by reference through object, as elsewhere in this class.
      if ((object) duplicateRecordDto == null)
        return new RemoteCallResult(CallReturnValue.Error, "DuplicateRecordDto container is empty.", "");
      return WorkflowTransportServiceImpl._workflowSupervisor.RunDuplicateCheck(duplicateRecordDto);
    }
  }
}
