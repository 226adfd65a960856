/*
 * Lets a user pick one of the company or client organisational recognition fields, find a row of
 * that field's first value list by its key, pick one of the row's synonym columns and edit that
 * column's synonyms one per line. Control cascades from the field combo to FillSearch, from the
 * value control to FillSynonymColumns, and from the column list to FillSynonyms; text edits are
 * written into the selected ColumnData. The enabled state of the Save button serves as the dirty
 * flag, and CheckIsDirty runs before the current field, row or column is replaced, so pending
 * edits are saved or dropped first. Save writes every listed column back into the row, persists
 * the value list, can sync client name synonyms, and rebuilds special formats for the edited
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.WinForm.Controls.ValueLists;
using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;

namespace valreza.Completion.DocumentMonitor.Controls
{
	/// <summary>
	/// Editing form for value lists of kind company or client with synonyms
	/// </summary>
	public class SynonymEditingForm : FormBaseWithServices
	{
		#region Fields
		private static readonly ILog _log = LogManager.GetLogger(typeof(SynonymEditingForm));

		/// <summary>
		/// Field chosen in cmbField; its ValueLists[0] is the only value list this form reads or
		/// writes.
		/// </summary>
		private valreza.Learning.Domain.Entities.Recognition.Field _currentField;
		/// <summary>
		/// Value list row whose key matches the value control's input, or null when nothing
		/// matches.
		/// </summary>
		private ValueListRow _currentRow;
		/// <summary>
		/// Synonym column selected in the list box; text edits go into its Synonyms property, not
		/// into the row, until Save.
		/// </summary>
		private ColumnData _currentColumn;
		/// <summary>
		/// Set while the form fills txtSynonyms itself, so that the TextChanged handler does not
		/// treat loading as a user edit.
		/// </summary>
		private bool _disableTextChangedHandling;
		/// <summary>
		/// Descriptions of the columns edited since the last save or cancel, at most one per column
		/// name; Save uses them to choose which special formats to rebuild.
		/// </summary>
		private List<ValueListColumnDescription> _updatedColumns = new List<ValueListColumnDescription>();

		private System.ComponentModel.IContainer components = null;
		private TableLayoutPanel tableLayoutPanel1;
		private ContentManagementControl cmc;
		private TableLayoutPanel tableLayoutPanel2;
		private Label lblSearch;
		private TableLayoutPanel tableLayoutPanel4;
		private Label lblSynonymColumns;
		private ListBox lstSynonymColumns;
		private TextBox txtSynonyms;
		private valreza.Learning.WinForms.Lookups.ValueControls.FieldValueControl ctlFieldValue;
		private DevExpress.XtraEditors.ComboBoxEdit cmbField;
		private TableLayoutPanel tableLayoutPanel3;
		private Label lblSynonyms;
		private Label _infoSynonyms;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public SynonymEditingForm()
		{
			InitializeComponent();
			// Save and Cancel start disabled because SaveEnabled is the dirty flag, and the
			// designer code has just set both to true.
			this.cmc.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel);
			this.cmc.MenuButtonClicked += this.Cmc_MenuButtonClicked;
			this.cmc.SaveEnabled = false;
			this.cmc.CancelEnabled = false;
			this.ctlFieldValue.Visible = false;
			this.lstSynonymColumns.Enabled = false;
			this.txtSynonyms.Enabled = false;
			// The synonym list and text box stay disabled until a row and a column are chosen.
			Translate();
		}
		#endregion
		#region Translate
		/// <summary>
		/// Translation
		/// </summary>
		private void Translate()
		{
			this.Text = TranslationService.Translate(TranslationKeys.Synonyms_Edit);
			this.lblSearch.Text = TranslationService.Translate(TranslationKeys.Suche) + ":";
			this.lblSynonymColumns.Text = TranslationService.Translate(TranslationKeys.SynonymColumns);
			this.lblSynonyms.Text = TranslationService.Translate(TranslationKeys.Synonyms);
			ToolTip infoSynonymsToolTip = new ToolTip();
			infoSynonymsToolTip.Active = true;
			infoSynonymsToolTip.AutomaticDelay = 30;
			infoSynonymsToolTip.AutoPopDelay = 5000;
			infoSynonymsToolTip.InitialDelay = 30;
			infoSynonymsToolTip.ReshowDelay = 200;
			infoSynonymsToolTip.ShowAlways = true;
			// The info label shows the synonym help text after a 30 ms delay.
			infoSynonymsToolTip.SetToolTip(this._infoSynonyms, TranslationService.Translate(TranslationKeys.Synonyms_Info));
		}
		#endregion

		#region Initialize
		/// <summary>
		/// Preparation and initialization
		/// </summary>
		/// <param name="selectedCompanyOrganisationvalreZa">selected company/client organisational level</param>
		public void Initialize(int selectedCompanyOrganisationvalreZa = -1)
		{
			IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
			// Only fields with UseForRecognition are offered. With an argument of 3, a field whose
			// internal name ends in "3" is selected; if several match, the last one wins.
			// Selecting an item raises SelectedIndexChanged, which runs FillSearch.
			foreach (string internalName in InternalNameFieldMapper.GetCompanyOrganizationvalreZaFields())
			{
				valreza.Learning.Domain.Entities.Recognition.Field field = fieldService.GetFieldByInternalName(internalName);

				if (field.UseForRecognition)
				{
					this.cmbField.Properties.Items.Add(field);
					if (internalName.EndsWith(selectedCompanyOrganisationvalreZa.ToString()))
					{
						this.cmbField.SelectedItem = field;
					}
				}
			}

			// With no match nothing is selected, and the search control stays hidden until the
			// user picks a field.
			if (this.cmbField.SelectedItem != null)
			{
				this.ctlFieldValue.Visible = true;
				this.ctlFieldValue.FocusInputControl();
			}
		}

		/// <summary>
		/// Preparation and initialization
		/// </summary>
		/// <param name="internalFieldName">internal field name</param>
		public void Initialize(string internalFieldName)
		{
			IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
			foreach (string internalName in InternalNameFieldMapper.GetCompanyOrganizationvalreZaFields())
			{
				valreza.Learning.Domain.Entities.Recognition.Field field = fieldService.GetFieldByInternalName(internalName);

				if (field.UseForRecognition)
				{
					this.cmbField.Properties.Items.Add(field);
					// Same as the numeric overload, except that the item is chosen by a
					// case-insensitive match on the whole internal name.
					if (internalName.Equals(internalFieldName, StringComparison.InvariantCultureIgnoreCase))
					{
						this.cmbField.SelectedItem = field;
					}
				}
			}

			if (this.cmbField.SelectedItem != null)
			{
				this.ctlFieldValue.Visible = true;
				this.ctlFieldValue.FocusInputControl();
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Processes events of content management control
		/// </summary>
		/// <param name="sender">calling instance</param>
		/// <param name="e">event data</param>
		private void Cmc_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
		{
			try
			{
				// Only Save and Cancel are handled; any exception is routed to HandleException
				// rather than propagated.
				switch (e.clickedButton)
				{
					case ContentManagementControl.Action.save:
						this.Save();
						break;

					case ContentManagementControl.Action.cancel:
						this.Cancel();
						break;
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}

		/// <summary>
		/// Processes events of combo boxes
		/// </summary>
		/// <param name="sender">calling instance</param>
		/// <param name="e">event data</param>
		private void cmbField_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Unsaved edits for the previous field are settled before _currentField is
				// replaced.
				this.CheckIsDirty();
				this._currentField = this.cmbField.SelectedItem as valreza.Learning.Domain.Entities.Recognition.Field;

				this.FillSearch();
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}

		/// <summary>
		/// Processes events of value control
		/// </summary>
		/// <param name="sender">calling instance</param>
		/// <param name="e">event data</param>
		private void ctlFieldValue_ValueChanged(object sender, valreza.Learning.WinForms.Lookups.ValueControls.ValueChangedEventArgs e)
		{
			try
			{
				valreza.Learning.Domain.Entities.Recognition.ValueLists.IValueList valueList = this._currentField.ValueLists[0];

				int keyColumnIndex = valueList.GetColumnIndex(ValueListColumnType.Key);
				// A null internal value becomes an empty key. A row is matched case-insensitively
				// on its key column, with null cell values compared as "". If no row matches,
				// _currentRow becomes null and FillSynonymColumns disables the column list and
				// text box.
				string key = e.InternalValue ?? string.Empty;
				// Unsaved edits are saved or dropped while the old row is still current.
				this.CheckIsDirty();
				this._currentRow = valueList.RowsForDb.FirstOrDefault(r => key.Equals((r.Values[keyColumnIndex]?.ToString() ?? ""), StringComparison.OrdinalIgnoreCase));

				this.FillSynonymColumns();
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}

		/// <summary>
		/// Processes events of value control
		/// </summary>
		/// <param name="sender">calling instance</param>
		/// <param name="e">event data</param>
		private void lstSynonymColumns_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				this._currentColumn = this.lstSynonymColumns.SelectedItem as ColumnData;
				this.FillSynonyms();
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}

		/// <summary>
		/// Processes events of value control
		/// </summary>
		/// <param name="sender">calling instance</param>
		/// <param name="e">event data</param>
		private void txtSynonyms_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// This handler ignores programmatic fills and any text typed while no column is
				// selected.
				if (this._disableTextChangedHandling || this._currentColumn == null)
				{
					return;
				}

				// The lines are joined into the stored synonym text, and Save and Cancel are
				// enabled only when that text differs from the column's current value. The column
				// is added to _updatedColumns only once, matched by column name.
				string synonyms = this.txtSynonyms.Lines.GetTextFromSynonyms();
				if (synonyms != this._currentColumn.Synonyms)
				{
					this._currentColumn.Synonyms = synonyms;
					this.cmc.SaveEnabled = this.cmc.CancelEnabled = true;
					if (_updatedColumns.Any(x => x.ColumnName == _currentColumn.Description.ColumnName) == false)
					{
						_updatedColumns.Add(_currentColumn.Description);
					}
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}

		/// <summary>
		/// Processes events of form closing
		/// </summary>
		/// <param name="sender">calling instance</param>
		/// <param name="e">event data</param>
		private void SynonymEditingForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				// Closing prompts to save or discard pending edits; the close itself is not
				// cancelled.
				this.CheckIsDirty();
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}
		#endregion
		#region Private methods
		/// <summary>
		/// Update the selecting section of the form
		/// </summary>
		private void FillSearch()
		{
			try
			{
				this.CheckIsDirty();
				this.Cursor = Cursors.WaitCursor;
				// Resetting the value control and clearing the text box would otherwise raise
				// handlers that mark the form dirty.
				this._disableTextChangedHandling = true;

				this._currentRow = null;
				this._currentColumn = null;
				this.ctlFieldValue.Reset();
				this.lstSynonymColumns.Items.Clear();
				this.txtSynonyms.Text = string.Empty;

				if (this._currentField == null)
				{
					return;
				}

				valreza.Learning.Domain.Entities.Recognition.ValueLists.IValueList valueList = this._currentField.ValueLists[0];
				// Rows are loaded lazily, and only when the value list has none, so a field chosen
				// again reuses the rows already loaded.
				if (valueList.RowsForDb == null || valueList.RowsForDb.Count == 0)
				{
					IValueListServiceTemp valueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
					valueList.RowsForDb = valueListServiceTemp.LoadRows(valueList);
				}
				this.ctlFieldValue.Field = this._currentField;
				this.ctlFieldValue.LoadData(string.Empty);
				this.ctlFieldValue.Visible = true;
			}
			finally
			{
				this._disableTextChangedHandling = false;
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Update the column section of the form
		/// </summary>
		private void FillSynonymColumns()
		{
			try
			{
				this.CheckIsDirty();
				this.Cursor = Cursors.WaitCursor;
				this._disableTextChangedHandling = true;

				// The name of the selected column is kept so the same column is reselected in the
				// rebuilt list; setting SelectedItem raises the list box event, which loads its
				// synonyms through FillSynonyms.
				string selectedColumnName = this._currentColumn?.Description.ColumnName;

				this._currentColumn = null;
				this.lstSynonymColumns.Items.Clear();
				this.txtSynonyms.Text = string.Empty;
				if (this._currentRow == null)
				{
					this.lstSynonymColumns.Enabled = false;
					this.txtSynonyms.Enabled = false;
					return;
				}

				valreza.Learning.Domain.Entities.Recognition.ValueLists.IValueList valueList = this._currentField.ValueLists[0];
				// Only columns of type Synonyms that are used for recognition are listed. Each
				// ColumnData starts with the row's current cell text, with null treated as "".
				foreach (ValueListColumnDescription description in valueList.ValueListDescription.ValueListColumnDescriptions.Where(x => x.ValueListColumnType == ValueListColumnType.Synonyms).ToList())
				{
					if (description.UseColumnValueForRecognition(valueList))
					{
                        ColumnData columnData = new ColumnData
                        {
                            Description = description,
                            Synonyms = this._currentRow.Values[valueList.GetColumnIndex(description.ColumnName, true)]?.ToString() ?? ""
                        };
                        this.lstSynonymColumns.Items.Add(columnData);

						if (selectedColumnName == description.ColumnName)
						{
                            this.lstSynonymColumns.SelectedItem = columnData;
						}
					}
				}

				// A row with no eligible synonym columns leaves the list disabled.
				this.lstSynonymColumns.Enabled = this.lstSynonymColumns.Items.Count > 0;
			}
			finally
			{
				this._disableTextChangedHandling = false;
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Update the synonyms editing section of the form
		/// </summary>
		private void FillSynonyms()
		{
			try
			{
				this._disableTextChangedHandling = true;

				this.txtSynonyms.Text = string.Empty;
				if (this._currentColumn == null)
				{
					this.txtSynonyms.Enabled = false;
					return;
				}

				// The stored text is split into one synonym per line for editing;
				// txtSynonyms_TextChanged joins the lines back together.
				List<string> synonyms = this._currentColumn.Synonyms.GetSynonyms();
				this.txtSynonyms.Lines = synonyms.ToArray();

				this.txtSynonyms.Enabled = true;
			}
			finally
			{
				this._disableTextChangedHandling = false;
			}
		}

		/// <summary>
		/// Saving the form
		/// </summary>
		private void Save()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// Disabling Save first clears the dirty flag, so that a CheckIsDirty raised while
				// saving does not prompt again.
				this.cmc.SaveEnabled = this.cmc.CancelEnabled = false;

				string company2Synonyms = null;

				valreza.Learning.Domain.Entities.Recognition.ValueLists.IValueList valueList = this._currentField.ValueLists[0];
				foreach (ColumnData columnData in this.lstSynonymColumns.Items)
				{
					int columnIndex = valueList.GetColumnIndex(columnData.Description.ColumnName, true);
					// Every listed column is written into the row, edited or not. Only the values
					// held in ColumnData reach the row, and only at this point.
					this._currentRow.Values[columnIndex] = columnData.Synonyms;
					// Only the CompanySynonyms column of CompanyOrganizationvalreZa3 feeds the
					// client name synonyms.
					if (this._currentField.InternalName == "CompanyOrganizationvalreZa3" && columnData.Description.ColumnName == "CompanySynonyms")
					{
						company2Synonyms = columnData.Synonyms;
					}
				}

				// Marking the row Updated comes before valueListService.Update, which receives the
				// whole value list.
				this._currentRow.State = ValueListElementDataState.Updated;

				IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
				valueListService.Update(valueList);
				// If the list has no rows after the update, they are reloaded so that later
				// searches still find rows.
				if (valueList.RowsForDb == null || valueList.RowsForDb.Count == 0)
				{
					IValueListServiceTemp valueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
					valueList.RowsForDb = valueListServiceTemp.LoadRows(valueList);
				}

				// The client is synced only for the CompanyOrganizationvalreZa3 field with its
				// CompanySynonyms column present, and only when the profile's client-sync setting
				// is true. The client is looked up by external number, using the row's key value.
				if (company2Synonyms != null && this._currentField.InternalName == "CompanyOrganizationvalreZa3" && CompletionSession.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, true))
				{
					// Update the client entity with the new synonyms
					IClientService clientService = Kernel.Instance.Get<IClientService>();
					// The synonyms are split and rejoined with Environment.NewLine, the form in
					// which they are compared and stored on the client, so an unchanged text
					// causes no client update.
					string clientSynonymText = company2Synonyms.GetSynonyms().GetTextFromSynonyms(Environment.NewLine);
					Client client = clientService.GetByExternalNumber((_currentRow.Values[valueList.GetColumnIndex(ValueListColumnType.Key)]?.ToString() ?? ""));
					if (client != null && client.SynonymesForName != clientSynonymText)
					{
						client.SynonymesForName = clientSynonymText;
						clientService.Update(client);
					}
				}

				IFieldTypeService fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
				// Each edited column maps to the field type of its first FieldTypeId; only
				// distinct special-format types are rebuilt for the chosen profile.
				SpecialFormatFieldType[] specialFormatFieldTypes = this._updatedColumns.Select(c => fieldTypeService.GetFieldtype(c.FieldTypeIds[0])).OfType<SpecialFormatFieldType>().Distinct().ToArray();
				Kernel.Instance.Get<valreza.Learning.Core.IServices.Formats.ISpecialFormatCreationService>().CreateSpecialFormatsForOrganizationvalreZaRecognition(CompletionSession.Instance.ChosenProfile, specialFormatFieldTypes, true);
				_updatedColumns.Clear();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Cancelling the form
		/// </summary>
		private void Cancel()
		{
			// Disabling Save must come before FillSynonymColumns, because that method calls
			// CheckIsDirty, which would otherwise prompt again and call back into Cancel.
			// Rebuilding the columns from the unchanged row discards the edits held in ColumnData.
			this.cmc.SaveEnabled = this.cmc.CancelEnabled = false;
			this.FillSynonymColumns();
			this._updatedColumns.Clear();
		}

		/// <summary>
		/// Check if data has been changed and ask to save if this is true
		/// </summary>
		private void CheckIsDirty()
		{
			// Yes saves into the current field and row, and No discards; either way the flag is
			// cleared before the caller changes the selection.
			if (this.cmc.SaveEnabled)
			{
				string title = TranslationService.Translate(TranslationKeys.Speichern);
				string question = TranslationService.Translate(TranslationKeys.Synonyms_SaveQuestion);
				DialogResult result = MessageBox.Show(question, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					this.Save();
				}
				else
				{
					this.Cancel();
				}
			}
		}
		#endregion
		#region Designer
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed</param>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the tooltip created in Translate is
			// not added to it.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.tableLayoutPanel4 = new TableLayoutPanel();
			this.lblSynonymColumns = new Label();
			this.lstSynonymColumns = new ListBox();
			this.txtSynonyms = new TextBox();
			this.tableLayoutPanel3 = new TableLayoutPanel();
			this._infoSynonyms = new Label();
			this.lblSynonyms = new Label();
			this.cmc = new ContentManagementControl();
			this.tableLayoutPanel2 = new TableLayoutPanel();
			this.lblSearch = new Label();
			this.ctlFieldValue = new valreza.Learning.WinForms.Lookups.ValueControls.FieldValueControl();
			this.cmbField = new DevExpress.XtraEditors.ComboBoxEdit();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.cmbField.Properties).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.cmc, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 5);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(603, 355);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// tableLayoutPanel4
			// 
			this.tableLayoutPanel4.ColumnCount = 2;
			this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
			this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70F));
			this.tableLayoutPanel4.Controls.Add(this.lblSynonymColumns, 0, 0);
			this.tableLayoutPanel4.Controls.Add(this.lstSynonymColumns, 0, 1);
			this.tableLayoutPanel4.Controls.Add(this.txtSynonyms, 1, 1);
			this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel3, 1, 0);
			this.tableLayoutPanel4.Dock = DockStyle.Fill;
			this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 73);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			this.tableLayoutPanel4.RowCount = 2;
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel4.Size = new System.Drawing.Size(597, 279);
			this.tableLayoutPanel4.TabIndex = 1;
			// 
			// lblSynonymColumns
			// 
			this.lblSynonymColumns.AutoSize = true;
			this.lblSynonymColumns.Location = new System.Drawing.Point(3, 0);
			this.lblSynonymColumns.Name = "lblSynonymColumns";
			this.lblSynonymColumns.Padding = new Padding(0, 6, 0, 3);
			this.lblSynonymColumns.Size = new System.Drawing.Size(86, 22);
			this.lblSynonymColumns.TabIndex = 0;
			this.lblSynonymColumns.Text = "Synonymspalten";
			// 
			// lstSynonymColumns
			// 
			this.lstSynonymColumns.Dock = DockStyle.Fill;
			this.lstSynonymColumns.FormattingEnabled = true;
			this.lstSynonymColumns.IntegralHeight = false;
			this.lstSynonymColumns.Location = new System.Drawing.Point(3, 27);
			this.lstSynonymColumns.Name = "lstSynonymColumns";
			this.lstSynonymColumns.Size = new System.Drawing.Size(173, 249);
			this.lstSynonymColumns.TabIndex = 4;
			this.lstSynonymColumns.SelectedIndexChanged += new EventHandler(this.lstSynonymColumns_SelectedIndexChanged);
			// 
			// txtSynonyms
			// 
			this.txtSynonyms.Dock = DockStyle.Fill;
			this.txtSynonyms.Location = new System.Drawing.Point(182, 27);
			this.txtSynonyms.Multiline = true;
			this.txtSynonyms.Name = "txtSynonyms";
			this.txtSynonyms.ScrollBars = ScrollBars.Vertical;
			this.txtSynonyms.Size = new System.Drawing.Size(412, 249);
			this.txtSynonyms.TabIndex = 5;
			this.txtSynonyms.TextChanged += new EventHandler(this.txtSynonyms_TextChanged);
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.AutoSize = true;
			this.tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel3.ColumnCount = 2;
			this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel3.Controls.Add(this._infoSynonyms, 1, 0);
			this.tableLayoutPanel3.Controls.Add(this.lblSynonyms, 0, 0);
			this.tableLayoutPanel3.Location = new System.Drawing.Point(179, 0);
			this.tableLayoutPanel3.Margin = new Padding(0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 1;
			this.tableLayoutPanel3.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel3.Size = new System.Drawing.Size(90, 24);
			this.tableLayoutPanel3.TabIndex = 4;
			// 
			// _infoSynonyms
			// 
			this._infoSynonyms.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this._infoSynonyms.Location = new System.Drawing.Point(66, 3);
			this._infoSynonyms.Margin = new Padding(3, 3, 3, 0);
			this._infoSynonyms.Name = "_infoSynonyms";
			this._infoSynonyms.Size = new System.Drawing.Size(21, 21);
			this._infoSynonyms.TabIndex = 53;
			// 
			// lblSynonyms
			// 
			this.lblSynonyms.AutoSize = true;
			this.lblSynonyms.Location = new System.Drawing.Point(3, 0);
			this.lblSynonyms.Name = "lblSynonyms";
			this.lblSynonyms.Padding = new Padding(0, 6, 0, 3);
			this.lblSynonyms.Size = new System.Drawing.Size(57, 22);
			this.lblSynonyms.TabIndex = 0;
			this.lblSynonyms.Text = "Synonyme";
			// 
			// cmc
			// 
			this.cmc.CancelEnabled = true;
			this.cmc.CopyEnabled = true;
			this.cmc.DeleteEnabled = true;
			this.cmc.Dock = DockStyle.Fill;
			this.cmc.Location = new System.Drawing.Point(3, 3);
			this.cmc.MinimumSize = new System.Drawing.Size(150, 30);
			this.cmc.Name = "cmc";
			this.cmc.NewEnabled = true;
			this.cmc.ObjectName = "";
			this.cmc.SaveEnabled = true;
			this.cmc.Size = new System.Drawing.Size(597, 30);
			this.cmc.TabIndex = 0;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.lblSearch, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this.ctlFieldValue, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this.cmbField, 0, 0);
			this.tableLayoutPanel2.Dock = DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 39);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(597, 28);
			this.tableLayoutPanel2.TabIndex = 1;
			// 
			// lblSearch
			// 
			this.lblSearch.AutoSize = true;
			this.lblSearch.Location = new System.Drawing.Point(209, 0);
			this.lblSearch.Name = "lblSearch";
			this.lblSearch.Padding = new Padding(10, 5, 0, 0);
			this.lblSearch.Size = new System.Drawing.Size(50, 18);
			this.lblSearch.TabIndex = 2;
			this.lblSearch.Text = "Suche:";
			// 
			// ctlFieldValue
			// 
			this.ctlFieldValue.CheckType = default(valreza.CaptureThis.Common.Lookup.CheckType);
			this.ctlFieldValue.FieldName = null;
			this.ctlFieldValue.IsUserInput = false;
			this.ctlFieldValue.Location = new System.Drawing.Point(265, 3);
			this.ctlFieldValue.Name = "ctlFieldValue";
			this.ctlFieldValue.ProcessIfNotFoused = false;
			this.ctlFieldValue.ProfileId = 0;
			this.ctlFieldValue.Size = new System.Drawing.Size(248, 22);
			this.ctlFieldValue.TabIndex = 3;
			this.ctlFieldValue.ValueChanged += new valreza.Learning.WinForms.Lookups.ValueControls.ValueChangedEventHandler(this.ctlFieldValue_ValueChanged);
			// 
			// cmbField
			// 
			this.cmbField.Location = new System.Drawing.Point(3, 3);
			this.cmbField.MinimumSize = new System.Drawing.Size(200, 0);
			this.cmbField.Name = "cmbCompanyOrganizationvalreZa";
			this.cmbField.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cmbField.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cmbField.Size = new System.Drawing.Size(200, 20);
			this.cmbField.TabIndex = 2;
			this.cmbField.SelectedIndexChanged += new EventHandler(this.cmbField_SelectedIndexChanged);
			// 
			// SynonymEditingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(609, 363);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "SynonymEditingForm";
			this.Text = "EditSynonymsForm";
			this.FormClosing += new FormClosingEventHandler(this.SynonymEditingForm_FormClosing);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel4.PerformLayout();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.cmbField.Properties).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		#region Helpers
		/// <summary>
		/// Dto for column data visible in list
		/// </summary>
		private class ColumnData
		{
			/// <summary>
			/// Description of the value list column that this entry edits; ToString, Equals and
			/// GetHashCode all read it, so it must be set before the entry is listed.
			/// </summary>
			public ValueListColumnDescription Description { get; set; }
			public override string ToString()
			{
				// The list box shows the column's display name.
				return this.Description.Displayname;
			}

			/// <summary>
			/// Working synonym text for the column, edited through txtSynonyms and written to the
			/// row only by Save.
			/// </summary>
			public string Synonyms { get; set; }

			public override int GetHashCode()
			{
				// Equality and hashing use only the column name, so two entries built for the same
				// column compare equal even when their synonym text differs.
				return this.Description.ColumnName.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				if (obj is ColumnData x)
				{
					return this.Description.ColumnName == x.Description.ColumnName;
				}

				return false;
			}
		}
		#endregion
	}
}
