/*
 * Builds an IIBTransaction from a recognized document container and writes it to the Jalretor
 * transaction web service, retrying saves that fail in a recoverable way.
 * WriteRecognitionResultsToJalretor can start from an existing transaction found by barcode. It
 * fills the transaction through FillTransaction (header fields, posting period, and account
 * assignments with amounts, open-item data and cost-accounting data), applies the profile status
 * rules and any custom export types, then saves. After a normal save it reloads the record by key,
 * compares it with what was sent, and may add approval workflow steps. Profile custom settings
 * steer most branches, and WriteLog tags database log entries with the archive id and barcode held
 * in instance fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Jalretor.WebServiceClients.Tools;
using valreza.Jalretor.WebServiceClients.TransactionExchange.CustomExport;
using valreza.Jalretor.WebServiceClients.Workflow;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;
using valreza.Jalretor.WebServiceClients.WebServiceClients;
using IIBTransactionService = valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService.IIBTransactionService;
using System.IO;
using System.Diagnostics;

// ReSharper disable once CheckNamespace
namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    /// <summary>
    /// Holds per-call state in the _archiveId and _barcode fields, and each export call overwrites
    /// them. Log entries from overlapping calls on one instance would therefore carry whichever
    /// values were written last.
    /// </summary>
    public class JalretorDocumentExchange
    {
        #region Constructors
        #endregion
        #region Fields

        /// <summary>
        /// Resolved from the IoC kernel when the instance is created. WriteLog sends every database
        /// log entry through this service.
        /// </summary>
        private readonly ILogService _logService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Set from the document at the start of each export and read by WriteLog. If
        /// FillTransaction is called on its own, it logs with the values left by the previous
        /// export, or with null before any export has run.
        /// </summary>
        private string _archiveId;
        private string _barcode;

        /// <summary>
        /// Static file/console logger shared by all instances; it runs alongside the per-document
        /// entries written by WriteLog.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(JalretorDocumentExchange));

        #endregion
        /// <summary>
        /// Returns a result with Successfull true and the InternalTransNo of the sent data once a
        /// save succeeds. Non-retryable errors are handed to TransactionErrorHelper.throwEx. Order
        /// of work: optional barcode lookup, FillTransaction, receipt date and workflow template,
        /// profile status, custom exports, debug output, then the save loop.
        /// </summary>
        public JalretorSaveToREBResult WriteRecognitionResultsToJalretor(JalretorSessionContainer sessionContainer,
            JalretorTransactionContainer doc, string workflowTemplate, Profile profile)
        {

            // Only doc is checked here; a null profile or sessionContainer fails at its first use
            // below.
            if (doc == null) throw new ArgumentNullException("doc");
            // Resets the helper's stored outcome so errors reported for this document do not mix
            // with those of a previous one.
            TransactionErrorHelper.ClearLastResult();
            _archiveId = doc.ArchiveId;
            _barcode = doc.Barcode;
            IIBTransaction data = null;
            // With update-by-barcode enabled, the existing record is looked up first with status
            // IntegrativNeu and then with IntegrativErfasst. The first match is updated instead of
            // a new transaction being created.
            if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.JALRETOR_UPDATE_DOCUMENTS_BY_BARCODE))
            {
                var iibTransListServiceClient = new IIBTransListServiceClient();
                data = iibTransListServiceClient.GetByBarcode(sessionContainer, doc.Barcode, GeneralStatus.IntegrativNeu);
                if (data == null)
                {
                    data = iibTransListServiceClient.GetByBarcode(sessionContainer, doc.Barcode, GeneralStatus.IntegrativErfasst);
                }
                if (data == null)
                {
                    var message = "Existierender Beleg mit dem Barcode " + doc.Barcode + " wurde nicht gefunden!";
                    // The must-exist setting defaults to true. A missing record therefore cancels
                    // the export unless a profile explicitly sets it to false.
                    if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.JALRETOR_UPDATE_DOCUMENTS_BY_BARCODE_MUST_EXIST, true))
                    {
                        _log.ErrorFormat(message);
                        throw new OperationCanceledException(message);
                    }
                    _log.WarnFormat(message);
                    // Without a required match, the document is exported as a brand-new
                    // transaction, and the only trace of the failed lookup is the warning.
                    data = new IIBTransaction();
                }
                else
                {
                    // A found record is moved to IntegrativErfasst. The Specified flag must be set
                    // as well, otherwise the status is not sent.
                    data.GeneralStatus = (int)GeneralStatus.IntegrativErfasst;
                    data.GeneralStatusSpecified = true;
                    _log.InfoFormat("Existierender Beleg mit dem Barcode " + doc.Barcode + " wurde gefunden!");
                }
            }
            else
            {
                data = new IIBTransaction();
            }
            // FillTransaction also overwrites the header fields of a record found by barcode and
            // replaces its AccountAssignmentTab completely.
            FillTransaction(sessionContainer, data, doc, profile);
            // The service proxy follows the XmlSerializer convention: a value is only sent when
            // its companion Specified flag is true. The flag is therefore set from HasValue
            // whether or not a date exists.
            data.DateOfReceiptSpecified = doc.Eingangsdatum.HasValue;
            if (doc.Eingangsdatum.HasValue)
            {
                data.DateOfReceipt = doc.Eingangsdatum.Value;
            }
            data.WorkflowTemplate = workflowTemplate;
            // Runs after FillTransaction and after the barcode branch, so profile rules can
            // override the status set for a found record.
            IIBTransactionByProfileUpdater.SetGeneralStatusByProfile(doc, profile, data, WriteLog);
            // Custom export types run in the order the profile lists them, and each one receives
            // the output of the previous one. For example, with types A and B the result is
            // B.Run(A.Run(data)). A type that cannot be created stops the whole export.
            if (profile.CustomJalretorExportTypeNames.Count > 0)
            {
                IAssemblyService assemblyService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                foreach (var typeName in profile.CustomJalretorExportTypeNames)
                {
                    ICustomJalretorExport jalretorExport = assemblyService.GetInterfaceObject<ICustomJalretorExport>(typeName);
                    if (jalretorExport == null)
                    {
                        throw new ArgumentNullException("Fehler. IPreInputFileProcessing Typ konnte nicht erstellt werden");
                    }
                    data = jalretorExport.Run(data, doc, profile);
                }
            }

            // Writes the transaction to a file only when debug logging is on; this is separate
            // from the PreSave/PostSave log below.
            if (_log.IsDebugEnabled)
            {
                WriteDebugFile(data);
            }


            // The setting defaults to the logger's debug state, so it only needs to be set to
            // force the dump on or off.
            bool writeIIBTransactionToDebugLog = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Jalretor_WriteDebugLogForExport, _log.IsDebugEnabled);
            if (writeIIBTransactionToDebugLog)
            {
                WriteIIBTransactionToDebugLog("PreSave", data);
            }

            JalretorSaveToREBResult res = new JalretorSaveToREBResult();
            // One proxy serves all attempts and is disposed when the loop ends, whether by return
            // or by exception.
            using (IIBTransactionService transactionService = new JalretorIIBTransactionService.IIBTransactionService().CorrectURL())
            {
                // attemptCounter runs from 0 through 5 inclusive, which gives up to six attempts.
                for (int maxRetries = 5, attemptCounter = 0; attemptCounter <= maxRetries; attemptCounter++)
                {
                    //This is used for retries with messages from webservice!
                    string lastException = "";
                    try
                    {
                        // && binds tighter than ||. The result is true when AlwaysSkipREB is set,
                        // or when the document asks to skip and the profile allows it. For
                        // example, SkipREB true with AllowToSkipREB false still goes through the
                        // normal save path.
                        bool skipREB = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.AlwaysSkipREB) ||
                                       doc.SkipREB && profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.AllowToSkipREB);
                        if (skipREB)
                        {
                            string key;
                            Message[] messages;
                            // SaveAndPost reports failure through its return value and messages
                            // rather than an exception; a failed result is turned into a retryable
                            // OperationCanceledByJalretorException (DoNotHandle false).
                            bool success = transactionService.SaveAndPost(sessionContainer.SessionId, data, 0, null, out key, out messages);
                            if (!success)
                            {
                                string message = MessageFormatter.FormatMessage(messages);
                                throw new OperationCanceledByJalretorException(message, false);
                            }
                            // Non-fatal service messages on a successful SaveAndPost are still
                            // recorded in both logs.
                            if (messages.Length > 0)
                            {
                                var jalretorMessage = MessageFormatter.FormatMessage(messages);
                                WriteLog(jalretorMessage);
                                _log.InfoFormat(jalretorMessage);
                            }

                            // This path returns without reloading or checking the record, and
                            // without any approval workflow steps.
                            res.Successfull = true;
                            // InternalTransNo comes from the data that was sent: FillTransaction
                            // copies it from the document, unless a custom export changed it.
                            res.InternalTransNo = data.InternalTransNo;
                            if (writeIIBTransactionToDebugLog)
                            {
                                WriteIIBTransactionToDebugLog("PostSave", data);
                            }
                            return res;
                        }
                        else
                        {
                            string key;

                            // Developer machines save with Save, which accepts a failure made up
                            // only of one specific message number. Other machines use SaveTab,
                            // which accepts no failure.
                            if (DebugTools.IsDeveloperPC())
                            {
                                key = Save(transactionService, sessionContainer.SessionId, data);
                            }
                            else
                            {
                                key = SaveWithTab(transactionService, sessionContainer.SessionId, data);
                            }
                            // An empty key raises a plain OperationCanceledException rather than
                            // the Jalretor type, so it goes through HandleTransactionError and can
                            // be retried. SaveWithTab returns an empty key when the service gives
                            // back no keys.
                            if (string.IsNullOrWhiteSpace(key))
                            {
                                var messagee = string.Format("Dokument für den Mandant: '{0}' mit Barcode: '{1}' wurde nicht richtig in Jalretor gespeichert! (Der Key ist leer!)", doc.CompanyId, data.Barcode);
                                WriteLog(messagee, "Error");
                                throw new OperationCanceledException(messagee);
                            }
                            else
                            {
                                var message = string.Format("Dokument für den Mandant: '{0}' mit Barcode: '{1}' wurde in Jalretor mit dem Key: {2} gespeichert!", doc.CompanyId, data.Barcode, key);
                                WriteLog(message, "Debug");
                            }

                            //Sicherstellen, dass alles in Ordnung ist    

                            Message[] loadmess;
                            // Reloads the record just saved so CheckDataAfterLoad can compare it
                            // with the data that was sent.
                            var loadedData = transactionService.Load(sessionContainer.SessionId, key, 0, null, out loadmess);

                            // The profile status rules are applied to the loaded copy too, so the
                            // GeneralStatus comparison in CheckDataAfterLoad sees both sides after
                            // the same rules.
                            IIBTransactionByProfileUpdater.SetGeneralStatusByProfile(doc, profile, loadedData, WriteLog);

                            // Throws a Jalretor exception with DoNotHandle true when the reload
                            // fails or returns another key. Such an error is passed on at once and
                            // never retried.
                            CheckDataAfterLoad(doc, data, loadedData, key);

                            // Read per external client with a global fallback, and off by default.
                            if (profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_Feature_Enabled, false, doc.ExternalClientNumber))
                            {
                                // Workflow errors are logged but never fail the export.
                                // FillApprovalWorkflow already catches its own errors, and this
                                // catch covers anything left over.
                                try
                                {
                                    FillApprovalWorkflow(sessionContainer, doc, profile, loadedData, transactionService);
                                }
                                catch (Exception ex)
                                {
                                    WriteLog(ex.Message, "Error");
                                }

                            }
                            else
                            {
                                WriteLog("Genehmigungsworkflow wird nicht geschrieben (deaktiviert)", "Debug");
                            }
                            res.Successfull = true;
                            res.InternalTransNo = data.InternalTransNo;
                            if (writeIIBTransactionToDebugLog)
                            {
                                WriteIIBTransactionToDebugLog("PostSave", data);
                            }
                            return res;
                        }
                    }
                    catch (OperationCanceledException e)
                    {
                        // Jalretor exceptions carry a readable message, so only the message is
                        // logged; other cancellations are logged with their stack trace.
                        var dianmantException = e as OperationCanceledByJalretorException;
                        if (dianmantException != null) _log.Error(e.Message); else _log.Error(e);

                        // DoNotHandle errors bypass HandleTransactionError and the retry count
                        // entirely.
                        if (dianmantException != null && dianmantException.DoNotHandle)
                        {
                            TransactionErrorHelper.throwEx(e, doc.CompanyId, data.Barcode);
                        }
                        // Keeps WriteLog entries tied to this document even if the barcode field
                        // was cleared.
                        if (string.IsNullOrWhiteSpace(_barcode))
                        {
                            _barcode = doc.Barcode;
                        }
                        // Receives the attempt number and the maximum, so the error handler can
                        // react to the current attempt before the decision to retry.
                        TransactionErrorHelper.HandleTransactionError(sessionContainer.SessionId, data, e,
                            attemptCounter, maxRetries, profile, doc, WriteLog);
                        // With maxRetries 5, the error raised on attempt 5 (the sixth try) is
                        // passed on instead of being retried.
                        if (attemptCounter >= maxRetries || lastException == e.Message)
                        {
                            TransactionErrorHelper.throwEx(e, doc.CompanyId, data.Barcode);
                        }
                        lastException = e.Message;
                    }
                    catch (Exception e)
                    {
                        // Any exception other than OperationCanceledException is passed on without
                        // a retry.
                        lastException = e.Message;
                        TransactionErrorHelper.throwEx(e, doc.CompanyId, data.Barcode);

                    }

                    //Retry muss sein
                    var message2 = string.Format("RETRY #{0} LastErr: {1}", attemptCounter, lastException);
                    // Reached only after a retryable OperationCanceledException. The message goes
                    // to the database log and to the console before the next attempt.
                    WriteLog(message2, "Error");
                    Console.WriteLine(message2);
                }
            }
            // Reached only when all attempts end without a return and without an exception leaving
            // the loop.
            res.Successfull = false;
            return res;
        }

        /// <summary>
        /// Dumps the whole transaction as text under a context label such as PreSave or PostSave.
        /// Any error while doing this is logged and swallowed, so the dump can never stop an
        /// export.
        /// </summary>
        private void WriteIIBTransactionToDebugLog(string context, IIBTransaction iibTransactionToSave)
        {
            try
            {
                var t = new IIBTransactionToStringWriter();
                string info = t.WriteToString(iibTransactionToSave);
                string message = context + ":" + Environment.NewLine + info;
                WriteLog(message, "Debug");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WriteLog(ex.ToString(), "Error");
            }
        }

        /// <summary>
        /// Adds approval steps to the reloaded transaction. Configured step-logic types run in
        /// profile order, each on the same data. With none configured, DefaultJalretorWorkflowSteps
        /// is used. When types are configured but the document has no steps, only a warning is
        /// written. Cancellations are logged as warnings and other errors as errors; none of them
        /// propagate.
        /// </summary>
        private void FillApprovalWorkflow(JalretorSessionContainer sessionContainer, JalretorTransactionContainer doc,
            Profile profile, IIBTransaction data, IIBTransactionService transactionService)
        {
            try
            {

                if (profile.CustomJalretorWorkflowStepLogicTypeNames.Count > 0)
                {
                    if (!doc.WorkflowSteps.IsEmpty)
                    {
                        var assemblyService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                        foreach (string typeName in profile.CustomJalretorWorkflowStepLogicTypeNames)
                        {
                            var stepLogic = assemblyService.GetInterfaceObject<IJalretorWorkflowStepLogic>(typeName);
                            if (stepLogic == null)
                            {
                                throw new ArgumentNullException("Fehler. IJalretorWorkflowStepLogic Typ konnte nicht erstellt werden!");
                            }
                            WriteLog("Run " + typeName + " for Jalretor-Workflow", "Debug");
                            stepLogic.SetSteps(sessionContainer, profile, transactionService, data, doc, WriteLog);
                        }
                    }
                    else
                    {
                        WriteLog("Keine WorkflowSteps gesetzt!", "Warning");
                    }
                }
                else
                {
                    _log.Warn("Old Type:DefaultJalretorWorkflowSteps is used. Please set implementation in Profile");
                    var stepLogic = new DefaultJalretorWorkflowSteps();
                    stepLogic.SetSteps(sessionContainer, profile, transactionService, data, doc, WriteLog);
                }

            }
            catch (OperationCanceledException wfException)
            {
                _log.Error(wfException.Message);
                var message = string.Format("Fehler beim Schreiben der Genehmigungsschritte: {0}", wfException.Message);
                WriteLog(message, "Warning");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                var message = string.Format("Fehler beim Schreiben der Genehmigungsschritte: {0}", ex.Message);
                WriteLog(message, "Error");
            }
        }

        /// <summary>
        /// Checks the record after it is reloaded. A missing record or a different key is fatal and
        /// non-retryable. A different barcode, archive key or transaction number only produces a
        /// warning, and a different status only produces a debug entry.
        /// </summary>
        private void CheckDataAfterLoad(JalretorTransactionContainer doc, IIBTransaction dataToSave, IIBTransaction loadedData, string key)
        {
            if (loadedData == null || loadedData.Key != key)
            {
                var message = string.Format("Dokument für den Mandant: '{0}' mit Barcode: '{1}' wurde nicht in Jalretor gespeichert! (Das Laden für den Key {2} ist fehlgeschlagen!)", doc.CompanyId, dataToSave.Barcode, key);
                WriteLog(message, "Error");
                _log.ErrorFormat(message);
                throw new OperationCanceledByJalretorException(message, true);
            }

            // A blank value on the loaded record skips its comparison, so only fields the service
            // actually returned are checked.
            if (!string.IsNullOrWhiteSpace(loadedData.Barcode))
            {
                if (loadedData.Barcode != dataToSave.Barcode)
                {
                    var message = string.Format("Dokument für den Mandant: '{0}' mit Barcode: '{1}' wurde nicht in Jalretor gespeichert! (Barcode stimmt nicht überein! Geladen:{2})", doc.CompanyId, loadedData.Barcode, dataToSave.Barcode);
                    WriteLog(message, "Warning");
                }
            }
            if (loadedData.GeneralStatusSpecified)
            {
                if (loadedData.GeneralStatus != dataToSave.GeneralStatus)
                {
                    var message = string.Format("Dokument für den Mandant: '{0}' mit Barcode: '{1}' mit dem GeneralStatus {2} (load) vs {3} (saved)", doc.CompanyId, loadedData.Barcode, loadedData.GeneralStatus, dataToSave.GeneralStatus);
                    WriteLog(message, "Debug");
                }
            }
            if (!string.IsNullOrWhiteSpace(loadedData.ArchiveKey))
            {
                if (loadedData.ArchiveKey != dataToSave.ArchiveKey)
                {
                    var message = string.Format("Dokument für den Mandant: '{0}' mit ArchiveKey: '{1}' wurde nicht in Jalretor gespeichert! (ArchiveKey stimmt nicht überein! Geladen:{2})", doc.CompanyId, loadedData.ArchiveKey, dataToSave.ArchiveKey);
                    WriteLog(message, "Warning");
                }
            }

            if (!string.IsNullOrWhiteSpace(loadedData.TransNumber))
            {
                if (loadedData.TransNumber != dataToSave.TransNumber)
                {
                    var message = string.Format("Dokument für den Mandant: '{0}' mit TransNumber: '{1}' wurde nicht in Jalretor gespeichert! (TransNumber[Belegnummer] stimmt nicht überein! Geladen:{2})", doc.CompanyId, dataToSave.TransNumber, loadedData.TransNumber);
                    WriteLog(message, "Warning");
                }
            }

            // Logged only after every check has passed or merely warned; the barcode shown is the
            // loaded one.
            var info =
             string.Format(
                 "Dokument mit dem Key: '{0}' Mandant: '{1}' und Barcode: '{2}' wurde erfolgreich gespeichert!",
                 key,
                 doc.CompanyId, loadedData.Barcode);
            WriteLog(info, "Info");
            _log.InfoFormat(info);
        }

        /// <summary>
        ///     DEBUG
        /// </summary>
        /// <param name="iibTransaction"></param>
        private static void WriteDebugFile(IIBTransaction iibTransaction)
        {
            // prepare Path
            string debuggingPath = "";
            // On the machine matched by DebugTools the file goes to its debugging path; elsewhere
            // it goes to a JalretorDummyFiles temp folder.
            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Basel))
            {
                debuggingPath = DebugTools.GetDebuggingPath(true);
            }
            else
            {
                debuggingPath = CaptureThisPathHelper.GetFullTempDirPath("JalretorDummyFiles");

            }



            // Create File
            if (Directory.Exists(debuggingPath))
            {
                // Nothing is written when the chosen directory does not exist.
                var writer = new IIBTransactionToFileWriter();
                writer.WriteToFile(debuggingPath, iibTransaction);


            }
        }


        /// <summary>
        /// Returns the new key. A failed save is still accepted when every message has the one
        /// number checked below. Because All is true for an empty array, a failure with no messages
        /// returns the key as well, and the caller then checks whether that key is empty.
        /// </summary>
        private string Save(IIBTransactionService transactionService, string sessionId, IIBTransaction iibTransaction)
        {
            string key;
            Message[] messages;
            var success = transactionService.Save(sessionId, iibTransaction, 0, null, out key, out messages);
            if (!success)
            {
                // Any other failure becomes a retryable Jalretor exception (DoNotHandle false)
                // built from the formatted messages.
                if (messages.All(x => x.MessageNumber == 32939))
                {//Barcode Duplication is allowed!
                    return key;
                }
                string message = MessageFormatter.FormatMessage(messages);
                throw new OperationCanceledByJalretorException(message, false);
            }
            if (messages.Length > 0)
            {
                var msg = MessageFormatter.FormatMessage(messages);
                WriteLog(msg);
                _log.InfoFormat(msg);
            }
            return key;
        }

        #region SaveWithTab

        /// <summary>
        /// Wraps the single transaction in a one-element array so it can go through the batch
        /// SaveTab call.
        /// </summary>
        private string SaveWithTab(IIBTransactionService transactionService, string sessionId,
            IIBTransaction iibTransaction)
        {
            var iibTransactionTab = new[]
            {
                iibTransaction
            };
            return SaveWithTab(transactionService, sessionId, iibTransactionTab);
        }

        /// <summary>
        /// Unlike Save, any failure here throws a retryable Jalretor exception, with no message
        /// number accepted.
        /// </summary>
        private string SaveWithTab(IIBTransactionService transactionService, string sessionId,
            IIBTransaction[] iibTransactions)
        {
            string[] keyTab;
            Message[] messages;
            bool success = transactionService.SaveTab(sessionId,
                iibTransactions, 0, null, out keyTab,
                out messages);

            if (!success)
            {
                string message = MessageFormatter.FormatMessage(messages);
                throw new OperationCanceledByJalretorException(message, false);
            }
            if (messages.Length > 0)
            {
                var msg = MessageFormatter.FormatMessage(messages);
                WriteLog(msg);
                _log.InfoFormat(msg);
            }

            // With one transaction sent, the first key belongs to it. An empty key array yields
            // string.Empty, which the caller rejects.
            return keyTab.Length > 0 ? keyTab[0] : string.Empty;
        }
        #endregion //SaveWithTab

        #region FillTransaction

        /// <summary>
        /// Copies the document's header fields into the transaction. It then sets the posting
        /// period and builds one AccountAssignment for each booking line in doc.Kontierungen,
        /// replacing the whole AccountAssignmentTab. It also changes doc itself, because
        /// SetBookingPeriod may overwrite doc.Buchungsperiode.
        /// </summary>
        public void FillTransaction(JalretorSessionContainer sessionContainer, Transaction transaction, JalretorTransactionContainer doc, Profile profile)
        {
            // Null becomes an empty string for Barcode, ArchiveKey and InternalTransNo, so these
            // are always sent.
            transaction.Barcode = doc.Barcode ?? "";
            _log.InfoFormat("Barcode: " + transaction.Barcode);

            transaction.ArchiveKey = doc.ArchiveKey ?? "";
            _log.InfoFormat("ArchiveKey: " + transaction.ArchiveKey);
            transaction.InternalTransNo = doc.InternalTransNo ?? "";
            _log.InfoFormat("InternalTransNo: " + transaction.InternalTransNo);

            // Ref and Origin are only set when not blank, so a record found by barcode keeps its
            // existing values otherwise.
            if (!string.IsNullOrWhiteSpace(doc.Ref))
            {
                transaction.Ref = doc.Ref;
                _log.InfoFormat("Ref: " + transaction.Ref);
            }
            if (!string.IsNullOrWhiteSpace(doc.Origin))
            {
                transaction.Origin = doc.Origin;
                _log.InfoFormat("Origin: " + transaction.Origin);
            }


            // AllowDuplicateBarcodeSpecified is always true, so the document's flag is always
            // sent, even when it is false.
            transaction.AllowDuplicateBarcode = doc.AllowDuplicateBarcode;
            transaction.AllowDuplicateBarcodeSpecified = true;
            transaction.TransactionType = doc.BelegArt;
            _log.InfoFormat("TransactionType: " + transaction.TransactionType);

            transaction.TransDateSpecified = doc.Belegdatum.HasValue;
            if (doc.Belegdatum.HasValue)
            {
                transaction.TransDate = doc.Belegdatum.Value;
            }
            var transNumber = doc.Belegnummer;
            //D6 hält nur 15 Stellen..
            var maxTransnumberLength = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Jalretor_MaxTransnumberLength, 15);
            // Spaces are removed first, and the value is only cut if it is still too long. For
            // example, with a maximum of 15, "AB 1234 5678 9012 34" becomes "AB12345678901234" (16
            // characters). Taking the value from the end gives "B12345678901234"; taking it from
            // the start gives "AB1234567890123".
            if (!string.IsNullOrWhiteSpace(transNumber) && transNumber.Length > maxTransnumberLength)
            {
                transNumber = transNumber.Replace(" ", "");

                if (transNumber.Length > maxTransnumberLength)
                {
                    // Keeping the end of the number is the default unless the profile turns it
                    // off.
                    if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_UseTransnumberValueFromEnd, true))
                    {
                        int pos = transNumber.Length - maxTransnumberLength;
                        transNumber = transNumber.Substring(pos, maxTransnumberLength);
                    }
                    else
                    {
                        transNumber = transNumber.Substring(0, maxTransnumberLength);
                    }
                }
            }

            transaction.TransNumber = transNumber;

            var companyCurrency = profile.GetCustomSettingValueForClientOrGlobal<string>(
                ProfileCustomSettingConstants.ACCOUNTING_COMPANY_CURRENCY,
                "EUR", doc.ExternalClientNumber);
            // A blank document currency, or one equal to the company currency ignoring case,
            // counts as company currency. For example, with the default "EUR", "eur" counts, but
            // "USD" does not. This flag also decides whether SetAmount fills the normal or the
            // foreign-currency (FC) amount fields.
            bool isCompanyCurrency = string.IsNullOrWhiteSpace(doc.Currency) || string.Equals(doc.Currency, companyCurrency, StringComparison.InvariantCultureIgnoreCase);
            if (isCompanyCurrency)
            {//CompanyCurrency, no Transaction Currency
                _log.InfoFormat("Export der Hauswährung '{0}' wird nicht durchgeführt!", companyCurrency);
                // In company currency no transaction currency is sent at all.
                transaction.Currency = null;
            }
            else
            {
                transaction.Currency = doc.Currency;
                if (string.IsNullOrWhiteSpace(transaction.Currency))
                {
                    _log.WarnFormat("Dokument {0} ohne Währung", doc.Barcode);
                }
                else
                {
                    _log.InfoFormat("Dokument {0} mit Währung {1}", doc.Barcode, transaction.Currency);
                }
            }

            // Must run before the booking loop, because the additional-date lookup reads
            // doc.Buchungsperiode, which this call fills in when it is missing.
            SetBookingPeriod(sessionContainer, transaction, doc, profile);
            var accountAssignments = new List<AccountAssignment>();
            // Tax keys listed in this setting are not exported. For example, if it contains "9", a
            // tax code of 9 is left unset on both the assignment and its cost data.
            var industryTaxRateKeyWhitelist = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_TO_NULL_IN_EXPORT, doc.ExternalClientNumber);
            var taxRateKeysDisabled = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.ACCOUNTING_TAXRATEKEYS_DISABLE_EXPORT, false, doc.ExternalClientNumber);
            // These text flags are read once and cleared after the first general-ledger line uses
            // them, so only that line receives the texts.
            var formalCheck = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_WriteUstG14StateText);
            var orderNoCheck = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_WriteOrderNoCheckText);
            var orderNumbers = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_WriteOrderNumbers);
            var deliveryCheck = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_WriteDeliveryNoteCheckText);
            var deliveryNumbers = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_WriteDeliveryNoteNumbers);
            var enablePaymentConditions = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_EnablePaymentConditions);
            // Each booking line yields exactly one assignment. Lines that are neither
            // BuchungAufPersonenkonto nor SachkontoBuchung only receive text and comments, with no
            // account or amount.
            foreach (var kontierung in doc.Kontierungen)
            {
                var accountAssignment = new AccountAssignment();
                if (kontierung is BuchungAufPersonenkonto)
                {
                    var buchungAufPersonenkonto = kontierung as BuchungAufPersonenkonto;
                    accountAssignment.AccountNo = buchungAufPersonenkonto.Personenkonto;
                    SetAmount(isCompanyCurrency, accountAssignment, buchungAufPersonenkonto.CreditOrDebit,
                        buchungAufPersonenkonto.Amount);
                    //a new OIData for buchungaufpersonenkonten
                    List<OIData> oiDatas = new List<OIData>();
                    // Each personal-account line gets exactly one open-item record carrying the
                    // document-level data such as VAT id, payment condition, payment form and the
                    // additional fields.
                    var oiData = new OIData();
                    oiDatas.Add(oiData);

                    if (!string.IsNullOrWhiteSpace(doc.InvoiceType))
                    {
                        oiData.OIID = doc.InvoiceType;
                    }
                    oiData.VATIdentNo = doc.SenderVatId;
                    // Payment condition data is only applied when the profile enables it. If it is
                    // disabled but a key exists, a warning records that the key was dropped.
                    if (doc.PaymentCondition != null)
                    {
                        if (enablePaymentConditions)
                        {
                            SetPaymentConditionData(oiData, transaction, doc.PaymentCondition, profile);
                        }
                        else if (!string.IsNullOrWhiteSpace(doc.PaymentCondition.Key))
                        {
                            WriteLog("PaymentCondition.Key is set to " + doc.PaymentCondition.Key + " but ACCOUNTING_EnablePaymentConditions=false", "Warning");
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(doc.PaymentType))
                    {
                        oiData.DevPaymentsForm = doc.PaymentType;
                    }
                    oiData.AdditionalField1 = doc.OIDataAdditionalField1;
                    oiData.AdditionalField2 = doc.OIDataAdditionalField2;
                    oiData.AdditionalField3 = doc.OIDataAdditionalField3;
                    oiData.AdditionalField4 = doc.OIDataAdditionalField4;
                    oiData.AdditionalField5 = doc.OIDataAdditionalField5;
                    oiData.AdditionalField6 = doc.OIDataAdditionalField6;
                    oiData.AdditionalField7 = doc.OIDataAdditionalField7;
                    oiData.AdditionalField8 = doc.OIDataAdditionalField8;
                    oiData.AdditionalField9 = doc.OIDataAdditionalField9;
                    oiData.AdditionalField10 = doc.OIDataAdditionalField10;

                    accountAssignment.OIDataTab = oiDatas.ToArray();

                    // Errors while finding additional dates are logged and skipped, so the
                    // assignment is still built without those dates.
                    try
                    {
                        DateTime? ad1 = GetDateTimeForAdditionalDate1(doc, profile, AccountType.PersAccount);
                        if (ad1 != null)
                        {
                            accountAssignment.AdditionalDate1 = ad1.Value;
                            // Inside this branch ad1 is never null, so the Specified flag is
                            // always set to true here.
                            accountAssignment.AdditionalDate1Specified = ad1 != null;
                        }

                        DateTime? ad2 = GetDateTimeForAdditionalDate2(doc, profile, AccountType.PersAccount);
                        if (ad2 != null)
                        {
                            accountAssignment.AdditionalDate2 = ad2.Value;
                            accountAssignment.AdditionalDate2Specified = ad2 != null;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
                if (kontierung is SachkontoBuchung)
                {
                    var sachkontoBuchung = kontierung as SachkontoBuchung;
                    accountAssignment.AccountNo = sachkontoBuchung.SachkontoNummer;
                    try
                    {
                        DateTime? ad1 = GetDateTimeForAdditionalDate1(doc, profile, AccountType.GenLedgAccount);
                        if (ad1 != null)
                        {
                            accountAssignment.AdditionalDate1 = ad1.Value;
                            accountAssignment.AdditionalDate1Specified = ad1 != null;
                        }

                        DateTime? ad2 = GetDateTimeForAdditionalDate2(doc, profile, AccountType.GenLedgAccount);
                        if (ad2 != null)
                        {
                            accountAssignment.AdditionalDate2 = ad2.Value;
                            accountAssignment.AdditionalDate2Specified = ad2 != null;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }

                    var steuercode = sachkontoBuchung.SteuerCode;
                    // A tax code is exported only when it is present, tax-key export is not
                    // disabled, the code is not 0, and the code is not on the exclusion list.
                    if (steuercode.HasValue && !taxRateKeysDisabled)
                    {
                        steuercode = sachkontoBuchung.SteuerCode;
                        if (steuercode != 0 && !industryTaxRateKeyWhitelist.Contains(steuercode.Value.ToString() /*D6*/))
                        {
                            accountAssignment.TaxCode = steuercode.Value;
                            accountAssignment.TaxCodeSpecified = steuercode.HasValue;
                        }
                    }

                    SetAmount(isCompanyCurrency, accountAssignment, sachkontoBuchung.CreditOrDebit,
                        sachkontoBuchung.Amount);
                    //Kostenrechnungsdaten
                    var accDatas = new List<CAccData>();
                    // Each cost-accounting entry becomes one CAccData. Quantity and unit are only
                    // sent when the quantity has a value.
                    foreach (Kostenrechnungsdaten kostenrechnungsdaten in sachkontoBuchung.Kostenrechnungsdaten)
                    {
                        var accData = new CAccData();
                        if (kostenrechnungsdaten.Quantity.HasValue)
                        {
                            accData.Quantity = kostenrechnungsdaten.Quantity.Value;
                            accData.QuantitySpecified = true;
                            accData.Unit = kostenrechnungsdaten.QuantityUnit;
                        }
                        // Blank cost center, cost object, cost element and project values are sent
                        // as null rather than as empty strings.
                        accData.CostCenter = !string.IsNullOrWhiteSpace(kostenrechnungsdaten.CostCentreNo) ? kostenrechnungsdaten.CostCentreNo : null;
                        accData.CostObject = !string.IsNullOrWhiteSpace(kostenrechnungsdaten.CostObject) ? kostenrechnungsdaten.CostObject : null;
                        accData.CostElement = !string.IsNullOrWhiteSpace(kostenrechnungsdaten.CostElement) ? kostenrechnungsdaten.CostElement : null;
                        accData.Dimension3 = !string.IsNullOrWhiteSpace(kostenrechnungsdaten.Project) ? kostenrechnungsdaten.Project : null;
                        accData.Dimension4 = accData.Dimension4;
                        accData.Dimension5 = accData.Dimension5;
                        accData.Dimension6 = accData.Dimension6;
                        accData.Dimension7 = accData.Dimension7;
                        accData.Dimension8 = accData.Dimension8;
                        // The cost-data amount goes to Amount or FCAmount using the same currency
                        // decision as the assignment itself.
                        SetAmount(accData, kostenrechnungsdaten.Amount, isCompanyCurrency);
                        steuercode = kostenrechnungsdaten.SteuerCode;
                        // Uses the same zero and exclusion-list rules as the assignment tax code,
                        // but it is not affected by the setting that disables tax-key export.
                        if (steuercode.HasValue && steuercode.Value != 0 && !industryTaxRateKeyWhitelist.Contains(steuercode.Value.ToString() /*D6*/))
                        {
                            accData.TaxCode = kostenrechnungsdaten.SteuerCode.Value;
                            accData.TaxCodeSpecified = kostenrechnungsdaten.SteuerCode.HasValue;
                        }

                        accDatas.Add(accData);
                    }
                    accountAssignment.CAccDataTab = accDatas.ToArray();
                }
                // Within one line the later flags win: order numbers overwrite the formal-check
                // text in Comment2, and the delivery texts overwrite the order-check text in
                // Comment3. Errors here are logged and skipped.
                if (kontierung is SachkontoBuchung)
                {


                    try
                    {
                        if (formalCheck)
                        {
                            accountAssignment.Comment2 = doc.FormalCheckText;
                            formalCheck = false;
                        }
                        if (orderNoCheck)
                        {
                            accountAssignment.Comment3 = doc.OrderNoCheckText;
                            orderNoCheck = false;
                        }
                        if (deliveryCheck)
                        {
                            accountAssignment.Comment3 = doc.DeliveryCheckText;
                            deliveryCheck = false;
                        }
                        if (orderNumbers)
                        {
                            accountAssignment.Comment2 = string.Join(",", doc.OrderNumbers);
                            orderNumbers = false;
                        }
                        if (deliveryNumbers)
                        {
                            accountAssignment.Comment3 = string.Join(",", doc.DeliveryNoteNumbers);
                            deliveryNumbers = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }

                }

                // Non-blank comments on the booking line itself override any text set above,
                // including the one-shot check texts.
                accountAssignment.Text = kontierung.Buchungstext;
                if (!string.IsNullOrWhiteSpace(kontierung.Comment1)) accountAssignment.Comment1 = kontierung.Comment1;
                if (!string.IsNullOrWhiteSpace(kontierung.Comment2)) accountAssignment.Comment2 = kontierung.Comment2;
                if (!string.IsNullOrWhiteSpace(kontierung.Comment3)) accountAssignment.Comment3 = kontierung.Comment3;
                accountAssignments.Add(accountAssignment);
            }
            transaction.AccountAssignmentTab = accountAssignments.ToArray();
        }

        /// <summary>
        /// Reads which document field supplies AdditionalDate1, filtered for the account type by
        /// EnumValueFilter, then resolves it to a date. With no setting the name is empty and the
        /// result is null.
        /// </summary>
        private static DateTime? GetDateTimeForAdditionalDate1(JalretorTransactionContainer doc, Profile profile, AccountType accountType)
        {
            var internalFieldName = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.JALRETOR_AdditionalDate1_InternalFieldName, "");
            internalFieldName = EnumValueFilter.GetValue(internalFieldName, accountType.ToString());
            DateTime? ad1 = GetDateTimeForInternalName(doc, internalFieldName);
            return ad1;
        }

        /// <summary>
        /// Same lookup as for AdditionalDate1, but driven by the AdditionalDate2 setting.
        /// </summary>
        private static DateTime? GetDateTimeForAdditionalDate2(JalretorTransactionContainer doc, Profile profile, AccountType accountType)
        {
            var internalFieldName = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.JALRETOR_AdditionalDate2_InternalFieldName, "");
            internalFieldName = EnumValueFilter.GetValue(internalFieldName, accountType.ToString());

            DateTime? ad2 = GetDateTimeForInternalName(doc, internalFieldName);
            return ad2;
        }

        /// <summary>
        /// Returns null for a blank name. Only "AccountingPeriod" is recognized, and it returns
        /// doc.Buchungsperiode.
        /// </summary>
        private static DateTime? GetDateTimeForInternalName(JalretorTransactionContainer doc, string internalFieldName)
        {
            DateTime? ad = default(DateTime?);


            if (!string.IsNullOrWhiteSpace(internalFieldName))
            {
                if (internalFieldName == "AccountingPeriod")
                {
                    if (doc.Buchungsperiode.HasValue)
                    {
                        ad = doc.Buchungsperiode;
                    }
                }
                else
                {
                    // Any other name is logged as an error and yields null instead of throwing, so
                    // the booking still goes out without that date.
                    var msg = string.Format("{0} is not supported for AdditionalDate", internalFieldName);
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
                    _log.ErrorFormat(msg);
                }
            }
            return ad;
        }

        /// <summary>
        /// A missing booking period, or one older than a fixed cutoff date, is replaced by today,
        /// and this change is written back into doc. The period is then formatted, and optionally
        /// replaced by the first free booking period. Errors are logged and swallowed, so the
        /// PostingPeriod can remain at whatever was set before the error.
        /// </summary>
        private void SetBookingPeriod(JalretorSessionContainer sessionContainer, Transaction transaction, JalretorTransactionContainer doc, Profile profile)
        {
            if (!doc.Buchungsperiode.HasValue)
            {
                doc.Buchungsperiode = DateTime.Today;
            }
            else
            {
                if (doc.Buchungsperiode.Value < new DateTime(2014, 1, 1))
                {
                    _log.WarnFormat("Update Bookingperiod to current date because current value was to old: {0}", doc.Buchungsperiode);
                    doc.Buchungsperiode = DateTime.Today;
                }
            }

            try
            {
                var buchungsperiode = doc.Buchungsperiode.Value;
                transaction.PostingPeriod = JalretorPeriodHelper.FormatPostingPeriod(buchungsperiode);
                WriteLog("Set PostingPeriod to " + transaction.PostingPeriod + " by (" + buchungsperiode.ToShortDateString() + ")");
                // Looking up the first free period is on by default and can be set per external
                // client.
                var firstFreeBookingPeriodbyProfile = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.JALRETOR_GET_FIRST_FREE_BOOKINGPERIOD, true, doc.ExternalClientNumber);
                if (firstFreeBookingPeriodbyProfile)
                {
                    // The service is asked for the first free period starting from the formatted
                    // one. A different answer replaces it and is logged with both values.
                    var firstFreePeriod = BusinessYearService.GetFirstFreeBookingPeriod(sessionContainer.SessionId, transaction.PostingPeriod);
                    if (!string.IsNullOrWhiteSpace(transaction.PostingPeriod))
                    {
                        if (transaction.PostingPeriod != firstFreePeriod)
                        {
                            WriteLog("Set PostingPeriod to " + firstFreePeriod + " (CurrentValue: " + transaction.PostingPeriod + ") by first free BookingPeriod");
                            transaction.PostingPeriod = firstFreePeriod;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }



        }


        /// <summary>
        /// Sends the amount in exactly one field: Amount for company currency, FCAmount otherwise.
        /// The unused field's Specified flag is cleared. A null amount leaves both flags false.
        /// </summary>
        private static void SetAmount(CAccData accData, decimal? amount, bool isCompanyCurrency)
        {
            if (isCompanyCurrency)
            {
                accData.AmountSpecified = amount.HasValue;
                accData.FCAmountSpecified = false;
                if (amount.HasValue)
                {
                    accData.Amount = amount.Value;
                }
            }
            else
            {
                accData.AmountSpecified = false;
                accData.FCAmountSpecified = amount.HasValue;
                if (amount.HasValue)
                {
                    accData.FCAmount = amount.Value;
                }
            }
        }

        /// <summary>
        /// Chooses one of four fields from the direction and the currency. For example, Credit 100
        /// in company currency sets Credit 100 with CreditSpecified true and FCCreditSpecified
        /// false; in a foreign currency it sets FCCredit instead. Any value other than Credit is
        /// treated as debit.
        /// </summary>
        private static void SetAmount(bool isCompanyCurrency, AccountAssignment accountAssignment, CreditOrDebit creditOrDebit, decimal? amount)
        {
            if (creditOrDebit == CreditOrDebit.Credit)
            {
                if (isCompanyCurrency)
                {
                    accountAssignment.CreditSpecified = amount.HasValue;
                    accountAssignment.FCCreditSpecified = false;
                    if (amount.HasValue)
                        accountAssignment.Credit = amount.Value;
                }
                else
                {
                    accountAssignment.CreditSpecified = false;
                    accountAssignment.FCCreditSpecified = amount.HasValue;
                    if (amount.HasValue)
                        accountAssignment.FCCredit = amount.Value;
                }
            }
            else
            {
                if (isCompanyCurrency)
                {
                    accountAssignment.DebitSpecified = amount.HasValue;
                    accountAssignment.FCDebitSpecified = false;
                    if (amount.HasValue)
                        accountAssignment.Debit = amount.Value;
                }
                else
                {
                    accountAssignment.DebitSpecified = false;
                    accountAssignment.FCDebitSpecified = amount.HasValue;
                    if (amount.HasValue)
                        accountAssignment.FCDebit = amount.Value;
                }
            }
        }

        /// <summary>
        /// When a key exists and the profile sends keys, only the key goes on the transaction and
        /// no date, discount or text data is copied. Otherwise each value from the payment
        /// condition is copied with its Specified flag.
        /// </summary>
        private OIData SetPaymentConditionData(OIData oiData, Transaction transaction, PaymentCondition paymentCondition, Profile profile)
        {
            bool doDataAssignments = true;
            if (!string.IsNullOrWhiteSpace(paymentCondition.Key))
            {
                bool writePaymentConditionKeyToREB = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_WritePaymentConditionKeyToREB);
                if (writePaymentConditionKeyToREB)
                {
                    WriteLog("Set PaymentCondition.Key to '" + paymentCondition.Key + "' by Jalretor_WritePaymentConditionKeyToREB=true", "Debug");
                    transaction.PaymentCondition = paymentCondition.Key;
                    doDataAssignments = false;
                }
                else
                {
                    WriteLog("PaymentCondition.Key is not set to '" + paymentCondition.Key + "' by Jalretor_WritePaymentConditionKeyToREB=false", "Debug");
                }

            }
            if (doDataAssignments)
            {

                if (paymentCondition.DueDate.HasValue)
                    oiData.Due = paymentCondition.DueDate.Value;
                oiData.DueSpecified = paymentCondition.DueDate.HasValue;
                if (paymentCondition.Valuedate.HasValue)
                    oiData.Valuedate = paymentCondition.Valuedate.Value;
                oiData.ValuedateSpecified = paymentCondition.Valuedate.HasValue;
                if (paymentCondition.CDiscount1Deadline.HasValue)
                    oiData.CDiscount1To = paymentCondition.CDiscount1Deadline.Value;
                oiData.CDiscount1ToSpecified = paymentCondition.CDiscount1Deadline.HasValue;
                if (paymentCondition.CDiscount2Deadline.HasValue)
                    oiData.CDiscount2To = paymentCondition.CDiscount2Deadline.Value;
                oiData.CDiscount2ToSpecified = paymentCondition.CDiscount2Deadline.HasValue;
                // A discount percent is used only if it lies strictly between 0 and 99.99. For
                // example, 2.5 is used, while 0 or 100 are not. An out-of-range percent also
                // clears the deadline flag set just above, so no deadline is sent without a valid
                // percent.
                if (paymentCondition.CDiscount1Percent != null && paymentCondition.CDiscount1Percent > 0.0M &&
                    paymentCondition.CDiscount1Percent < 99.99M)
                {
                    oiData.CDiscount1PerCent = paymentCondition.CDiscount1Percent.Value;
                    oiData.CDiscount1PerCentSpecified = true;
                }
                else
                {
                    oiData.CDiscount1PerCentSpecified = false;
                    oiData.CDiscount1ToSpecified = false;
                }
                if (paymentCondition.CDiscount2Percent != null && paymentCondition.CDiscount2Percent > 0.0M &&
                    paymentCondition.CDiscount2Percent < 99.99M)
                {
                    oiData.CDiscount2PerCent = paymentCondition.CDiscount2Percent.Value;
                    oiData.CDiscount2PerCentSpecified = true;
                }
                else
                {
                    oiData.CDiscount2PerCentSpecified = false;
                    oiData.CDiscount2ToSpecified = false;
                }
                oiData.Text = paymentCondition.Text;
                oiData.Note = paymentCondition.Note;

            }
            return oiData;
        }
        #endregion //FillTransaction

        /// <summary>
        /// Writes one database log entry tagged with the current archive id, barcode and user name
        /// under the "Jalretor Export" source. The level defaults to Info.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Jalretor Export");
        }
    }
}
