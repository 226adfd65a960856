/*
 * Opens workflow documents for client stations and for learning. A document id the caller supplies
 * is checked against a series of statuses; with no id, the next waiting document is picked through
 * the supervisor SQL queries. Its file list, requested properties and stored content are then
 * loaded into the caller's container. The station overload then marks the document InProcessing
 * with a new tracking id, a tracking entry and a time log entry; the learning overload and
 * ReopenDocument load data without that marking. Failures come back as RemoteCallResult values,
 * and a document this call picked itself is set back to Ready if an exception follows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Logging;
using valreza.Workflow.Core.Supervisor;
using Ninject;

namespace valreza.Workflow.Supervisor
{
    public partial class WorkflowSupervisorImpl : WorkflowSupervisorBase
    {
        /// <summary>
        /// Station-facing open. On success docInOut carries the document id, properties, files,
        /// stored content, revision and a new tracking id, and the document is set to InProcessing
        /// with lock value 1. Failures are returned as NoWaitingDocuments, ResetClient or
        /// AnyOfTheOperationConditonsIsNotMet rather than thrown, apart from the argument checks
        /// and the profile lookup, which run before the try block.
        /// </summary>
        public override RemoteCallResult OpenDocument(ref DocumentContainer docInOut, WorkstationConfigData identityDescIn)
        {
            if (docInOut == null)
                throw new ArgumentNullException("docInOut");

            if (identityDescIn == null)
                throw new ArgumentNullException("identityDescIn");

            if(_log.IsDebugEnabled)
                _log.DebugFormat("OpenDocument", new object[0]);

            // trackingId is only handed to PickNextDocument; the header later gets its own new
            // Guid. docThatWasPickedUp stays empty unless a pick runs, and the catch uses that to
            // decide whether to hand the document back as Ready.
            var trackingId = Guid.NewGuid();
            var docThatWasPickedUp = Guid.Empty;
            // Taken before any pick, so on the pick path it is refreshed once the chosen id is
            // known.
            var idString = docInOut.Header.DocumentId.ToString();

            #region Log Open Doc

            if (docInOut.Header.DocumentId != Guid.Empty)
                _log.InfoFormat("Request Document with the ID: {0}", idString);

            var profileName = docInOut.Header.AssignedProfileName;
            if (string.IsNullOrWhiteSpace(profileName))
            {
                _log.InfoFormat("Request Document for any Profile");
            }
            else
            {
                _log.InfoFormat("Request Document with the ProfileName: {0}", profileName);
                // Fills the numeric profile id only when a name is given but no positive id. This
                // lookup runs outside the try block, so anything it throws reaches the caller
                // instead of becoming a RemoteCallResult.
                if (docInOut.Header.AssignedProfileId <= 0)
                {
                    var profile = _profileService.GetByName(profileName); 
                    docInOut.Header.AssignedProfileId = profile.Id;
                }
            }

            var clientIds = docInOut.ClientIds;
            var userNameFilter = docInOut.UserNameFilter;
            var sqlFilter = docInOut.SqlFilter;
            var sqlOrder = docInOut.SqlOrder;
            #endregion
            try
            {
                // Checked before any document is touched, so a reset request returns with nothing
                // picked or locked.
                if (ShouldClientReset(identityDescIn))
                    return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired");

                int rev;


                #region DocumentNumberIsEmpty

                var processingStep = identityDescIn.ProcessingStep;
                // Limit on concurrently loaded instances for this step, passed to every pick and
                // open check below.
                var maxConcurrentlyLoadedDocumentInstances =
                    _dispatcher.DecisionMaker.MaxConcurrentlyLoadedDocumentInstances(identityDescIn.ProcessingStep);
                // Cutoff one minute thirty seconds in the past: a call at 10:00:00 passes 09:58:30
                // to both picks.
                var expireTime = DateTime.Now.Subtract(new TimeSpan(0, 0, 1, 30, 0));

                // A new query object is built for each call; the catch builds its own for the
                // reset.
                var supervisorSqlQueries = CreateSupervisorSqlQueries(); 

                if (docInOut.Header.DocumentIdIsEmpty)
                {
                    // Ready is always eligible; export stations widen the list with Pending and
                    // CompleteAndValid.
                    var checkForActiveButtonStatuses = new List<DocumentStatus> { DocumentStatus.Ready };

                    var isProfileForPreExportTypeActive = false;
                    var setupCode = "DocumentBatchExport";
                    var stationIsExportStationAndActiveButtonStatusExist = false;


                    if (identityDescIn.Type == StationType2.Export)
                    {
                        Profile usedProfile = null;
                        if (docInOut.Header.AssignedProfileId == -1)
                        {
                            // Export-Station, welche Jobs von einem beliebigen Profil holt
                            usedProfile = _profileService.GetDefaultProfile();
                        }
                        else
                        {
                            usedProfile = _profileService.GetById(docInOut.Header.AssignedProfileId);
                        }

                        // Tells PickNextDocument that this is an export station using the widened
                        // status list.
                        stationIsExportStationAndActiveButtonStatusExist = true;

                        checkForActiveButtonStatuses.Add(DocumentStatus.Pending);
                        checkForActiveButtonStatuses.Add(DocumentStatus.CompleteAndValid);

                        isProfileForPreExportTypeActive = usedProfile.IsPreExportTypeActive(setupCode);
                    }

                    // If the first pick returns false, the identical pick is tried once more. Only
                    // when both fail does the call report NoWaitingDocuments. Each attempt
                    // overwrites docThatWasPickedUp and rev.
                    if (!supervisorSqlQueries.PickNextDocument(identityDescIn.WorkflowId, processingStep,
                        checkForActiveButtonStatuses, profileName, maxConcurrentlyLoadedDocumentInstances,
                        "OpenDocument", clientIds, userNameFilter, trackingId, sqlFilter, out docThatWasPickedUp, out rev,
                        sqlOrder, expireTime, stationIsExportStationAndActiveButtonStatusExist))
                    {
                        if (!supervisorSqlQueries.PickNextDocument(identityDescIn.WorkflowId, processingStep,
                            checkForActiveButtonStatuses, profileName, maxConcurrentlyLoadedDocumentInstances,
                            "OpenDocument", clientIds, userNameFilter, trackingId, sqlFilter, out docThatWasPickedUp,
                            out rev, sqlOrder, expireTime, stationIsExportStationAndActiveButtonStatusExist))
                        {
                            if (_log.IsInfoEnabled)
                            {
                                _log.InfoFormat("Kein Dokument für den Arbeitsschritt '#{0}' gefunden ({1}): ",
                                    processingStep, profileName);
                            }

                            return new RemoteCallResult(CallReturnValue.NoWaitingDocuments,
                                "There is no documents for this processing step and profile.", idString);
                        }
                    }

                    if (_log.IsInfoEnabled)
                        _log.InfoFormat("Es wurde ein Dokument für den Arbeitsschritt '#{0}' gefunden ({1})",
                            processingStep, profileName);

                    // Writes the picked id back into the caller's container, so the station learns
                    // which document it received.
                    docInOut.Header.DocumentId = docThatWasPickedUp;
                    idString = docInOut.Header.DocumentId.ToString();
                }
                else
                {
                    // With a given id, the statuses are tried in the order Park, Ready, Pending,
                    // Created, and the first one DocumentCanOpen accepts wins. Park is tried only
                    // when the container asks for it, and Created only when an import batch number
                    // is set. Example: Park false, Ready refused, Pending accepted, so the
                    // document opens. docThatWasPickedUp stays empty on this path, so a later
                    // exception does not reset the document to Ready.
                    if (!docInOut.Park
                        || !supervisorSqlQueries.DocumentCanOpen(idString, processingStep, DocumentStatus.Park,
                            maxConcurrentlyLoadedDocumentInstances, "OpenDocument", out rev))
                    {
                        if (!supervisorSqlQueries.DocumentCanOpen(idString, processingStep, DocumentStatus.Ready,
                            maxConcurrentlyLoadedDocumentInstances, "OpenDocument", out rev))
                        {
                            if (!supervisorSqlQueries.DocumentCanOpen(idString, processingStep, DocumentStatus.Pending,
                                maxConcurrentlyLoadedDocumentInstances, "OpenDocument", out rev))
                            {
                                if (String.IsNullOrWhiteSpace(docInOut.ImportBatchNumber) ||
                                    !supervisorSqlQueries.DocumentCanOpen(idString, processingStep,
                                        DocumentStatus.Created,
                                        maxConcurrentlyLoadedDocumentInstances, "OpenDocument", out rev))
                                {
                                    // operation is forbidden - so return an error
                                    return new RemoteCallResult(CallReturnValue.AnyOfTheOperationConditonsIsNotMet,
                                        "Document can not be opened.", idString);
                                }
                            }
                        }
                    }
                }

                LoadDocumentFiles(docInOut, idString);

                #endregion

                #region Meta Infos

                // Only the properties the container requests are read; when none are requested the
                // read is skipped and only a debug event is raised.
                var numberofProperties = docInOut.GetListRequestedProperties(out var listProperties);
                if (numberofProperties == 0)
                    _logger?.OnLoggingEvent(new LoggingEventArgs("No properties to read.", LogMessageType.Debug, "Document properties load.", "OpenDocument", "Docid: " + idString));
                else
                {
                    supervisorSqlQueries.ReadDocument(listProperties, idString, "OpenDocument", out var values);

                    // A null values result leaves the container's properties unchanged.
                    if (values != null)
                        docInOut.SetProperties(listProperties, values);
                }
                #endregion

                // Read after the property load, so it takes whatever profile name the header holds
                // at this point; that name selects the allowed PDF alternatives.
                string profileNameFromDocument = null;
                if (docInOut != null && docInOut.Header != null)
                {
                    profileNameFromDocument = docInOut.Header.AssignedProfileName;
                }

                List<string> validPdfAlternatives = GetValidPdfAlternativesFromProfile(profileNameFromDocument);

                if (!_storage.LoadDocument(ref docInOut, identityDescIn.ProcessingStep, validPdfAlternatives))
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("Öffnen eines Dokumentes - Dokument konnte aus dem Storage nicht gelesen werden: " + idString);

                    // Includes the storage's LastError when there is one; the same text goes into
                    // the log table and the returned result.
                    var errMsg = _storage.LastError != null
                        ? "Document can not be read from server side storage because of following error: " + _storage.LastError + "."
                        : "Document can not be read from server side storage.";

                    // write into log table that the document open failed.
                    var stationname = GetStationnameForLog(identityDescIn);

                    WriteLog(idString, errMsg, docInOut.Barcode, stationname, "Error");

                    // Only OCR, recognition and export stations put the document into Error with
                    // lock value 0; for other station types its status is left as it was.
                    if (identityDescIn.Type == StationType2.Ocr
                        || identityDescIn.Type == StationType2.Recognition
                        || identityDescIn.Type == StationType2.Export)
                    {
                        supervisorSqlQueries.SetStatusAndLockValue(idString, 0,
                            DocumentStatus.Error);
                    }
                    return new RemoteCallResult(CallReturnValue.AnyOfTheOperationConditonsIsNotMet, errMsg, idString);
                }

                // The header revision comes from IDocumentService. After that the document is
                // locked with value 1 as InProcessing and gets a new tracking id, which the
                // tracking entry records.
                var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                var revision = documentService.GetRevision(idString);
                docInOut.Header.Revison = revision;

                supervisorSqlQueries.SetStatusAndLockValue(idString, 1, DocumentStatus.InProcessing);
                docInOut.Header.TrackingId = Guid.NewGuid();
                CreateTrackingEntry(docInOut.Header.TrackingId.ToString(), idString, identityDescIn.WorkflowId, identityDescIn.User,
                    DateTime.Now, "OpenDocument");

                CreateTimeLogEntry(docInOut, identityDescIn, "Open");

                // Debug-only check that the loaded header still names the requested profile;
                // Debug.Assert is compiled out of release builds.
                if (!String.IsNullOrEmpty(profileName))
                    Debug.Assert(docInOut.Header.AssignedProfileName == profileName);
            }
            catch (Exception ex)
            {
                try
                {
                    // Only a document this call picked is reset to Ready with lock value 0; an
                    // explicitly requested one keeps its status. If the reset itself fails, it is
                    // logged as a warning and swallowed, so the original error is still reported.
                    if (docThatWasPickedUp != Guid.Empty)
                    {
                        var supervisorSqlQueries = CreateSupervisorSqlQueries(); 
                        _log.ErrorFormat("Reset State and Lock for '{0}' to Ready", idString);
                        supervisorSqlQueries.SetStatusAndLockValue(idString, 0,
                                           DocumentStatus.Ready); // reset lockvalue
                    }
                }
                catch (Exception x)
                {
                    _log.Warn(x);
                }

                // unerwarteter Fehler...
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unerwarteter Fehler beim Öffnen eines Dokumentes: " + idString + ", " + docInOut.Header.DocumentId.ToString() + " für Schritt: " + identityDescIn.ProcessingStep.ToString(), ex);
                }

                LastError = ex;

                _logger?.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", "OpenDocument", ""));

                // If the failure came before a new tracking id was assigned, the header still
                // holds the incoming one.
                CleanUp(idString, docInOut.Header.TrackingId.ToString()); // null or empty guid

                var errMsg = "Document can not be opened because of unexpected error: " + ex.Message + ".";
                return new RemoteCallResult(CallReturnValue.AnyOfTheOperationConditonsIsNotMet, errMsg, idString);
            }
            #region Finish

            return RemoteCallResult.SuccessfulCall;
            #endregion
        }

        /// <summary>
        /// Maps the station type to the station name written into log rows; any type without its
        /// own case gets "Supervisor".
        /// </summary>
        private static string GetStationnameForLog(WorkstationConfigData identityDescIn)
        {
            string stationname;

            switch (identityDescIn.Type)
            {
                default:
                    stationname = "Supervisor";
                    break;
                case StationType2.Export:
                    stationname = "Export";
                    break;
                case StationType2.Completion:
                    stationname = "Nacherfassung";
                    break;
                case StationType2.Recognition:
                    stationname = "Erkennung";
                    break;
                case StationType2.Ocr:
                    stationname = "OCR";
                    break;
            }

            return stationname;
        }

        /// <summary>
        /// Writes one log row through ILogService under the current user name. Any exception is
        /// logged and swallowed, so a failed log write never changes the caller's result.
        /// </summary>
        private static void WriteLog(string docid, string msg, string otherInfo, string stationname, string logEntryType = "Info")
        {
            try
            {
                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

                logService.Insert(docid, msg, otherInfo, logEntryType, Environment.UserName, stationname);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Sets SupplierId, SenderNumber, Header.ClientId and the ClientId property from the
        /// recognised field results, and does nothing when the container or its field collection is
        /// null. Errors are logged and swallowed, so the container may be left partly updated.
        /// </summary>
        private static void UpdateSupplierIdAndClientIdInDocumentContainer(
            DocumentContainer documentContainer, Profile profile)
        {
            try
            {
                if (documentContainer != null && documentContainer.FieldCollection != null)
                {
                    int? supplierId = null;
                    var supplier = documentContainer.GetResultByInternalName("SupplierRefId");
                    int? clientId = null;
                    var clientExtNumber = documentContainer.GetResultByInternalName("ExternalClientNumber");

                    // A client number from the document takes precedence and is looked up by its
                    // internal value; an unknown number leaves clientId null. Without such a
                    // number, a positive header client id is used, and failing that the single
                    // client when exactly one exists.
                    if (!String.IsNullOrEmpty(clientExtNumber?.Text))
                    {
                        var client = IoC_Kernel.Kernel.Instance.Get<IClientService>().GetByExternalNumber((string)clientExtNumber.InternalValue);
                        if (client != null)
                        {
                            clientId = client.Id;
                        }
                    }
                    else
                    {
                        if (documentContainer.Header.ClientId > 0)
                        {
                            clientId = documentContainer.Header.ClientId;
                        }
                        else
                        {
                            var clients = IoC_Kernel.Kernel.Instance.Get<IClientService>().GetClients();
                            if (clients.Count == 1)
                            {
                                clientId = clients.FirstOrDefault().Id;
                            }
                        }
                    }

                    // A supplier is looked up only when there is a positive client id and a
                    // non-empty sender text. Example: client 5 with sender text present but no
                    // matching sender, so a warning is logged and SupplierId becomes -1; with no
                    // sender text SupplierId stays null.
                    if (clientId != null &&
                        clientId > 0 &&
                        !String.IsNullOrEmpty(supplier?.Text))
                    {
                        var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                        var s = supplierService.GetSupplier(supplier.Text, profile.Id,
                            clientId.Value,
                            AddressType.Sender);
                        if (s != null)
                        {
                            supplierId = s.Id;
                        }
                        else// es wurde kein Absender ermittelt -> wie im ursprungsprozess: auf non supplier setzen 
                        {
                            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                            logService.Insert(documentContainer.ExternalArchiveKey,
                            TranslationKeys.KeinAbsender_p0p1_ermittelt,
                            documentContainer.Barcode,
                            "Warning",
                            Environment.UserName,
                            "Supervisor",
                            new[] { "SupplierRefId", supplier.Text });

                            supplierId = -1;
                        }
                    }

                    documentContainer.SupplierId = supplierId;
                    documentContainer.SenderNumber = supplier?.Text;
                    // A null clientId puts Client.NonClientId into the header. The property gets
                    // null for any value that is not positive, so a null clientId gives
                    // NonClientId in the header and a null ClientId property.
                    documentContainer.Header.ClientId = clientId.HasValue ? clientId.Value : Client.NonClientId;
                    var clientIdString = clientId > 0 ? clientId.ToString() : null;

                    // Updates the existing property in place or adds a new one, so the key is
                    // never added twice.
                    if (documentContainer.PropertyCollection.ContainsKey("ClientId"))
                    {
                        documentContainer.PropertyCollection["ClientId"].Value = clientIdString;
                    }
                    else
                    {
                        documentContainer.PropertyCollection.Add("ClientId", new DocumentProperty() { Name = "ClientId", Value = clientIdString });
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Without a profile name it returns a new empty list, so no alternatives are allowed.
        /// Otherwise it loads the profile by name and returns its PDF properties activated for
        /// alternative loading.
        /// </summary>
        private List<string> GetValidPdfAlternativesFromProfile(string profileName)
        {
            if (!string.IsNullOrEmpty(profileName))
            {
                Profile profileByName = this._profileService.GetByName(profileName);
                return this._profileService.GetForAlternativeLoadingActivatedPdfProperties(profileByName);
            }
            return new List<string>();
        }

#pragma warning disable 1591
        /// <summary>
        /// Learning open without a station description. It picks through PickNextDocument2 with the
        /// learning SQL filter, or accepts the given id through DocumentCanOpenSimple; in both
        /// cases returnValue carries the processing step used for logging and the storage load. It
        /// loads properties, files and stored content and sets the tracking id and revision, but
        /// changes no status and writes no tracking, time log or log table entry.
        /// </summary>
        public override RemoteCallResult OpenDocument(ref DocumentContainer docInOut)
        {
            if (_log.IsDebugEnabled)
                _log.DebugFormat("OpenDocument", new object[0]);
#pragma warning restore 1591

            var idString = docInOut.Header.DocumentId.ToString();
            var trackingId = Guid.NewGuid();

            #region Inner OpenDocument

            try
            {
                int returnValue;
                var supervisorSqlQueries = CreateSupervisorSqlQueries();

                if (docInOut.Header.DocumentIdIsEmpty)
                {
                    if (!supervisorSqlQueries.PickNextDocument2("OpenDocumentLearning", null, LearningArgumentParser.SqlFilter, out var docThatWasPickedUp, out var processingStep, out returnValue))
                    {
                        if (_log.IsInfoEnabled)
                        {
                            _log.Info("Kein Dokument für diesen Arbeitsschritt gefunden: " + returnValue);
                        }

                        const string errMessage = "There is no documents for this processing step.";
                        return new RemoteCallResult(CallReturnValue.NoWaitingDocuments, errMessage, idString);
                    }

                    docInOut.Header.DocumentId = docThatWasPickedUp;
                    idString = docInOut.Header.DocumentId.ToString();
                }
                else
                {
                    supervisorSqlQueries.DocumentCanOpenSimple(idString, "OpenDocumentLearning",
                        out returnValue);
                }
                if (_log.IsInfoEnabled)
                {
                    // ProcessingStepConstants.Parse turns returnValue into a step name for the log
                    // line.
                    _log.Info("Es wurde ein Dokument für diesen Arbeitsschritt gefunden #" + returnValue + " " +
                              ProcessingStepConstants.Parse(returnValue));
                }

                var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                var numberofProperties = docInOut.GetListRequestedProperties(out var listProperties);
                if (numberofProperties == 0)
                {
                    _logger.OnLoggingEvent(new LoggingEventArgs("No properties to read.", LogMessageType.Debug,
                        "Document properties load.", "OpenDocument", "Docid: " + idString));
                }
                else
                {
                    supervisorSqlQueries.ReadDocument(listProperties, idString, "OpenDocumentLearning",
                        out var values);
                    if (values != null)
                        docInOut.SetProperties(listProperties, values);
                }

                LoadDocumentFiles(docInOut, idString);
                string profileName = null;
                if (docInOut != null && docInOut.Header != null)
                {
                    profileName = docInOut.Header.AssignedProfileName;
                    // Fills a missing profile id from the header's profile name through
                    // GetIdByName.
                    if (docInOut.Header.AssignedProfileId <= 0)
                    {
                        docInOut.Header.AssignedProfileId =
                            this._profileService.GetIdByName(docInOut.Header.AssignedProfileName);
                    }
                }

                List<string> validPdfAlternatives = this.GetValidPdfAlternativesFromProfile(profileName);

                // On a storage failure this overload only logs and returns the error, without
                // touching the document status.
                if (!_storage.LoadDocument(ref docInOut, returnValue, validPdfAlternatives))
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("Öffnen eines Dokumentes - Dokument konnte aus dem Storage nicht gelesen werden: " + idString);
                    var changeErrorMessage = _storage.LastError != null
                        ? "Document can not be read from server side storage because of following error: " +
                          _storage.LastError + "."
                        : "Document can not be read from server side storage.";

                    return new RemoteCallResult(CallReturnValue.AnyOfTheOperationConditonsIsNotMet, changeErrorMessage, idString);
                }

                // Uses the tracking id created at entry, the same id CleanUp receives if an
                // exception occurs.
                docInOut.Header.TrackingId = trackingId;
                docInOut.Header.Revison = documentService.GetRevision(idString);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Unerwarteter Fehler beim Öffnen eines Dokumentes: " + idString, ex);
                LastError = ex;
                _logger?.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "",
                    "OpenDocumentLearning", ""));
                CleanUp(idString, trackingId.ToString());
                var errMsg = "Document can not be opened because of unexpected error: " + ex.Message + ".";
                return new RemoteCallResult(CallReturnValue.AnyOfTheOperationConditonsIsNotMet, errMsg, idString);
            }

            #endregion

            #region Finish

            return RemoteCallResult.SuccessfulCall;

            #endregion
        }

        /// <summary>
        /// Appends every file entry from IDocumentService to DocumentFiles without clearing it
        /// first, so entries already in the container remain. An empty result only logs a warning
        /// and the open continues.
        /// </summary>
        private static void LoadDocumentFiles(DocumentContainer docInOut, string docid)
        {
            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            var documentContainerFiles = documentService.GetDocumentContainerFiles(docid);

            if (documentContainerFiles.Count == 0)
            {
                _log.Warn($"No DocumentContainerFiles for {docInOut.ArchiveId} found");
            }

            // prepare the everything needed to load the images
            foreach (DocumentContainerFile dtos in documentContainerFiles)
            {
                docInOut.DocumentFiles.Add(dtos);
            }
        }

#pragma warning disable 1591
        /// <summary>
        /// Reopens a document the station already works on. An empty id returns
        /// SpecifiedDocumentNotFound. The reset check runs before the try block, so anything it
        /// throws reaches the caller. The method reloads properties and stored content and changes
        /// no status or tracking entry.
        /// </summary>
        public override RemoteCallResult ReopenDocument(ref DocumentContainer docInOut, WorkstationConfigData identityDescIn)
        {
            if (_log.IsDebugEnabled) _log.DebugFormat("ReopenDocument", new object[0]);
#pragma warning restore 1591

            if (ShouldClientReset(identityDescIn))
                return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired");

            var idString = docInOut.Header.DocumentId.ToString();
            var trackingId = Guid.NewGuid();

            #region Inner OpenDocument

            try
            {
                var processingStep = identityDescIn.ProcessingStep;

                if (docInOut.Header.DocumentIdIsEmpty)
                {
                    if (_log.IsInfoEnabled) _log.Info("Dokument Id ist leer.");
                    return new RemoteCallResult(CallReturnValue.SpecifiedDocumentNotFound, "Document can not be reopened: document id is empty.", idString);
                }

                var supervisorSqlQueries = CreateSupervisorSqlQueries();

                var returnValue = -1;
                // Checked against the InProcessing status for this step. The Reopen time log entry
                // is then written before the storage load, so it exists even if loading fails.
                supervisorSqlQueries.DocumentCanReopen(idString, processingStep, DocumentStatus.InProcessing,
                    "ReopenDocument", out returnValue);
                CreateTimeLogEntry(docInOut, identityDescIn, "Reopen");

                var numberofProperties = docInOut.GetListRequestedProperties(out var listProperties);
                if (numberofProperties == 0)
                    _logger?.OnLoggingEvent(new LoggingEventArgs("No properties to read.", LogMessageType.Debug, "Document properties load.", "OpenDocument", "Docid: " + idString));
                else
                {
                    supervisorSqlQueries.ReadDocument(listProperties, idString, "ReopenDocument", out var values);
                    if (values != null)
                        docInOut.SetProperties(listProperties, values);
                }

                string profileName = null;
                if (docInOut != null && docInOut.Header != null)
                {
                    profileName = docInOut.Header.AssignedProfileName;
                }

                if (!_storage.LoadDocument(ref docInOut, identityDescIn.ProcessingStep,
                    GetValidPdfAlternativesFromProfile(profileName)))
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("Erneut Öffnen - Dokument konnte aus dem Storage nicht gelesen werden: " + idString);
                    var changeErrorMessage = _storage.LastError != null
                        ? "Document can not be read from server side storage because of following error: " +
                          _storage.LastError + "."
                        : "Document can not be read from server side storage.";

                    // A storage failure is thrown rather than returned, so the catch below turns
                    // it into an AnyOfTheOperationConditonsIsNotMet result and runs CleanUp.
                    throw new ServerInternalStorageException(changeErrorMessage, idString);
                }
            }
            catch (Exception ex)
            {
                // unerwarteter Fehler...
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unerwarteter Fehler beim erheutem Öffnen eines Dokumentes: " + idString, ex);
                }

                LastError = ex;

                _logger?.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", "ReopenDocument", ""));

                // trackingId is only the local Guid created at entry; it was never written into
                // the header.
                CleanUp(idString, trackingId.ToString()); // null or empty guid

                var errMsg = "Document can not be opened because of unexpected error: " + ex.Message + ".";
                return new RemoteCallResult(CallReturnValue.AnyOfTheOperationConditonsIsNotMet, errMsg, idString);
            }

            #endregion

            #region Finish

            return RemoteCallResult.SuccessfulCall;

            #endregion
        }
    }
}
