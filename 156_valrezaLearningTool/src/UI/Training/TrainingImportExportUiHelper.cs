/*
 * Lets a user move trained recognition data for senders out to a folder and back in, using Windows
 * Forms dialogs and a loading splash screen. Export gathers active senders and sender groups that
 * have trained documents, lets the user narrow the set, asks for a target folder and hands each
 * sender to the training data service. Import requires a local workflow, reads every training file
 * under a chosen folder, lets the user pick senders, confirms replacement and sums per-sender
 * import statistics into one summary. Both flows key their working dictionaries by
 * SenderIdentifier, which compares senders only by Id.
 */
using valreza.AF.Common;
using valreza.AF.Common.Serialization;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.SplashScreen;
using valreza.Completion.DocumentMonitor.Support;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.Services.Support;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.LearningTool.UI.LearningMonitorControls;
using valreza.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Training
{
    public class TrainingImportExportUiHelper
    {
        private readonly IClientService _clientService;
        private readonly IDocumentService _documentService;
        private readonly ISupplierService _supplierService;
        private readonly ITrainingDataService _trainingDataService;
        private readonly ITranslationService _translationService;

        /// <summary>
        /// Resolves all five services once from the shared Ninject kernel; the helper keeps no
        /// other state, so one instance can run several exports and imports in turn.
        /// </summary>
        public TrainingImportExportUiHelper()
        {
            _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            _supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            _documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            _trainingDataService = IoC_Kernel.Kernel.Instance.Get<ITrainingDataService>();
            _clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
        }

        /// <summary>
        /// Runs the export in a fixed order: find senders with trained documents, optionally narrow
        /// the list, pick a folder, then export each sender under the splash screen. Any cancel or
        /// empty result returns before the splash screen is shown.
        /// </summary>
        public void ExportTrainingData(IList<Supplier> sendersForExport)
        {
            var sendersWithTrainedDocuments = GetSendersWithTrainedDocuments(sendersForExport);

            if (sendersWithTrainedDocuments.Count == 0)
            {
                var title = _translationService.Translate(TranslationKeys.Information);
                var message = _translationService.Translate(TranslationKeys.Keine_Trainingsregeln_vorhanden);
                MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            // The selection form appears only when there is more than one candidate; a single
            // sender is exported without asking. The form removes unselected entries from the
            // dictionary in place, so the loop below sees only the user's choice.
            if (sendersWithTrainedDocuments.Count > 1)
            {
                if (!ShowSenderSelectionForm(sendersWithTrainedDocuments))
                {
                    ; return;
                }
            }

            var selectedPath = ShowDirectorySelectionDialog(_translationService.Translate(TranslationKeys.Verzeichnis_auswaehlen_Trainingsdaten_Export), true);
            if (string.IsNullOrWhiteSpace(selectedPath))
            {
                return;
            }

            // The finally block closes the splash screen even when a sender export throws, so the
            // UI is never left behind a stuck loading form.
            try
            {
                LoadingSplashScreen.ShowSplashScreen();
                var counter = 0;
                var progress = 0;

                foreach (var senderWithTrainedDocuments in sendersWithTrainedDocuments)
                {
                    // The counter and progress values are passed by ref so each call advances the
                    // shared percentage shown on the splash screen.
                    ExportSenderTrainingData(senderWithTrainedDocuments, selectedPath, sendersForExport, sendersWithTrainedDocuments, ref counter,
                        ref progress);
                }

                var title = _translationService.Translate(TranslationKeys.Information);
                var message = _translationService.Translate(TranslationKeys.Trainingsdaten_fuer_p0_Absender_exportiert);
                // The count is taken after any selection, so it reports the senders actually
                // exported.
                message = string.Format(message, sendersWithTrainedDocuments.Count);
                MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            finally
            {
                LoadingSplashScreen.CloseForm(true);
            }
        }

        /// <summary>
        /// Shows the sender's status at the current progress, exports it, then raises progress to
        /// reflect the finished sender. Application.DoEvents lets the splash screen repaint while
        /// this loop blocks the UI thread.
        /// </summary>
        private void ExportSenderTrainingData(KeyValuePair<SenderIdentifier, List<Learning.Domain.ValueObjects.Support.Document>> senderWithTrainedDocuments,
            string selectedPath, IList<Supplier> sendersForExport,
            Dictionary<SenderIdentifier, List<Learning.Domain.ValueObjects.Support.Document>> sendersWithTrainedDocuments, ref int counter, ref int progress)
        {

            var status = _translationService.Translate(TranslationKeys.Exportiere_Trainingsdaten_fuer_Absender_p0);
            var senderName = GetSenderNameWithClient(senderWithTrainedDocuments.Key.Sender);
            var text = string.Format(status, senderName);
            LoadingSplashScreen.SetStatus(text, progress, false);
            Application.DoEvents();

            // The last argument passes every supplier from the caller's original list whose
            // ParentSendergroupId is this sender's Id. This includes group members that
            // GetSendersWithTrainedDocuments skipped as candidates, so a group is exported
            // together with its members.
            _trainingDataService.ExportSenderTraining(selectedPath, senderWithTrainedDocuments.Key.Sender, senderWithTrainedDocuments.Value,
                WorkflowSession.Instance.WorkflowDocumentManager,
                sendersForExport.Where(s => s.ParentSendergroupId == senderWithTrainedDocuments.Key.Sender.Id).ToList());

            // Progress is the share of senders done, truncated to an int. With 3 senders it goes
            // 33, 66, 100: 100 / 3.0 * 1 = 33.3 becomes 33, and 100 / 3.0 * 3 = 100.
            progress = (int)(100 / (double)sendersWithTrainedDocuments.Count * (++counter));

            LoadingSplashScreen.SetStatus(text, progress, false);
            Application.DoEvents();
        }

        /// <summary>
        /// Returns false if the dialog is not confirmed, leaving the dictionary untouched.
        /// Otherwise it removes every sender the user did not select. Except and Remove rely on
        /// SenderIdentifier equality by Id, so the new identifiers built from the form's senders
        /// match the existing keys.
        /// </summary>
        private static bool ShowSenderSelectionForm(
            Dictionary<SenderIdentifier, List<Learning.Domain.ValueObjects.Support.Document>> sendersWithTrainedDocuments)
        {
            var sendersForm = new SenderSelectionForm();
            sendersForm.Initialize(sendersWithTrainedDocuments.Keys.Select(x => x.Sender), true);
            if (sendersForm.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            var selectedSenders = sendersForm.GetSelectedSenders().Select(x => new SenderIdentifier(x));
            // ToArray copies the keys first, because removing entries while enumerating the
            // dictionary's live key collection would throw.
            foreach (var sender in sendersWithTrainedDocuments.Keys.Except(selectedSenders).ToArray())
            {
                sendersWithTrainedDocuments.Remove(sender);
            }

            return true;
        }

        /// <summary>
        /// Only active, non-deleted suppliers that are not members of a sender group are
        /// candidates. Groups themselves and standalone senders qualify, and members are covered
        /// through their group. A candidate is kept only if at least one trained document belongs
        /// to it.
        /// </summary>
        private Dictionary<SenderIdentifier, List<Learning.Domain.ValueObjects.Support.Document>> GetSendersWithTrainedDocuments(
            IList<Supplier> allSenders)
        {
            var sendersToCheck = new List<Supplier>();
            sendersToCheck.AddRange(allSenders.Where(s => !s.IsInSenderGroup && s.Active && !s.Deleted));

            // All documents are loaded once and filtered in memory for each candidate, rather than
            // queried per sender.
            var documents = _documentService.GetDocuments();
            var sendersWithTrainedDocuments = new Dictionary<SenderIdentifier, List<Learning.Domain.ValueObjects.Support.Document>>();
            for (var i = 0; i < sendersToCheck.Count; i++)
            {
                var sender = sendersToCheck[i];
                var trainedDocumentsForSender = GetDocumentsBySender(sender, documents);
                if (trainedDocumentsForSender.Any())
                {
                    var senderIdentifier = new SenderIdentifier(sender);
                    // The indexer assignment means a repeated supplier Id overwrites the earlier
                    // entry instead of throwing.
                    sendersWithTrainedDocuments[senderIdentifier] = trainedDocumentsForSender;
                }
            }

            return sendersWithTrainedDocuments;
        }

        /// <summary>
        /// For a sender group, trained documents of each member returned by the supplier service
        /// are concatenated; the group's own Id is not matched against documents. For a plain
        /// sender, only its own trained documents are taken. The result is an empty list when
        /// nothing matches, never null.
        /// </summary>
        private List<Learning.Domain.ValueObjects.Support.Document> GetDocumentsBySender(Supplier sender,
            IList<Learning.Domain.ValueObjects.Support.Document> documents)
        {
            var trainedDocumentsForSender = new List<Learning.Domain.ValueObjects.Support.Document>();

            if (sender.IsSenderGroup)
            {
                var sendersBySenderGroup = _supplierService.GetSuppliersBySenderGroup(sender.Id, false);
                foreach (var senderBySenderGroup in sendersBySenderGroup)
                {
                    trainedDocumentsForSender.AddRange(documents.Where(d => d.Trained && d.SupplierId == senderBySenderGroup.Id)
                        .ToList());
                }
            }
            else
            {
                trainedDocumentsForSender.AddRange(documents.Where(d => d.Trained && d.SupplierId == sender.Id).ToList());
            }

            var tainedDocsBySender = trainedDocumentsForSender;
            return tainedDocsBySender;
        }

        /// <summary>
        /// Import is refused with an error message unless the workflow is local. After that the
        /// user must pick an existing folder, keep at least one sender and confirm the replacement
        /// before anything is imported.
        /// </summary>
        public void ImportTrainingData()
        {
            if (!WorkflowSession.Instance.IsWorkflowLocal)
            {
                var importOnClientErrorText = _translationService.Translate(TranslationKeys.Trainingsdatenimport_CT_auf_Server_ausfuehren);
                var errorTitle = _translationService.Translate(TranslationKeys.Fehler);
                MessageBoxAdapter.Show(importOnClientErrorText, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            var selectedPath = ShowDirectorySelectionDialog(_translationService.Translate(TranslationKeys.Verzeichnis_auswaehlen_Trainingsdaten_Import), false);
            if (string.IsNullOrWhiteSpace(selectedPath))
            {
                return;
            }

            var importPath = new DirectoryInfo(selectedPath);
            if (!importPath.Exists)
            {
                var text = _translationService.Translate(TranslationKeys.Pfad_existiert_nicht);
                var caption = _translationService.Translate(TranslationKeys.Fehler);
                MessageBoxAdapter.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            var sendersWithData = GetSendersWithTrainingData(importPath);
            // This call can empty the dictionary, both when the form is cancelled and when nothing
            // is selected, so the count check below covers both cases.
            SelectSendersByUser(sendersWithData);

            if (sendersWithData.Count == 0)
            {
                return;
            }

            var question = _translationService.Translate(TranslationKeys.Training_ersetzen_Abfrage);
            var caption2 = _translationService.Translate(TranslationKeys.Achtung);
            // The translated text holds a literal backslash-n sequence, which is turned into a
            // real line break before the sender count is formatted in.
            question = question.Replace(@"\n", "\n");
            question = string.Format(question, sendersWithData.Count);

            var result = MessageBoxAdapter.Show(question, caption2, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
                MessageBoxOptions.DefaultDesktopOnly);
            if (result != DialogResult.Yes)
            {
                return;
            }

            try
            {
                LoadingSplashScreen.ShowSplashScreen();
                var counter = 0;
                var progress = 0;
                // One statistics object collects the results of every sender through Sum, so the
                // final message reports totals for the whole import.
                ITrainingDataImportStatistics allTrainingDataImportStatistics = new TrainingDataImportStatistics();

                foreach (var senderTrainingData in sendersWithData.Values)
                {
                    ImportSenderTrainingData(senderTrainingData, allTrainingDataImportStatistics, sendersWithData, ref counter, ref progress);
                }

                var title = _translationService.Translate(TranslationKeys.Information);
                var message = string.Format(_translationService.Translate(TranslationKeys.p0_Trainingsregeln_fuer_p1_Absender_importiert),
                    allTrainingDataImportStatistics.SenderFingerprintCount, allTrainingDataImportStatistics.FingerprintCount);
                // Senders the import could not match are listed comma-separated after the summary.
                // The closing line asking for a restart is always appended.
                if (allTrainingDataImportStatistics.NotFoundSenderInformation.Count > 0)
                {
                    message += "\n" + _translationService.Translate(TranslationKeys.Folgende_Absender_nicht_gefunden) + "\n" +
                               string.Join(", ", allTrainingDataImportStatistics.NotFoundSenderInformation);
                }

                message += "\n" + _translationService.Translate(TranslationKeys.Bitte_CT_neu_starten);
                MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            finally
            {
                LoadingSplashScreen.CloseForm(true);
            }
        }

        /// <summary>
        /// Works like the export step: it shows a status, imports one sender's data, adds its
        /// statistics to the running total and raises progress by that sender's share of the total.
        /// </summary>
        private void ImportSenderTrainingData(SenderTrainingData senderTrainingData, ITrainingDataImportStatistics allTrainingDataImportStatistics,
            Dictionary<SenderIdentifier, SenderTrainingData> sendersWithData, ref int counter, ref int progress)
        {
            var senderName = GetSenderNameWithClient(senderTrainingData.Sender);
            var text = string.Format(_translationService.Translate(TranslationKeys.Import_Training_fuer_p0), senderName);
            LoadingSplashScreen.SetStatus(text, progress, false);
            Application.DoEvents();

            var trainingDataStatistic = _trainingDataService.ImportSenderTraining(senderTrainingData);
            allTrainingDataImportStatistics.Sum(trainingDataStatistic);
            progress = (int)(100 / (double)sendersWithData.Count * (++counter));

            LoadingSplashScreen.SetStatus(text, progress, false);
            Application.DoEvents();
        }

        /// <summary>
        /// Shows every sender found in the files and keeps only the confirmed selection, modifying
        /// the dictionary in place. Unselected senders are removed by Id through SenderIdentifier
        /// equality.
        /// </summary>
        private static void SelectSendersByUser(
            Dictionary<SenderIdentifier, SenderTrainingData> sendersWithData)
        {
            var sendersForm = new SenderSelectionForm();
            sendersForm.Initialize(sendersWithData.Keys.Select(x => x.Sender), false);
            if (sendersForm.ShowDialog() != DialogResult.OK)
            {
                sendersWithData.Clear();
            }

            var selectedSenders = sendersForm.GetSelectedSenders().Select(x => new SenderIdentifier(x));
            foreach (var sender in sendersWithData.Keys.Except(selectedSenders).ToArray())
            {
                sendersWithData.Remove(sender);
            }
        }

        /// <summary>
        /// Searches the chosen folder and all subfolders for files ending in .ct-training. Files
        /// whose deserialized object is not SenderTrainingData are skipped. When two files carry
        /// the same sender Id, the file read later replaces the earlier one, so each sender is
        /// imported at most once.
        /// </summary>
        private Dictionary<SenderIdentifier, SenderTrainingData> GetSendersWithTrainingData(DirectoryInfo importPath)
        {
            var importFiles = importPath.GetFiles("*.ct-training", SearchOption.AllDirectories);
            var sendersWithData = new Dictionary<SenderIdentifier, SenderTrainingData>();
            foreach (var importFile in importFiles)
            {
                var loadedData = BinarySerializer.Deserialize(importFile.FullName) as SenderTrainingData;
                if (loadedData != null)
                {
                    var senderIdentifier = new SenderIdentifier(loadedData.Sender);
                    sendersWithData[senderIdentifier] = loadedData;
                }
            }

            return sendersWithData;
        }

        /// <summary>
        /// Opens the folder browser at the current support path. It returns the chosen folder only
        /// on OK and null otherwise, which callers catch with their IsNullOrWhiteSpace check.
        /// Export allows creating a new folder, import does not.
        /// </summary>
        private string ShowDirectorySelectionDialog(string descriptionText, bool showNewFolderButton)
        {
            var dir = new DirectoryInfo(SaveDocument4SupportTool.CurrentSupportPath);
            var dirDlg = new FolderBrowserDialog();
            dirDlg.Description = descriptionText;
            dirDlg.SelectedPath = dir.FullName;
            dirDlg.ShowNewFolderButton = showNewFolderButton;

            var result = dirDlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                return dirDlg.SelectedPath;
            }

            return null;
        }

        /// <summary>
        /// Builds the display name as "Name (Client)", for example "Sender A (Client B)". A null
        /// sender name becomes empty, and the suffix is left off when the client service returns
        /// null for the sender's ClientId.
        /// </summary>
        private string GetSenderNameWithClient(Supplier sender)
        {
            var client = _clientService.Get(sender.ClientId);
            var name = sender.Name ?? "";
            if (client != null)
            {
                name += $" ({client.Name})";
            }

            return name;
        }

        /// <summary>
        /// Dictionary key that wraps a Supplier and defines identity by Sender.Id alone. Different
        /// Supplier instances for the same Id, such as those created from the selection form or
        /// from deserialized files, therefore count as the same key. The constructor rejects null,
        /// so Sender is never null inside Equals or GetHashCode.
        /// </summary>
        private sealed class SenderIdentifier : IEquatable<SenderIdentifier>
        {
            public SenderIdentifier(Supplier sender)
            {
                if (sender == null)
                {
                    throw new ArgumentNullException(nameof(sender));
                }

                Sender = sender;
            }

            public Supplier Sender { get; }

            public bool Equals(SenderIdentifier other)
            {
                if (other == null)
                {
                    return false;
                }

                return Sender.Id == other.Sender.Id;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                // Non-SenderIdentifier objects become null through the as cast and so compare
                // unequal through the typed Equals.
                if (Equals(obj as SenderIdentifier))
                {
                    return true;
                }

                return false;
            }

            public override int GetHashCode()
            {
                // The hash is based on Id alone, matching Equals, so equal identifiers always land
                // in the same dictionary bucket.
                return Sender.Id.GetHashCode();
            }
        }
    }
}
