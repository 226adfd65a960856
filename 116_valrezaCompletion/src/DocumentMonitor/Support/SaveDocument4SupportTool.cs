/*
 * Exports and imports documents as support packages with the .ct-support extension. Single
 * documents, lists of IDs, or every training-relevant document of a supplier or supplier group are
 * loaded through the workflow document manager. Each is written by ISupportService.SaveData
 * together with a problem description the user types in. Import reads one or more chosen packages
 * back through ISupportService.ImportSupportData. The static CurrentSupportPath is shared by every
 * dialog here as its starting folder. Successful saves and imports overwrite it, so the next
 * dialog opens where the last one ended.
 */
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common;
using DebugTools = valreza.AF.Common.Tools.DebugTools;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.SplashScreen;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Domain.Entities.Login;
using valreza.Recognition;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.AF.Presentation;

namespace valreza.Completion.DocumentMonitor.Support
{
    public class SaveDocument4SupportTool
    {
        #region [Logger]

        private static readonly ILog _log = LogManager.GetLogger(typeof(SaveDocument4SupportTool));

        #endregion

        #region Fields

        /// <summary>
        /// Cached support folder, filled lazily by the CurrentSupportPath getter. Any blank value
        /// makes the next read repeat the lookup.
        /// </summary>
        private static string _currentSupportPath;
        /// <summary>
        /// Last comment the user confirmed with OK, kept for the whole process so the next prompt
        /// is pre-filled with it. It starts as the translated hint text on first use.
        /// </summary>
        private static string _lastCommentForSupportDocument = "";
        /// <summary>
        /// Translated hint text shown in an empty prompt. GetCommentForSupportDocument compares
        /// against it to tell whether the user actually wrote something.
        /// </summary>
        private static string _defaultCommentForSupportDocument = "";

        #endregion

        #region Properties

