/*
 * Jumps the learning tool from a sender, a field rule or a classification rule to the document it
 * was trained on. Each entry point resolves its input, either typed into an input box or passed as
 * an entity, down to a supplier or a file id. It then reuses the open training in the shared
 * TrainingSession or opens a new one through MainLearningControl. File jumps can then switch the
 * viewer page and outline the stored regions. Services come from the Ninject kernel singleton on
 * each call, so every method depends on Kernel.Instance, TrainingSession.Instance and
 * WorkingObject.Instance being set up first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Suppliers;

namespace valreza.LearningTool.UI.Training
{
    public class TrainingGoToHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingGoToHelper));

        public static void GoToSender(Supplier supplier)
        {
            // A member of a sender group is replaced by its parent group supplier before anything
            // else, so the training that opens is always the group's and never the single
            // member's.
            if (supplier == null) throw new ArgumentNullException("supplier");

            if (supplier.IsInSenderGroup)
            {
                var supplierService = Kernel.Instance.Get<ISupplierService>();
                supplier = supplierService.GetSupplier(supplier.ParentSendergroupId, true);
            }

            var session = TrainingSession.Instance;
            // The flag is cleared before the current training is closed, so the close below runs
            // with it switched off.
            session.OpenDocumentMonitorOnClose = false;

            session.CloseTrainingWithoutRecognition();            

            var supplierStatisticService = Kernel.Instance.Get<ISupplierStatisticService>();
            // The monitor result is looked up first by profile, customer supplier number and
            // client. If that finds nothing, the lookup falls back to the supplier id alone.
            var statisticMonitorResult = supplierStatisticService.GetSupplierMonitorResult(session.ChosenProfile.Id,
                                                                                           supplier.CustomerSupplierNumber,
                                                                                           supplier.ClientId);
            if (statisticMonitorResult == null)
            {
                statisticMonitorResult = supplierStatisticService.GetSupplierMonitorResultBySupplierId(supplier.Id);
            }            
            
            session.OpenTraining(statisticMonitorResult);
        }

        public static void GoToSender()
        {
            string externalClientNumberFromUser;
            string senderNumberFromUser;
            // A true result means the dialog was cancelled or left unchanged, and nothing is
            // loaded.
            if (GetSenderToLoad(out externalClientNumberFromUser, out senderNumberFromUser)) return;
            // The client id starts as the no-client marker. It stays there when the user leaves
            // the client number blank or gives one that is not found, and the check below then
            // swaps in the session's client.
            int clientId = Client.NonClientId;
            if (!String.IsNullOrWhiteSpace(externalClientNumberFromUser))
            {
                var clientServices = Kernel.Instance.Get<IClientService>();
                var clientFromUser = clientServices.GetByExternalNumber(externalClientNumberFromUser);
                if (clientFromUser != null)
                {
                    clientId = clientFromUser.Id;
                }
                else
                {
                    _log.Error("Client with Number " + externalClientNumberFromUser + " not found");
                }
            }
            if (clientId == Client.NonClientId)
            {
                clientId = TrainingSession.Instance.ClientId;
            }
            var supplierService = Kernel.Instance.Get<ISupplierService>();                        
            // The sender is searched by the typed number within the resolved client, limited to
            // the sender address type. A miss is logged and shown to the user rather than thrown.
            var supplier = supplierService.GetSupplier(senderNumberFromUser, clientId, AddressType.Sender);
            if (supplier == null)
            {
                string msg = "Sender with Number " + senderNumberFromUser + " not found";
                _log.Error(msg);
                MessageBoxAdapter.Show(msg);
            }
            else
            {
                GoToSender(supplier);
            }
        }

        /// <summary>
        /// Shows an input box prefilled with a multi-key string of client number and sender number,
        /// and parses the user's edit back into the two out values. The inverted bool (true = stop)
        /// lets the caller return at once. Both outs stay empty whenever true is returned.
        /// </summary>
        private static bool GetSenderToLoad(out string externalClientNumberFromUser, out string senderNumberFromUser)
        {
            externalClientNumberFromUser = string.Empty;
            senderNumberFromUser = string.Empty;            

            const string keyClientNumber = "Firma-Nr";
            const string keySenderNumber = "Absender-Nr";

            string clientToShow;
            if (TrainingSession.Instance.ChosenClient == null)
            {
                var clientServices = Kernel.Instance.Get<IClientService>(); 
                clientToShow = clientServices.GetClients().OrderBy(x => x.Id).FirstOrDefault().ExternalNumber;
            }
            else
            {
                clientToShow = TrainingSession.Instance.ChosenClient.ExternalNumber;
            }

            string senderToShow;
            // Group suppliers have no single sender number to offer, so they get the same fixed
            // default as an empty session.
            if (TrainingSession.Instance.CurrentSupplierInTraining == null || TrainingSession.Instance.CurrentSupplierInTraining.IsSenderGroup)
            {
                senderToShow = "K12345";
            }
            else
            {
                senderToShow = TrainingSession.Instance.CurrentSupplierInTraining.CustomerSupplierNumber;
            }
                        

            var multipleKeyDefault = new MultipleKey().AddKeyValue(keyClientNumber, clientToShow).AddKeyValue(keySenderNumber, senderToShow);
            var keyString = multipleKeyDefault.WriteToString();

            var inputBox = InputBox.CreateInputBox(keyString,
                                                   "Bitte Text im Format: '" + keyString + "' eingeben", true, true, false,
                                                   true);
            inputBox.Size = inputBox.Size;
            inputBox.AutoSizeMode = AutoSizeMode.GrowOnly;
            inputBox.AutoSize = true;
            if (inputBox.ShowDialog() != DialogResult.OK) return true;
            string inputText = inputBox.GetInputText();
            // Text identical to the prefilled default is treated like a cancel, so confirming
            // without typing does nothing.
            if (inputText == keyString)
            {
                return true;
            } 
            var inputFromUser = new MultipleKey().ReadFromString(inputText);
            externalClientNumberFromUser = inputFromUser.GetKeyValue(keyClientNumber);
            senderNumberFromUser = inputFromUser.GetKeyValue(keySenderNumber);
            return false;
        }

        /// <summary>
        /// Builds a file filter for the supplier in the monitor result, narrowed to exactly one
        /// archive id, so the new training loads just the target document.
        /// </summary>
        private static FileFilterCollection CreateFileFilterCollection(string archiveIdToLoad, int profileId, StatisticMonitorResult statisticMonitorResult)
        {
            if (String.IsNullOrWhiteSpace(archiveIdToLoad)) throw new ArgumentNullException("archiveIdToLoad");
            var filter = new FileFilterCollection(profileId, statisticMonitorResult.ClientId, statisticMonitorResult.SupplierId, statisticMonitorResult.AddressType);
            filter.ArchiveIds = new List<string>();
            filter.ArchiveIds.Add(archiveIdToLoad);
            return filter;
        }

        public static void GoToLearningFieldDocument(LearningField learningField)
        {
            // Only a field with a stored file id above zero can be shown. Anything else, including
            // null, gets the "not possible" message.
            if (learningField != null && learningField.FileId > 0)
            {
                GoToFileAndHighlightRegion(learningField.FileId, learningField.PageNo, learningField.ValueRegion,
                                           learningField.KeywordRegion);
            }
            else ShowMessageChangeToDocumentNotPossible();
        }

        public static void GoToSupplierFingerprint(SupplierFingerprint supplierFingerprint)
        {
            if (supplierFingerprint != null && supplierFingerprint.FileId > 0)
            {
                // Only the first combination of the fingerprint gives the page and region. A
                // fingerprint without combinations falls through to the message.
                var combination = supplierFingerprint.Data.Combinations.FirstOrDefault();
                if (combination != null)
                {
                    GoToFileAndHighlightRegion(supplierFingerprint.FileId, combination.Page, combination.Region);
                    return;
                }
            }   
            ShowMessageChangeToDocumentNotPossible();
        }

        private static void ShowMessageChangeToDocumentNotPossible()
        {
            ITranslationService ts = Kernel.Instance.Get<ITranslationService>();
            // The German text is the fallback used by Translate when the key has no translation.
            string msg = ts.Translate(TranslationKeys.Wechseln_Nicht_Moeglich, "Wechseln zum trainierten Dokument nicht möglich.");
            MessageBoxAdapter.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }


        /// <summary>
        /// Brings a file into the viewer, taking the cheapest path. It returns at once if the file
        /// is already loaded, selects it inside the current training if that training covers it,
        /// and otherwise starts a new training filtered to the file's archive id. An id of zero
        /// passes the guard.
        /// </summary>
        public static void GoToFile(int fileId)
        {
            if (fileId < 0) throw new ArgumentOutOfRangeException("fileId");            

            var learnFile = TrainingSession.Instance.LearningFile;
            if (learnFile != null && learnFile.File != null && learnFile.File.Id == fileId)
            {
                return; // File already loaded
            }
            
            var fileService = Kernel.Instance.Get<IFileService>();
            var file = fileService.GetFile(fileId);

            var supplierStatisticService = Kernel.Instance.Get<ISupplierStatisticService>();

            var workingObj = WorkingObject.Instance;
            var mainLearningControl = (MainLearningControl)workingObj.LearningForm;
            var currentProfileId = workingObj.ChosenProfileId;
            // The supplier that owns the file is resolved from its archive id under the current
            // profile. A missing result aborts with OperationCanceledException instead of loading
            // a wrong training.
            var statisticMonitorResult = supplierStatisticService.GetSupplierFromArchiveId(file.ArchiveId, currentProfileId);
            if (statisticMonitorResult == null)
            {
                throw new OperationCanceledException(String.Format("No StatisticMonitorResult for {0} and Profile {1}", file.ArchiveId, currentProfileId));
            }
            var currentSupplierInTraining = TrainingSession.Instance.CurrentSupplierInTraining;
            // The file belongs to the open training when its training supplier is the current
            // supplier or that supplier's parent group. Then selecting the file in place is
            // enough.
            if (statisticMonitorResult.SupplierIdForTraining == currentSupplierInTraining?.Id
                || statisticMonitorResult.SupplierIdForTraining == currentSupplierInTraining?.ParentSendergroupId)
            {
                var learningFile = mainLearningControl.SelectFile(fileId);
                return;
            }

            // While a group, or a group member, is in training, the file is also selected in place
            // without checking the supplier match, and no new training is opened.
            if (currentSupplierInTraining != null
                && (currentSupplierInTraining.IsSenderGroup || currentSupplierInTraining.IsInSenderGroup))
            {
                var learningFile = mainLearningControl.SelectFile(fileId);
                return;
            }

            var formattedString = CreateFileFilterCollection(file.ArchiveId, currentProfileId,  statisticMonitorResult);

            // Only here is the current training replaced: the new one opens for the file's
            // supplier with the single-archive filter.
            mainLearningControl.TrainSupplier(statisticMonitorResult, formattedString, null, false);
        }

        /// <summary>
        /// The page and highlights are applied after GoToFile, on whatever file the viewer now
        /// shows. A page of 0, the default, skips both the page switch and the highlighting.
        /// </summary>
        private static void GoToFileAndHighlightRegion(int fileId, int pageToSelect = 0, params Rectangle[] regionsToDraw)
        {
            GoToFile(fileId);

            if (pageToSelect > 0)
            {
                WorkingObject.Instance.ViewerControl.ValrezaViewerControl.Page = pageToSelect;

                if (regionsToDraw.Length > 0)
                {
                    var highlightRegions = new List<valreza.AF.Common.ImageViewer.HighlightRegion>();
                    foreach (var region in regionsToDraw)
                    {
                        // Empty rectangles are stored when no region was recorded. They are
                        // dropped, and DrawRectangle is called only if at least one real region
                        // remains.
                        if (region != Rectangle.Empty)
                        {
                            var highlightRegion = new HighlightRegion(region);
                            highlightRegions.Add(highlightRegion);
                        }
                    }
                    if (highlightRegions.Any())
                    {
                        WorkingObject.Instance.ViewerControl.ValrezaViewerControl.DrawRectangle(highlightRegions);
                    }
                }
            }
        }

        public static void GoToLearningFieldDocument()
        {
            InputBox inputBox = InputBox.CreateInputBox("0000", "Bitte Regelnummer der Feldregel eingeben", true, true, false, true);
            inputBox.Size = new Size(350, 130);
            if (inputBox.ShowDialog() == DialogResult.OK)
            {
                string inputNumber = inputBox.GetInputText();
                // The typed rule number is parsed with int.Parse. Zero or negative numbers,
                // including the prefilled "0000", close the dialog without a jump.
                int id = int.Parse(inputNumber);
                if (id > 0)
                    GoToLearningFieldDocument(id);
            }
        }

        public static void GoToSupplierFingerprint()
        {
            InputBox inputBox = InputBox.CreateInputBox("0000", "Bitte Regelnummer der Klassifizierungsregel eingeben", true,
                                                        true, false, true);
            inputBox.Size = new Size(350, 130);
            if (inputBox.ShowDialog() == DialogResult.OK)
            {
                string inputNumber = inputBox.GetInputText();
                // The same parsing and the same zero check apply here as for field rules.
                int id = int.Parse(inputNumber);
                if (id > 0)
                    GoToSupplierFingerprint(id);
            }
        }

        public static void GoToLearningFieldDocument(int learningFieldId)
        {
            if (!(learningFieldId > 0)) throw new ArgumentOutOfRangeException("learningFieldId");
            var learningFieldService = Kernel.Instance.Get<ILearningFieldService>();
            // Field rules are looked up in the sender field table only.
            var learningField = learningFieldService.GetLearningField(learningFieldId, FieldtableType.Supplier);
            // An unknown rule number is reported through SimpleMessageException with the id, for
            // example "Regel mit der Nummer 42 existiert nicht" for id 42.
            if (learningField == null) throw new SimpleMessageException(String.Format("Regel mit der Nummer {0} existiert nicht", learningFieldId));
            GoToLearningFieldDocument(learningField);
        }

        public static void GoToSupplierFingerprint(int supplierFingerprintId)
        {
            if (!(supplierFingerprintId > 0)) throw new ArgumentOutOfRangeException("supplierFingerprintId");
            var supplierFingerprintService = Kernel.Instance.Get<IFingerprintService>();
            // The fingerprint is fetched by id, and a missing one raises the same message
            // exception as a missing field rule.
            var supplierFingerprint = supplierFingerprintService.GetSupplierFingerprint(supplierFingerprintId);
            if (supplierFingerprint == null) throw new SimpleMessageException(String.Format("Regel mit der Nummer {0} existiert nicht", supplierFingerprintId));
            GoToSupplierFingerprint(supplierFingerprint);
        }
    }
}
