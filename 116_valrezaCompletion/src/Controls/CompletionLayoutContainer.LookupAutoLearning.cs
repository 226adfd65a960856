#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Completion.DocumentMonitor.Support;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.Lookups;
using valreza.Recognition;
using valreza.Translation;
using Ninject;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using Control = System.Windows.Forms.Control;
using Point = System.Drawing.Point;

#endregion

namespace valreza.Completion.Controls {
    /// <summary>
    /// User control "CompletionLayoutContainer" for the Completion Client (Arbeitsplatz Nacherfassung).
    /// This control is supposed to provide the document (Image Viewer) and all the input fields necessary for the specific document type.
    /// </summary>
    public sealed partial class CompletionLayoutContainer : ControlBaseWithServices, IShortCutControl, ICompletionLayoutContainer {
        #region Fields
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(CompletionLayoutContainer));
        #endregion

        #region Methods


        #region Lookup Auto-Learning

        /// <summary>
        /// Registers the lookup training shortcuts only once per control; the flag set at the end
        /// keeps repeated calls from adding duplicate shortcuts to the shared list.
        /// </summary>
        private void InitializeShortCutsForLookupAutoLearning() {
            if(!_lookupShortCutsInitialized) {
                _lookupTablesNames = CompletionSession.Instance.CompletionService.GetLookupTableNames();

                var lookupTablesNamesForList = CompletionSession.Instance.CompletionService.GetLookupTableNamesForList();
                IShortCutList shortCuts = Kernel.Instance.Get<IShortCutList>();
                int fKey = 1;
                string nameForKeyboard = TranslationKeys.Buchungsassistent;
                int maxFKey = 9;
                // Both prefixes hold the first 24 characters of a GUID; appending the table id
                // padded to 12 digits completes it, so each table gets a stable key per shortcut
                // kind. Example: table id 42 gives "...-0001-000000000042". An id longer than 12
                // digits would make the Guid constructor throw.
                string allString = "FFFFFFFF-0000-0000-0001-";
                string singleString = "FFFFFFFF-0000-0000-0002-";

                foreach(var keyValuePair in lookupTablesNamesForList) {
                    var lookupTableId = keyValuePair.Value;
                    // Ask all
                    string nameForKeyboardLocal = TranslationKeys.Nachfragen_aktivieren_alle;
                    // The "ask all" shortcut calls SetAskForLookupRules with true as its second
                    // argument, the single shortcut with false.
                    Guid shortCutKey = new Guid((allString + lookupTableId.ToString().PadLeft(12, '0')));
                    shortCuts.Add(new ShortCut(fKey.ToFKey(), nameForKeyboardLocal, true, false, true, this, () => SetAskForLookupRules(false, true, lookupTableId), nameForKeyboard + " - " + keyValuePair.Key, shortCutKey, false, "", ""));

                    fKey++;
                    // F-keys are capped at F9, so from the fifth table on every further shortcut
                    // is assigned to F9. Example: tables one to four use F1 to F8, and all later
                    // shortcuts share F9.
                    if(fKey > maxFKey) {
                        fKey = maxFKey;
                    }

                    // Single Ask 
                    Guid shortCutKeySingle = new Guid((singleString + lookupTableId.ToString().PadLeft(12, '0')));
                    nameForKeyboardLocal = TranslationKeys.Nachfragen_aktivieren_ein;
                    shortCuts.Add(new ShortCut(fKey.ToFKey(), nameForKeyboardLocal, true, false, true, this, () => SetAskForLookupRules(false, false, lookupTableId), nameForKeyboard + " - " + keyValuePair.Key, shortCutKeySingle, false, "", ""));

                    fKey++;
                    if(fKey > maxFKey) {
                        fKey = maxFKey;
                    }
                }

                _lookupShortCutsInitialized = true;
            }
        }


        /// <summary>
        /// Does nothing until document loading is finished or when the profile disables the lookup
        /// feature, but always returns true.
        /// </summary>
        private bool TrainLookup() {
            if(CompletionSession.Instance.IsDocumentLoadingFinished) {
                var profile = CompletionSession.Instance.ChosenProfile;
                // The lookup feature is treated as enabled when the profile does not set it.
                bool trainLookups = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableLookupFeature, true);

                if(trainLookups) {
                    // With no current field, -1 is passed as the field id.
                    int activeFieldId = CompletionSession.Instance.CurrentField != null ? CompletionSession.Instance.CurrentField.Id : -1;
                    int activeTableId = CompletionSession.Instance.TableId;
                    int activeRowId = CompletionSession.Instance.RowId;
                    Point tableCellToMenuPointLocation = CompletionSession.Instance.ScreenPosition;
                    CompletionSession.Instance.LookupCompletionService.TryToAddLookup(activeFieldId, tableCellToMenuPointLocation, activeRowId, activeTableId);
                }
            }

