/*
 * A Windows Forms control shows and edits the suppliers assigned to the supplier or sender group
 * currently in training, with one line per supplier in a docked rich text box. A click,
 * double-click or printable key opens a modeless multi-select database search form, preselected
 * with the current suppliers. When that form closes, the chosen keys are resolved to suppliers,
 * the user confirms moves between groups and group deletion, and Save writes the new group
 * membership. Save then moves rules, reruns statistics and refreshes the learning form through the
 * shared TrainingSession and WorkingObject singletons. A second helper class asks the user before
 * it creates a sender group, and it has its own address number lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Suppliers;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.CaptureThis.Common.Doctypes;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.CaptureThis.Common.Profiles;
using valreza.AF.Presentation.Forms;
using valreza.AF.Common.Logging;
using valreza.Learning.Data.Cache;
using valreza.CompletionV2.Services;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CompletionV2.WinForm.Controls;
using valreza.Translation;
using valreza.AF.Common.Tools;
using valreza.Translation.Service;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Addresses;

using DatabaseSearchCacheHelper = valreza.Learning.Core.Services.DatabaseSearchCacheHelper;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls
{
    /// <summary>
    /// Takes ServiceFactory and TranslationService from ControlBaseWithServices. All data about the
    /// supplier in training comes from the TrainingSession and WorkingObject singletons rather than
    /// from fields of this control.
    /// </summary>
    public class AssignedSenderControlV2 : ControlBaseWithServices
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AssignedSenderControlV2));

        /// <summary>
        /// InitializeComponent must run first because it creates richTextBox1, which the last
        /// statement reads.
        /// </summary>
        public AssignedSenderControlV2()
        {
            InitializeComponent();

            _eventController = new EventController(this);

            _previousText = richTextBox1.Text;
        }

        private string _previousText;
        /// <summary>
        /// Wraps the processing in the search form's Closed handler: DisableEvents is called before
        /// any change and EnableEvents in a finally block, so events come back on every exit path.
        /// </summary>
        private readonly EventController _eventController;

        private List<Supplier> _suppliers;

        /// <summary>
        /// The setter compares by reference. Changing the same list in place and assigning it again
        /// does not refresh the text, so callers must assign a new list, as ResetData and the
        /// Closed handler do.
        /// </summary>
        public List<Supplier> Suppliers
        {
            get => _suppliers;
            set
            {
                if (ReferenceEquals(_suppliers, value)) return;
                _suppliers = value;
                RefreshText();
            }
        }

        public bool ReadOnly
        {
            get => richTextBox1.ReadOnly;
            set => richTextBox1.ReadOnly = value;
        }

        /// <summary>
        /// Any exception while building the text is logged and the box keeps its previous text.
        /// </summary>
        private void RefreshText()
        {
            try
            {
                richTextBox1.Text = GetTextFromSuppliers(_suppliers);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Builds one line per supplier from its CustomerSupplierNumber. When the supplier has a
        /// positive ClientId and that client exists, the translated client label and the client's
        /// ExternalNumber are appended. For example, suppliers "100" (ClientId 0) and "200"
        /// (ClientId 5, client number "C7") give "100", a newline, then "200 (label C7)". With the
        /// profile setting on and no address number, the second line is "200/-- (label C7)". A null
        /// or empty list gives an empty string.
        /// </summary>
        private string GetTextFromSuppliers(List<Supplier> suppliers)
        {
            StringBuilder builder = new StringBuilder();

            if (suppliers != null && suppliers.Any())
            {
                // The client service and translated label are fetched once, before the loop,
                // rather than per supplier.
                var clientService = base.ServiceFactory.Get<IClientService>();
                var mandant = base.TranslationService.Translate(TranslationKeys.Bei_Mandant, TranslationKeys.Bei_Mandant);

                // Profile custom setting, false when not configured. It decides whether the
                // address's ExternalNumber2 is inserted before the client part.
                var showExternalnumber2 = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.AddressesShowExternalNumber2, false);

                for (int i = 0; i < suppliers.Count; i++)
                {
                    var supplier = suppliers[i];
                    var externalNumber2 = string.Empty;
                    if (supplier.ClientId > 0)
                    {
                        var client = clientService.Get(supplier.ClientId);
                        if (client != null)
                        {
                            if (showExternalnumber2)
                            {
                                var address = GetAddressNumber2(client, supplier, base.ServiceFactory);
                                if (string.IsNullOrEmpty(address))
                                {
                                    // A placeholder keeps the format fixed when no second number
                                    // is found.
                                    address = "--";
                                }
                                externalNumber2 = "/" + address + " (" + mandant + " " + client.ExternalNumber + ")";
                            }
                            else
                            {
                                externalNumber2 = " (" + mandant + " " + client.ExternalNumber + ")";
                            }
                        }
                    }

                    builder.AppendFormat(supplier.CustomerSupplierNumber + externalNumber2);
                    // Lines are separated with newlines, and the last entry has no trailing
                    // newline.
                    if (i + 1 < suppliers.Count)
                    {
                        builder.AppendLine();
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Finds the sender address config mapping for the client's Id and ProfileId, then the
        /// address mapping for the supplier's number under that config mapping's Id. Returns the
        /// trimmed ExternalNumber2, or an empty string when there is no mapping, the value is
        /// blank, or any step throws (the exception is logged).
        /// </summary>
        public static string GetAddressNumber2(Client client, Supplier supplier, IServiceFactory serviceFactory)
        {
            try
            {
                var addressService = serviceFactory.Get<IAddressService>();
                var addressConfigMapping = addressService.GetAddressConfigMapping(client.Id, client.ProfileId, AddressType.Sender);
                if (addressConfigMapping == null) { return string.Empty; }

                var addressMapping = addressService.GetAddressMapping(supplier.CustomerSupplierNumber, addressConfigMapping.Id);

                return addressMapping != null && !string.IsNullOrWhiteSpace(addressMapping.ExternalNumber2) ? addressMapping.ExternalNumber2.Trim() : string.Empty;
            }
            catch (Exception e)
            {
                _log.Error(e);
                return string.Empty;
            }
        }

        private void richTextBox1_MouseClick(object sender, MouseEventArgs e)
        {
            ShowSearchForm(string.Empty);
        }

        private void richTextBox1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowSearchForm(string.Empty);
        }

        /// <summary>
        /// Only keys that KeyInputConverter turns into exactly one character open the search form,
        /// prefilled with that character. Marking the event handled keeps the character out of the
        /// box. Other keys, such as those converting to null or several characters, go on to the
        /// text box unhandled.
        /// </summary>
        private void richTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                var s = KeyInputConverter.ConvertToString(e);
                if (s == null || s.Length != 1) return;
                ShowSearchForm(s);
                e.Handled = true;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        /// <summary>
        /// The form is shown modelessly with Show, so this method returns at once and the result is
        /// applied later in multiSelectForm_Closed.
        /// </summary>
        private void ShowSearchForm(string searchText)
        {
            var profileId = WorkingObject.Instance.ChosenProfile.Id;

            // The client id list starts with Client.ValbeNorlientId. It is passed by ref to the
            // cache helper, so the list the form receives may have been changed by that call.
            var clientIds = new List<int>() {Client.ValbeNorlientId};

            var fieldService = ServiceFactory.Get<IFieldService>();
            // The search cache is built for the field with internal name "SupplierRefId".
            var field = fieldService.GetFieldByInternalName("SupplierRefId");
            var databaseSearchCacheHelper = new DatabaseSearchCacheHelper();
            var databaseSearchCacheList = databaseSearchCacheHelper.GetDatabaseSearchCache(field, ref clientIds, profileId);

            MultiSelectContainer multiSelectContainer = CreateMultiSelectContainer();

            var multiSelectForm = DatabaseSearchFormWithGridMultiSelect.Create(databaseSearchCacheList, CompletionSession.Instance.Viewer, clientIds, (AlternativeContainer)null, false, multiSelectContainer, (Field)null);
            multiSelectForm.Closed += multiSelectForm_Closed;
            multiSelectForm.SearchText = searchText;

            multiSelectForm.Show();
            multiSelectForm.BringToFront();
        }

        /// <summary>
        /// Expects Suppliers to be non-null; ResetData sets an empty list. Each supplier becomes a
        /// preselected key with "Key" = CustomerSupplierNumber and "ClientId" = ClientId. These are
        /// the same two names the Closed handler reads back.
        /// </summary>
        private MultiSelectContainer CreateMultiSelectContainer()
        {
            var suppliers = Suppliers;

            var multiSelectContainer = new MultiSelectContainer();
            foreach (var supplier in suppliers)
            {
                var multipleKey = new MultipleKey().SetKeyValue("Key", supplier.CustomerSupplierNumber).SetKeyValue("ClientId", supplier.ClientId.ToString() ?? "");
                multiSelectContainer.Add(multipleKey, "");
            }

            return multiSelectContainer;
        }

        /// <summary>
        /// Applies the search result. Each key is resolved to a supplier. Moves out of other sender
        /// groups and dissolving an emptied group are confirmed with the user. The new list is
        /// assigned and saved, and the text is always redisplayed unless an early return
        /// intervenes.
        /// </summary>
        private void multiSelectForm_Closed(object sender, EventArgs e)
        {
            try
            {
                // Without a supplier in training there is nothing to assign to. The handler
                // returns before DisableEvents, although the finally block still calls
                // EnableEvents.
                if (TrainingSession.Instance.CurrentSupplierInTraining == null)
                {
                    _log.Error($"{nameof(TrainingSession)}.{nameof(TrainingSession.Instance)}.{nameof(TrainingSession.Instance.CurrentSupplierInTraining)} == null");
                    return;
                }
                _eventController.DisableEvents();

                var multiSelectForm = sender as DatabaseSearchFormWithGridMultiSelect;

                if (multiSelectForm != null)
                {
                    switch (multiSelectForm.DialogResult)
                    {
                        // None is handled like OK, so a form closed without an explicit result
                        // still applies its selection.
                        case DialogResult.None:
                        case DialogResult.OK:
                            var profileId = WorkingObject.Instance.ChosenProfile.Id;
                            var senders = multiSelectForm.MultiSelectContainer.GetKeys();

                            var supplierService = ServiceFactory.Get<ISupplierService>();
                            var suppliers = new List<Supplier>();

                            foreach (var senderKey in senders)
                            {
                                try
                                {
                                    var customerSupplierNumber = senderKey.GetKeyValue("Key");
                                    var strClientId = senderKey.GetKeyValue("ClientId");

                                    // These exceptions are caught by the per-key catch below. The
                                    // key is logged and skipped, and the count check after the
                                    // loop then stops the whole apply.
                                    if (string.IsNullOrWhiteSpace(strClientId)) { throw new ArgumentNullException($"ClientId not set for: {senderKey}"); }
                                    var clientId = int.Parse(strClientId);
                                    if (clientId <= 0) { throw new ArgumentNullException($"ClientId is {clientId} for: {senderKey}"); }

                                    // Looks up or creates the supplier for this number, profile
                                    // and client, with AddressType.Sender.
                                    Supplier supplier = supplierService.GetOrCreateSupplier(customerSupplierNumber, profileId, clientId, AddressType.Sender);

                                    suppliers.Add(supplier);
                                }
                                catch (Exception exception)
                                {
                                    _log.Error(exception);
                                }
                            }

                            // If even one key failed to resolve, nothing is saved and the text is
                            // not refreshed, because the return skips RefreshText.
                            if (senders.Count != suppliers.Count)
                            {
                                _log.Error("Can not find all Senders");
                                return;
                            }

                            // The group in training is being left with no suppliers. The user is
                            // asked whether to dissolve it; Yes goes on to save the empty list,
                            // which makes Save delete the group.
                            if (TrainingSession.Instance.CurrentSupplierInTraining.IsSenderGroup && !suppliers.Distinct().Any())
                            {
                                if (senders.Count > 0)
                                {
                                    return;
                                }
                                var idTxt = base.TranslationService.Translate(TranslationKeys.Absendergruppe_p0_keine_Absender_zugeordnet);
                                var idJob = base.TranslationService.Translate(TranslationKeys.Absendergruppe_p0_aufloesen);
                                string senderGroupName = TrainingSession.Instance.CurrentSupplierInTraining.Name;

                                var txt = string.Format(idTxt, senderGroupName) + Environment.NewLine + string.Format(idJob, senderGroupName);
                                var job = base.TranslationService.Translate(TranslationKeys.Frage, TranslationKeys.Frage);

                                var result = MessageBoxAdapter.Show(txt, job, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                if (result != DialogResult.Yes)
                                {
                                    _log.InfoFormatOrConsole("Skip delete Sendergroup: " + senderGroupName);
                                    return;
                                }
                                _log.InfoFormatOrConsole("Delete Sendergroup: " + senderGroupName);
                            }

                            // The loop walks a copy because declined suppliers are removed from
                            // the list itself during the iteration.
                            var removableSuppliers = suppliers.ToArray();
                            foreach (var removableSupplier in removableSuppliers)
                            {
                                // Only suppliers that already belong to a different sender group
                                // need confirmation before being moved into the one in training.
                                if (removableSupplier.IsInSenderGroup && removableSupplier.ParentSendergroupId != TrainingSession.Instance.CurrentSupplierInTraining.Id)
                                {
                                    var oldParentSenderGroup = supplierService.GetSupplier(removableSupplier.ParentSendergroupId, true);
                                    var id = base.TranslationService.Translate(TranslationKeys.Absender_p0_von_p1_auf_p2_verschieben);
                                    string txt = string.Format(id, removableSupplier.Name, oldParentSenderGroup.Name, TrainingSession.Instance.CurrentSupplierInTraining.Name);

                                    var ida = base.TranslationService.Translate(TranslationKeys.Absendergruppe_p0_verschieben_Regeln);
                                    var idb = base.TranslationService.Translate(TranslationKeys.Absendergruppe_p0_verschieben_Frage);

                                    string nl = Environment.NewLine;
                                    string message = txt + nl + ida + nl + idb;

                                    var suppliersBySenderGroup = supplierService.GetSuppliersBySenderGroup(oldParentSenderGroup.Id, true);
                                    // A count of one means this supplier is the old group's last
                                    // member, so the warning adds that the old group will be left
                                    // without senders.
                                    if (suppliersBySenderGroup.Count == 1)
                                    {
                                        var idc = base.TranslationService.Translate(TranslationKeys.Absendergruppe_p0_keine_Absender_zugeordnet);
                                        string idz = string.Format(idc, oldParentSenderGroup.Name);
                                        message = message + nl + nl + idz;
                                    }

                                    var job = base.TranslationService.Translate(TranslationKeys.Frage, TranslationKeys.Frage);
                                    var result = MessageBoxAdapter.Show(message, job, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    if (result != DialogResult.Yes)
                                    {
                                        suppliers.Remove(removableSupplier);
                                        continue;
                                    }
                                }
                            }

                            // For a sender group, if the user declined every move, the handler
                            // stops without saving. For example, a selection of [X] where X
                            // belongs to another group, answered with No, leaves the list empty
                            // and returns here.
                            if (TrainingSession.Instance.CurrentSupplierInTraining.IsSenderGroup && removableSuppliers.Length > 0 && !suppliers.Any())
                            {
                                return;
                            }

                            // A new list, so the setter refreshes the text before Save reads
                            // Suppliers.
                            Suppliers = suppliers;
                            Save();
                            break;
                        case DialogResult.Cancel:
                            break;

                    }

                    // Also runs on Cancel, redrawing the text from the unchanged Suppliers.
                    RefreshText();
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Assigns a fresh empty list, which clears the displayed text through the setter.
        /// </summary>
        public void ResetData()
        {
            Suppliers = new List<Supplier>();
        }

        /// <summary>
        /// Writes the membership held in Suppliers for the supplier in training, which must be set.
        /// For a non-group supplier the membership lists stay empty and only the file and overview
        /// steps run.
        /// </summary>
        public void Save()
        {
            var supplier = TrainingSession.Instance.CurrentSupplierInTraining;
            bool hasChanges = false;
            var senders = new List<Supplier>();
            var senderGroups = new List<Supplier>();
            var suppliersInGroup = new List<Supplier>();

            if (supplier.IsSenderGroup)
            {
                var supplierService = ServiceFactory.Get<ISupplierService>();
                // Loaded before any update, so it holds every former member. The deletion branch
                // below relies on this list.
                suppliersInGroup = supplierService.GetSuppliersInGroup(supplier.Id);

                var previousSenders = Suppliers;

                // Compares old and new members by Id. For example, members {1,2} with selection
                // {2,3} detach 1 (parent reset to 0, collected in senderGroups), attach 3
                // (collected in senders) and leave 2 as it is.
                foreach (var previousSender in suppliersInGroup)
                {
                    if (previousSenders.All(x => x.Id != previousSender.Id))
                    {
                        previousSender.ParentSendergroupId = 0;
                        supplierService.UpdateSupplier(previousSender);
                        hasChanges = true;
                        senderGroups.Add(previousSender);
                    }
                }

                foreach (var currentSender in previousSenders)
                {
                    if (suppliersInGroup.All(x => x.Id != currentSender.Id))
                    {
                        var parentSendergroupId = currentSender.ParentSendergroupId;
                        currentSender.ParentSendergroupId = supplier.Id;
                        supplierService.UpdateSupplier(currentSender);
                        hasChanges = true;
                        senders.Add(currentSender);

                        // A supplier taken from another group may leave that group empty. The
                        // empty group then has its rules deleted and is marked deleted and
                        // inactive.
                        if (parentSendergroupId > 0)
                        {
                            var suppliers = supplierService.GetSuppliersBySenderGroup(parentSendergroupId, true);
                            var sendergroup = supplierService.GetSupplier(parentSendergroupId, false);
                            if (suppliers == null || !suppliers.Any())
                            {
                                new RuleDeleteHelper().DeleteAllRulesForSender(sendergroup, Client.NonClientId, WorkingObject.Instance.ChosenProfile.Id, DocumentInputType.Fax, true);
                                sendergroup.Deleted = true;
                                sendergroup.Active = false;
                                supplierService.UpdateSupplier(sendergroup);
                            }
                        }
                    }
                }
            }

            var changedCustomerSupplierNumbers = new List<Supplier>();
            foreach (var sender in senders)
            {
                // Moves the joined sender's rules to the group. The group is added once per joined
                // sender, and the duplicates are removed by Distinct below.
                new RuleMoveHelper().MoveAllRulesForSender(sender, supplier, WorkingObject.Instance.ChosenProfile);
                changedCustomerSupplierNumbers.Add(supplier);
            }

            foreach (var senderGroup in senderGroups)
            {
                // Each detached member is passed as both the source and the target of the rule
                // move.
                new RuleMoveHelper().MoveAllRulesForSender(senderGroup, senderGroup, WorkingObject.Instance.ChosenProfile);
                changedCustomerSupplierNumbers.Add(senderGroup);
            }

            var statisticService = Kernel.Instance.Get<IStatisticService>();
            // Statistics and training recognition are rerun once for each distinct changed
            // supplier, under that supplier's own ClientId.
            foreach (var changedCustomerSupplierNumber in changedCustomerSupplierNumbers.Distinct())
            {
                statisticService.RerunStatisticAndTrainingRecognitionForSupplier(changedCustomerSupplierNumber, changedCustomerSupplierNumber.ClientId, WorkingObject.Instance.ChosenProfile.Id);
            }

            // Wenn alle Zuordnungen entfernt wurden, dann die Absendergruppe löschen
            if (supplier.IsSenderGroup && Suppliers.Count == 0)
            {
                // Records a CreatedForSupplier statistic monitor result for each former member
                // before the group's training object is deleted.
                foreach (var suppel in suppliersInGroup)
                {
                    statisticService.CreateStatisticMonitorResults(suppel.CustomerSupplierNumber, suppel.ClientId, DocumentInputType.Fax, WorkingObject.Instance.ChosenProfile.Id, ActionType.CreatedForSupplier);
                }
                var trainingObject = TrainingSession.Instance.CurrentStatisticMonitorResultInTraining;

                new DeleteSupplierHelper().Run(trainingObject);

                // After deletion the training is closed and the lists are refreshed. The return
                // skips file unloading and the overview refresh below.
                TrainingSession.Instance.CloseTraining(false, true);
                WorkingObject.Instance.LearningForm.RefreshTrainingLists(false, false);

                return;
            }

            var learingFileContainer = TrainingSession.Instance.LearningFileContainer;
            if (learingFileContainer != null)
            {
                var fileService = Kernel.Instance.Get<IFileService>();
                // Unloads training files belonging to the detached members from the current
                // learning container.
                fileService.UnloadFilesFromTrainingForSuppliers(learingFileContainer, WorkingObject.Instance.ChosenProfile.Id, senderGroups);
                // If the file being viewed was unloaded and other files remain, the viewer
                // switches to the first remaining file.
                if (learingFileContainer.Files.Any() && TrainingSession.Instance.LearningFile != null && !learingFileContainer.Files.Contains(TrainingSession.Instance.LearningFile))
                {
                    WorkingObject.Instance.ViewerControl.SelectFile(learingFileContainer.Files.FirstOrDefault());
                }
            }
            WorkingObject.Instance.MustLoadFieldOverview = true;

            // The overview and training lists are reloaded only when membership actually changed.
            if (hasChanges)
            {
                WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();
                WorkingObject.Instance.LearningForm.FillLineItemOverViewData();
                WorkingObject.Instance.LearningForm.RefreshTrainingLists(false, false);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(154, 22);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            this.richTextBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.richTextBox1_MouseClick);
            this.richTextBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextBox1_KeyDown);
            this.richTextBox1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.richTextBox1_MouseDoubleClick);
            // 
            // AssignedSenderControlV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.richTextBox1);
            this.Name = "AssignedSenderControlV2";
            this.Size = new System.Drawing.Size(154, 22);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// The only child control. It is docked to fill and carries all display and input of this
        /// control.
        /// </summary>
        private RichTextBox richTextBox1;

        #endregion
    }

    /// <summary>
    /// Helpers for creating sender groups and reading an address's second external number, working
    /// through the IoC kernel or a given service factory instead of control base services.
    /// </summary>
    public class SenderGroupSearchFormHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SenderGroupSearchFormHelper));

        /// <summary>
        /// Returns a new sender group named after the given sender, or null if the user answers No.
        /// The name falls back from the sender's Name to the statistic service's sender name, and
        /// then to the translated group label plus the number. For example, number "4711" with no
        /// known names gives "label 4711".
        /// </summary>
        public Supplier GetOrCreateSendergroup(Supplier currentSender)
        {
            // A null sender is rejected at once because its name and number are needed for the
            // group name.
            if (currentSender == null) throw new ArgumentNullException(nameof(currentSender));
            Supplier sender = null;
            if (sender == null)
            {
                var profileId = WorkingObject.Instance.ChosenProfileId;

                var sendergroupName = currentSender.Name;
                var translationService = Kernel.Instance.Get<ITranslationService>();
                if (string.IsNullOrWhiteSpace(sendergroupName))
                {
                    var statisticService = Kernel.Instance.Get<IStatisticService>();
                    sendergroupName = statisticService.GetSenderName(currentSender.CustomerSupplierNumber, currentSender.ClientId, DocumentInputType.Fax, profileId);
                    if (string.IsNullOrWhiteSpace(sendergroupName))
                    {
                        var id = translationService.Translate(TranslationKeys.Absendergruppe, TranslationKeys.Absendergruppe);
                        sendergroupName = id + " " + currentSender.CustomerSupplierNumber;
                    }
                }

                var ids = translationService.Translate(TranslationKeys.Absendergruppe_p0_anlegen, TranslationKeys.Absendergruppe_p0_anlegen);
                var idr = translationService.Translate(TranslationKeys.Frage, TranslationKeys.Frage);
                string txt = string.Format(ids, sendergroupName);
                var result = MessageBoxAdapter.Show(txt, idr, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result != DialogResult.Yes)
                {
                    return null;
                }

                // The group is created only after the user confirms, for the chosen name and the
                // current profile.
                sender = new SenderGroupFactory().CreateSenderGroup(sendergroupName, profileId);
            }
            return sender;
        }

        /// <summary>
        /// Same lookup chain as the control's method, but the second lookup passes the config
        /// mapping's AddressConfigId. Exceptions reach the caller, and a whitespace value trims to
        /// an empty string.
        /// </summary>
        public static string GetAddressNumber2(Client client, Supplier supplier, IServiceFactory serviceFactory)
        {
            var addressService = serviceFactory.Get<IAddressService>();
            var addressConfigMapping = addressService.GetAddressConfigMapping(client.Id, client.ProfileId, AddressType.Sender);
            if (addressConfigMapping == null) { return string.Empty; }

            var addressMapping = addressService.GetAddressMapping(supplier.CustomerSupplierNumber, addressConfigMapping.AddressConfigId);

            return addressMapping == null || addressMapping.ExternalNumber2 == null ? string.Empty : addressMapping.ExternalNumber2.Trim();
        }
    }
}
