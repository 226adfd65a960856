/*
 * Reads the exception returned when an IIBTransaction fails to post and matches it to a known
 * error code or text. It then either edits the transaction in place so the caller can post it
 * again, or cancels through throwEx. HandleTransactionError is the entry point: it calls
 * IsErrorNumber for each code in a fixed else-if order, so the first matching branch decides.
 * Several branches get more drastic as currentRetry nears maxRetry, ending with LeerBuchen, which
 * strips the accounting lines. Replacement account numbers come from profile custom settings,
 * through GetDefaultAccount or the unknown debitor and personal account keys. The static
 * archive-id and exception pair lets a call recognise the same document failing again with the
 * same message, and throwEx clears it before every cancel.
 */
using System;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Jalretor.WebServiceClients.WebServiceClients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    /// <summary>
    /// Maps error responses from posting an IIBTransaction to a correction of that transaction for
    /// the next attempt, or to an OperationCanceledByJalretorException; state is static, so all
    /// callers share the last-error memory.
    /// </summary>
    public class TransactionErrorHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TransactionErrorHelper));
        /// <summary>
        /// Archive id of the document from the previous HandleTransactionError call. Together with
        /// _lastException it lets the next call see that the same document failed again with an
        /// identical message. Both fields are overwritten on every call and cleared by
        /// ClearLastResult, so an error for a different document in between breaks the chain.
        /// </summary>
        private static string _lastArchiveId;
        private static Exception _lastException;

        /// <summary>
        /// Cancels the posting: it builds a German text naming the barcode and company, followed by
        /// the service message, forgets the last-error memory, then throws
        /// OperationCanceledByJalretorException with true as its second argument. Every caller in
        /// this class omits transaction, so the exception carries null there, while any edits
        /// already made stay on the caller's transaction object.
        /// </summary>
        public static void throwEx(Exception ex, int companyId, string barcode, IIBTransaction transaction = null)
        {
            StringBuilder message = new StringBuilder();
            // The service text is appended after a line break, so the original error code and
            // wording remain visible in the exception message.
            message.AppendFormat("Fehler beim Buchen vom Barcode '{0}' für Mandant '{1}'", barcode, companyId);
            message.AppendLine();
            message.AppendLine("Fehlerdetails/Fehlermeldung aus Jalretor:");
            message.Append(ex.Message);
            // Clearing before the throw means that if the same document is handled again later, it
            // is not treated as a repeat of this failure.
            ClearLastResult();
            throw new Domain.OperationCanceledByJalretorException(message.ToString(), true, transaction);
        }

        /// <summary>
        /// Decides whether an exception refers to an error code, first by where the number sits in
        /// the text and then, if that fails, by optional text patterns. Spaces are removed from the
        /// message before every comparison. For example, 'Fehler 32112: ...' becomes
        /// 'Fehler32112:...' and matches through the errorNumber + ':' test.
        /// </summary>
        public static bool IsErrorNumber(Exception ex, string errorNumber, params string[] containsErrorMessages)
        {
            string compareErrorText = ex.Message.Replace(" ", "");

            // The code is accepted at the very start, right after a '>', directly before a colon,
            // or at the start of a line as marked by Environment.NewLine. A number elsewhere, as
            // in 'Beleg 32112 offen' (which becomes 'Beleg32112offen'), does not match.
            bool isError = compareErrorText.StartsWith(errorNumber) ||
                   compareErrorText.Contains(">" + errorNumber) ||
                   compareErrorText.Contains(errorNumber + ":") ||
                   compareErrorText.Contains(Environment.NewLine + errorNumber);

            if (!isError)
            {
                // prüfen auf bestimmte Texte
                foreach (string containsErrorMessage in containsErrorMessages)
                {
                    // A pattern containing '*' is split into fragments, and each fragment must
                    // appear somewhere in the message after its own spaces are removed, in any
                    // order and at any distance. The first missing fragment sets isError to false
                    // and ends that pattern. For 'Die Buchungsperiode * ist zum Buchen gesperrt'
                    // the fragments 'DieBuchungsperiode' and 'istzumBuchengesperrt' are searched
                    // for separately.
                    if (containsErrorMessage.Contains("*"))
                    {
                        string[] containsErrorMessageArray = containsErrorMessage.Split('*');
                        foreach (string error in containsErrorMessageArray)
                        {
                            if (compareErrorText.Contains(error.Replace(" ", "")))
                            {
                                isError = true;
                            }
                            else
                            {
                                isError = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A plain pattern is a single substring test, with spaces removed from
                        // both the message and the pattern.
                        isError = compareErrorText.Contains(containsErrorMessage.Replace(" ", ""));
                        if (isError)
                        {
                            // Only a plain pattern ends the search on a hit. After a fully matched
                            // '*' pattern the loop goes on, and the next pattern's outcome
                            // overwrites isError.
                            break;
                        }
                    }
                }

                if (isError)
                {
                    // This warning is written only when the code was recognised by text rather
                    // than by number, and it shows the message with spaces removed.
                    _log.WarnFormat("IsErrorNumber({0}) identified by Text: '{1}'", errorNumber, compareErrorText);
                }
            }

            return isError;
        }

        /// <summary>
        /// Edits transaction in place and returns normally so the caller can retry, or throws
        /// through throwEx to cancel. currentRetry is compared with both maxRetry and maxRetry - 1,
        /// so with maxRetry 3 the values 2 and 3 count as last attempts in several branches. doc
        /// must not be null, because its ArchiveId is read first. profile is only read in branches
        /// that look up replacement accounts.
        /// </summary>
        public static void HandleTransactionError(string sessionId, IIBTransaction transaction, Exception ex, int currentRetry, int maxRetry, Profile profile, Domain.JalretorTransactionContainer doc, WriteLog writeLog = null)
        {
            if (transaction == null)
                throw new ArgumentNullException("transaction");
            if (ex == null)
                throw new ArgumentNullException("ex");

            // hack für Sonderfall: 
            // wenn das gleiche Dokument mit einer identischen Exception mehrfach zurückkommt wird das selbe Error weiter behandelt 
            bool sameSubEx = false;
            // A repeat means the same ArchiveId as the previous call plus an identical message.
            // Only then, and only once currentRetry exceeds maxRetry, is the posting cancelled
            // here, before any branch runs. Example: a second call for archive A with the same
            // text, currentRetry 4 and maxRetry 3, cancels at this point. sameSubEx is used later
            // by the 13003105 branch.
            if (_lastArchiveId == doc.ArchiveId)
            {
                if (_lastException != null && _lastException.Message == ex.Message)
                {
                    sameSubEx = true;
                    if (currentRetry > maxRetry)
                        throwEx(ex, doc.CompanyId, transaction.Barcode);
                }
            }
            // Stored after the comparison so that the next call compares against this one. The
            // memory is shared across the whole process, not kept per document or per caller.
            _lastArchiveId = doc.ArchiveId;
            _lastException = ex;

            if (writeLog != null)
            {
                // Every error is first reported to writeLog at level 'Info', before the branch
                // below adds its own message.
                writeLog.Invoke(string.Format("HandleTransactionError: {0}", ex.Message), "Info");
            }

            // The chain is order-sensitive because the first matching test wins. For example, a
            // message containing both 'Kostenstelle' and 'Kostenträger' is handled as a
            // cost-center error. Tests that use ex.Message.Contains compare the raw text with
            // spaces kept, unlike IsErrorNumber.
            if (IsErrorNumber(ex, "32112"))
            {
                // Clearing InternalTransNo removes it from the next attempt. The warning below
                // only names a setting; this code does not change that setting.
                transaction.InternalTransNo = null;

                if (writeLog != null)
                {
                    writeLog.Invoke(string.Format("HandleTransactionError: {0} (Set Jalretor_UseBarcodeAsInternalTransNo=false)", ex.Message), "Warning");
                }
            }
            #region Kostenstelle/Kostenträger
            else if (ex.Message.Contains("Kostenstelle"))
            {
                // setzen auf null im Kopf oder in/Einzelpositionen 
                bool handled = false;

                // Only cost centers whose value occurs as a substring of the message are cleared.
                // With the message 'Kostenstelle 4711 ungültig', an entry '4711' is cleared and
                // '4800' is kept; a shorter value such as '47' would also match. When nothing
                // matched, ResetCostCenter clears every cost center.
                if (transaction.AccountAssignmentTab != null)
                {
                    for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                    {
                        AccountAssignment ap = transaction.AccountAssignmentTab[p];
                        if (ap != null && ap.CAccDataTab != null)
                        {
                            for (int e = 0; e < ap.CAccDataTab.Length; e++)
                            {
                                CAccData d = ap.CAccDataTab[e];
                                if (d != null && d.CostCenter != null && ex.Message.Contains(d.CostCenter))
                                {
                                    d.CostCenter = null;
                                    handled = true;
                                }
                            }
                        }
                    }
                }

                // ResetCostCenter skips assignments without a CAccDataTab and null entries.
                if (!handled)
                    ResetCostCenter(transaction);
            }
            else if (IsErrorNumber(ex, "70334") || ex.Message.Contains("Kostenträger"))
            {
                // setzen auf null im Kopf oder in/Einzelpositionen 
                bool handled = false;
                // Same pattern as the cost-center branch (clear the matching values, otherwise
                // clear all), applied to CostObject. This branch is reached by code 70334 or by
                // the raw word 'Kostenträger'.
                if (transaction.AccountAssignmentTab != null)
                {
                    for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                    {
                        AccountAssignment ap = transaction.AccountAssignmentTab[p];
                        if (ap != null && ap.CAccDataTab != null)
                        {
                            for (int e = 0; e < ap.CAccDataTab.Length; e++)
                            {
                                CAccData d = ap.CAccDataTab[e];
                                if (d != null && d.CostObject != null && ex.Message.Contains(d.CostObject))
                                {
                                    d.CostObject = null;
                                    handled = true;
                                }
                            }
                        }
                    }
                }

                if (!handled)
                    ResetCostObject(transaction);
            }
            #endregion
            #region InCirculation
            else if (IsErrorNumber(ex, "32959"))
            {
                // Transaktion nicht zum Umlauf freigeben
                transaction.InCirculation = false;
                // The Specified flag marks InCirculation as set, so the false value is carried
                // with the transaction instead of being treated as absent.
                transaction.InCirculationSpecified = true;
            }
            #endregion
            #region CostElement
            else if (IsErrorNumber(ex, "31444") || ex.Message.Contains("Kostenart"))
            {
                // setzen auf null
                string defaultAccount = GetDefaultAccount(profile, doc.ExternalClientNumber);
                bool handled = false;
                // CostElement values that appear in the message are cleared; if none matched,
                // ResetCostElement clears all of them. defaultAccount is used only for the hint
                // below.
                if (transaction.AccountAssignmentTab != null)
                {
                    for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                    {
                        AccountAssignment ap = transaction.AccountAssignmentTab[p];
                        if (ap.CAccDataTab != null && ap != null)
                        {
                            for (int e = 0; e < ap.CAccDataTab.Length; e++)
                            {
                                CAccData d = ap.CAccDataTab[e];
                                if (d != null && d.CostElement != null && ex.Message.Contains(d.CostElement))
                                {
                                    d.CostElement = null;
                                    handled = true;
                                }
                            }
                        }
                    }
                }

                // If neither default setting is configured, defaultAccount is empty and
                // Contains("") is true, so the hint is then logged for every cost-element error.
                if (writeLog != null && ex.Message.Contains(defaultAccount))
                {
                    writeLog.Invoke(string.Format("HandleTransactionError: {0} (Set CostElement-Range in REB-Settings)", ex.Message), "Warning");
                }

                if (!handled)
                    ResetCostElement(transaction);
            }
            #endregion
            #region Currency
            else if (IsErrorNumber(ex, "31417"))
            {
                // Fehler 31417: Währung nicht gefunden oder initial 
                transaction.Currency = "";
            }
            else if (IsErrorNumber(ex, "32115"))
            {
                // Währung für Kurs in eigener Währung falsch. 
                transaction.Currency = "";
            }
            #endregion
            else if (IsErrorNumber(ex, "32211"))
            {
                // Belegnummer nicht angegeben
                transaction.TransNumber = string.Empty;
            }
            #region Workflow
            else if (IsErrorNumber(ex, "13113028"))
            {
                // Workflow in CO nicht möglich 
                if (transaction.WorkflowStepTab != null)
                {
                    // Each workflow step keeps its place but loses its recorded user, comment,
                    // date and state, which is set to 0.
                    foreach (WorkflowStep wf in transaction.WorkflowStepTab)
                    {
                        wf.User = "";
                        wf.DateSpecified = false;
                        wf.State = 0;
                        wf.Comment = "";
                    }
                }
            }
            else if (IsErrorNumber(ex, "11000000"))
            {
                // "Fehler 11000000: Aufruf von WS-Methode CaioWorkflowStep_ProcessStart fehlgeschlagen! Die Berechtigung wurde abgelehnt!"

                // Berechtigung abgelehnt ('Berechtigung' , 'Die Berechtigung wurde abgelehnt')
                throwEx(ex, doc.CompanyId, transaction.Barcode);
            }
            #endregion
            #region AccoundNo is Unknonwn?
            else if (IsErrorNumber(ex, "31414"))
            {
                // wenn in Entnahmen der AccountNo unbekannt ist, Entnahmen auf default setzen 
                for (int a = 0; a < transaction.AccountAssignmentTab.Length; a++)
                {
                    // For each assignment whose account number appears in the message,
                    // replacements are tried in order: the default account, then the unknown
                    // personal account, then null. A candidate is used only if it has the same
                    // length as the current number and differs from it. Example: '12345' with
                    // default '99999' becomes '99999'. If it already is '99999' and the unknown
                    // account is '70000', it becomes '70000'. With a default of '9999' the length
                    // test fails and the next candidate is tried.
                    AccountAssignment ka = transaction.AccountAssignmentTab[a];
                    if (ka.AccountNo != null && ex.Message.Contains(ka.AccountNo))
                    {
                        string accountADefault = GetDefaultAccount(profile, doc.ExternalClientNumber);
                        if (ka.AccountNo.Length == accountADefault.Length)
                        {
                            if (ka.AccountNo != accountADefault)
                            {
                                ka.AccountNo = accountADefault;
                                // continue moves on to the next assignment so that the later
                                // fallbacks do not overwrite the replacement just made.
                                continue;
                            }
                        }

                        string accountAUnknown = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Unknown_PersAccount, "", doc.ExternalClientNumber);
                        if (ka.AccountNo.Length == accountAUnknown.Length)
                        {
                            if (ka.AccountNo != accountAUnknown)
                            {
                                ka.AccountNo = accountAUnknown;
                                continue;
                            }
                        }

                        // Neither candidate fits, so the account number is removed from this
                        // assignment.
                        ka.AccountNo = null;
                    }
                }
            }
            #endregion
            else if (IsErrorNumber(ex, "10535"))
            {
                // Keine Konten zum Buchen angegeben
                throwEx(ex, doc.CompanyId, transaction.Barcode);
            }
            #region Buchhaltung nicht erreichbar?
            else if (IsErrorNumber(ex, "30080"))
            {
                // On the last attempts the document is posted empty and the method returns
                // normally; with maxRetry 3 this applies to attempts 2 and 3.
                if (currentRetry >= maxRetry - 1)
                {
                    // letzter retry: leer buchen
                    LeerBuchen(transaction, ex);
                }
                else
                {
                    // Buchungsperiode nachtragen
                    var firstFreePostingPeriod = BusinessYearService.GetFirstFreeBookingPeriod(sessionId, transaction.PostingPeriod);

                    // The service call above is not wrapped in try, unlike the one in
                    // SetPostPeriodByJalretorBusinessYears, so its exceptions reach the caller. If
                    // a period was given and the service returns a different one, the period is
                    // replaced and the method returns so the caller can post again.
                    if (!string.IsNullOrWhiteSpace(transaction.PostingPeriod))
                    {
                        if (transaction.PostingPeriod != firstFreePostingPeriod)
                        {

                            // posting period ersetzen und bis maximale Anzahl wiederholen
                            if (writeLog != null)
                            {
                                writeLog.Invoke("Set PostingPeriod to " + firstFreePostingPeriod + " (CurrentValue: " + transaction.PostingPeriod + ") by first free BookingPeriod", "Warning");
                            }
                            transaction.PostingPeriod = firstFreePostingPeriod;

                            return;
                        }
                    }

                    // - Rechnungsdatum setzen sofern nicht im aktuellen Jahr und 
                    // - Buchungsperiode leeren, damit buchung nicht hängen bleibt z.B. 1600:002% bei einem neuen Jahr, wo die Buchungsperiode für das Jahr aber noch nicht angelegt ist 

                    bool allowDeleteDate = false;
                    // Reached when the period was blank or already equal to the first free one.
                    // The date may be dropped only if the period is blank or equals TransDate
                    // formatted by FormatPostingPeriod. A period that does not match the date
                    // keeps the date.
                    if (!string.IsNullOrWhiteSpace(transaction.PostingPeriod))
                    {
                        // valides posting period format !?
                        if (transaction.TransDateSpecified && JalretorPeriodHelper.FormatPostingPeriod(transaction.TransDate) == transaction.PostingPeriod)
                        {
                            allowDeleteDate = true;
                        }

                        // The period is emptied before logging, so the logged text always shows
                        // ''.
                        transaction.PostingPeriod = string.Empty;

                        if (writeLog != null)
                        {
                            writeLog.Invoke(string.Format("Buchungsperiode wurde auf '{0}' angepasst da das Dokument sonst im EXPORT hängen bleibt!", transaction.PostingPeriod), "Info");
                        }
                    }
                    else
                    {
                        allowDeleteDate = true;
                    }

                    if (allowDeleteDate)
                    {
                        // Only a TransDate outside the current calendar year is cleared. The log
                        // line below is written whenever allowDeleteDate is true, whether or not
                        // the date was actually cleared.
                        if (!(transaction.TransDate.Year == System.DateTime.Now.Year))
                        {
                            transaction.TransDate = DateTime.MinValue;
                            transaction.TransDateSpecified = false;
                        }

                        if (writeLog != null)
                        {
                            writeLog.Invoke(string.Format("Rechnungsdatum geleert da das Dokument sonst im EXPORT hängen bleibt!"), "Info");
                        }
                    }

                    // The posting is still cancelled after these edits; the cleared period and
                    // date stay on the caller's transaction object.
                    throwEx(ex, doc.CompanyId, transaction.Barcode);
                }
            }
            #endregion
            else if (IsErrorNumber(ex, "13003016"))
            {
                // transactiontype entfernen bis maximale Anzahl wiederholen

                transaction.TransactionType = "";

                if (writeLog != null)
                {
                    // TransactionType was cleared just above, so the logged name is always empty.
                    writeLog.Invoke(string.Format("Dokumentart '{0}' wird geleert!", transaction.TransactionType), "Info");
                }
            }

            #region Alter Jalretor Hotline Workaround
            else if (IsErrorNumber(ex, "80010") || ex.Message.Contains("Hotline"))
            {
                throwEx(ex, doc.CompanyId, transaction.Barcode);
            }
            #endregion            
            else if (IsErrorNumber(ex, "32330"))
            {
                // bei Einmalentnahmen Konten ergänzen
                for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                {
                    AccountAssignment ap = transaction.AccountAssignmentTab[p];
                    // Nothing is changed in this branch: the first assignment without an account
                    // number cancels the posting, and if every assignment has one, the method
                    // returns without edits.
                    if (string.IsNullOrWhiteSpace(ap.AccountNo))
                    {
                        throwEx(ex, doc.CompanyId, transaction.Barcode);
                    }
                }
            }
            else if (IsErrorNumber(ex, "32301"))
            {
                // Einmalkonten dürfen keine CAccData bekommen 
                for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                {
                    AccountAssignment ap = transaction.AccountAssignmentTab[p];

                    // An assignment without a CAccDataTab is skipped.
                    foreach (CAccData cd in ap.CAccDataTab ?? new CAccData[0])
                    {
                        // Dimension5 is cleared on every cost-accounting line of every assignment,
                        // whichever account the message names.
                        cd.Dimension5 = null;
                    }
                }
            }
            #region duplicate MioTaxCode error!
            else if (IsErrorNumber(ex, "31032"))
            {
                // retry 1: duplizierte schlüssel entfernen 
                for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                {
                    AccountAssignment ap = transaction.AccountAssignmentTab[p];

                    // Only assignments whose account number appears in the message are touched,
                    // and only from currentRetry 1 on. On attempt 0 this branch makes no change,
                    // so the first retry posts the same data again.
                    if (ap.AccountNo != "" && ex.Message.Contains(ap.AccountNo))
                    {
                        if (currentRetry >= 1)
                        {
                            ap.TaxCode = 0;
                            ap.TaxCodeSpecified = false;
                        }
                    }
                }
            }
            #endregion
            else if (IsErrorNumber(ex, "32939"))
            {
                // Buchungsperiode und Buchungsdatum stimmen nicht überein! (Fehler 32939)
                throwEx(ex, doc.CompanyId, transaction.Barcode);
            }
            #region duplicate barcode error!
            else if (IsErrorNumber(ex, "31370"))
            {
                // Fehler 31370: Barcode abb3061 bereits vorhanden. ('Buchfehler', 'Es sind mehrere Beträge mit demselben Barcode unterwegs') 
                // jalretor config for developer workstation? 
                if (writeLog != null)
                {
                    writeLog.Invoke(string.Format("ggf. Jalretor_AllowDuplicateBarcode auf true stellen ({0})", transaction.AllowDuplicateBarcode), "Info");
                }

                // The duplicate flag is set only on a developer machine. The posting is cancelled
                // in both cases, and the flag stays set on the transaction object.
                if (DebugTools.IsDeveloperPC())
                {
                    transaction.AllowDuplicateBarcode = true;
                    transaction.AllowDuplicateBarcodeSpecified = true;
                    _log.WarnFormat("Jalretor_AllowDuplicateBarcode für DEV auf true gestellt!");
                }

                throwEx(ex, doc.CompanyId, transaction.Barcode);
            }
            #endregion
            else if (IsErrorNumber(ex, "10211", "Buchungsperiode für Beleg nicht vorhanden"))
            {
                // Buchungsperiode für Beleg nicht vorhanden (Fehler 10211)

                // Buchungsperiode auf heute setzen
                string pp = JalretorPeriodHelper.FormatPostingPeriod(DateTime.Now);
                // The period alternates between the current month and empty. The first call sets
                // the formatted current month; a second call with the same error finds it equal
                // and clears it; a third call sets it again.
                if (transaction.PostingPeriod != pp)
                {
                    transaction.PostingPeriod = pp;
                }
                else
                {
                    transaction.PostingPeriod = string.Empty;
                }

                if (writeLog != null)
                {
                    writeLog.Invoke(string.Format("Buchungsperiode wurde auf '{0}' angepasst da das Dokument sonst im EXPORT hängen bleibt!", transaction.PostingPeriod), "Info");
                }
            }
            else if (IsErrorNumber(ex, "32764", "Die Buchungsperiode * ist zum Buchen gesperrt") ||
                     IsErrorNumber(ex, "70137", "Die Buchungsperiode * ist für die Kostenrechnung gesperrt"))
            {
                // Example with maxRetry 3: attempts 0 and 1 move the period to the first free
                // booking period or the current month. Attempt 2 clears a non-blank period.
                // Attempt 3 also clears it, or adjusts it if it is already blank, and is then
                // cancelled by the check below.
                if (currentRetry >= maxRetry - 1 && !string.IsNullOrWhiteSpace(transaction.PostingPeriod))
                {
                    // letzter retry, buchungsperiode auf leer
                    transaction.PostingPeriod = string.Empty;

                    if (writeLog != null)
                    {
                        writeLog.Invoke(string.Format("Buchungsperiode wurde gelöscht da das Dokument sonst im EXPORT hängen bleibt! (Retry {0})", currentRetry), "Info");
                    }
                }
                else
                {
                    // This returns false when the period is blank, already the first free one, or
                    // the service fails; in those cases the current month is used instead.
                    if (!SetPostPeriodByJalretorBusinessYears(sessionId, transaction))
                    {
                        // fallback: Buchungsperiode auf aktuellen Monat
                        transaction.PostingPeriod = JalretorPeriodHelper.FormatPostingPeriod(DateTime.Now);
                    }

                    if (writeLog != null)
                    {
                        writeLog.Invoke(string.Format("Buchungsperiode wurde auf {0} angepasst da das Dokument sonst im EXPORT hängen bleibt! (Retry {1})", transaction.PostingPeriod, currentRetry), "Info");
                    }
                }

                if (currentRetry >= maxRetry)
                {
                    throwEx(ex, doc.CompanyId, transaction.Barcode);
                }
            }
            else if (IsErrorNumber(ex, "30024"))
            {
                // Fehler 30024: Handbuch S.139-141f'
                // Fehler bei unbekanntem Konto in einem FIBU-Beleg: Das Sachkonto ist in der COA/2 nicht definiert
                bool handled = false;
                // For each assignment named in the message, the default account is tried first; it
                // must be non-blank, different and of the same length. Otherwise the unknown
                // debitor account is used for SenderType 'D', and the unknown personal account for
                // any other sender type, provided it is non-blank and different. Unlike in the
                // 31414 branch, these fallbacks have no length requirement.
                for (int a = 0; a < transaction.AccountAssignmentTab.Length; a++)
                {
                    AccountAssignment ka = transaction.AccountAssignmentTab[a];

                    if (ex.Message.Contains(ka.AccountNo))
                    {
                        string accountADefault = GetDefaultAccount(profile, doc.ExternalClientNumber);

                        if (!string.IsNullOrWhiteSpace(accountADefault) && ka.AccountNo != accountADefault && ka.AccountNo.Length == accountADefault.Length)
                        {
                            ka.AccountNo = accountADefault;
                            handled = true;
                        }
                        else
                        {
                            if (doc.SenderType == "D")
                            {
                                // fallback to debitor account
                                string accountforSenderTypeDefault = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Unknown_DebitorAccount, "", doc.ExternalClientNumber);
                                if (!string.IsNullOrWhiteSpace(accountforSenderTypeDefault) && ka.AccountNo != accountforSenderTypeDefault)
                                {
                                    ka.AccountNo = accountforSenderTypeDefault;
                                    handled = true;
                                }
                            }
                            else
                            {
                                // fallback to creditor/pers account
                                string accountforSenderTypeDefault = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Unknown_PersAccount, "", doc.ExternalClientNumber);
                                if (!string.IsNullOrWhiteSpace(accountforSenderTypeDefault) && ka.AccountNo != accountforSenderTypeDefault)
                                {
                                    ka.AccountNo = accountforSenderTypeDefault;
                                    handled = true;
                                }
                            }
                        }
                    }
                }

                // If no assignment could be changed, the posting is cancelled at once. A handled
                // change is still cancelled once currentRetry reaches maxRetry.
                if (!handled)
                    throwEx(ex, doc.CompanyId, transaction.Barcode);

                if (currentRetry >= maxRetry)
                {
                    throwEx(ex, doc.CompanyId, transaction.Barcode);
                }
            }
            else if (IsErrorNumber(ex, "31414"))
            {
                // 'Das Kontokennzeichen ist nicht in Ordnung.\nDas Kennzeichen ist für dieses Konto nicht zugelässig.') 
                for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                {
                    AccountAssignment ap = transaction.AccountAssignmentTab[p];
                    if (ex.Message.Contains(ap.AccountNo))
                    {
                        string accountADefault = GetDefaultAccount(profile, doc.ExternalClientNumber);
                        if (ap.AccountNo != accountADefault)
                        {
                            ap.AccountNo = accountADefault;
                        }
                        else
                        {
                            // keine Lösung
                            throwEx(ex, doc.CompanyId, transaction.Barcode);
                        }
                    }
                }

                if (currentRetry >= maxRetry)
                {
                    throwEx(ex, doc.CompanyId, transaction.Barcode);
                }
            }
            #region debitor handling
            else if (IsErrorNumber(ex, "13003105"))
            {
                // The first 13003105 for a document replaces account numbers with the configured
                // unknown account. If the same document comes back with the identical message,
                // sameSubEx is true and LeerBuchen empties the posting instead. Example: call 1
                // sets the accounts, and call 2 with the same ArchiveId and text posts empty.
                if (sameSubEx)
                {
                    LeerBuchen(transaction, ex);
                }
                else
                {
                    // Kontonummer für Debitor nicht gefüllt ('Buchfehler', 'Kontonummer in den Entnahmen fehlt') 
                    // Konten in Entnahmen auf unbekanntes Konto setzen
                    for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                    {
                        AccountAssignment ap = transaction.AccountAssignmentTab[p];

                        // Every assignment is changed, not only those named in the message. A
                        // blank setting leaves the number as it was.
                        if (doc.SenderType == "D")
                        {
                            string accountAUnknown = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Unknown_DebitorAccount, "", doc.ExternalClientNumber);
                            if (!string.IsNullOrWhiteSpace(accountAUnknown) && ap.AccountNo != accountAUnknown)
                            {
                                ap.AccountNo = accountAUnknown;
                            }
                        }
                        else
                        {
                            string accountAUnknown = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Unknown_PersAccount, "", doc.ExternalClientNumber);
                            if (!string.IsNullOrWhiteSpace(accountAUnknown) && ap.AccountNo != accountAUnknown)
                            {
                                ap.AccountNo = accountAUnknown;
                            }
                        }
                    }


                    if (currentRetry >= maxRetry)
                    {
                        throwEx(ex, doc.CompanyId, transaction.Barcode);
                    }
                }
            }
            #endregion
            else if (IsErrorNumber(ex, "30091"))
            {
                // Fehler 30091: Währung am OP('EUR') stimmt nicht mit der Buchungswährung('CHF') des Beleges überein.
                for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                {
                    AccountAssignment ap = transaction.AccountAssignmentTab[p];
                    {
                        // Every account number is overwritten with the result of
                        // GetDefaultAccount, which is an empty string when neither setting is
                        // configured.
                        string accountAUnknown = GetDefaultAccount(profile, doc.ExternalClientNumber);
                        ap.AccountNo = accountAUnknown;
                    }
                }

                if (currentRetry >= maxRetry)
                {
                    throwEx(ex, doc.CompanyId, transaction.Barcode);
                }
            }
            #region AllocationError Hashcode (JalretorErrorsFib_32475)
            else if (IsErrorNumber(ex, "32475"))
            {
                // Fehler 32475: Es liegt ein Aufteilungsfehler vor (Vorerfassungsstapel 6278360205745), Er hängt entweder von der verwendeten Symbolik oder vom Freigabestatus ab.
                // hash code in einmalentnahmen entfernen
                for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                {
                    AccountAssignment ap = transaction.AccountAssignmentTab[p];
                    // An assignment without a CAccDataTab, such as the personal account, is skipped.
                    foreach (CAccData da in ap.CAccDataTab ?? new CAccData[0])
                    {
                        // Only Dimension3 values that appear in the message are cleared; all other
                        // values stay.
                        if (!string.IsNullOrWhiteSpace(da.Dimension3))
                        {
                            if (ex.Message.Contains(da.Dimension3))
                            {
                                da.Dimension3 = null;
                            }
                        }
                    }
                }

                if (currentRetry >= maxRetry)
                {
                    throwEx(ex, doc.CompanyId, transaction.Barcode);
                }
            }
            #endregion
            #region barcode error!
            else if (IsErrorNumber(ex, "11101014"))
            {
                // Objekt-Call 11101014: Upload ERP-Belege ApArXxGl (2015-W06-1172a3b42)
                // aus jalretor:  Barcode fehlt oder ist falsch ('Objekt-Call', 'Upload ERP-Belege ApArXxGl (2015-W06-1172a3b42)') 
                throwEx(ex, doc.CompanyId, transaction.Barcode);
            }
            else if (IsErrorNumber(ex, "32716"))
            {
                // leere Konten mit Standardkonto füllen
                string accountADefault = GetDefaultAccount(profile, doc.ExternalClientNumber);
                if (!string.IsNullOrWhiteSpace(accountADefault))
                {
                    for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                    {
                        AccountAssignment ap = transaction.AccountAssignmentTab[p];
                        if (string.IsNullOrWhiteSpace(ap.AccountNo))
                        {
                            ap.AccountNo = accountADefault;
                        }
                    }

                    if (currentRetry >= maxRetry)
                    {
                        throwEx(ex, doc.CompanyId, transaction.Barcode);
                    }
                    // Returning here skips the throwEx after the if block whenever a default
                    // account exists.
                    return;
                }

                // Reached only when no default account exists, so the posting is cancelled.
                throwEx(ex, doc.CompanyId, transaction.Barcode);
            }
            #endregion
            #region check unknwon errors
            else
            {
                // handling für unknown errors!
                _log.ErrorFormat("Keine Fehlerbehandlung für '{0}' vorhanden!", ex.Message);
                // Unrecognised errors are logged both to the class log and, if given, to writeLog.
                if (writeLog != null)
                {
                    writeLog.Invoke(string.Format("Keine Fehlerbehandlung für '{0}' vorhanden!", ex.Message), "Info");
                }

                // Changes escalate with the attempt number. With maxRetry 4, attempts 0 and 1
                // change nothing, attempt 2 clears tax codes and cost centers, and attempts 3 and
                // later post empty. A transaction without AccountAssignmentTab is cancelled. After
                // LeerBuchen the table is an empty array, not null, so a later unknown error loops
                // over nothing instead of cancelling.
                if (transaction.AccountAssignmentTab != null)
                {
                    if (currentRetry >= maxRetry - 1)
                    {
                        // letzter retry: LeerBuchen() 
                        LeerBuchen(transaction, ex);
                        return;
                    }

                    // ab retry 2: Steuerschlüssel und Kostenstellen in Entnahmen entfernen
                    for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
                    {
                        AccountAssignment ap = transaction.AccountAssignmentTab[p];

                        if (currentRetry >= 2)
                        {
                            ap.TaxCode = 0;
                            ap.TaxCodeSpecified = false;
                        }

                        // revoke kostenstellen
                        if (ap.CAccDataTab != null)
                        {
                            for (int pp = 0; pp < ap.CAccDataTab.Length; pp++)
                            {
                                CAccData da = ap.CAccDataTab[pp];
                                // Same threshold as for the tax code above: cost centers are
                                // cleared from attempt 2 on.
                                if (currentRetry > 1)
                                    da.CostCenter = null;
                            }
                        }
                    }
                }
                else
                {
                    throwEx(ex, doc.CompanyId, transaction.Barcode);
                }
            }
            #endregion
        }

        /// <summary>
        /// The three Reset methods skip assignments without a CAccDataTab; ResetCostCenter also
        /// skips null entries.
        /// </summary>
        private static void ResetCostElement(IIBTransaction transaction)
        {
            // Fallback for the cost-element branch: clears every CostElement when no value was
            // found in the message.
            for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
            {
                AccountAssignment ap = transaction.AccountAssignmentTab[p];
                if (ap == null || ap.CAccDataTab == null)
                    continue;
                for (int pp = 0; pp < ap.CAccDataTab.Length; pp++)
                {
                    CAccData d = ap.CAccDataTab[pp];
                    d.CostElement = null;
                }
            }
        }

        private static void ResetCostObject(IIBTransaction transaction)
        {
            // Fallback for the cost-object branch, working like ResetCostElement but on
            // CostObject.
            for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
            {
                AccountAssignment ap = transaction.AccountAssignmentTab[p];
                if (ap == null || ap.CAccDataTab == null)
                    continue;
                for (int pp = 0; pp < ap.CAccDataTab.Length; pp++)
                {
                    CAccData d = ap.CAccDataTab[pp];
                    d.CostObject = null;
                }
            }
        }

        private static void ResetCostCenter(IIBTransaction transaction)
        {
            // Fallback for the cost-center branch when no cost center was found in the message.
            for (int p = 0; p < transaction.AccountAssignmentTab.Length; p++)
            {
                AccountAssignment ap = transaction.AccountAssignmentTab[p];
                if (ap == null || ap.CAccDataTab == null)
                    continue;
                for (int pp = 0; pp < ap.CAccDataTab.Length; pp++)
                {
                    CAccData d = ap.CAccDataTab[pp];
                    if (d != null)
                        d.CostCenter = null;
                }
            }
        }

        /// <summary>
        /// Asks BusinessYearService for the first free booking period, starting from the current
        /// PostingPeriod, and adopts it. Returns true only when a non-blank period was replaced by
        /// a different one. A blank period, an unchanged result, or any exception (which is logged)
        /// returns false and leaves PostingPeriod as it was.
        /// </summary>
        private static bool SetPostPeriodByJalretorBusinessYears(string sessionId, IIBTransaction transaction)
        {
            try
            {
                var firstFreePostingPeriod = BusinessYearService.GetFirstFreeBookingPeriod(sessionId, transaction.PostingPeriod);

                if (!string.IsNullOrWhiteSpace(transaction.PostingPeriod))
                {
                    if (transaction.PostingPeriod != firstFreePostingPeriod)
                    {
                        // posting period ersetzen und bis maximale Anzahl wiederholen
                        transaction.PostingPeriod = firstFreePostingPeriod;
                        _log.WarnFormat("Buchungsperiode wurde per 'GetFirstFreeBookingPeriod' auf {0} angepasst da das Dokument sonst im EXPORT hängen bleibt!", transaction.PostingPeriod);

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Clear last result to avoid sequential error/special case loop
        /// </summary>
        public static void ClearLastResult()
        {
            // With both fields reset, the next HandleTransactionError call cannot set sameSubEx,
            // whatever document it handles.
            _lastArchiveId = null;
            _lastException = null;
        }

        private static string GetDefaultAccount(Profile profile, string externalClientNumber)
        {
            // Reads Jalretor_Default_Account for the client or globally, and falls back to
            // Jalretor_Unknown_Account when that is blank. The result can be empty, because '' is
            // passed as the default for both lookups.
            string accountDefault = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Default_Account, "", externalClientNumber);
            if (string.IsNullOrWhiteSpace(accountDefault))
            {
                string accountForUnknownDefault = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Unknown_Account, "", externalClientNumber);
                accountDefault = accountForUnknownDefault;
            }

            return accountDefault;
        }

        /// <summary>
        /// Criticial Error ignored! But at least creditor booking will be done!
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="ex"></param>
        private static void LeerBuchen(IIBTransaction transaction, Exception ex)
        {
            _log.Error(ex.Message + " > Dokument wird leer gebucht!");

            // An empty array, not null, replaces the assignments, so any later loop over
            // AccountAssignmentTab runs zero times. The posting period and transaction date are
            // cleared as well, and TransDateSpecified is turned off.
            transaction.AccountAssignmentTab = new AccountAssignment[] { };
            transaction.PostingPeriod = string.Empty;
            transaction.TransDate = DateTime.MinValue;
            transaction.TransDateSpecified = false;
        }
    }
}
