/*
 * Serves workstation requests on the workflow server: lowering a document's priority ("sinking"
 * it), moving it to another station, validating data, reporting reset needs, registering and
 * removing active workstations, loading configuration and assigning a client to a document. Most
 * operations create a fresh query object through CreateSupervisorSqlQueries and resolve services
 * from the IoC kernel on each call. Workstations poll CheckForReset, which records the station in
 * the health monitor and then asks ShouldClientReset. That method also runs throttled database
 * checks that track configuration changes and unlock documents stuck in processing. Depending on
 * the method, failures become Error results with LastError set, or are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Domain.Entities.Workflow;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Logging;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Core.Validation;
using IoC = valreza.AF.Common.IoC_Kernel.Kernel;

namespace valreza.Workflow.Supervisor
{
  /// <summary>
  /// Stellt alle Ressourcen für die Steuerung des Workflows auf Serverseite zur Verfügung.
  /// </summary>
  public partial class WorkflowSupervisorImpl : WorkflowSupervisorBase
  {
    /// <summary>
    /// Pushes the document behind every other document of the calling station's processing step by
    /// raising its priority values, then offers it for selection again. Returns ResetClient when a
    /// reset is due, Error when the document is locked elsewhere or already lowest, otherwise
    /// success.
    /// </summary>
    public override RemoteCallResult SinkDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
    {
      if (docIn == null) throw new ArgumentNullException("docIn");
      if (identityDescIn == null) throw new ArgumentNullException("identityDescIn");

      if (_log.IsDebugEnabled) _log.DebugFormat("SinkDocument");

      // The && short-circuits, so ShouldClientReset (with its ping and database checks) runs only
      // when CheckForClientReset accepts the document. On a reset, nothing is written for the
      // document.
      if (CheckForClientReset(docIn) && ShouldClientReset(identityDescIn))
      {
        var remoteCallResult = new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");
        return remoteCallResult;
      }

      string docId = docIn.Header.DocumentId.ToString();
      // Dokument nur umpriorisieren wenn es nicht in Bearbeitung ist
      try
      {
        int lockValue = -1;
        var sqlQueries = CreateSupervisorSqlQueries();
        // A lock value above 1 means more than one station holds the document, and sinking is
        // refused. Values 0 and 1 pass.
        sqlQueries.GetLockValue(docId, "SinkDocument", out lockValue);

        if (lockValue > 1)
        {
          string msg = "Document can not be sank: it's locked at more as one stations";
          return new RemoteCallResult(CallReturnValue.Error, msg, docId);
        }

        int prio1; // Workflow-Priorität
        int prio2; // Dokumentenart-Priorität
        sqlQueries.GetPrioValues(docId, "SinkDocument", out prio1, out prio2);

        // Both the workflow priority and the document-type priority are already at their maximum,
        // so there is no lower place to move to.
        if ((prio1 >= DocumentContainer.PRIO1_MAX) && (prio2 >= DocumentContainer.PRIO2_MAX))
        {
          string msg = "Document can not be sank: it has already the lowest priority.";
          return new RemoteCallResult(CallReturnValue.Error, msg, docId);
        }

        // The new prio2 is one past the highest prio2 currently used at this processing step, so
        // the document sorts after all of them. Example: if the highest is PRIO2_MAX, prio2
        // becomes PRIO2_MAX + 1, which triggers the overflow branch below.
        prio2 = sqlQueries.GetMaxPrio2(identityDescIn.ProcessingStep) + 1;
        if (prio2 > DocumentContainer.PRIO2_MAX)
        {
          if (prio1 >= DocumentContainer.PRIO2_MAX)
          {
            string msg = "Document can not be sank: it has already the lowest priority.";
            return new RemoteCallResult(CallReturnValue.Error, msg, docId);
          }

          // Overflow into the next workflow-priority band: prio1 rises by one and prio2 restarts
          // at PRIO2_MIN.
          prio1++;
          prio2 = DocumentContainer.PRIO2_MIN;
        }

        // The lock is released to 0 so any station can pick the document again.
        lockValue = 0;
        if (lockValue > 0) lockValue--;

        // Writes the lock, the status Ready, the station's processing step and the new
        // priorities in a single call, so the document is offered for selection again.
        sqlQueries.SetAllDispatcherValuesAndPrios(docId, lockValue,
                                                  valreza.Workflow.Core.DocumentStatus.Ready,
                                                  identityDescIn.ProcessingStep, prio1, prio2, "SinkDocument");
        return new RemoteCallResult();
      }
      catch (Exception ex)
      {
        // Every failure is logged, kept in LastError, raised to the optional logger and returned
        // as an Error result carrying the document id, so the caller never sees the exception.
        if (_log.IsErrorEnabled) _log.Error("Unerwarteter Fehler bei der Umpriorisierung", ex);

        LastError = ex;

        if (_logger != null)
        {
          _logger.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message,
                                                      LogMessageType.Error,
                                                      "",
                                                      "SinkDocument",
                                                      ""));
        }

        string msg = "Document can not be sank because of unexpected error.";
        return new RemoteCallResult(CallReturnValue.Error, msg, docId);
      }
    }

    /// <summary>
    /// Sends the document to the processing step configured for the target station type. docIn is
    /// dereferenced before the try block, so a null argument surfaces as an exception rather than
    /// as an Error result.
    /// </summary>
    public override RemoteCallResult MoveDocumentToStation(DocumentContainer docIn,
                                                         WorkstationConfigData identityDescIn,
                                                         StationType2 targetStation)
    {
      string docId = docIn.Header.DocumentId.ToString();
      string context = "MoveDocumentToStation";
      try
      {
        var sqlQueries = CreateSupervisorSqlQueries();
        int dest = sqlQueries.GetProcessingStep4StationType(identityDescIn, targetStation);
        // A step of 0 or less means no station of that type is configured. The exception is caught
        // below, so the caller gets the generic message, while the station-specific text goes only
        // to the log and LastError.
        if (dest <= 0)
        {
          string msg = "Keine Station für " + targetStation + " gefunden!";
          throw new OperationCanceledException(msg);
        }

        // Only the next step is written; the lock and status stay as they are.
        sqlQueries.SetNextStep(docId, dest);
        return new RemoteCallResult();
      }
      catch (Exception ex)
      {
        if (_log.IsErrorEnabled) _log.Error("Unerwarteter Fehler beim Verschieben des Dokuments in eine andere Station", ex);

        LastError = ex;
        if (_logger != null)
        {
          _logger.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message,
                                                      LogMessageType.Error,
                                                      "",
                                                      context,
                                                      ""));
        }

        string msg = "Document can not be moved because of unexpected error.";
        return new RemoteCallResult(CallReturnValue.Error, msg, docId);
      }
    }

    /// <summary>
    /// Delegates to _validator. Any exception turns into a failed ValidationResult carrying the
    /// exception message and is stored in LastError.
    /// </summary>
    public override ValidationResult ValidateData(ValidationContext contextIn,
                                                  WorkstationConfigData identityDescIn)
    {
      if (_log.IsDebugEnabled) _log.DebugFormat("ValidateData");

      try
      {
        return _validator.Validate(contextIn);
      }
      catch (Exception ex)
      {
        LastError = ex;
        return new ValidationResult(false, ex.Message);
      }
    }

    /// <summary>
    /// Polled by workstations: it first records the station as active, then reports ResetClient
    /// when its configuration settings have changed. Exceptions are logged and rethrown to the
    /// remote caller.
    /// </summary>
    public override RemoteCallResult CheckForReset(WorkstationConfigData identityDescIn)
    {
      if (identityDescIn == null) throw new ArgumentNullException("identityDescIn");

      try
      {
        SetWorkStationActive(identityDescIn);
        RemoteCallResult remoteCallResult;
        if (ShouldClientReset(identityDescIn))
        {
          remoteCallResult = new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");
        }
        else
        {
          remoteCallResult = RemoteCallResult.SuccessfulCall;
        }
        return remoteCallResult;
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Inserts or refreshes the health-monitor record of the calling workstation. Stations with a
    /// processing step of 0 or less are not recorded.
    /// </summary>
    private static void SetWorkStationActive(WorkstationConfigData identityDescIn)
    {
      if (identityDescIn.ProcessingStep <= 0)
        return;

      try
      {
        var healthService = IoC.Instance.Get<IHealthMonitorService>();

        List<ActiveWorkstation> workStationConfigsByStationId =
          healthService.GetWorkStationConfigsByStationId(identityDescIn.IdAsInt);
        // No record exists yet for this station id, so a new one is inserted.
        if (workStationConfigsByStationId == null || workStationConfigsByStationId.Count == 0)
        {
          var station = new ActiveWorkstation();
          UpdateByIdentity(identityDescIn, station);
          healthService.Insert(station);
        }
        else
        {
          // Records are matched by comparing WorkstationId as text with the identity's Id. Every
          // match is refreshed; if none matches, a new record is inserted.
          var stations =
            workStationConfigsByStationId.Where(x => x.WorkstationId.ToString() == identityDescIn.Id).ToList();
          if (stations.Any())
          {
            foreach (var station in stations)
            {
              UpdateByIdentity(identityDescIn, station);
              healthService.Update(station);
            }
          }
          else
          {
            var station = new ActiveWorkstation();
            UpdateByIdentity(identityDescIn, station);
            healthService.Insert(station);
          }
        }
      }
      catch (System.Data.SqlClient.SqlException x)
      {
        _log.Error(x);
        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(15));
      }
    }

    private static void UpdateByIdentity(WorkstationConfigData identityDescIn,
                                         ActiveWorkstation station)
    {
      // int.Parse throws FormatException for a non-numeric Id. Because that is not a SqlException,
      // it escapes SetWorkStationActive and CheckForReset rethrows it.
      station.WorkstationId = int.Parse(identityDescIn.Id);
      // Local time of the latest check-in, refreshed on every poll that reaches this method.
      station.LastChangeOn = DateTime.Now;
      station.ComputerName = identityDescIn.Computer;
      station.ProcessingStep = identityDescIn.ProcessingStep;
    }

    /// <summary>
    /// Only releases the lock: the empty tracking id makes the overload skip the tracking update.
    /// </summary>
    private void CleanUp(string docIdIn)
    {
      CleanUp(docIdIn, string.Empty);
    }

    /// <summary>
    /// After a failed action: gives the document free again (lock 0, status unchanged) and ends
    /// its tracking entry, when there is one. Runs inside the callers' catch blocks, so it logs
    /// and swallows its own errors.
    /// </summary>
    private void CleanUp(string docIdIn, string trackingIdIn)
    {
      try
      {
        if (!string.IsNullOrEmpty(docIdIn))
          CreateSupervisorSqlQueries().SetLockValue(docIdIn, 0, "CleanUp");

        // A tracking id equal to Guid.Empty's text counts as "no tracking entry" and is skipped
        // just like an empty one.
        if (!string.IsNullOrEmpty(trackingIdIn) && trackingIdIn != Guid.Empty.ToString())
          UpdateTrackingEntry(trackingIdIn, docIdIn, string.Empty, string.Empty, DateTime.Now, "CleanUp");
      }
      catch (Exception ex)
      {
        _log.Error("CleanUp " + docIdIn, ex);
      }
    }

    /// <summary>
    /// Decides whether the station must reload: it pings, runs the throttled database checks, then
    /// compares the station against the last known configuration change time.
    /// </summary>
    private bool ShouldClientReset(WorkstationConfigData identityDescriptor)
    {
      if (identityDescriptor == null)
        throw new ArgumentNullException("identityDescriptor");

      try
      {
        OnStationPing(identityDescriptor);
        CheckDatabaseForChanges();
        return _lastClientConfigSettingsLoad.HasConfigSettingsChanged(identityDescriptor);
      }
      catch (System.Data.SqlClient.SqlException x)
      {
        // Database errors yield false after a 15-second pause, so an unreachable database never
        // forces stations to reset. All other exceptions are rethrown.
        _log.Error(x.Message);
        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(15));
        return false;
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Two independent throttled checks that share the timestamp fields _lastLtDbCheck and
    /// _lastWfDbCheck. Each check runs only once its interval has passed since the previous run.
    /// </summary>
    private void CheckDatabaseForChanges()
    {
      // Runs at most every 5 seconds. The timestamp is set before the query, so a failing query is
      // not retried until the next interval.
      if (_lastLtDbCheck.AddSeconds(5) < DateTime.Now)
      {
        _lastLtDbCheck = DateTime.Now;
        var timestampService = IoC.Instance.Get<ILastChangeOnService>();
        var lastChangeOn = timestampService.GetLastChangeOn();
        _log.DebugFormat("lastChangeOn: {0}", lastChangeOn);

        // LastConfigSettingsChange only moves forward. A newer database timestamp is what later
        // makes HasConfigSettingsChanged report a change to stations.
        if (_lastClientConfigSettingsLoad.LastConfigSettingsChange < lastChangeOn)
        {
          _log.DebugFormat("Config has been changed: {0} < {1}", _lastClientConfigSettingsLoad.LastConfigSettingsChange,
                           lastChangeOn);
          _lastClientConfigSettingsLoad.LastConfigSettingsChange = lastChangeOn;
        }
      }

      // Runs at most every 5 minutes, and only when profiles are loaded.
      if (_lastWfDbCheck.AddMinutes(5) < DateTime.Now)
      {
        _lastWfDbCheck = DateTime.Now;
        if (_profiles.Any())
        {
          // Takes the largest value across all profiles; a profile without the setting counts as
          // 60. Example: profiles with 30 and with no setting give 60.
          int maxAgeInMinutesForProcessingDocuments =
            _profiles.Max(x => x.GetCustomSettingValue(ProfileCustomSettingConstants.Workflow_MaxAgeInMinutesForProcessingDocuments, 60));

          _log.DebugFormat("MaxAgeInMinutesForProcessingDocuments: {0}", maxAgeInMinutesForProcessingDocuments);

          // A value of 5 minutes or less disables the automatic unlock.
          if (maxAgeInMinutesForProcessingDocuments > 5)
          {
            var sqlQueries = CreateSupervisorSqlQueries();

            // Cutoff time: with 60 minutes at time T, documents that have been in processing since
            // before T minus 60 minutes are reset.
            var dateTimeFrom = DateTime.Now.AddMinutes(maxAgeInMinutesForProcessingDocuments*-1);
            _log.InfoFormat(
              "Unlock Document that are in Processing since {0} ({1} Minutes)", dateTimeFrom,
              maxAgeInMinutesForProcessingDocuments);

            int result = sqlQueries.ResetInProcessingDocumentsByDateTime(dateTimeFrom, true);
            if (result > 0)
            {
              _log.WarnFormat("Unlocked: {0} Documents by Date", result);
            }
          }
          else
          {
            _log.InfoFormat(
              "MaxAgeInMinutesForProcessingDocuments: {0} (Disabled)", maxAgeInMinutesForProcessingDocuments);
          }
        }
      }
    }

    /// <summary>
    /// Queues the unlock on the thread pool and returns success at once. The number of unlocked
    /// documents and any error only reach the log, never the caller.
    /// </summary>
    public override RemoteCallResult ResetInProcessingDocuments(WorkstationConfigData identityDescriptor)
    {
      ThreadPool.QueueUserWorkItem(c =>
        {
          try
          {
            var sqlQueries = CreateSupervisorSqlQueries();
            int result = sqlQueries.ResetInProcessingDocuments(identityDescriptor);
            _log.InfoFormat("Unlocked: {0} Documents", result);
          }
          catch (Exception ex)
          {
            _log.Error(ex);
          }
        });

      RemoteCallResult remoteCallResult = RemoteCallResult.SuccessfulCall;
      return remoteCallResult;
    }

    /// <summary>
    /// Writes a time-log entry for the document under the given context. Null arguments throw, but
    /// every later failure is logged and swallowed, so time logging never breaks the calling
    /// operation.
    /// </summary>
    private void CreateTimeLogEntry(DocumentContainer documentContainer, WorkstationConfigData identityDescriptor, string context)
    {
      if (documentContainer == null) throw new ArgumentNullException("documentContainer");
      if (identityDescriptor == null) throw new ArgumentNullException("identityDescriptor");

      if (_log.IsDebugEnabled) _log.DebugFormat("CreateTimeLogEntry");

      try
      {
        if (documentContainer.Header.DocumentIdIsEmpty)
        {
          _log.WarnFormat("{0}: !DocumentIdIsEmpty!", context);
        }
        else
        {
          _log.InfoFormat("{0}: {1}", context, documentContainer.Header.DocumentId);
        }

        var convert = new TimeLogActionTypeConverter();
        // The action type is derived from the station's processing step together with the loaded
        // workflow configuration.
        TimeLogActionType actionType = convert.Create(identityDescriptor.ProcessingStep, WorkflowFullConfigData);
        var entry = new TimeLogEntry
          {
            ActionType = actionType,
            ArchiveId = documentContainer.Header.DocumentId.ToString(),
            TimeStamp = DateTime.Now,
            Context = context
        };
        var timeLogService = IoC.Instance.Get<ITimeLogService>();
        timeLogService.Insert(entry);
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }
    }

    /// <summary>
    /// Replaces stationSettings only when configuration data exists for the workflow; otherwise the
    /// caller's value stays unchanged. Success is returned in both cases.
    /// </summary>
    public override RemoteCallResult LoadStationSettings(int workflowId,
                                                         string stationName,
                                                         ref WorkstationConfigData stationSettings)
    {
      var dbQueries = CreateSupervisorSqlQueries();
      WorkflowFullConfigData result = dbQueries.GetWorkflowConfigData(workflowId.ToString());
      if (result != null)
      {
        stationSettings = result.GetConfigData(stationName);
      }

      RemoteCallResult retVal = RemoteCallResult.SuccessfulCall;
      return retVal;
    }

    /// <summary>
    /// Fills the assembly list from the database and always reports success; query exceptions
    /// propagate to the caller.
    /// </summary>
    public override RemoteCallResult LoadAssemblies(out List<string> assemblies)
    {
      var dbQueries = CreateSupervisorSqlQueries();
      assemblies = dbQueries.GetAssemblies();

      RemoteCallResult retVal = RemoteCallResult.SuccessfulCall;
      return retVal;
    }

    /// <summary>
    /// Removes every health-monitor record with the station's id, with no WorkstationId filter
    /// unlike SetWorkStationActive, then clears the local file cache. Exceptions are logged and
    /// rethrown.
    /// </summary>
    public override RemoteCallResult ShutDown(WorkstationConfigData identityDescIn)
    {
      if (identityDescIn == null) throw new ArgumentNullException("identityDescIn");

      try
      {
        var healthMonitorService = IoC.Instance.Get<IHealthMonitorService>();
        List<ActiveWorkstation> workStationConfigsByStationId =
             healthMonitorService.GetWorkStationConfigsByStationId(
                 identityDescIn.IdAsInt);

        if (workStationConfigsByStationId != null)
        {
          foreach (ActiveWorkstation station in workStationConfigsByStationId)
          {
            healthMonitorService.Delete(station);
          }
        }

        CaptureThisPathHelper.CleanUpFileCache(false);

        RemoteCallResult remoteCallResult = RemoteCallResult.SuccessfulCall;

        return remoteCallResult;
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Overwrites fullConfigData with whatever the query returns and reports success regardless of
    /// the result.
    /// </summary>
    public override RemoteCallResult LoadFullConfigData(int workflowId, ref WorkflowFullConfigData fullConfigData)
    {
      var dbQueries = CreateSupervisorSqlQueries();
      fullConfigData = dbQueries.GetWorkflowConfigData(workflowId.ToString());

      RemoteCallResult retValue = RemoteCallResult.SuccessfulCall;
      return retValue;
    }

    public override CompressionEngine GetCompressionEngine()
    {
      return PayloadHelper.GetDefault();
    }

    /// <summary>
    /// Assigns a client to a document and recomputes the client-dependent company fields. It writes
    /// them to the document, its completion values and its containers, and returns "key=value;"
    /// pairs for the company organization field.
    /// </summary>
    public override RemoteCallResult SetClientToDocument(string documentId, int clientId)
    {
      IDocumentService documentService = IoC.Instance.Get<IDocumentService>();
      ISupervisorSqlQueries sqlQueries = CreateSupervisorSqlQueries();

      Document doc = documentService.GetById(documentId);
      if (doc == null)
      {
        // A missing document throws before the try block, so the caller gets an exception instead
        // of an Error result, and the finally block does not run.
        throw new Exception();
      }

      // The original lock is kept so the finally block can restore it whatever happens.
      int lockValue = doc.Lock;

      try
      {
        // With lock 0, the current lock and status are written back through SetStatusAndLockValue
        // before any change.
        if (lockValue == 0)
        {
          sqlQueries.SetStatusAndLockValue(documentId, lockValue, (Workflow.Core.DocumentStatus)doc.Status);
        }

        string externalClientNumber = null;
        valreza.Learning.Domain.Entities.Addresses.Clients.Client client = null;
        // A clientId of 0 or less skips the lookup and leaves client null.
        if (clientId > 0)
        {
          var clientService = IoC.Instance.Get<IClientService>();
          client = clientService.Get(clientId);
        }

        if (client != null)
        {
          externalClientNumber = client.ExternalNumber;
        }

        // Normalizes the id used from here on. Example: clientId 0 or an id with no client both
        // become NonClientId, which is then stored in doc.ClientId.
        clientId = client?.Id ?? valreza.Learning.Domain.Entities.Addresses.Clients.Client.NonClientId;

        var fieldService = IoC.Instance.Get<IFieldService>();
        var valueListService = IoC.Instance.Get<IValueListService>();
        var messageDetailFields = new Dictionary<valreza.Learning.Domain.Entities.Recognition.Field, string>();
        var valueRows = new Dictionary<valreza.Learning.Domain.Entities.Recognition.Field, IValueRow>();
        var fieldNameValues = new Dictionary<string, string>();

        valreza.Learning.Domain.Entities.Recognition.Field externalClientNumberField =
          fieldService.GetFieldByInternalName("ExternalClientNumber");
        // The external client number field is always set, to null when there is no client.
        messageDetailFields[externalClientNumberField] = externalClientNumber;

        valreza.Learning.Domain.Entities.Recognition.Field companyOrganizationvalreZa3Field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
        IValueRow companyOrganizationvalreZa3ValueRow = GetValueRowForCompanyField(externalClientNumber, clientId, companyOrganizationvalreZa3Field, valueListService);
        if (companyOrganizationvalreZa3ValueRow != null)
        {
          messageDetailFields[companyOrganizationvalreZa3Field] = companyOrganizationvalreZa3ValueRow.Key;
          valueRows[companyOrganizationvalreZa3Field] = companyOrganizationvalreZa3ValueRow;
          doc.CompanyOrganizationvalreZa3 = companyOrganizationvalreZa3ValueRow.Key;
          doc.CompanyOrganizationvalreZa3Text = companyOrganizationvalreZa3ValueRow.DisplayValue;
        }
        else
        {
          // Without a matching row, the field and both document properties are cleared to empty
          // strings.
          messageDetailFields[companyOrganizationvalreZa3Field] = "";
          doc.CompanyOrganizationvalreZa3 = "";
          doc.CompanyOrganizationvalreZa3Text = "";
        }

        // Store CompanyOrganizationalUnit2
        valreza.Learning.Domain.Entities.Recognition.Field companyOrganizationvalreZa2Field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa2");
        // The CompanyOrganizationvalreZa2 lookup uses the CompanyOrganizationalUnit2 data of the
        // row found above, in the external-number position, or an empty string when there is no
        // row or no such data.
        string value = companyOrganizationvalreZa3ValueRow?.TryGetRowData<string>("CompanyOrganizationalUnit2") ?? "";
        string externalClientNumber2 = value;
        IValueRow companyOrganizationvalreZa2ValueRow = GetValueRowForCompanyField(externalClientNumber2, clientId, companyOrganizationvalreZa2Field, valueListService);
        if (companyOrganizationvalreZa2ValueRow != null)
        {
          messageDetailFields[companyOrganizationvalreZa2Field] = companyOrganizationvalreZa2ValueRow.Key;
          valueRows[companyOrganizationvalreZa2Field] = companyOrganizationvalreZa2ValueRow;
          doc.CompanyOrganizationvalreZa2 = companyOrganizationvalreZa2ValueRow.Key;
          doc.CompanyOrganizationvalreZa2Text = companyOrganizationvalreZa2ValueRow.DisplayValue;
        }
        else
        {
          messageDetailFields[companyOrganizationvalreZa2Field] = "";
          doc.CompanyOrganizationvalreZa2 = "";
          doc.CompanyOrganizationvalreZa2Text = "";
        }

        doc.ClientId = clientId;

        documentService.Update(doc);

        // Only these two entries form the return payload unless the clearing below adds more.
        fieldNameValues["CompanyOrganizationvalreZa3"] = doc.CompanyOrganizationvalreZa3;
        fieldNameValues["CompanyOrganizationvalreZa3Text"] = doc.CompanyOrganizationvalreZa3Text;

        // Without a client, client-dependent value-list results are cleared for the steps, and the
        // document is saved again with fieldNameValues. doc is replaced by the returned instance,
        // which the finally block then reads.
        if (client == null)
        {
          ClearClientDependendValueListResultsForAllSteps(documentId, doc, fieldNameValues, messageDetailFields, fieldService);
          doc = documentService.Update(doc, fieldNameValues);
        }

        var resultService = IoC.Instance.Get<IResultService>();
        Dictionary<string, valreza.CompletionV2.Common.CompletionValue> completionValues;
        // Completion values are built from both the field values and their value rows, and then
        // stored for the document.
        completionValues = GetCompletionValues(messageDetailFields, valueRows);

        resultService.SetCompletionValues(documentId, completionValues, true);

        // Copies the field values into the document containers of all steps as well.
        SetFieldValueInDocumentContainerForAllSteps(documentId, sqlQueries, messageDetailFields, clientId, doc, true, valueRows);

        SetClientInDocumentTables(documentId, client, externalClientNumberField);

        var retVal = "";
        // Builds the return payload as "key=value;" pairs, for example
        // "CompanyOrganizationvalreZa3=A1;CompanyOrganizationvalreZa3Text=North;".
        foreach (KeyValuePair<string, string> pair in fieldNameValues)
        {
          retVal += pair.Key + "=" + pair.Value + ";";
        }

        // The last-change time is stamped only after all other writes have succeeded.
        IoC.Instance.Get<IDocumentService>().UpdateLastChangeOn(documentId, DateTime.Now);

        var remoteCallResult = new RemoteCallResult(CallReturnValue.Success, "", retVal);
        return remoteCallResult;
      }
      catch (Exception e)
      {
        // Any failure after loading becomes an Error result with the exception message. Nothing in
        // this method reverts writes that were already made.
        RemoteCallResult remoteCallResult = new RemoteCallResult(CallReturnValue.Error, e.Message, "");
        return remoteCallResult;
      }
      finally
      {
        // Runs on success and on error: it restores the lock read at the start together with the
        // document's current status.
        sqlQueries.SetStatusAndLockValue(documentId, lockValue, (valreza.Workflow.Core.DocumentStatus)doc.Status);
      }
    }

    /// <summary>
    /// Clears all values for client dependent ValueLists
    /// </summary>
    private void ClearClientDependendValueListResultsForAllSteps(string documentId, valreza.Learning.Domain.ValueObjects.Support.Document doc, Dictionary<string, string> messageDetailFields, Dictionary<valreza.Learning.Domain.Entities.Recognition.Field, string> newFieldValues, IFieldService fieldService)
    {
      // The range runs from the Input station's processing step to the Completion station's
      // processing step.
      WorkstationConfigData dataEntryStation = WorkflowFullConfigData.GetConfigData(StationType2.Completion);
      WorkstationConfigData preassortStation = WorkflowFullConfigData.GetConfigData(StationType2.Input);

      int startStep = preassortStation.ProcessingStep;
      int endStep = dataEntryStation.ProcessingStep;
      // Both ends are inclusive. Example: Input at step 2 and Completion at step 5 visit steps 2,
      // 3, 4 and 5. If Input's step is higher than Completion's, no step is visited.
      for (int step = startStep; step <= endStep; step++)
      {
        WorkstationConfigData config = WorkflowFullConfigData.GetConfigData(step);

        // Step numbers without their own station configuration are skipped.
        if (config != null)
        {
          // Here messageDetailFields is the caller's string-keyed fieldNameValues, and
          // newFieldValues is the caller's field-keyed map.
          ClearClientDependendValueListResults(documentId, doc, step, messageDetailFields, newFieldValues, fieldService);
        }
      }
    }
  }
}