        public static string CurrentSupportPath
        {
            get
            {
                // The lookup runs only while the cached value is blank. After it succeeds, later
                // reads return the cached folder until the setter replaces it.
                if (string.IsNullOrWhiteSpace(_currentSupportPath))
                {
                    try
                    {
                        _currentSupportPath = CaptureThisPathHelper.GetFullRootPath("Support");
                        // On developer machines recognised by DebugTools, the default root folder
                        // may be replaced by a per-customer folder found on the local disks.
                        if (DebugTools.IsValrezaPC())
                        {
                            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Valreza))
                            {
                                var driveBaseFolder = DiskTools.SearchForPathOnDisks(@"D:\_Kundendaten\");

                                // A blank search result skips the customer matching. That blank is
                                // then stored, so the getter tries again on the next read.
                                if (!string.IsNullOrWhiteSpace(driveBaseFolder))
                                {
                                    // Strips environment markers so one customer folder serves all
                                    // profile variants. For example, the display name "Nordtest"
                                    // becomes "NORDTEST" and then "NORD". Only top-level folders
                                    // of the base folder are candidates.
                                    var customerName = CompletionSession.Instance.ChosenProfile.DisplayName.ToUpper().Replace("TEST", "").Replace("DEMO", "")
                                        .Replace("LIVE", "");
                                    var allCustomers = Directory.GetDirectories(driveBaseFolder, "*", SearchOption.TopDirectoryOnly);

                                    // First pass matches by prefix only. The second, looser pass
                                    // also accepts containment and runs only when the first did
                                    // not reach a Support subfolder. In every case driveBaseFolder
                                    // ends as the matched customer folder, its Support subfolder,
                                    // or the unchanged base folder.
                                    var foundCustomer = SearchForCustomerDirectory(allCustomers, customerName, ref driveBaseFolder, false);
                                    if (!foundCustomer)
                                    {
                                        foundCustomer = SearchForCustomerDirectory(allCustomers, customerName, ref driveBaseFolder, true);
                                    }
                                }
                                _currentSupportPath = driveBaseFolder;
                            }
                            else if (Debugger.IsAttached)
                            {
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("ggf. hier deinen Support Pfad hinterlegen?");
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure in the lookup falls back to the user's desktop.
                        _currentSupportPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    }

                }
                return _currentSupportPath;
            }

            // Callers set this after a save or import so later dialogs start in the folder last
            // used.
            set { _currentSupportPath = value; }
        }

        #endregion

        #region Methods


        /// <summary>
        /// Walks the folders in the order given and stops at the first name match, even when that
        /// folder has no Support subfolder. In that case currentCustomerPath is still moved to the
        /// customer folder and the result is false. It returns true only when a Support subfolder
        /// exists under the match.
        /// </summary>
        private static bool SearchForCustomerDirectory(string[] directories, string customerName, ref string currentCustomerPath, bool contains)
        {
            var foundSupport = false;
            foreach (var directory in directories)
            {
                var di = new DirectoryInfo(directory);
                var customer = di.Name.ToUpper();
                // Folders whose names start with an underscore are never treated as customers.
                if (customer.StartsWith("_"))
                {
                    continue;
                }

                // Matching works in both directions. Folder "NORD" matches customer "NORDWEST"
                // because the customer name starts with the folder name. With contains set,
                // "ALT-NORD" would also match "NORD".
                if (customer.StartsWith(customerName) || customerName.StartsWith(customer) || (contains && (customer.Contains(customerName) || customerName.Contains(customer))))
                {
                    currentCustomerPath = directory;
                    var checkDir = Path.Combine(currentCustomerPath, "Support");
                    if (Directory.Exists(checkDir))
                    {
                        currentCustomerPath = checkDir;
                        foundSupport = true;
                    }
                    break;
                }
            }

            return foundSupport;
        }

        /// <summary>
        /// Loads the document with support data and passes an empty folder, so the container
        /// overload shows a save dialog. A document that fails to load arrives as null and is
        /// rejected by CheckDocumentContainer with a message.
        /// </summary>
        public static bool SaveDocumentForSupport(Guid documentId)
        {
            var documentContainer = GetDocumentContainer(documentId, true);
            return SaveDocumentForSupport(documentContainer, "");
        }

        /// <summary>
        /// Saves each ID as "&lt;barcode&gt;.ct-support" into dirPath. An empty list returns false
        /// without prompting. One problem description is asked for before the splash appears and is
        /// shared by all documents. A document that fails to load or throws is logged and makes the
        /// result false, but the loop continues with the rest.
        /// </summary>
        public static bool SaveMultipleDocumentsForSupport(List<Guid> documentIds, string dirPath)
        {
            var success = false;
            if (documentIds.Any())
            {
                success = true;
                var supportService = IoC_Kernel.Kernel.Instance.Get<ISupportService>();
                try
                {
                    string problemDescription = GetCommentForSupportDocument();

                    var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                    string waitingMessage = translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment);

                    LoadingSplashScreen.ShowSplashScreen();
                    for (var i = 0; i < documentIds.Count; i++)
                    {
                        try
                        {
                            var documentId = documentIds[i];

                            // Progress is the share of documents already started. For the second
                            // of four documents, i = 1 gives 1 / 4 * 100 = 25 percent. Decimal
                            // division keeps the fraction from being truncated to zero before the
                            // multiplication.
                            int percent = (int)((decimal)i / documentIds.Count * 100);
                            LoadingSplashScreen.SetStatus(waitingMessage, percent, false);

                            var documentContainer = GetDocumentContainer(documentId, true);
                            if (documentContainer != null)
                            {
                                // The file name comes from the barcode, so two documents with the
                                // same barcode would write to the same path.
                                var supportPath = Path.Combine(dirPath, Path.ChangeExtension(documentContainer.Barcode, "ct-support"));
                                supportService.SaveData(documentContainer.Header.DocumentId, supportPath, WorkflowSession.Instance.WorkflowDocumentManager, problemDescription);
                            }
                            else
                            {
                                _log.ErrorFormat($"{documentId} konnte nicht für Support geladen werden.");
                                success = false;
                            }
                        }
                        catch (Exception e)
                        {
                            success = false;
                            _log.Error(e);
                        }
                    }
                }
                finally
                {
                    // The splash is closed even when prompting or service lookup throws. Such
                    // exceptions still propagate, because only per-document work is caught.
                    LoadingSplashScreen.CloseForm(false);
                }
                
            }
            return success;
            
        }
        /// <summary>
        /// Variant that takes already loaded containers and names each file after the container's
        /// first document file rather than its barcode. Invalid containers show a message box, set
        /// the result to false and are skipped. It shows no splash and catches nothing.
        /// </summary>
        private static bool SaveMultipleDocumentsForSupport(List<DocumentContainer> documentContainerList, string dirPath)
        {
            var supportService = IoC_Kernel.Kernel.Instance.Get<ISupportService>();

            bool success = false;
            if (documentContainerList.Any())
            {
                success = true;
                string problemDescription = GetCommentForSupportDocument();
                foreach (var documentContainer in documentContainerList)
                {
                    bool checkResult = CheckDocumentContainer(documentContainer);
                    if (!checkResult)
                    {
                        success = false;
                        continue;
                    }

                   var file = documentContainer.GetFirstDocumentFile();
                    string fileName = Path.ChangeExtension(file.FileName, "ct-support");

                    string supportPath = Path.Combine(dirPath, fileName);
                    IDocumentManager documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
                    supportService.SaveData(documentContainer.Header.DocumentId, supportPath, documentManager, problemDescription);
                }
            }

            return success;
        }
        /// <summary>
        /// With a blank dir the user picks the target in a save dialog that starts in
        /// CurrentSupportPath. Otherwise the file goes into dir under the first document file's
        /// name, e.g. "scan.pdf" becomes "scan.ct-support". Cancelling the dialog leaves fileName
        /// empty, shows the cancelled message and returns false.
        /// </summary>
        public static bool SaveDocumentForSupport(DocumentContainer documentContainer, string dir = "")
        {

            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            bool checkResult = CheckDocumentContainer(documentContainer);
            if (checkResult == false)
            {
                return false;
            }
            var fileName = "";
            if (string.IsNullOrWhiteSpace(dir))
            {
                using (var dlg = new SaveFileDialog())
                {
                    // The target file is created by the save, so it must not be required to exist
                    // beforehand.
                    dlg.CheckFileExists = false;
                    dlg.InitialDirectory = CurrentSupportPath;
                    dlg.RestoreDirectory = true;
                    dlg.FileName = Path.ChangeExtension(documentContainer.GetFirstDocumentFile().FileName, "ct-support");

                    dlg.AddExtension = true;
                    dlg.DefaultExt = "ct-support";
                    dlg.Filter = "support files (*.ct-support)|*.ct-support|zip files (*.zip)|*.zip|All files (*.*)|*.*";

                    DialogResult result = dlg.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        fileName = dlg.FileName;
                    }
                }
            }
            else
            {
                var file = documentContainer.GetFirstDocumentFile();
                var supportFile = Path.ChangeExtension(file.FileName, "ct-support");
                    fileName = Path.Combine(dir, supportFile);
            }

