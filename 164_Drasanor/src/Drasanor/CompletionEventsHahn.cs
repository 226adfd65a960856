/*
 * Handles capture events for a document. On load it rebinds the duplicate-record services, runs
 * the updater, reads the profile's DUPLICATE_CHECK mode into static flags and resolves the invoice
 * fields' names from their internal names into static fields. Leaving the invoice date field
 * checks that date, and leaving the invoice number field warns when DuplicateChecker reports a
 * duplicate. Saving runs the same check, applies the action it returns, then inserts a
 * DuplicateRecord before calling base. A key press can open a profile-configured website for a
 * duplicate's barcode. The field names stay null until OnDocumentLoaded has run, and every later
 * handler passes them to the checker.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.Entities.Profiles;
using System;
using System.Diagnostics;
using Ninject;
using Ninject.Parameters;
using Ninject.Syntax;
using Drasanor.Erfassung;
using valreza.VersionUpdater.VersionUpdates;

using System.Windows.Forms;


namespace Drasanor
{
    [Programmability("Drasanor Erfassungs Schnittstelle (Hahn)")]
    [KeyDescription("Beleg in Nornetix öffnen")]
    public class CompletionEventsHahn : CompletionEventBase
    {
        #region private fields



        /// <summary>
        /// Archive id and user name are set by the field-leave and saving handlers and are read
        /// only by WriteLog.
        /// </summary>
        private string _archiveId = null;
        private string _userName = null;
        /// <summary>
        /// These flags and the field names below are static, so every instance shares the values
        /// from the last loaded profile. Each loaded profile resets the flags before applying its setting.
        /// </summary>
        private static bool newDuplicateVersion = false;
        private static bool storedProc = false;
        private static string _invoiceDateFieldName;
        private static string _13bFieldName;
        private static string _netAmountFieldName;
        private static string _totalAmountFieldName;
        private static string _invoiceNoFieldName;
        private static string _senderNoFieldName;
        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionEvents));
        /// <summary>
        /// Resolved from the kernel once, when each instance is constructed.
        /// </summary>
        private ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// WriteLog writes nothing while this is null or empty.
        /// </summary>
        private string _barcode = null;

        #endregion


        #region CompletionEvents
        public override void OnDocumentLoading(object sender, PreDocumentLoadingEventArgs e)
        {
            base.OnDocumentLoading(sender, e);
        }


        public override void OnDocumentLoaded(object sender, PostDocumentLoadingEventArgs e)
        {
            // Rebind replaces any earlier binding, so the Get in OnDocumentSaving resolves these
            // concrete types. It is repeated on every load.
            IoC_Kernel.Kernel.Instance.Rebind<IDuplicateRecordService>().To<DuplicateRecordService>();
            IoC_Kernel.Kernel.Instance.Rebind<IDuplicateRecordRepository>().To<DuplicateRecordRepository>();

            DrasanorUpdater updater = new DrasanorUpdater();
            updater.ExecuteUpdate();

            // Without a session or chosen profile the static flags are not reset and keep the
            // values from the previous profile.
            if (Session != null)
            {
                if (Session.ChosenProfile != null)
                {
                    // The setting is compared case-insensitively. TRUE sets newDuplicateVersion;
                    // PROC sets it and storedProc as well. Both flags are cleared first, so any
                    // other value or a missing setting leaves them false.
                    newDuplicateVersion = false;
                    storedProc = false;
                    if (Session.ChosenProfile.CustomSettings.ContainsKey("DUPLICATE_CHECK"))
                    {
                        if (Session.ChosenProfile.CustomSettings["DUPLICATE_CHECK"].ToUpper() == "TRUE")
                        {
                            newDuplicateVersion = true;
                        }
                        else if (Session.ChosenProfile.CustomSettings["DUPLICATE_CHECK"].ToUpper() == "PROC")
                        {
                            storedProc = true;
                            newDuplicateVersion = true;
                        }
                    }
                }
            }

            _barcode = GetFieldValueUnsafe("Barcode").ToString();

            // Later handlers compare e.Field.Name with these resolved names and read values by
            // them, not by the internal names.
            _invoiceDateFieldName = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("InvoiceDate").Name;
            _netAmountFieldName = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("NetTotal").Name;
            _totalAmountFieldName = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("Gross").Name;
            _invoiceNoFieldName = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("InvoiceNumber").Name;
            _senderNoFieldName = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("SupplierRefId").Name;            
        }


        public override void OnFieldLeaving(object sender, FieldLeavingEventArgs e)
        {
            // The finally block logs the elapsed time even when the method returns early.
            Stopwatch zeitMessung = new Stopwatch();
            zeitMessung.Start();
            try
            {
                // Returning here skips the base call at the end, because that call sits after the
                // try block.
                if (!CompletionSession.Instance.DocumentLoaded) return;

                // Refreshed on every leave so that log entries carry the current barcode, archive
                // id and user.
                _barcode = GetFieldValueUnsafe("Barcode").ToString();
                _archiveId = GetArchiveId();
                _userName = e.Username;

                if (e.Field.Name == _invoiceDateFieldName)
                {
                    // A null date sets CanCommit false. A date more than 60 days old keeps
                    // CanCommit true. Both cases set a message and leave Cancel false. For
                    // example, a date 61 days ago plus 60 days is yesterday, which is before now,
                    // so the warning is set; a date 59 days ago gives no message.
                    object targetValue = GetFieldValue(_invoiceDateFieldName);
                    if (targetValue == null)
                    {
                        e.Cancel = false;
                        e.CanCommit = false;
                        e.Message = "Datum muss gefüllt sein";
                    }
                    else if (((DateTime)targetValue).AddDays(60) < DateTime.Now) {
                        e.Cancel = false;
                        e.CanCommit = true;
                        e.Message = "Datum darf maximal 60 Tage in der Vergangenheit liegen";
                    }                    
                }
                else if (e.Field.Name == _invoiceNoFieldName && (e.DocumentLoading || e.FieldLeaving))
                {
                    WriteLog("Starte Dubletten check während der Erfassung");
                    DuplicateChecker dupCheck = new DuplicateChecker();
                    dupCheck.Intialize(this);
                    DuplicateRecordAction aktion = DuplicateRecordAction.None;

                    // The out action is not used here; a found duplicate only shows an information
                    // box.
                    string barcode = dupCheck.GetDuplicate(true,
                        GetFieldValueUnsafe("Barcode").ToString(),
                        DocumentContainer.Header.DocumentId.ToString(),
                        e.Username,
                        newDuplicateVersion,
                        storedProc,
                        _invoiceNoFieldName,
                        _senderNoFieldName,
                        _invoiceDateFieldName,
                        _totalAmountFieldName,
                        out aktion,
                        false,
                        true);

                    if (!String.IsNullOrEmpty(barcode))
                    {
                        WriteLog("Dublette gefunden! Barcode: " + barcode);
                        // The stack trace is capped at 2000 characters before it is written to the
                        // log.
                        string stackTrace = Environment.StackTrace;
                        if (!String.IsNullOrEmpty(stackTrace))
                        {
                            if (stackTrace.Length > 2000)
                                stackTrace = stackTrace.Substring(0, 2000);
                            WriteLog(stackTrace);
                        }
                        MessageBoxAdapter.Show("Für diese Rechnungsnummer existiert bereits ein Eintrag in der Datenbank", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                    }
                }
            }
            finally
            {
                zeitMessung.Stop();
                // Entries with the Zeitmessung type are dropped by WriteLog unless debug logging
                // is enabled.
                WriteLog("OnFieldLeaving" + e.Field.Name + " ms:" + zeitMessung.ElapsedMilliseconds.ToString(), logtype: "Zeitmessung");
            }
            base.OnFieldLeaving(sender, e);
        }


        public override void OnKeyPress(object sender, OnKeyPressEventArgs e)
        {
            // The profile is loaded again by id from the profile service so that its
            // CustomSettings can be read.
            Profile profile = IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetById(e.Profile.Id);

            // Without a NornetixWebsite setting the key press does nothing.
            if (profile.CustomSettings.ContainsKey("NornetixWebsite"))
            {
                DuplicateChecker dupCheck = new DuplicateChecker();
                dupCheck.Intialize(this);
                DuplicateRecordAction aktion = DuplicateRecordAction.None;

                string barcode = dupCheck.GetDuplicate(true,
                    GetFieldValueUnsafe("Barcode").ToString(),
                    DocumentContainer.Header.DocumentId.ToString(),
                    e.Username,
                    newDuplicateVersion,
                    storedProc,
                    _invoiceNoFieldName,
                    _senderNoFieldName,
                    _invoiceDateFieldName,
                    _totalAmountFieldName,
                    out aktion,
                    false,
                    true);

                // Only a found duplicate opens the site, and the URL uses the barcode returned by
                // the checker, not the current document's barcode.
                if (!String.IsNullOrEmpty(barcode))
                {
                    string starteWebsite = profile.CustomSettings["NornetixWebsite"];
                    // The barcode is URL-escaped before it replaces the [Barcode] placeholder, so
                    // "A B/1" becomes "A%20B%2F1".
                    starteWebsite = starteWebsite.Replace("[Barcode]", Uri.EscapeDataString(barcode));
                    System.Diagnostics.Process.Start(starteWebsite);
                }
            }
        }


        /// <summary>
        /// The order is: duplicate check, then the user decision, then the record insert, then
        /// base. Every cancel returns before base, so a cancelled save leaves no timing log; a
        /// cancel by the user decision also leaves no entry, and a failed insert cancels too.
        /// </summary>
        public override void OnDocumentSaving(object sender, PreDocumentSavingEventArgs e)
        {
            Stopwatch zeitMessung = new Stopwatch();
            zeitMessung.Start();

            _barcode = GetFieldValueUnsafe("Barcode").ToString();
            // The archive id comes from the event's container, while the duplicate check below
            // uses the DocumentContainer property.
            _archiveId = e.DocumentContainer.Header.DocumentId.ToString();            
            _userName = e.Username;

            DuplicateChecker dupCheck = new DuplicateChecker();
            dupCheck.Intialize(this);
            WriteLog("Starte Dubletten check nach der Erfassung");


            DuplicateRecordAction aktion = DuplicateRecordAction.None;

            // The out action decides the switch below. When no barcode is returned, the action is
            // ignored and saving goes straight to the insert.
            string barcode = dupCheck.GetDuplicate(true,
                GetFieldValueUnsafe("Barcode").ToString(),
                DocumentContainer.Header.DocumentId.ToString(),
                e.Username,
                newDuplicateVersion,
                storedProc,
                _invoiceNoFieldName,
                _senderNoFieldName,
                _invoiceDateFieldName,
                _totalAmountFieldName,
                out aktion,
                false,
                true);

            IDuplicateRecordService duplicateService;
            if (!String.IsNullOrEmpty(barcode))
            {
                WriteLog("Dublette gefunden! Barcode: " + barcode);
                string stackTrace = Environment.StackTrace;
                if (!String.IsNullOrEmpty(stackTrace))
                {
                    if (stackTrace.Length > 2000)
                        stackTrace = stackTrace.Substring(0, 2000);
                    WriteLog(stackTrace);
                }

                // None saves without asking. ShowMessage needs a Yes. RequestAdminLogin
                // needs the login dialog to return OK. Abort always cancels. Any other value
                // throws.
                switch (aktion)
                {
                    case DuplicateRecordAction.None:
                        break;
                    case DuplicateRecordAction.ShowMessage:
                        if (MessageBoxAdapter.Show("Für diese Rechnungsnummer existiert bereits ein Eintrag in der Datenbank. Sind Sie sicher, dass Sie das Dokument absenden möchten?", "Duplikat gefunden", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;
                    case DuplicateRecordAction.RequestAdminLogin:
                        // Saving continues only when this dialog returns OK.
                        Drasanor.Erfassung.frmLogin form = new Drasanor.Erfassung.frmLogin();
                        if (form.ShowDialog() != DialogResult.OK)
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;
                    case DuplicateRecordAction.Abort:
                        MessageBoxAdapter.Show("Dieses Dokument muss aufgrund einer gefundenen Dublette gelöscht werden!", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        e.Cancel = true;
                        return;   
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Eintrag in Datenbank schreiben
            WriteLog("Eintrag für Rechnungsnummer wird in Datenbank geschrieben");

            // This resolves to DuplicateRecordService because of the Rebind in OnDocumentLoaded.
            duplicateService = IoC_Kernel.Kernel.Instance.Get<IDuplicateRecordService>();
            // A failure while building or inserting the record cancels the save with its message,
            // so no document is sent without its entry.
            try
            {
                valreza.Learning.Domain.Entities.DuplicateCheck.DuplicateRecord data = new valreza.Learning.Domain.Entities.DuplicateCheck.DuplicateRecord();

                data.ArchiveId = e.DocumentContainer.Header.DocumentId.ToString();
                object objDate = GetFieldValue(_invoiceDateFieldName);
                DateTime datum;
                // A null or empty date is stored as 1 January 1900.
                if (objDate != null && objDate.ToString() != "")
                {
                    datum = (DateTime)objDate;
                }
                else
                {
                    datum = new DateTime(1900, 1, 1);
                }
                data.DocumentDate = datum;
                // A missing invoice number is stored as an empty string.
                data.DocumentNumber = GetFieldValue(_invoiceNoFieldName)?.ToString() ?? "";
                data.EntryCreationDate = DateTime.Now;
                // The `as` cast gives null for any value that is not a decimal, so such a value is
                // stored as 0.
                data.TotalAmount = (GetFieldValue(_totalAmountFieldName) as decimal?).GetValueOrDefault();
                // The barcode is taken from the event container's field collection text, not
                // through GetFieldValue.
                data.Barcode = e.DocumentContainer.FieldCollection["Barcode"].Text;
                // Kreditor holds the value of the field resolved from SupplierRefId, or an empty
                // string.
                data.Kreditor = GetFieldValue(_senderNoFieldName)?.ToString() ?? "";
                duplicateService.Insert(data);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                e.Cancel = true;
                e.Message = ex.Message;
                return;
            }
            
            // Base runs only after the duplicate decision and the insert have both succeeded.
            base.OnDocumentSaving(sender, e);
            zeitMessung.Stop();
            WriteLog("OnDocumentSaving ms:" + zeitMessung.ElapsedMilliseconds.ToString(), logtype: "Zeitmessung");
        }
        #endregion CompletionEvents


        #region private Methoden


        /// <summary>
        /// Zeitmessung entries are skipped unless debug logging is on. Any entry is skipped while
        /// _barcode is empty. Otherwise it is inserted with the archive id, user name and station.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info", string station = "Nacherfassung")
        {
            // Only the Zeitmessung type depends on the debug setting; Info entries pass this
            // check.
            if (logtype == "Zeitmessung" && !_log.IsDebugEnabled) return;

            if (!String.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, _userName, station);
            }
        }

        #endregion
    }
}