            return true;
        }

        /// <summary>
        /// For every element in the Collection which is of type <see cref="RecommendedTables"/>
        /// and every element of <see cref="OtherTables"/> a <see cref="ToolStripItem"/> will be created.
        /// Finally they all will be added to the <see cref="contextMenuStrip1"/>and shown at mouse location.
        /// </summary>
        /// <param name="sender">Parameter is unused.</param>
        /// <param name="e">parameter which has te infomations what fields aviable to learn in <see cref="OtherTables"/> and <see cref="RecommendedTables"/></param>
        private void LookupCompletionService_ChoosePossibleLookupTables(object sender, OnChoosePossibleLookupTablesEventArgs e)
        {
            List<LookupTable> recommendedTables = e.RecommendedTables;
            List<LookupTable> otherTables = e.OtherTables;

            // The menu is rebuilt on every request, so items from the previous request are removed
            // first.
            contextMenuStrip1.Items.Clear();
            // Numbering continues from the recommended section into the other section, because
            // both calls share this counter by ref.
            int number = 1;

            // Add values from enumerable "RecommendedTables" as ToolStripItems
            if (recommendedTables != null && recommendedTables.Any())
            {
                // Add a Label that the lookup tables are the recommended items
                string itemsText = TranslationService.Translate(TranslationKeys.Vorschlaege) + ":";

                var itemsToAdd = recommendedTables;

                AddItemsByFieldToContextMenu(itemsToAdd, itemsText, fieldId: e.FieldId, tableId: e.TableId, rowId : e.RowId, number: ref number);
            }

            // Add values from enumerable "OtherTables" as ToolStripItems
            if (otherTables != null && otherTables.Any())
            {
                // Add a Label that the lookup tables are from the other items
                string itemsText = TranslationService.Translate(TranslationKeys.Sonstige) + ":";

                var itemsToAdd = otherTables;

                AddItemsByFieldToContextMenu(itemsToAdd, itemsText, fieldId: e.FieldId, tableId : e.TableId, rowId: e.RowId, number: ref number);
            }

            // Show the created contextmenu at the mouse location
            // Show ContextMenuStrp if there are any items to display at all
            if (this.contextMenuStrip1.IsDisposed) {
                this.contextMenuStrip1 = new ContextMenuStrip();
            }

            // When neither list has entries the menu stays hidden.
            if(contextMenuStrip1.Items.Count > 0) this.contextMenuStrip1.Show(Cursor.Position);
        }

        /// <summary>
        /// Adds a bold label with the given text and one <see cref="LookupTableMenuItem"/> per <see cref="LookupTable"/> to the <see cref="ContextMenuStrip"/>
        /// </summary>
        /// <param name="items">Collections with the looptapTable ToolStripItems.</param>
        /// <param name="text">The text of the added context menu item.</param>
        /// <param name="fieldId">Is the field where the mouse is rigth clicked</param>
        /// <param name="rowId">Row of the clicked field</param>
        /// <param name="tableId">Id of the table if the fieldId is a line item field</param>
        /// <param name="number">Running number shown in front of each item</param>
        private void AddItemsByFieldToContextMenu(IEnumerable<LookupTable> items, string text, int fieldId, int tableId, int rowId, ref int number)
        {

            if (!string.IsNullOrEmpty(text))
            {
                // Mark special text
                var recText = new ToolStripLabel(text);

                // A new bold font is created for every section label.
                Font boldFont = new Font("Tahoma", 8, FontStyle.Bold);
                recText.Font = boldFont;
                this.contextMenuStrip1.Items.Add(recText);
            }

            foreach (var table in items)
            {
                string itemText = null;
                // The item text is left null when the number is not positive; with the counter
                // starting at 1 every item is numbered.
                if(number > 0)
                {
                    itemText = number + ". " + table.Name;
                }

                this.contextMenuStrip1.Items.Add(new LookupTableMenuItem(table, fieldId, rowId, tableId, itemText, -1, null, false));
                number++;
            }
        }

        /// <summary>
        /// Handles a click on an item of the <see cref="contextMenuStrip1"/>.
        /// If the clicked item is a <see cref="LookupTableMenuItem"/>, its lookup table is chosen for lookup training at the current cursor position.
        /// </summary>
        /// <param name="sender">Parameter is not used.</param>
        /// <param name="e">eventargs to var in casted <see cref="LookupTableMenuItem"/>.</param>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            var clickedItem = e.ClickedItem as LookupTableMenuItem;

            // Clicks on the bold section labels are ignored, since they are not lookup table
            // items.
            if (clickedItem != null)
            {
                CompletionSession.Instance.LookupCompletionService.ChooseTableForLookupTraining(clickedItem.LookupTable,
                    clickedItem.FieldId,
                    clickedItem.TableId,
                    clickedItem.RowId,
                    Cursor.Position
                );
            }
        }

        /// <summary>
        /// Handles the choice of a lookup table for training.
        /// It creates a <see cref="valreza.Learning.WinForms.Lookups.frmLookups"/> object, initializes it, selects the training values and shows it.
        /// </summary>
        /// <param name="sender">Parameter is unused.</param>
        /// <param name="e">parameter which holds the lookup table chosen for training</param>
        private void LookupCompletionService_LookupTableForTrainingChosen(object sender, OnLookupTableForTrainingChosenEventArgs e) {
            // The event can arrive after this control is closed; no form is opened then.
            if(IsDisposed || Disposing) {
                return;
            }

            Profile chosenProfile = CompletionSession.Instance.ChosenProfile;
            ICompletionProgrammability completionProgrammability = CompletionSession.Instance.CompletionProgrammability;

            frmLookups lookup = new frmLookups();
            // Manual start position makes the lookup form open at the screen position carried by
            // the event instead of a default location.
            lookup.StartPosition = FormStartPosition.Manual;
            lookup.Location = e.ScreenPosition;
            lookup.Initialize(e.LookupTable, chosenProfile, completionProgrammability, WorkingObject);
            lookup.SelectFromTraining(e);
            // Shown modeless with this control as owner, so work on the document can go on while
            // the form is open.
            lookup.Show(this);
        }

        #endregion

        public void ShowSupportInfo() {
            ShowDevInfo();
        }

        /// <summary>
        /// Opens a window to display existing information about the document that is currently in Completion.
        /// </summary>
        public void ShowDocumentDetails() {
            // Without a loaded document, or with an empty document id, an empty task id is passed
            // to the details dialog.
            string taskId = string.Empty;
            if (_documentContainer != null && _documentContainer.Header.DocumentId != Guid.Empty) {
                taskId = _documentContainer.Header.DocumentId.ToString();
            }
            frmDocumentDetailsController.ShowDialog(taskId, "Nacherfassung");
        }

        private void BindPersonalAccountContactDataDisplayControl() {
            var personalAccountCompletionControl = GetControlByInternalName<IFieldCompletionControl>(InternalNameFieldMapper.PersonalAccount) as InputFieldControl;
            var contactDataDisplayControl = GetControlByInternalName<CompletionPersonalAccountContactDataDisplayControl>(CompletionPersonalAccountContactDataDisplayControl.InternalName);

            // apparently no personal account field, do nothing
            if(personalAccountCompletionControl == null) {
                _log.Debug("BindPersonalAccountContactDataDisplayControl: no personalAccountCompletionControl (CompletionTextbox)");
                return;
            }

            // no display of personal account contact data, do nothing
            if(contactDataDisplayControl == null) {
                _log.Debug("BindPersonalAccountContactDataDisplayControl: no CompletionPersonalAccountContactDataDisplayControl");
                return;
            }

            // remove old delegates (if existing)
            personalAccountCompletionControl.AfterInternalCompletionValueChanged -= contactDataDisplayControl.CompletionControllerOnInternalCompletionValueChanged;
            // re-add delegate
            personalAccountCompletionControl.AfterInternalCompletionValueChanged += contactDataDisplayControl.CompletionControllerOnInternalCompletionValueChanged;

            // update content
            personalAccountCompletionControl.NotifyCompletionValueChanged();

            // Tab order is only restored when the field sits directly in a FlowLayoutPanel; other
            // parents are left as they are.
            var fields = personalAccountCompletionControl.Parent as FlowLayoutPanel;

            if(fields == null) {
                return;
            }

            fields.OrderChildsByTabIndex();
        }

        /// <summary>
        /// Counterpart of the bind method: detaches the handler and clears the shown contact data.
        /// Does nothing when either control is missing.
        /// </summary>
        private void UnBindPersonalAccountContactDataDisplayControl() {
            var personalAccountCompletionControl = GetControlByInternalName<IFieldCompletionControl>(InternalNameFieldMapper.PersonalAccount) as InputFieldControl;
            var contactDataDisplayControl = GetControlByInternalName<CompletionPersonalAccountContactDataDisplayControl>(CompletionPersonalAccountContactDataDisplayControl.InternalName);

            // apparently no personal account field, do nothing
            if(personalAccountCompletionControl == null) {
                _log.Debug("UnBindPersonalAccountContactDataDisplayControl: no personalAccountCompletionControl (CompletionTextbox)");
                return;
            }

            // no display of personal account contact data, do nothing
            if(contactDataDisplayControl == null) {
                _log.Debug("UnBindPersonalAccountContactDataDisplayControl: no CompletionPersonalAccountContactDataDisplayControl");
                return;
            }

            // remove old delegates (if existing)
            personalAccountCompletionControl.AfterInternalCompletionValueChanged -= contactDataDisplayControl.CompletionControllerOnInternalCompletionValueChanged;

            contactDataDisplayControl.Reset();
        }
        #endregion

        #region Destructors
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 26);
            this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
            // 
            // CompletionLayoutContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CompletionLayoutContainer";
            this.Size = new System.Drawing.Size(714, 374);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
