/*
 * Carries out the supervisor's end-of-work operations on a client's document: save, close, replace
 * in storage, delete, invalidate, suspend and presave. Save and close follow the same path.
 * Requested header properties and the doc type are written through the SQL query object, info
 * fields are updated, and the container is saved to storage. The stored lock count is then read
 * and decremented. Only at zero is the document finalized, prepared for a step and its dispatcher
 * values written; otherwise only the lower count is stored. Every entry point except
 * ReplaceDocumentInStorage first runs CheckForClientReset and ShouldClientReset and can return
 * ResetClient. Unexpected exceptions set LastError, are logged, and return an Error result that
 * carries the document id.
 */
using Ninject;

namespace valreza.Workflow.Supervisor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using AF.Common;
    using AF.Common.Logging;
    using Core;
    using Core.Document;
    using Core.Domain;
    using Core.Logging;
    using Core.Supervisor;
    using Learning.Core.IServices;
    using Learning.Domain;
    using SqlQueries;
    using VersionUpdater;

    public partial class WorkflowSupervisorImpl : WorkflowSupervisorBase
    {
        /// <summary>
        /// Saves the client's document state without requiring the document to be fully closed.
        /// Database fields are written first, then storage, and the workflow only advances when the
        /// lock count falls to zero. The result is ResetClient when the client must reset, Error
        /// with the document id on any failure, and SuccessfulCall otherwise.
        /// </summary>
        public override RemoteCallResult SaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            // identityDescIn supplies the user, processing step and workstation id used
            // throughout, so a null is rejected before any logging or timing starts.
            if (identityDescIn == null) throw new ArgumentNullException("identityDescIn", "IdentityDescIn musst be set");

            // The stopwatch and the _time1 marker are passed through every WriteTimeLog call
            // below; each call returns the current elapsed milliseconds, which becomes the start
            // of the next step's interval.
            var _sw = new Stopwatch();
            _sw.Start();

            // Runs before the reset check, so file details are logged even for calls that end in
            // ResetClient.
            LogDocumentContainerFileDetails(docIn);

            long _time1 = 0;
            _time1 = WriteTimeLog(_time1, _sw, "Speichern gestartet");

            if (_log.IsDebugEnabled)
                _log.DebugFormat("CloseDocument");

            // The reset path is taken only when the header action is outside the in-process
            // actions listed in CheckForClientReset and ShouldClientReset also agrees; the empty
            // third argument means no document id is carried.
            if (CheckForClientReset(docIn) && ShouldClientReset(identityDescIn)) return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");

            // The current user is stamped on the container before any write, so both the SQL
            // writes and the storage save below see it.
            docIn.LastChangedBy = identityDescIn.User;

            _time1 = WriteTimeLog(_time1, _sw, "CheckForClientReset");

            // Both ids are read before the try, so the catch block can pass them to CleanUp and
            // put the document id into the Error result.
            String _documentId = docIn.Header.DocumentId.ToString();

            String _trakingId = docIn.Header.TrackingId.ToString();

            // ItemizedMemberList is a flags value and each section below tests one bit. For
            // example, a value with DocHeader but not Properties writes the header properties but
            // skips the info-field updaters.
            RelevantDocumentData _relevantData = docIn.Header.ItemizedMemberList;

            try // lint:ok
            {
                // Supplier and client ids are set in the container from _profile before any
                // property is read out of it.
                UpdateSupplierIdAndClientIdInDocumentContainer(docIn, _profile);
                var sqlQueries = CreateSupervisorSqlQueries();

                List<string> _propertiesList;
                List<object> _valuesList;

                // Fills two parallel lists, with names and values at matching positions, and
                // returns how many entries were found.
                int _cntRequestedProperties = docIn.GetListRequestedProperties(out _propertiesList, out _valuesList, false);
                // With zero properties only a warning is raised; the doc type, info fields and
                // storage save still run.
                if (_cntRequestedProperties == 0)
                {
                    _logger.OnLoggingEvent(new LoggingEventArgs("No properties to save.",
                                                               LogMessageType.Warning,
                                                               "Document property save.", "CloseDocument", "Docid: " + _documentId));
                }
                else
                {
                    // The requested properties are written only when the DocHeader bit is set,
                    // even if the list is not empty.
                    if ((_relevantData & RelevantDocumentData.DocHeader) == RelevantDocumentData.DocHeader)
                    {
                        sqlQueries.SaveDocument(_propertiesList.ToArray(), _valuesList.ToArray(), _documentId);
                    }
                }
                _time1 = WriteTimeLog(_time1, _sw, "sqlQueries.SaveDocument");

                // DocType
                int typeToSave = docIn.GetDoctypeId();
                // A doc type id of zero or less counts as unset and leaves the stored DocType
                // column unchanged.
                if (typeToSave > 0)
                {
                    sqlQueries.SaveDocument(new[] { "DocType" }, new object[] { typeToSave }, _documentId);
                }
                _time1 = WriteTimeLog(_time1, _sw, "Update DocType");

                //check if some custom infofields are updated
                if ((_relevantData & RelevantDocumentData.Properties) == RelevantDocumentData.Properties)
                {
                    // Unlike CloseDocument, which always runs both updaters, a save updates custom
                    // and additional info fields only when the Properties bit is set.
                    var customInfoFiedlUpdater = new CustomInfoFieldUpdater();
                    customInfoFiedlUpdater.UpdateCustomInfoFields(sqlQueries, docIn);
                    AdditionalInfoFieldUpdater.UpdateInfoFields(sqlQueries, docIn);
                }
                _time1 = WriteTimeLog(_time1, _sw, "UpdateCustomInfoFields");

                // The storage save comes after the SQL writes. If it fails, the method returns
                // before the lock count is read or changed.
                if (!_storage.SaveDocument(docIn, identityDescIn.ProcessingStep))
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("Dokument abschließen - Dokument konnte in den Storage nicht gespeichert werden: " + _documentId);

                    // The storage's LastError text is added to the message only when it is set.
                    string _msg;
                    if (_storage.LastError != null)
                        _msg = "Document can not be saved to server side storage because of following error: " + _storage.LastError + ".";
                    else
                        _msg = "Document can not be saved to server side storage.";
                    return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
                }
                _time1 = WriteTimeLog(_time1, _sw, "_storage.SaveDocument");

                int lockLevel = -1;
                // The stored lock count is lowered by one for this caller. A stored 2 becomes 1
                // and is written back below, and a stored 1 becomes 0 and advances the workflow. A
                // stored 0 stays 0 and also advances, and a negative value matches neither branch,
                // so nothing is written.
                sqlQueries.GetLockValue(_documentId, "CloseDocument", out lockLevel);
                if (lockLevel > 0)
                    lockLevel--;

                _time1 = WriteTimeLog(_time1, _sw, "GetLockValue");
                // Only the holder of the last lock moves the document through decision, routing
                // and storage finalization.
                if (lockLevel == 0)
                {

                    // Decision and routing run here only after the lock reaches zero, and they use
                    // the container exactly as it was just saved.
                    var newStatus = _dispatcher.DecisionMaker.Decide(docIn, identityDescIn.ProcessingStep);

                    var _nextStep = _dispatcher.Router.Evaluate(newStatus, docIn, identityDescIn.ProcessingStep);
                    _time1 = WriteTimeLog(_time1, _sw, "Decide & Evaluate");

                    // SetProcessedDark reads the router's ProcessedDark flag before NextStep is
                    // overwritten on the next line.
                    SetProcessedDark(docIn, _nextStep);

                    // NextStep is replaced with the current step, so PrepareDocument and
                    // SetAllDispatcherValues below keep the document in the step it came from
                    // while still writing the decided status. CloseDocument keeps the router's
                    // step instead.
                    _nextStep.NextStep = identityDescIn.ProcessingStep;

                    // Finalize runs before prepare. If it fails, both the prepare and the
                    // dispatcher write are skipped.
                    if (!_storage.FinalizeDocument(docIn.Header, identityDescIn.ProcessingStep))
                    {
                        if (_log.IsErrorEnabled) _log.Error("Dokument abschließen - Dokument konnte in den Storage nicht finalisiert werden: " + _documentId);

                        string _msg;
                        if (_storage.LastError != null)
                            _msg = "Document can not be finalized because of following error: " + _storage.LastError + ".";
                        else
                            _msg = "Document can not be finalized.";
                        return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
                    }

                    // A prepare failure returns after finalize has already succeeded but before
                    // the dispatcher values are written, so the SQL status and step stay as they
                    // were.
                    if (!_storage.PrepareDocument(docIn.Header, identityDescIn.ProcessingStep, _nextStep.NextStep))
                    {
                        if (_log.IsErrorEnabled) _log.Error("Dokument abschließen - Dokument konnte in den Storage nicht für den nächsten Schritt vorbereitet werden: " + _documentId);

                        string _msg;
                        if (_storage.LastError != null)
                            _msg = "Document can not be prepared for next processing step because of following error: " + _storage.LastError + ".";
                        else
                            _msg = "Document can not be prepared for next processing step.";
                        return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
                    }

                    _time1 = WriteTimeLog(_time1, _sw, "FinalizeDocument");

                    // Writes the lock count (0 on this branch), the decided status and the step in
                    // a single call.
                    sqlQueries.SetAllDispatcherValues(_documentId, lockLevel, newStatus, _nextStep.NextStep, "CloseDocument");
                    _time1 = WriteTimeLog(_time1, _sw, "SetAllDispatcherValues");

                }
                else if (lockLevel > 0)
                {
                    // Other lock holders remain, so only the lowered count is stored and status
                    // and step are left as they are.
                    sqlQueries.SetLockValue(_documentId, lockLevel, "CloseDocument");
                }

                // Tracking and the "Save" time log run after either lock branch, or when the lock
                // value was negative.
                UpdateTrackingEntry(_trakingId,
                                    _documentId,
                                    identityDescIn.Id,
                                    identityDescIn.User,
                                    DateTime.Now, "CloseDocument");

                CreateTimeLogEntry(docIn, identityDescIn, "Save");
                _time1 = WriteTimeLog(_time1, _sw, "UpdateTrackingEntry");
                // Passing 0 as the start makes this interval cover the whole call.
                WriteTimeLog(0, _sw.ElapsedMilliseconds, "Gesamtzeit");
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unerwartete Fehler beim speichern eines Dokumentes", ex);

                // LastError keeps the exception on the instance after the Error result is
                // returned.
                LastError = ex;
                if (_logger != null) _logger.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", "CloseDocument", ""));
                // CleanUp gets both the document and the tracking id read before the try.
                CleanUp(_documentId, _trakingId);
                String msg = "Document can not be saved because of unexpected error.";
                return new RemoteCallResult(CallReturnValue.Error, msg, _documentId);
            }

            return RemoteCallResult.SuccessfulCall;
        }

        /// <summary>
        /// Writes one debug line per attached container file. A null container or an empty file
        /// list returns without logging, and any exception is caught and logged at debug level so
        /// that this logging cannot stop the save that follows.
        /// </summary>
        private void LogDocumentContainerFileDetails(DocumentContainer docIn)
        {
            try
            {
                if (docIn == null)
                {
                    return;
                }

                if (docIn.DocumentFiles == null || docIn.DocumentFiles.Count <= 0)
                {
                    return;
                }

                foreach (var documentContainerFile in docIn.DocumentFiles)
                {
                    _log.Debug("Document container file: " + documentContainerFile.FullDetails);
                }
            }
            catch (Exception e)
            {
                _log.Debug("Fehler in LogDocumentDetails", e);
            }
        }

        /// <summary>
        /// Overwrites the stored document and generates a new revision. It skips the reset check,
        /// the SQL property writes, the lock handling and the workflow advance that SaveDocument
        /// and CloseDocument perform.
        /// </summary>
        public override RemoteCallResult ReplaceDocumentInStorage(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {

            // Starts empty so the catch can still build an Error result when the failure happens
            // before the header id is read.
            var documentId = string.Empty;

            long _time1 = 0;
            Stopwatch sw = Stopwatch.StartNew();
            _time1 = WriteTimeLog(_time1, sw, "Ersetzten des Dokumentes im Storage gestartet");

            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("ReplaceDocumentInStorage");
            }

            try
            {

                //Update LastChangedBy
                docIn.LastChangedBy = identityDescIn.User;

                documentId = docIn.Header.DocumentId.ToString();

                // The revision is generated only after this storage save succeeds; a failed save
                // returns Error and no revision is created.
                if (!_storage.SaveDocument(docIn, identityDescIn.ProcessingStep))
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("Dokument abschließen - Dokument konnte in den Storage nicht gespeichert werden: " + documentId);

                    string _msg;
                    if (_storage.LastError != null)
                        _msg = "Document can not be saved to server side storage because of following error: " + _storage.LastError + ".";
                    else
                        _msg = "Document can not be saved to server side storage.";
                    return new RemoteCallResult(CallReturnValue.Error, _msg, documentId);
                }

                WriteTimeLog(_time1, sw, "Ersetzten des Dokumentes im Storage beendet");

                // The document service is resolved from the Ninject kernel on each call instead of
                // being held as a field.
                var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                documentService.GenerateNewRevision(documentId);

            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unerwartete Fehler beim speichern eines Dokumentes", ex);

                LastError = ex;
                if (_logger != null)
                    _logger.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", "ReplaceDocumentInStorage", ""));

                string _msg = "Document can not be saved because of unexpected error.";
                return new RemoteCallResult(CallReturnValue.Error, _msg, documentId);
            }
            finally
            {
                // The finally block runs on every exit, including the early Error return and the
                // catch, so a total time is reported for each call.
                WriteTimeLog(0, sw.ElapsedMilliseconds, "Gesamtzeit");
            }

            return RemoteCallResult.SuccessfulCall;
        }

        /// <summary>
        /// Passes the interval from time1 to now to the private overload and returns the current
        /// elapsed milliseconds as the next start. For example, a step that starts at 120 ms and
        /// ends at 185 ms is reported as 120 to 185, and the next step starts at 185.
        /// </summary>
        public static long WriteTimeLog(long time1, Stopwatch sw, string message)
        {
            WriteTimeLog(time1, sw.ElapsedMilliseconds, message);
            time1 = sw.ElapsedMilliseconds;
            return time1;
        }

        /// <summary>
        /// Receives a start marker and the current elapsed milliseconds; the whole-call totals pass
        /// 0 as the start.
        /// </summary>
        private static void WriteTimeLog(long oldTime, long currentTime, string message)
        {
        }

        /// <summary>
        /// Ends a client's work on a document. Unlike SaveDocument, it decides and routes up front
        /// on every call, inserts the container files, always runs both info-field updaters and
        /// keeps the router's next step. It also writes an export record on the export step and, on
        /// an unexpected error, tries to invalidate the document.
        /// </summary>
        public override RemoteCallResult CloseDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            var _sw = new Stopwatch();
            _sw.Start();

            long _time1 = 0;
            _time1 = WriteTimeLog(_time1, _sw, "Laden gestartet");

            if (_log.IsDebugEnabled)
                _log.DebugFormat("CloseDocument");

            // This is the same reset gate as in SaveDocument; the container is not stamped with
            // LastChangedBy on this path.
            if (CheckForClientReset(docIn) && ShouldClientReset(identityDescIn)) return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");

            _time1 = WriteTimeLog(_time1, _sw, "CheckForClientReset");

            String _documentId = docIn.Header.DocumentId.ToString();

            String _trakingId = docIn.Header.TrackingId.ToString();

            try // lint:ok
            {
                UpdateSupplierIdAndClientIdInDocumentContainer(docIn, _profile);

                // Decide and Evaluate run before any write and on every call. Their results are
                // unused when the lock count stays above zero.
                var _state = _dispatcher.DecisionMaker.Decide(docIn, identityDescIn.ProcessingStep);
                _time1 = WriteTimeLog(_time1, _sw, "_dispatcher.DecisionMaker.Decide");

                var _nextStep = _dispatcher.Router.Evaluate(_state, docIn, identityDescIn.ProcessingStep);
                _time1 = WriteTimeLog(_time1, _sw, "dispatcher.Router.Evaluate");

                var sqlQueries = CreateSupervisorSqlQueries();
                _time1 = WriteTimeLog(_time1, _sw, "CreateSupervisorSqlQueries");

                List<string> _propertiesList;
                List<object> _valuesList;

                // Fills the same parallel name and value lists as in SaveDocument.
                int _cntRequestedProperties = docIn.GetListRequestedProperties(out _propertiesList, out _valuesList, false);
                _time1 = WriteTimeLog(_time1, _sw, "GetListRequestedProperties");

                if (_cntRequestedProperties == 0)
                {
                    _logger.OnLoggingEvent(new LoggingEventArgs("No properties to save.",
                                                               LogMessageType.Warning,
                                                               "Document property save.", "CloseDocument", "Docid: " + _documentId));
                }
                else
                {

                    // The flags are read only when there are properties to write; the info-field
                    // updaters below do not depend on them here.
                    var _relevantData = docIn.Header.ItemizedMemberList;

                    if ((_relevantData & RelevantDocumentData.DocHeader) ==
                        RelevantDocumentData.DocHeader)
                    {
                        sqlQueries.SaveDocument(_propertiesList.ToArray(), _valuesList.ToArray(), _documentId);
                    }
                }
                _time1 = WriteTimeLog(_time1, _sw, "sqlQueries.SaveDocument");

                // DocType
                int typeToSave = docIn.GetDoctypeId();
                if (typeToSave > 0)
                {
                    sqlQueries.SaveDocument(new[] { "DocType" }, new object[] { typeToSave }, _documentId);
                }
                _time1 = WriteTimeLog(_time1, _sw, "Update DocType");

                //check if some custom infofields are updated
                var _customInfoFiedlUpdater = new CustomInfoFieldUpdater();
                // Both updaters run regardless of the Properties bit.
                _customInfoFiedlUpdater.UpdateCustomInfoFields(sqlQueries, docIn);

                AdditionalInfoFieldUpdater.UpdateInfoFields(sqlQueries, docIn);
                _time1 = WriteTimeLog(_time1, _sw, "UpdateCustomInfoFields");

                // File records are inserted through IDocumentService before the storage save is
                // attempted.
                InsertDocumentContainerFiles(docIn);

                if (!_storage.SaveDocument(docIn, identityDescIn.ProcessingStep))
                {
                    if (_log.IsErrorEnabled) _log.Error("Dokument abschließen - Dokument konnte in den Storage nicht gespeichert werden: " + _documentId);

                    string _msg;
                    if (_storage.LastError != null)
                        _msg = "Document can not be saved to server side storage because of following error: " + _storage.LastError + ".";
                    else
                        _msg = "Document can not be saved to server side storage.";
                    return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
                }
                _time1 = WriteTimeLog(_time1, _sw, "storage.SaveDocument");

                int lockLevel = -1;
                // Same lock handling as SaveDocument: a stored 1 drops to 0 and finalizes, a
                // higher value is lowered and written back, and a negative value writes nothing.
                sqlQueries.GetLockValue(_documentId, "CloseDocument", out lockLevel);
                _time1 = WriteTimeLog(_time1, _sw, "GetLockValue");

                if (lockLevel > 0)
                {
                    lockLevel--;
                }

                if (lockLevel == 0)
                {
                    // Uses the ProcessedDark flag from the route that was evaluated before any
                    // write.
                    SetProcessedDark(docIn, _nextStep);

                    if (!_storage.FinalizeDocument(docIn.Header, identityDescIn.ProcessingStep))
                    {
                        if (_log.IsErrorEnabled) _log.Error("Dokument abschließen - Dokument konnte in den Storage nicht finalisiert werden: " + _documentId);

                        string _msg;
                        if (_storage.LastError != null)
                            _msg = "Document can not be finalized because of following error: " + _storage.LastError + ".";
                        else
                            _msg = "Document can not be finalized.";
                        return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
                    }

                    if (!_storage.PrepareDocument(docIn.Header, identityDescIn.ProcessingStep, _nextStep.NextStep))
                    {
                        if (_log.IsErrorEnabled) _log.Error("Dokument abschließen - Dokument konnte in den Storage nicht für den nächsten Schritt vorbereitet werden: " + _documentId);

                        string _msg;
                        if (_storage.LastError != null)
                            _msg = "Document can not be prepared for next processing step because of following error: " + _storage.LastError + ".";
                        else
                            _msg = "Document can not be prepared for next processing step.";
                        return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
                    }

                    // Stores the status from Decide together with the router's NextStep, so the
                    // document moves on to the routed step.
                    sqlQueries.SetAllDispatcherValues(_documentId, lockLevel, _state,
                                                      _nextStep.NextStep, "CloseDocument");
                }
                else if (lockLevel > 0)
                {
                    sqlQueries.SetLockValue(_documentId, lockLevel, "CloseDocument");
                }

                _time1 = WriteTimeLog(_time1, _sw, "Finalize");

                // On the export step a permanent log record with the export time is written,
                // whichever lock branch was taken.
                if (identityDescIn.ProcessingStep == ProcessingStepConstants.Export)
                {
                    // DeleteDocument writes the same kind of record, with Deleted set instead of
                    // Exported.
                    var permanentDocumentLogService = IoC_Kernel.Kernel.Instance.Get<IPermanentDocumentLogService>();
                    var document = new PermanentDocumentLog();
                    document.ArchiveId = _documentId;
                    document.Barcode = docIn.Barcode;
                    document.Exported = DateTime.Now;

                    permanentDocumentLogService.InsertOrUpdate(document);
                }

                UpdateTrackingEntry(_trakingId, _documentId, identityDescIn.Id, identityDescIn.User, DateTime.Now,
                                    "CloseDocument");
                CreateTimeLogEntry(docIn, identityDescIn, "Close");
                _time1 = WriteTimeLog(_time1, _sw, "CreateTimeLog");
                WriteTimeLog(0, _sw.ElapsedMilliseconds, "Gesamtzeit");
            }
            catch (System.Exception ex)
            {
                // The message includes the full exception text and is used for the error log, the
                // logging event and the returned result.
                var msg = string.Format("Unexpected error: {0} at {1} (Details: {2})", ex.Message, _documentId, ex);

                if (_log.IsErrorEnabled)
                    _log.Error(msg);

                LastError = ex;
                
                if (_logger != null)
                {
                    _logger.OnLoggingEvent(new LoggingEventArgs(msg, LogMessageType.Error, "", "CloseDocument", ""));
                }

                // InvalidateDocument sets the SQL status to Error. It runs in its own try, so an
                // exception from it is logged as fatal and CleanUp and the Error return still
                // happen; its returned result is not inspected.
                try
                {
                    InvalidateDocument(docIn, identityDescIn);
                }
                catch (Exception e)
                {
                   _log.Fatal(e);
                   
                }

                // CleanUp runs after the invalidation attempt and receives both ids.
                CleanUp(_documentId, _trakingId);

                return new RemoteCallResult(CallReturnValue.Error, msg, _documentId);
            }

            return RemoteCallResult.SuccessfulCall;
        }

        /// <summary>
        /// Resolves the document service from the Ninject kernel on each call and passes it the
        /// whole container.
        /// </summary>
        private void InsertDocumentContainerFiles(DocumentContainer documentContainer)
        {
            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            documentService.InsertDocumentFiles(documentContainer);
        }

        /// <summary>
        /// ProcessedDark is a nullable bool. Only an explicit true marks the document in the
        /// statistics, and null or false makes no call, so an existing mark is never cleared here.
        /// </summary>
        private static void SetProcessedDark(DocumentContainer docIn, RouteLocation location)
        {
            if (location.ProcessedDark != null && (bool)location.ProcessedDark == true)
            {
                var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                statisticService.SetProcessedDark(docIn.Header.DocumentId.ToString(), true);
            }

        }

        /// <summary>
        /// Returns true, meaning a client reset may be needed, for a null container, a null header,
        /// the close actions and any unlisted action. It returns false only for the six in-process
        /// actions. For example, CloseForPosting gives true, so ShouldClientReset is consulted;
        /// Query gives false, so the caller skips it.
        /// </summary>
        private static bool CheckForClientReset(DocumentContainer docIn)
        {
            var result = true;

            if (docIn != null)
                if (docIn.Header != null)
                {
                    var action = docIn.Header.CurrentAction;
                    switch (action)
                    {
                        // These six actions skip the reset check entirely.
                        case DocumentControlAction.SortIntoCollection:
                        case DocumentControlAction.InsertIntoCollection:
                        case DocumentControlAction.Control:
                        case DocumentControlAction.Query:
                        case DocumentControlAction.ProofReconcile:
                        case DocumentControlAction.CloseForImport:
                            result = false;
                            break;
                        // These close actions are listed but fall through to default and keep the
                        // result true.
                        case DocumentControlAction.CloseForPosting:
                        case DocumentControlAction.CloseForRepository:
                        case DocumentControlAction.CloseForMemberDocumentation:
                        default:
                            break;
                    }
                }

            return result;
        }

        /// <summary>
        /// Deletion runs in a fixed order: the permanent log record, the tracking entries, the SQL
        /// document, and then the storage copy.
        /// </summary>
        public override RemoteCallResult DeleteDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (_log.IsDebugEnabled)
                _log.DebugFormat("DeleteDocument");

            if (CheckForClientReset(docIn) && ShouldClientReset(identityDescIn)) return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");


            String _documentId = docIn.Header.DocumentId.ToString();

            try // lint:ok
            {
                // The deletion time is recorded in the permanent log before anything is removed.
                var permanentDocumentLogService = IoC_Kernel.Kernel.Instance.Get<IPermanentDocumentLogService>();
                var document = new PermanentDocumentLog();
                document.ArchiveId = _documentId;
                document.Barcode = docIn.Barcode;
                document.Deleted = DateTime.Now;

                permanentDocumentLogService.InsertOrUpdate(document);

                // If a later step throws, the steps after it do not run and the catch below
                // handles cleanup.
                DeleteAllTrackingEntries(_documentId, "DeleteDocument");

                ISupervisorSqlQueries sqlQueries = CreateSupervisorSqlQueries();
                sqlQueries.DeleteDocument(_documentId, "DeleteDocument");
                _storage.DeleteDocument(docIn.Header);
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unerwartete Fehler beim Löschen eines Dokumentes", ex);

                LastError = ex;
                if (_logger != null) _logger.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", "DeleteDocument", ""));
                // This overload of CleanUp gets only the document id; no tracking id is read on
                // this path.
                CleanUp(_documentId);
                String _msg = "Document can not be deleted because of unexpected error.";
                return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
            }

            return RemoteCallResult.SuccessfulCall;
        }

        /// <summary>
        /// Marks a document as faulty by setting its SQL status to Error. CloseDocument also calls
        /// it from its error path. Both arguments are null-checked before the reset gate.
        /// </summary>
        public override RemoteCallResult InvalidateDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {
            if (docIn == null) throw new System.ArgumentNullException("docIn");
            if (identityDescIn == null) throw new System.ArgumentNullException("identityDescIn");

            if (_log.IsDebugEnabled)
                _log.DebugFormat("InvalidateDocument");

            if (CheckForClientReset(docIn) && ShouldClientReset(identityDescIn)) return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");

            String _documentId = docIn.Header.DocumentId.ToString();

            try // lint:ok
            {

                ISupervisorSqlQueries sqlQueries = CreateSupervisorSqlQueries();
                // The status is changed before any tracking update, so it stays set even if the
                // tracking calls below throw.
                sqlQueries.SetStatus(_documentId, DocumentStatus.Error, "InvalidateDocument");

                String _trakingId = docIn.Header.TrackingId.ToString();
                // The tracking update and the "Invalidate" time log run only when the tracking id
                // gives a non-empty string.
                if (!string.IsNullOrEmpty(_trakingId))
                {
                    UpdateTrackingEntry(_trakingId,
                                        _documentId,
                                        identityDescIn.Id,
                                        identityDescIn.User,
                                        DateTime.Now, "InvalidateDocument");
                    CreateTimeLogEntry(docIn, identityDescIn, "Invalidate");
                }
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unerwartete Fehler beim Statusänderung ('fehlerhaft') eines Dokumentes", ex);

                LastError = ex;
                if (_logger != null) _logger.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", "InvalidateDocument", ""));
                String _msg = "Document can not be invalidated because of unexpected error.";
                return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
            }

            // Success is returned as a default-constructed result, as in SuspendDocument and
            // PresaveDocument, and not as RemoteCallResult.SuccessfulCall.
            return new RemoteCallResult();
        }

        /// <summary>
        /// Sets the SQL status of an existing document to Suspended and writes a "Suspend" time log
        /// entry. No tracking entry is updated here.
        /// </summary>
        public override RemoteCallResult SuspendDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {

            if (_log.IsDebugEnabled)
                _log.DebugFormat("SuspendDocument");

            if (CheckForClientReset(docIn) && ShouldClientReset(identityDescIn)) return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");


            String _documentId = docIn.Header.DocumentId.ToString();

            try // lint:ok
            {
                ISupervisorSqlQueries sqlQueries = CreateSupervisorSqlQueries();
                // A missing document returns Error directly, without setting LastError or logging.
                if (!sqlQueries.DocumentExists(_documentId, "SuspendDocument"))
                {
                    return
                        new RemoteCallResult(CallReturnValue.Error,
                                             "Document can not be recoverd: it's not exists.", _documentId);
                }

                sqlQueries.SetStatus(_documentId, DocumentStatus.Suspended, "SuspendDocument");
                CreateTimeLogEntry(docIn, identityDescIn, "Suspend");
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unerwartete Fehler beim Statusänderung ('angehalten') eines Dokumentes", ex);

                LastError = ex;
                if (_logger != null) _logger.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", "SuspendDocument", ""));
                string _msg = "Document can not be suspended because of unexpected error.";
                return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
            }

            return new RemoteCallResult();
        }

        /// <summary>
        /// Same steps as SuspendDocument, but the SQL status is set to Exported and the time log
        /// entry is "Presave".
        /// </summary>
        public override RemoteCallResult PresaveDocument(DocumentContainer docIn, WorkstationConfigData identityDescIn)
        {

            if (_log.IsDebugEnabled)
                _log.DebugFormat("PresaveDocument");

            if (CheckForClientReset(docIn) && ShouldClientReset(identityDescIn)) return new RemoteCallResult(CallReturnValue.ResetClient, "ResetRequired", "");


            String _documentId = docIn.Header.DocumentId.ToString();

            try // lint:ok
            {
                ISupervisorSqlQueries sqlQueries = CreateSupervisorSqlQueries();
                // A missing document returns Error before any status change, without setting
                // LastError or logging.
                if (!sqlQueries.DocumentExists(_documentId, "PresaveDocument"))
                {
                    return
                        new RemoteCallResult(CallReturnValue.Error,
                                             "Document can not be recoverd: it's not exists.", _documentId);
                }

                sqlQueries.SetStatus(_documentId, DocumentStatus.Exported, "PresaveDocument");
                CreateTimeLogEntry(docIn, identityDescIn, "Presave");
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Unerwartete Fehler beim Statusänderung ('exportiert') eines Dokumentes", ex);

                LastError = ex;
                if (_logger != null) _logger.OnLoggingEvent(new LoggingEventArgs("Unexpected error: " + ex.Message, LogMessageType.Error, "", "PresaveDocument", ""));
                String _msg = "Document can not be presaved because of unexpected error.";
                return new RemoteCallResult(CallReturnValue.Error, _msg, _documentId);
            }

            return new RemoteCallResult();
        }

    }
}
