/*
 * Lets a user edit the synonym lists kept in value-list rows, in three dependent steps: choose a
 * field, choose one of its value rows, then choose a synonym column of that row and edit its
 * lines. Each step reloads the next one; `_disableEventHandling` suppresses the change events
 * raised while controls are refilled, and `CheckIsDirty` runs before any step replaces the data
 * being edited. Edits are held only in `SynonymData` objects until `Save` copies every listed
 * synonym column into the row, and into matching rows of other clients for the "PersonalAccount"
 * field when the global sender-number setting is on. After writing, `Save` refreshes address and
 * special-format recognition data for the chosen profile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Controls.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Formats;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.WinForms.Lookups.ValueControls;
using valreza.Translation;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Ninject;

namespace valreza.Learning.WinForms.ValueLists
{
    public class SynonymEditingForm : FormBaseWithServices
    {
        /// <summary>
        /// Used only by `Save` to log each synonym value that changes.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (SynonymEditingForm));

        /// <summary>
        /// Set only by `cmbFieldSelection_SelectedIndexChanged`; null until a field is chosen, and
        /// every later step returns early while it is null.
        /// </summary>
        private Field _currentField;
        /// <summary>
        /// Recomputed for each new field in `InitializeFieldValueSelection` and passed to every row
        /// lookup by key.
        /// </summary>
        private bool _currentFieldIsGlobal;
        /// <summary>
        /// The row whose synonyms are shown; `Save` always writes this row, and
        /// `mnuShowMasterData_Click` shows it.
        /// </summary>
        private ValueListRow _currentRow;
        /// <summary>
        /// The synonym column being edited; `txtSynonyms_TextChanged` writes the edited text into
        /// this object, not into `_currentRow`.
        /// </summary>
        private SynonymData _currentColumn;
        /// <summary>
        /// Columns edited since the last save or cancel, at most one per synonym column name; only
        /// read to find special-format field types after saving.
        /// </summary>
        private List<SynonymData> _updatedColumns = new List<SynonymData>();
        /// <summary>
        /// True while code refills controls, so the handlers ignore the change events those refills
        /// raise; each method that sets it resets it in a finally block.
        /// </summary>
        private bool _disableEventHandling;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private valreza.AF.Presentation.ContentManagementControl cmc;
        private System.Windows.Forms.Label lblOrganizationalUnit;
        private System.Windows.Forms.Label lblSynonymColumn;
        private DevExpress.XtraEditors.ComboBoxEdit cmbFieldSelection;
        private DevExpress.XtraEditors.ComboBoxEdit cmbSynonymColumnSelection;
        private System.Windows.Forms.Label lblField;
        private System.Windows.Forms.Label lblDataColumnName;
        private System.Windows.Forms.TextBox txtDataColumnValue;
        private System.Windows.Forms.Label _infoField;
        private System.Windows.Forms.Label lblSynonyms;
        private System.Windows.Forms.TextBox txtSynonyms;
        private System.Windows.Forms.Label _infoSynonyms;
        private System.Windows.Forms.ContextMenuStrip ctxFieldValue;
        private System.Windows.Forms.ToolStripMenuItem mnuShowMasterData;
        private System.Windows.Forms.Label _infoDataColumn;
        private System.Windows.Forms.Label _infoSynonymColumn;
        private System.Windows.Forms.Label _infoUnit;
        private valreza.Learning.WinForms.Lookups.ValueControls.FieldValueControl ctlFieldValueSelection;

        public SynonymEditingForm()
        {
            InitializeComponent();

            // These settings must follow `InitializeComponent`, because the designer code enables
            // Save and Cancel; they stay disabled until a synonym text is edited.
            this.cmc.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel);
            this.cmc.MenuButtonClicked += cmc_MenuButtonClicked;
            this.cmc.SaveEnabled = false;
            this.cmc.CancelEnabled = false;
            this.ctlFieldValueSelection.Enabled = false;
            this.cmbSynonymColumnSelection.Enabled = false;
            this.txtSynonyms.Enabled = false;

            Translate();
        }

        private void Translate()
        {
            // Replaces the designer's fixed German captions with translated ones; the data-column
            // label starts empty and is filled by `LoadSynonyms`.
            Text = TranslationService.Translate(TranslationKeys.Synonyms_Edit);
            lblOrganizationalUnit.Text = $"{TranslationService.Translate(TranslationKeys.OrganizationalUnit)}:";
            lblSynonymColumn.Text = $"{TranslationService.Translate(TranslationKeys.SynonymColumn)}:";
            lblDataColumnName.Text = string.Empty;
            lblSynonyms.Text = $"{TranslationService.Translate(TranslationKeys.Synonyms)}:";
            mnuShowMasterData.Text = TranslationService.Translate(TranslationKeys.Stammdaten_anzeigen);

            // Short delays make the info icons show their hints almost at once, for five seconds.
            var pId = new ToolTip { Active = true, AutomaticDelay = 30, AutoPopDelay = 5000, InitialDelay = 30, ReshowDelay = 200, ShowAlways = true };
            pId.SetToolTip(_infoUnit, TranslationService.Translate(TranslationKeys.Synonyms_Info_ChooseUnit));
            pId.SetToolTip(_infoSynonymColumn, TranslationService.Translate(TranslationKeys.Synonyms_Info_ChooseSynonymColumn));
            pId.SetToolTip(_infoDataColumn, TranslationService.Translate(TranslationKeys.Synonyms_Info_DataColumn));
            pId.SetToolTip(_infoSynonyms, TranslationService.Translate(TranslationKeys.Synonyms_Info_Lines));
        }

        /// <summary>
        /// Fills the field list and, when given, preselects a field and a value row. The list holds
        /// the relevant fields of the chosen profile in the order of the mapper's names, and then
        /// always the "PersonalAccount" field, whether or not it is relevant. Setting
        /// `SelectedItem` goes through `cmbFieldSelection_SelectedIndexChanged`, which is the only
        /// place `_currentField` is set.
        /// </summary>
        public void Initialize(string selectedFieldInternalName = null, object value = null)
        {
            var pProfileService = Kernel.Instance.Get<IProfileService>();
            var pFieldService = Kernel.Instance.Get<IFieldService>();
            var pRelevantFieldIds = pProfileService.GetRelevantFieldIdsForProfile(CompletionSession.Instance.ChosenProfile);
            foreach (var pFieldName in InternalNameFieldMapper.GetCompanyOrganizationvalreZaFieldNames())
            {
                Field pField = pFieldService.GetFieldByInternalName(pFieldName);
                // Fields whose id is not among the profile's relevant ids are left out of the
                // list.
                if (pRelevantFieldIds.Contains(pField.Id))
                {
                    this.cmbFieldSelection.Properties.Items.Add(pField);
                    if (pField.InternalName == selectedFieldInternalName)
                    {
                        this.cmbFieldSelection.SelectedItem = pField;
                    }
                }
            }
            Field pVkkField = pFieldService.GetFieldByInternalName("PersonalAccount");
            this.cmbFieldSelection.Properties.Items.Add(pVkkField);
            if (pVkkField.InternalName == selectedFieldInternalName)
            {
                this.cmbFieldSelection.SelectedItem = pVkkField;
            }

            // The field hint is built only when a field is preselected. For the four recognized
            // receiver/sender names it adds which address types are synchronized.
            if (selectedFieldInternalName != null)
            {
                String pInfoText = TranslationService.Translate(TranslationKeys.Synonyms_Info_ChooseField);
                String pUnitName = null;
                String[] pSynchedAddressTypes = null;
                if (selectedFieldInternalName.Equals("ReceiverRegion"))
                {
                    pUnitName = TranslationService.Translate(TranslationKeys.Empfänger);
                    pSynchedAddressTypes = CompletionSession.Instance.ChosenProfile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_Receiver_OrganizationvalreZaAddressTypes);
                }
                else if (selectedFieldInternalName.StartsWith("SenderOfGoods"))
                {
                    pUnitName = TranslationService.Translate(TranslationKeys.Warenabsender);
                    pSynchedAddressTypes = CompletionSession.Instance.ChosenProfile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_SenderOfGoods_OrganizationvalreZaAddressTypes);
                }
                else if (selectedFieldInternalName.StartsWith("ReceiverOfGoods"))
                {
                    pUnitName = TranslationService.Translate(TranslationKeys.Warenempfaenger);
                    pSynchedAddressTypes = CompletionSession.Instance.ChosenProfile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_ReceiverOfGoods_OrganizationvalreZaAddressTypes);
                }
                else if (selectedFieldInternalName.StartsWith("ReceiverOfInvoice"))
                {
                    pUnitName = TranslationService.Translate(TranslationKeys.Rechnungsempfaenger);
                    pSynchedAddressTypes = CompletionSession.Instance.ChosenProfile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_ReceiverOfInvoice_OrganizationvalreZaAddressTypes);
                }

                if (pUnitName != null)
                {
                    String pSynchedPersons = "";
                    // Example: if the configured types contain Client and Debitor, the text
                    // becomes the translated "Firmen", then "Und", then "Personenkonten". With
                    // neither type it stays empty.
                    if (pSynchedAddressTypes.Contains((string)OrganizationvalreZaAddressType.Client))
                    {
                        pSynchedPersons += TranslationService.Translate(TranslationKeys.Firmen);
                    }
                    if (pSynchedAddressTypes.Contains((string)OrganizationvalreZaAddressType.Creditor) || pSynchedAddressTypes.Contains((string)OrganizationvalreZaAddressType.Debitor))
                    {
                        if (pSynchedPersons.Length > 0)
                        {
                            pSynchedPersons += $" {TranslationService.Translate(TranslationKeys.Und)} ";
                        }
                        pSynchedPersons += TranslationService.Translate(TranslationKeys.Personenkonten);
                    }
                        
                    pInfoText += Environment.NewLine + String.Format(TranslationService.Translate(TranslationKeys.Synonyms_Info_Als_p0_sind_p1_konfiguriert), pUnitName, pSynchedPersons);
                }

                pInfoText += Environment.NewLine + TranslationService.Translate(TranslationKeys.Synonyms_Info_Synching);
                // A longer display time of fifteen seconds than the other hints, because this text
                // can span several lines.
                var pId = new ToolTip { Active = true, AutomaticDelay = 30, AutoPopDelay = 15000, InitialDelay = 30, ReshowDelay = 200, ShowAlways = true };
                pId.SetToolTip(this._infoField, pInfoText);
            }

            // Runs only if the preselection above gave `_currentField` a value. A `ValueListRow`
            // is used as it is; an `IValueRow` is reloaded by its id only when that id parses as
            // an integer.
            if (value != null && this._currentField != null)
            {
                ValueListRow pValueListRow = value as ValueListRow;
                if (pValueListRow != null)
                {
                    this._currentRow = pValueListRow;
                }
                else
                {
                    IValueRow pValueRow = value as IValueRow;
                    int pId;
                    if (pValueRow != null && Int32.TryParse(pValueRow.Id, out pId))
                    {
                        var pValueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
                        this._currentRow = pValueListServiceTemp.GetValueListRowById(pId, this._currentField.ValueLists[0]);
                    }
                }

                if (_currentRow != null)
                {
                    // The control is given the row's Id-column value, so it shows the same row
                    // that `_currentRow` holds.
                    int pFieldValueIndex = this._currentField.ValueLists[0].GetColumnIndex(ValueListColumnType.Id);
                    this.ctlFieldValueSelection.LoadData(_currentRow.Values[pFieldValueIndex] as String);
                    this.LoadSynonymColumns();
                    this.cmbSynonymColumnSelection.Focus();
                }
            }
        }

        /// <summary>
        /// Routes the Save and Cancel buttons. Any exception is handed to `HandleException` instead
        /// of leaving the event handler.
        /// </summary>
        void cmc_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            try
            {
                switch (e.clickedButton)
                {
                    case ContentManagementControl.Action.save:
                        Save();
                        break;
                    case ContentManagementControl.Action.cancel:
                        Cancel();
                        break;
                }
            }
            catch (Exception pEx)
            {
                HandleException(pEx);
            }
        }

        private void cmbFieldSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Unsaved edits are saved or discarded while `_currentField` still points at the
                // old field, so they apply to the old row.
                CheckIsDirty();
                _currentField = cmbFieldSelection.SelectedItem as Field;
                InitializeFieldValueSelection();
            }
            catch (Exception pEx)
            {
                HandleException(pEx);
            }
        }

        private void ctlFieldValueSelection_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Ignores events raised by `Reset` or `LoadData` during refills. Empty values
                // leave the current row untouched.
                if (_disableEventHandling || _currentField == null) return;
                if (!String.IsNullOrEmpty(e.InternalValue))
                {
                    var pValueListService = Kernel.Instance.Get<IValueListService>();
                    ValueListRow pValueListRow;
                    // The row is looked up by the control's internal value within the client it
                    // reports. If no row matches, the previous row and its columns stay loaded.
                    if (pValueListService.TryGetValueListRowByKey(e.InternalValue, e.ClientId, _currentFieldIsGlobal, _currentField.ValueLists[0], out pValueListRow))
                    {
                        // Must come before `_currentRow` is replaced, so that a Yes in the prompt
                        // saves the old row.
                        CheckIsDirty();
                        _currentRow = pValueListRow;
                        LoadSynonymColumns();
                    }
                }
            }
            catch (Exception pEx)
            {
                HandleException(pEx);
            }
        }


        private void cmbSynonymColumnSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Combo changes made while `LoadSynonymColumns` clears or fills the list are
                // ignored.
                if (_disableEventHandling || _currentRow == null) return;
                _currentColumn = cmbSynonymColumnSelection.SelectedItem as SynonymData;
                this.LoadSynonyms();
            }
            catch (Exception pEx)
            {
                HandleException(pEx);
            }
        }
     
        private void txtSynonyms_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Each keystroke compares the normalized text with the column's current value.
                // Only a real change enables Save and Cancel and records the column.
                if (_disableEventHandling || _currentColumn == null) return;
                String pSynonyms = GetSynonymsFromTextBox();
                if (pSynonyms != _currentColumn.SynonymColumnValue)
                {
                    _currentColumn.SynonymColumnValue = pSynonyms;
                    cmc.SaveEnabled = cmc.CancelEnabled = true;
                    // Matching is by synonym column name, so editing the same column again does
                    // not add a second entry.
                    if (!_updatedColumns.Any(x => x.SynonymColumnDescription.ColumnName == _currentColumn.SynonymColumnDescription.ColumnName))
                    {
                        _updatedColumns.Add(_currentColumn);
                    }
                }
            }
            catch (Exception pEx)
            {
                HandleException(pEx);
            }
        }

        /// <summary>
        /// Reads the text box lines, drops duplicate lines keeping the first of each, and converts
        /// them with `GetTextFromSynonyms`. Example: the lines "A", "B", "A" give "A", "B" before
        /// conversion.
        /// </summary>
        private String GetSynonymsFromTextBox()
        {
            String[] pSynonyms = txtSynonyms.Lines;
            pSynonyms = pSynonyms.Distinct().ToArray();

            // On a developer PC only, shows the original and the deduplicated text side by side
            // whenever duplicates were removed; other machines drop them silently.
            if (DebugTools.IsDeveloperPC())
            {
                if (pSynonyms.Length < txtSynonyms.Lines.Length)
                {
                    String pNewText = String.Join(Environment.NewLine, pSynonyms);
                    String pOriginal = String.Join(Environment.NewLine, txtSynonyms.Lines);
                    if (pNewText != pOriginal)
                    {
                        MessageBoxAdapter.Show(pOriginal + Environment.NewLine + "<- vs ->" + Environment.NewLine + pNewText, "Remove Duplicate Lines");
                    }
                }
            }

            String pSynonymsText = pSynonyms.GetTextFromSynonyms();
            return pSynonymsText;
        }

        /// <summary>
        /// `e.Cancel` is never set, so the form closes after the user answers the save question,
        /// whichever answer is given.
        /// </summary>
        private void SynonymEditingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                CheckIsDirty();
            }
            catch (Exception pEx)
            {
                HandleException(pEx);
            }
        }

        /// <summary>
        /// Clears everything below the field selection and points the value control at
        /// `_currentField`. The finally block re-enables event handling and restores the cursor,
        /// including after the early return when no field is chosen.
        /// </summary>
        private void InitializeFieldValueSelection()
        {
            try
            {
                this.CheckIsDirty();
                Cursor = Cursors.WaitCursor;
                _disableEventHandling = true;
                _currentRow = null;
                _currentColumn = null;
                this.ctlFieldValueSelection.Reset();
                // The context menu is removed until a row is loaded again, because no row is
                // selected at this point.
                this.RemoveContextMenuStripRecursivly(this.ctlFieldValueSelection);
                this.cmbSynonymColumnSelection.SelectedItem = null;
                this.cmbSynonymColumnSelection.Properties.Items.Clear();
                this.cmbSynonymColumnSelection.Enabled = false;
                this.lblDataColumnName.Text = String.Empty;
                this.txtDataColumnValue.Text = String.Empty;
                this.txtSynonyms.Text = String.Empty;
                this.txtSynonyms.Enabled = false;
                if (_currentField == null) return;
                // Case-insensitive substring test of the field's internal name against the
                // global-fields setting; a missing setting gives an empty string, so the field is
                // not global.
                _currentFieldIsGlobal = CompletionSession.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS, "").ToLower().Contains(_currentField.InternalName.ToLower());
                
                // For "PersonalAccount" with the global sender-number setting, lookups are pinned
                // to the first client's id when no list is set yet. With no clients the id is 0
                // and nothing is pinned. In every other case the list is cleared.
                if (this._currentField.InternalName == "PersonalAccount" &&
                    CompletionSession.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false) &&
                    ctlFieldValueSelection.ValueControlHelper.FixedClientIds == null)
                {
                    int clientId = Kernel.Instance.Get<IClientService>().GetClients().FirstOrDefault()?.Id ?? 0;
                    if (clientId > 0)
                    {
                        ctlFieldValueSelection.ValueControlHelper.FixedClientIds = new List<int>();
                        ctlFieldValueSelection.ValueControlHelper.FixedClientIds.Add(clientId);
                    }
                }
                else
                {
                    ctlFieldValueSelection.ValueControlHelper.FixedClientIds = null;
                }

                this.ctlFieldValueSelection.Field = _currentField;
                // Loading an empty value leaves the control with no row selected, ready for the
                // user to pick one.
                this.ctlFieldValueSelection.LoadData(String.Empty);
                this.ctlFieldValueSelection.Enabled = true;
                this.ctlFieldValueSelection.FocusInputControl();
            }
            finally
            {
                _disableEventHandling = false;
                Cursor = Cursors.Default;
            }
        }
        
        /// <summary>
        /// Rebuilds the synonym column list from `_currentRow`. It first clears the column combo
        /// and text boxes, and returns early if no row is chosen.
        /// </summary>
        private void LoadSynonymColumns()
        {
            try
            {
                this.CheckIsDirty();
                Cursor = Cursors.WaitCursor;
                _disableEventHandling = true;
                _currentColumn = null;
                this.cmbSynonymColumnSelection.SelectedItem = null;
                this.cmbSynonymColumnSelection.Properties.Items.Clear();
                this.cmbSynonymColumnSelection.Enabled = false;
                this.lblDataColumnName.Text = String.Empty;
                this.txtDataColumnValue.Text = String.Empty;
                this.txtSynonyms.Text = String.Empty;
                this.txtSynonyms.Enabled = false;
                if (_currentRow == null) return;
                // Set on the control and on all of its child controls, so a right click on any
                // inner editor opens "show master data".
                this.SetContextMenuStripRecursivly(this.ctlFieldValueSelection, this.ctxFieldValue);
                IValueList pVl = _currentField.ValueLists[0];
                foreach (var pValueListColumnDescription in pVl.ValueListDescription.ValueListColumnDescriptions.Where(x => x.ValueListColumnType == ValueListColumnType.Synonyms))
                {
                    // Each synonym column is paired with the data column whose name is the synonym
                    // column's name with "Synonyms" removed. Example: "NameSynonyms" pairs with
                    // "Name". Synonym columns without such a data column are not offered.
                    String dataColumnName = pValueListColumnDescription.ColumnName.Replace("Synonyms", "");
                    var match = _currentField.ValueLists[0].ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(x => x.ColumnName == dataColumnName);
                    if (match != null)
                    {
                        var pSynonymData = new SynonymData
                        {
                            SynonymColumnDescription = pValueListColumnDescription,
                            SynonymColumnValue = _currentRow.Values[pVl.GetColumnIndex(pValueListColumnDescription.ColumnName, true)]?.ToString() ?? "",
                            DataColumnDescription = match,
                            DataColumnValue = _currentRow.Values[pVl.GetColumnIndex(match.ColumnName, true)]?.ToString() ?? ""
                        };

                        cmbSynonymColumnSelection.Properties.Items.Add(pSynonymData);
                    }
                }
                // The combo stays disabled when the row has no usable synonym column.
                this.cmbSynonymColumnSelection.Enabled = cmbSynonymColumnSelection.Properties.Items.Count > 0;
            }
            finally
            {
                _disableEventHandling = false;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows the selected column's data value and its synonyms, one per line. It also enables
        /// the text box, which then raises `TextChanged` while handling is disabled.
        /// </summary>
        private void LoadSynonyms()
        {
            try
            {
                _disableEventHandling = true;
                this.lblDataColumnName.Text = String.Empty;
                this.txtDataColumnValue.Text = String.Empty;
                this.txtSynonyms.Text = String.Empty;
                this.txtSynonyms.Enabled = false;
                if (_currentColumn == null) return;
                this.lblDataColumnName.Text = (_currentColumn.DataColumnDescription?.Displayname ?? TranslationService.Translate(TranslationKeys.Wert)) + ":";
                // An empty data value is shown as a translated placeholder in angle brackets, with
                // its trailing period trimmed.
                this.txtDataColumnValue.Text = String.IsNullOrEmpty(_currentColumn.DataColumnValue) ? $"<{TranslationService.Translate("Kein Wert vorhanden.").Trim('.')}>" : _currentColumn.DataColumnValue;
                // Duplicate synonyms are dropped and the rest sorted, so the text box shows a
                // normalized list even before any edit.
                var pSynonyms = _currentColumn.SynonymColumnValue.GetSynonyms().Distinct().OrderBy(x => x).ToArray();
                this.txtSynonyms.Lines = pSynonyms;
                this.txtSynonyms.Enabled = true;
            }
            finally
            {
                _disableEventHandling = false;
            }
        }

        /// <summary>
        /// Needs `_currentField` and `_currentRow` to be set. Save only becomes enabled after a
        /// text edit, and an edit requires a loaded column, which in turn requires a row. The
        /// buttons are disabled first, so a `CheckIsDirty` call reached from here does not prompt
        /// again.
        /// </summary>
        private void Save()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                this.cmc.SaveEnabled = this.cmc.CancelEnabled = false;
                IValueList pVl = _currentField.ValueLists[0];
                
                int pValueIdColumnIndex = pVl.GetColumnIndex(ValueListColumnType.Id);
                // The row's Id-column value is the key used to find the same entry for other
                // clients.
                String pValueId = _currentRow.Values[pValueIdColumnIndex]?.ToString() ?? "";
                
                pVl.RowsForDb = new List<ValueListRow>();
                pVl.RowsForDb.Add(this._currentRow);
                List<ValueListRow> pRowsForAddressSyncing = new List<ValueListRow>();
                pRowsForAddressSyncing.Add(this._currentRow);

                var pValueListService = Kernel.Instance.Get<IValueListService>();
                // With the global sender-number setting, each other client's row with the same key
                // gets the same synonyms. Clients without a matching row are skipped.
                if (_currentField.InternalName == "PersonalAccount" &&
                    CompletionSession.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false))
                {
                    foreach (var pClient in Kernel.Instance.Get<IClientService>().GetClients())
                    {
                        if (pClient.Id == _currentRow.ClientId) continue;

                        ValueListRow pClientValueListRow;
                        if (pValueListService.TryGetValueListRowByKey(pValueId, pClient.Id, _currentFieldIsGlobal, pVl, out pClientValueListRow))
                        {
                            pVl.RowsForDb.Add(pClientValueListRow);
                            pRowsForAddressSyncing.Add(pClientValueListRow);
                        }
                    }
                }

                // Every listed column is written, not only the edited ones, and each is written
                // into every collected row. Unedited columns still hold the values loaded from
                // `_currentRow`.
                foreach (SynonymData pColumnData in this.cmbSynonymColumnSelection.Properties.Items)
                {
                    var pSynonymColumnIndex = pVl.GetColumnIndex(pColumnData.SynonymColumnDescription.ColumnName, true);
                    foreach (var pRow in pVl.RowsForDb)
                    {
                        String pSynonymValue = pColumnData.SynonymColumnValue;
                        Object pOldValue;
                        // A log line is written only when the row already had a value at that
                        // index and it differs from the new one.
                        if (pRow.Values.TryGetValue(pSynonymColumnIndex, out pOldValue))
                        {
                            if (!Equals(pOldValue, pSynonymValue))
                            {
                                _log.InfoFormatOrConsole($"Update {_currentField.InternalName} set {pOldValue} to {pSynonymValue}");
                            }
                        }
                        pRow.Values[pSynonymColumnIndex] = pSynonymValue;
                    }
                }

                // Every collected row is marked updated before the whole list is passed to
                // `Update`.
                foreach (var pRow in pVl.RowsForDb)
                {
                    pRow.State = ValueListElementDataState.Updated;
                }

                pValueListService.Update(pVl);
                UpdateAdresseesForRecognition(pRowsForAddressSyncing);
                // Must run before `_updatedColumns` is cleared, because that list is what selects
                // the special-format field types.
                UpdateSpecialFormatsForRecognition();

                this._updatedColumns.Clear();
                // Reloads the editor from the saved column object, which now holds the saved text.
                this.LoadSynonyms();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void UpdateAdresseesForRecognition(List<ValueListRow> rowsToSync)
        {
            var pSyncService = Kernel.Instance.Get<IOrganizationvalreZaSyncService>();
            pSyncService.UpdateAdresseesForRecognition(CompletionSession.Instance.ChosenProfile, _currentField, null, rowsToSync, false);
        }

        private void UpdateSpecialFormatsForRecognition()
        {
            var fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
            // Each edited column's first field type id is resolved. Only special-format field
            // types are kept, once each.
            var pSpecialFormatFieldTypes = this._updatedColumns.Select(c => fieldTypeService.GetFieldtype(c.SynonymColumnDescription.FieldTypeIds[0])).OfType<SpecialFormatFieldType>().Distinct().ToArray();
            var pCreationTool = Kernel.Instance.Get<ISpecialFormatCreationService>();
            pCreationTool.CreateSpecialFormatsForOrganizationvalreZaRecognition(CompletionSession.Instance.ChosenProfile, pSpecialFormatFieldTypes, true);

        }

        /// <summary>
        /// The buttons are disabled before reloading, so `CheckIsDirty` inside `LoadSynonymColumns`
        /// sees no unsaved edits and does not prompt. Reloading rebuilds the `SynonymData` objects
        /// from `_currentRow`, whose values were never changed by edits, and so discards them.
        /// </summary>
        private void Cancel()
        {
            this.cmc.SaveEnabled = this.cmc.CancelEnabled = false;
            this.LoadSynonymColumns();
            this._updatedColumns.Clear();
        }

        /// <summary>
        /// Asks whether to save when Save is enabled, which means an unsaved edit exists. Yes
        /// saves; any other answer discards through `Cancel`. Callers run it before they replace
        /// the field, row or column being edited.
        /// </summary>
        private void CheckIsDirty()
        {
            if (this.cmc.SaveEnabled)
            {
                String pCaption = TranslationService.Translate(TranslationKeys.Speichern);
                String pMessage = TranslationService.Translate(TranslationKeys.Synonyms_SaveQuestion);
                DialogResult pResult = MessageBox.Show(pMessage, pCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (pResult == DialogResult.Yes)
                {
                    this.Save();
                }
                else
                {
                    this.Cancel();
                }
            }
        }
        
        /// <summary>
        /// Recurses through the whole control tree below `ctl`, setting the same menu on every
        /// descendant.
        /// </summary>
        private void SetContextMenuStripRecursivly(Control ctl, ContextMenuStrip ctx)
        {
            ctl.ContextMenuStrip = ctx;
            foreach (Control pControl in ctl.Controls)
            {
                this.SetContextMenuStripRecursivly(pControl, ctx);
            }
        }

        /// <summary>
        /// Mirror of `SetContextMenuStripRecursivly`, clearing the menu on `ctl` and all of its
        /// descendants.
        /// </summary>
        private void RemoveContextMenuStripRecursivly(Control ctl)
        {
            ctl.ContextMenuStrip = null;
            foreach (Control pControl in ctl.Controls)
            {
                this.RemoveContextMenuStripRecursivly(pControl);
            }
        }

        /// <summary>
        /// Opens the row details only when a field and a row are chosen; the menu can be reached
        /// before that, since the designer sets it on the value control.
        /// </summary>
        private void mnuShowMasterData_Click(object sender, EventArgs e)
        {
            if (_currentField != null && _currentRow != null)
            {
                ValueListRowDetailsDialog pDialog = new ValueListRowDetailsDialog();
                pDialog.Initialize(_currentField, _currentRow);
                pDialog.ShowDialog();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: labels in the first table column, editors in the second and info icons
        /// in the third. This is also where all the change handlers and the closing handler are
        /// connected.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._infoDataColumn = new System.Windows.Forms.Label();
            this.cmbSynonymColumnSelection = new DevExpress.XtraEditors.ComboBoxEdit();
            this._infoSynonymColumn = new System.Windows.Forms.Label();
            this.lblSynonyms = new System.Windows.Forms.Label();
            this._infoUnit = new System.Windows.Forms.Label();
            this.lblSynonymColumn = new System.Windows.Forms.Label();
            this.txtSynonyms = new System.Windows.Forms.TextBox();
            this.ctlFieldValueSelection = new valreza.Learning.WinForms.Lookups.ValueControls.FieldValueControl();
            this.ctxFieldValue = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuShowMasterData = new System.Windows.Forms.ToolStripMenuItem();
            this.lblOrganizationalUnit = new System.Windows.Forms.Label();
            this._infoSynonyms = new System.Windows.Forms.Label();
            this.lblField = new System.Windows.Forms.Label();
            this.lblDataColumnName = new System.Windows.Forms.Label();
            this.txtDataColumnValue = new System.Windows.Forms.TextBox();
            this.cmbFieldSelection = new DevExpress.XtraEditors.ComboBoxEdit();
            this._infoField = new System.Windows.Forms.Label();
            this.cmc = new valreza.AF.Presentation.ContentManagementControl();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSynonymColumnSelection.Properties)).BeginInit();
            this.ctxFieldValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbFieldSelection.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this._infoDataColumn, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.cmbSynonymColumnSelection, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._infoSynonymColumn, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblSynonyms, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this._infoUnit, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblSynonymColumn, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.txtSynonyms, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.ctlFieldValueSelection, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblOrganizationalUnit, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._infoSynonyms, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblField, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblDataColumnName, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.txtDataColumnValue, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.cmbFieldSelection, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._infoField, 2, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(9, 36);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(516, 316);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // _infoDataColumn
            // 
            this._infoDataColumn.Image = global::valreza.Learning.WinForms.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._infoDataColumn.Location = new System.Drawing.Point(484, 83);
            this._infoDataColumn.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._infoDataColumn.Name = "_infoDataColumn";
            this._infoDataColumn.Size = new System.Drawing.Size(21, 21);
            this._infoDataColumn.TabIndex = 57;
            // 
            // cmbSynonymColumnSelection
            // 
            this.cmbSynonymColumnSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbSynonymColumnSelection.Location = new System.Drawing.Point(118, 57);
            this.cmbSynonymColumnSelection.MinimumSize = new System.Drawing.Size(250, 0);
            this.cmbSynonymColumnSelection.Name = "cmbSynonymColumnSelection";
            this.cmbSynonymColumnSelection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbSynonymColumnSelection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbSynonymColumnSelection.Size = new System.Drawing.Size(360, 20);
            this.cmbSynonymColumnSelection.TabIndex = 54;
            this.cmbSynonymColumnSelection.SelectedIndexChanged += new System.EventHandler(this.cmbSynonymColumnSelection_SelectedIndexChanged);
            // 
            // _infoSynonymColumn
            // 
            this._infoSynonymColumn.Image = global::valreza.Learning.WinForms.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._infoSynonymColumn.Location = new System.Drawing.Point(484, 57);
            this._infoSynonymColumn.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._infoSynonymColumn.Name = "_infoSynonymColumn";
            this._infoSynonymColumn.Size = new System.Drawing.Size(21, 21);
            this._infoSynonymColumn.TabIndex = 56;
            // 
            // lblSynonyms
            // 
            this.lblSynonyms.AutoSize = true;
            this.lblSynonyms.Location = new System.Drawing.Point(3, 107);
            this.lblSynonyms.Name = "lblSynonyms";
            this.lblSynonyms.Padding = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.lblSynonyms.Size = new System.Drawing.Size(61, 22);
            this.lblSynonyms.TabIndex = 0;
            this.lblSynonyms.Text = "Synonyme:";
            // 
            // _infoUnit
            // 
            this._infoUnit.Image = global::valreza.Learning.WinForms.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._infoUnit.Location = new System.Drawing.Point(484, 29);
            this._infoUnit.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._infoUnit.Name = "_infoUnit";
            this._infoUnit.Size = new System.Drawing.Size(21, 21);
            this._infoUnit.TabIndex = 55;
            // 
            // lblSynonymColumn
            // 
            this.lblSynonymColumn.AutoSize = true;
            this.lblSynonymColumn.Location = new System.Drawing.Point(3, 54);
            this.lblSynonymColumn.Name = "lblSynonymColumn";
            this.lblSynonymColumn.Padding = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.lblSynonymColumn.Size = new System.Drawing.Size(84, 22);
            this.lblSynonymColumn.TabIndex = 0;
            this.lblSynonymColumn.Text = "Synonymspalte:";
            // 
            // txtSynonyms
            // 
            this.txtSynonyms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSynonyms.Location = new System.Drawing.Point(118, 110);
            this.txtSynonyms.MinimumSize = new System.Drawing.Size(250, 4);
            this.txtSynonyms.Multiline = true;
            this.txtSynonyms.Name = "txtSynonyms";
            this.txtSynonyms.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtSynonyms.Size = new System.Drawing.Size(360, 203);
            this.txtSynonyms.TabIndex = 5;
            this.txtSynonyms.TextChanged += new System.EventHandler(this.txtSynonyms_TextChanged);
            // 
            // ctlFieldValueSelection
            // 
            this.ctlFieldValueSelection.CheckType = valreza.CaptureThis.Common.Lookup.CheckType.Unused;
            this.ctlFieldValueSelection.ContextMenuStrip = this.ctxFieldValue;
            this.ctlFieldValueSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlFieldValueSelection.FieldName = null;
            this.ctlFieldValueSelection.IsUserInput = false;
            this.ctlFieldValueSelection.Location = new System.Drawing.Point(115, 29);
            this.ctlFieldValueSelection.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.ctlFieldValueSelection.MinimumSize = new System.Drawing.Size(250, 0);
            this.ctlFieldValueSelection.Name = "ctlFieldValueSelection";
            this.ctlFieldValueSelection.ProcessIfNotFoused = false;
            this.ctlFieldValueSelection.ProfileId = 0;
            this.ctlFieldValueSelection.Size = new System.Drawing.Size(366, 22);
            this.ctlFieldValueSelection.TabIndex = 3;
            this.ctlFieldValueSelection.ValueChanged += new valreza.Learning.WinForms.Lookups.ValueControls.ValueChangedEventHandler(this.ctlFieldValueSelection_ValueChanged);
            // 
            // ctxFieldValue
            // 
            this.ctxFieldValue.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShowMasterData});
            this.ctxFieldValue.Name = "ctxFieldValue";
            this.ctxFieldValue.Size = new System.Drawing.Size(193, 26);
            // 
            // mnuShowMasterData
            // 
            this.mnuShowMasterData.Name = "mnuShowMasterData";
            this.mnuShowMasterData.Size = new System.Drawing.Size(192, 22);
            this.mnuShowMasterData.Text = "Stammdaten anzeigen";
            this.mnuShowMasterData.Click += new System.EventHandler(this.mnuShowMasterData_Click);
            // 
            // lblOrganizationalUnit
            // 
            this.lblOrganizationalUnit.AutoSize = true;
            this.lblOrganizationalUnit.Location = new System.Drawing.Point(3, 26);
            this.lblOrganizationalUnit.Name = "lblOrganizationalUnit";
            this.lblOrganizationalUnit.Padding = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.lblOrganizationalUnit.Size = new System.Drawing.Size(109, 22);
            this.lblOrganizationalUnit.TabIndex = 2;
            this.lblOrganizationalUnit.Text = "Organisationseinheit:";
            // 
            // _infoSynonyms
            // 
            this._infoSynonyms.Image = global::valreza.Learning.WinForms.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._infoSynonyms.Location = new System.Drawing.Point(484, 110);
            this._infoSynonyms.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._infoSynonyms.Name = "_infoSynonyms";
            this._infoSynonyms.Size = new System.Drawing.Size(21, 21);
            this._infoSynonyms.TabIndex = 53;
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.Location = new System.Drawing.Point(3, 0);
            this.lblField.Name = "lblField";
            this.lblField.Padding = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.lblField.Size = new System.Drawing.Size(31, 22);
            this.lblField.TabIndex = 55;
            this.lblField.Text = "Feld:";
            // 
            // lblDataColumnName
            // 
            this.lblDataColumnName.AutoSize = true;
            this.lblDataColumnName.Location = new System.Drawing.Point(3, 80);
            this.lblDataColumnName.Name = "lblDataColumnName";
            this.lblDataColumnName.Padding = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.lblDataColumnName.Size = new System.Drawing.Size(92, 22);
            this.lblDataColumnName.TabIndex = 56;
            this.lblDataColumnName.Text = "DataColumnName";
            // 
            // txtDataColumnValue
            // 
            this.txtDataColumnValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDataColumnValue.Enabled = false;
            this.txtDataColumnValue.Location = new System.Drawing.Point(118, 83);
            this.txtDataColumnValue.MinimumSize = new System.Drawing.Size(250, 4);
            this.txtDataColumnValue.Name = "txtDataColumnValue";
            this.txtDataColumnValue.Size = new System.Drawing.Size(360, 21);
            this.txtDataColumnValue.TabIndex = 57;
            // 
            // cmbFieldSelection
            // 
            this.cmbFieldSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbFieldSelection.Location = new System.Drawing.Point(118, 3);
            this.cmbFieldSelection.MinimumSize = new System.Drawing.Size(250, 0);
            this.cmbFieldSelection.Name = "cmbFieldSelection";
            this.cmbFieldSelection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbFieldSelection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbFieldSelection.Size = new System.Drawing.Size(360, 20);
            this.cmbFieldSelection.TabIndex = 2;
            this.cmbFieldSelection.SelectedIndexChanged += new System.EventHandler(this.cmbFieldSelection_SelectedIndexChanged);
            // 
            // _infoField
            // 
            this._infoField.Image = global::valreza.Learning.WinForms.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._infoField.Location = new System.Drawing.Point(484, 3);
            this._infoField.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._infoField.Name = "_infoField";
            this._infoField.Size = new System.Drawing.Size(21, 21);
            this._infoField.TabIndex = 54;
            // 
            // cmc
            // 
            this.cmc.CancelEnabled = true;
            this.cmc.CopyEnabled = true;
            this.cmc.DeleteEnabled = true;
            this.cmc.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmc.Location = new System.Drawing.Point(0, 0);
            this.cmc.MinimumSize = new System.Drawing.Size(150, 30);
            this.cmc.Name = "cmc";
            this.cmc.NewEnabled = true;
            this.cmc.ObjectName = "";
            this.cmc.SaveEnabled = true;
            this.cmc.Size = new System.Drawing.Size(534, 30);
            this.cmc.TabIndex = 0;
            // 
            // SynonymEditingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 361);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.cmc);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SynonymEditingForm";
            this.Text = "EditSynonymsForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SynonymEditingForm_FormClosing);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSynonymColumnSelection.Properties)).EndInit();
            this.ctxFieldValue.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cmbFieldSelection.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Pairs one synonym column with its data column and holds both current values.
        /// `SynonymColumnValue` is the in-memory copy that edits change and `Save` writes back.
        /// </summary>
        private class SynonymData
        {
            public ValueListColumnDescription SynonymColumnDescription { get; set; }
            public String SynonymColumnValue { get; set; }
            public ValueListColumnDescription DataColumnDescription { get; set; }
            public String DataColumnValue { get; set; }

            public override string ToString()
            {
                // Gives the text shown in the column combo: the data column's display name, not
                // the synonym column's.
                return this.DataColumnDescription.Displayname;
            }

            public override int GetHashCode()
            {
                // Hash and equality both use only the data column name, so two objects for the
                // same data column count as equal whatever their values.
                return this.DataColumnDescription.ColumnName.GetHashCode();

            }

            public override bool Equals(object obj)
            {
                SynonymData pSynonymData = obj as SynonymData;
                if (pSynonymData != null)
                {
                    return this.DataColumnDescription.ColumnName == pSynonymData.DataColumnDescription.ColumnName;
                }
                return false;
            }
        }

    }
}