            if (!string.IsNullOrWhiteSpace(fileName))
            {
                // The comment is asked for only after a target is known, so a cancelled dialog
                // never prompts. Exceptions from SaveData are not caught here and reach the
                // caller.
                string problemDescription = GetCommentForSupportDocument();
                var supportService = IoC_Kernel.Kernel.Instance.Get<ISupportService>();
                supportService.SaveData(documentContainer.Header.DocumentId, fileName, WorkflowSession.Instance.WorkflowDocumentManager, problemDescription);
                CurrentSupportPath = Path.GetDirectoryName(fileName);

                MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Speichern_erfogreich),
                    translationService.Translate(TranslationKeys.Erfolgreich), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                // Only root or admin accounts get Explorer opened at the saved file.
                if (CurrentUserHelper.IsCurrentUserRootOrAdminAccount)
                {
                    ExplorerController.OpenAndRememberExplorer(fileName);
                }
                return true;
            }
            else
            {
                MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Speichern_abgebrochen, "Speichern abgebrochen!"), "",
         MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                return false;
            }
        }

        /// <summary>
        /// Lets the user pick several packages and imports them one after another, timing each
        /// import for the summary. listOfBarcodes is created before the dialog, so it is empty but
        /// not null when the user cancels. The barcodes are taken from the file names without
        /// extension, not from the import report.
        /// </summary>
        public static bool ImportDocument(out List<string> listOfBarcodes)
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.CheckFileExists = true;
                dlg.InitialDirectory = CurrentSupportPath;
                dlg.RestoreDirectory = true;
                dlg.AddExtension = true;
                dlg.DefaultExt = "zip";
                dlg.Filter = "support files (*.ct-support)|*.ct-support|zip files (*.zip)|*.zip|All files (*.*)|*.*";
                dlg.Multiselect = true;
                listOfBarcodes = new List<string>();
                DialogResult result = dlg.ShowDialog();

                bool importIntoCustomerDatabase = true;

                // Only with a debugger attached may the user choose a test database instead of the
                // customer database. Otherwise imports always target the customer database.
                if (result == DialogResult.OK && Debugger.IsAttached)
                {
                    DialogResult answer = MessageBoxAdapter.Show("Importieren Sie in die zum Dokument zugehörige Kundendatenbank (ja) oder in eine Testdatenbank (nein)?",
                        TranslationKeys.Entwicklerinformationen, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    importIntoCustomerDatabase = (answer == DialogResult.Yes || answer == DialogResult.OK);
                }


                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                if (result == DialogResult.OK)
                {
                    // With multiselect, FileName is the first selected file, so its folder becomes
                    // the next starting point.
                    CurrentSupportPath = Path.GetDirectoryName(dlg.FileName);
                    var supportService = IoC_Kernel.Kernel.Instance.Get<ISupportService>();
                    var result2 = new StringBuilder();
                    try
                    {
                        LoadingSplashScreen.ShowSplashScreen();
                        var waitingMessage = translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment);
                        for (var i = 0; i < dlg.FileNames.Length; i++)
                        {
                            int percent = (int)((decimal)i / dlg.FileNames.Length * 100);
                            LoadingSplashScreen.SetStatus(waitingMessage, percent, true);
                            var sw = new Stopwatch();
                            sw.Start();
                            var file = dlg.FileNames[i];
                            var importSupportDataReport = supportService.ImportSupportData(file, importIntoCustomerDatabase);
                            sw.Stop();
                            var fileName = Path.GetFileName(file);
                            listOfBarcodes.Add(Path.GetFileNameWithoutExtension(file));
                            // Produces one summary line per file. For example: "1 : a.ct-support
                            // with 'B1 - <id>' restore in 120ms". An exception from an import
                            // aborts the remaining files and skips the summary, after the finally
                            // block closes the splash.
                            result2.AppendFormat("{0:#0} : {1} with '{2} - {3}' restore in {4}ms", i + 1, fileName, importSupportDataReport.Barcode, importSupportDataReport.DocumentId, sw.ElapsedMilliseconds);
                            result2.AppendLine();
                        }
                    }
                    finally
                    {
                        LoadingSplashScreen.CloseForm(false);
                    }

                    MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Import_erfolgreich) + Environment.NewLine + result2,
                        translationService.Translate(TranslationKeys.Hinweis),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1);
                    return true;
                }
                else
                {
                    MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Import_abgebrochen), translationService.Translate(TranslationKeys.Hinweis), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);

                    return false;
                }

            }
        }

        /// <summary>
        /// Builds a request container with just the ID and the parts to fetch, then opens it
        /// through the workflow document manager. It returns the loaded document on success and
        /// null on failure, never the request object.
        /// </summary>
        public static DocumentContainer GetDocumentContainer(Guid documentId, bool withSupportData)
        {
            var documentContainer = new DocumentContainer();
            documentContainer.Header.DocumentId = documentId;
            if (withSupportData)
            {
                // The support variant additionally requests check errors and the support form of
                // the correction trail. The plain variant requests the ordinary correction trail.
                documentContainer.Header.ItemizedMemberList = ((RelevantDocumentData.CheckError | RelevantDocumentData.Documents | RelevantDocumentData.CorrectionTrail_GetSupportData | RelevantDocumentData.DocumentData | RelevantDocumentData.DocumentInfo));
            }
            else
            {
                documentContainer.Header.ItemizedMemberList = (RelevantDocumentData.CorrectionTrail | RelevantDocumentData.Documents | RelevantDocumentData.DocumentData | RelevantDocumentData.DocumentInfo);
            }

            documentContainer.Header.CurrentAction = DocumentControlAction.OpenDocument;

            var result = WorkflowSession.Instance.WorkflowDocumentManager.OpenDocument(documentContainer, null);
            documentContainer = result.Success ? result.LinkedDocument : null;
            return documentContainer;
        }

        /// <summary>
        /// Shows a text form pre-filled with the last confirmed comment, or with the hint on first
        /// use. Cancel yields an empty description and leaves the remembered comment unchanged.
        /// </summary>
        private static string GetCommentForSupportDocument()
        {
            string problemDescription = "";

            using (var frm = new frmChooseText())
            {
                if (string.IsNullOrWhiteSpace(_lastCommentForSupportDocument))
                {
                    var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                    _defaultCommentForSupportDocument = translationService.Translate(TranslationKeys.Support_Comment_Hint, @"Bitte nennen Sie uns eine kurze Fehlerbeschreibung: z.B. Welche Aktion wurde durchgeführt, welches Fehlerverhalten ist aufgetreten und welches Verhalten wurde erwartet.");
                    _lastCommentForSupportDocument = _defaultCommentForSupportDocument;
                }

                frm.Value = _lastCommentForSupportDocument;

                var rs = frm.ShowDialog();
                if (rs == DialogResult.OK)
                {
                    problemDescription = frm.Value;
                    _lastCommentForSupportDocument = problemDescription;
                }
            }




            try
            {
                // An empty text, or one that equals, contains or is part of the hint, counts as no
                // real description. Retry reopens the form recursively. Cancel keeps whatever was
                // entered, which may be the hint itself or empty.
                if (string.IsNullOrWhiteSpace(problemDescription) || problemDescription == _defaultCommentForSupportDocument
                    || problemDescription.Contains(_defaultCommentForSupportDocument) || _defaultCommentForSupportDocument.Contains(problemDescription))
                {
                    var rs = MessageBoxAdapter.Show("Wollen Sie wirklich keine Fehlerdetails angeben?",
                        "", MessageBoxButtons.RetryCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

                    if (rs == DialogResult.Retry)
                    {
                        problemDescription = GetCommentForSupportDocument();
                    }
                }
            }
            catch (Exception e)
            {
                // Failures in the confirmation step are logged and swallowed, so the caller still
                // gets the description.
                _log.Error(e);
            }


            return problemDescription;
        }

        /// <summary>
        /// Rejects a null container or one without a header, each with its own error message.
        /// Callers treat false as "skip this document".
        /// </summary>
        private static bool CheckDocumentContainer(DocumentContainer documentContainer)
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            if (documentContainer == null)
            {
                MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Dokument_nicht_geladen), translationService.Translate(TranslationKeys.Achtung),
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return false;
            }

            if (documentContainer.Header == null)
            {
                MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Laden_nicht_möglich_Archiv2), translationService.Translate(TranslationKeys.Achtung),
                   MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Asks for a target folder and collects training-relevant document IDs from the supplier,
        /// or from every supplier of a sender group. It then saves them through the ID-based batch
        /// save. The cancelled message appears whenever the method does not return early. That
        /// happens when the folder dialog is cancelled, no documents are found, or any document
        /// fails to save.
        /// </summary>
        public static void SaveSupplierDocumentsForSupport(Supplier supplierToLoadDocumentsFrom)
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            var titleTitle = translationService.Translate(TranslationKeys.Hinweis);

            using (var dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = CurrentSupportPath;
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    var dirPath = dlg.SelectedPath;

                    var _documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                    var documentIds = new List<Guid>();
                    try
                    {
                        var waitingMessage = translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment);
                        LoadingSplashScreen.ShowSplashScreen();
                        LoadingSplashScreen.SetStatus(waitingMessage, 0, true);

                        if (!supplierToLoadDocumentsFrom.IsSenderGroup)
                        {
                            GetDocumentIds(_documentService, supplierToLoadDocumentsFrom, documentIds);
                        }
                        else
                        {

                            var _supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                            var suppliersInGroup = _supplierService.GetSuppliersInGroup(supplierToLoadDocumentsFrom.Id);

                            foreach (var supplier in suppliersInGroup)
                            {
                                GetDocumentIds(_documentService, supplier, documentIds);
                            }
                        }

                        if (documentIds.Any())
                        {
                            bool checkResult = SaveMultipleDocumentsForSupport(documentIds, dirPath);
                            if (checkResult)
                            {
                                var title = translationService.Translate(TranslationKeys.Speichern_erfogreich);
                                MessageBoxAdapter.Show(title, titleTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                                // Returning here still runs the finally block, so the splash is
                                // closed before the method exits.
                                return;
                            }
                        }
                        else
                        {
                            _log.WarnFormat($"No Documents found for {supplierToLoadDocumentsFrom}");
                        }
                    }
                    finally
                    {
                        LoadingSplashScreen.CloseForm(false);
                    }

                }

                var title2 = translationService.Translate(TranslationKeys.Speichern_abgebrochen);
                MessageBoxAdapter.Show(title2, titleTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Appends to the caller's list, so group members accumulate into one list and duplicates
        /// are kept. Each document Id must be a valid GUID string, or Guid.Parse throws.
        /// </summary>
        private static void GetDocumentIds(IDocumentService documentService, Supplier supplier, List<Guid> documentIds)
        {
            var documents = documentService.GetTrainingRelevantBySenderNumber(supplier.CustomerSupplierNumber, supplier.ClientId, true);
            foreach (var document in documents)
            {
                documentIds.Add(Guid.Parse(document.Id));
            }
        }


        #endregion

    }
}
