/*
 * Lets the user edit one CSV data-source configuration, find matching source files under its
 * import path, and test or import them row by row or all at once. The settings controls and the
 * grid are bound through one BindingSource to the passed-in model, and any model or row change
 * puts the form into edit state. Save writes queued row deletions and then the data source, then
 * takes a fresh snapshot; Cancel restores the model from that snapshot. Tests and imports run on
 * converted copies of the model. Progress reported by the progress service drives the import
 * state, and the form unsubscribes when it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static valreza.AF.Presentation.ContentManagementControl;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Controls;
using valreza.ImportExport.ExternalDataImport;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.WinForms.CommonDataSync.Models;
using valreza.Learning.WinForms.Properties;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using Ninject;
using valreza.Learning.Core.IServices.ValueLists;
using Action = valreza.AF.Presentation.ContentManagementControl.Action;

namespace valreza.Learning.WinForms.CommonDataSync
{
	public partial class CsvExternalDataSourceConfig : BaseExternalDataSourceConfigForm
	{
		/// <summary>
		/// The services are resolved from the kernel when the field initializers run, before the
		/// constructor body and InitializeComponent.
		/// </summary>
		private readonly IExternalDataImportProgressService _progressService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportProgressService>();
		private readonly IDatasourceService _datasourceService = IoC_Kernel.Kernel.Instance.Get<IDatasourceService>();
		private readonly ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
		private readonly ICompanyOrganizationvalreZaService _companyOrganizationvalreZaService = IoC_Kernel.Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
		private readonly BindingSource _bindingSource = new BindingSource();
		/// <summary>
		/// Rows dropped by the data search, kept until SaveConfig deletes their stored records or
		/// RejectChanges discards them; it can hold the same row more than once.
		/// </summary>
		private readonly List<CsvDatasourceRowConfigModel> _datasourceRowsToDelete = new List<CsvDatasourceRowConfigModel>();
		/// <summary>
		/// The instance passed in is edited in place through data binding, so the caller's object
		/// carries unsaved edits too.
		/// </summary>
		private readonly CsvDatasourceConfigModel _model;
		/// <summary>
		/// Snapshot of the last saved or loaded state, taken in the constructor and again after
		/// each save; RejectChanges copies it back into _model.
		/// </summary>
		private CsvDatasourceConfigModel _modelClone;

		public CsvExternalDataSourceConfig(CsvDatasourceConfigModel datasource)
		{
			this._model = datasource ?? throw new ArgumentNullException(nameof(datasource));
			// The snapshot is taken before any binding exists, so it holds the model exactly as it
			// was passed in.
			this._modelClone = (CsvDatasourceConfigModel)datasource.Clone();
			this.InitializeComponent();
			this.Initialize();
		}

		private void Initialize()
		{
			// Hidden before the design-time return so the progress column is also hidden in the
			// designer; SetEditState shows it only during an import.
			this.colProgress.Visible = false;
			if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio) return;

			// Set before binding and before the PropertyChanged handler is attached, so the form
			// opens in view state.
			this.SetEditState(EditState.InViewState);
			this.Icon = Resources.ValrezaIcon;
			this.Translate();
			// The encoding list must be filled before DataBindControls binds SelectedValue to
			// FileEncodingCodePage, otherwise there are no items for the stored code page to
			// select.
			this.FillEncodingCbo();
			this.DataBindControls();
			this.CmcToolbar.MenuButtonClicked += this.CmcToolbarOnMenuButtonClicked;
			this._progressService.Subscribe(this, this.SetProgress);
		}

		/// <summary>
		/// Called by the progress service for each progress report. The average covers only rows
		/// with Progress above zero; for example, rows at 40 and 80 with a third at 0 give (40 +
		/// 80) / 2 = 60, and 33 and 34 give 33.5, which the int cast truncates to 33.
		/// </summary>
		private void SetProgress(ExternalDataImportProgressEventArgs eventArgs)
		{
			var objectId = eventArgs.ObjectId;
			var currentDatasourceRow = this._model.DatasourceRows.FirstOrDefault(row => row.ObjectId == objectId);
			// Reports for objects that are not rows of this data source are ignored.
			if (currentDatasourceRow == null) return;
			currentDatasourceRow.Progress = eventArgs.Progress;
			var runningImports = this._model.DatasourceRows
				.Where(row => row.Progress > 0)
				.ToList();
			var hasRunningImports = runningImports.Any();
			if (hasRunningImports)
			{
				var progressSum = runningImports
					.Select(row => row.Progress)
					.Sum();
				var progress = 0;
				if (progressSum.HasValue)
				{
					// Sum skips null progress values, but Count still includes every running row.
					progress = (int)decimal.Divide(progressSum.Value, runningImports.Count);
				}
				this.WriteStatus("Import läuft", progress);
			}
			else
			{
				this.WriteStatus("Import abgeschlossen", 0);
			}
			// Once no row is running, the state saved in EditStateTemp before the import started
			// is restored.
			var editState = hasRunningImports ? EditState.InImportState : this.EditStateTemp;
			this.SetEditState(editState);
			// Processes pending window messages so the status text and progress column repaint
			// while progress reports keep arriving.
			Application.DoEvents();
		}

		private void FillEncodingCbo()
		{
			// The items are EncodingInfo objects sorted by name; the code page is the stored value
			// and the name is the text shown.
			cboFileEncoding.DataSource = Encoding.GetEncodings()
				.OrderBy(enc => enc.Name)
				.ToList();
			cboFileEncoding.ValueMember = "CodePage";
			cboFileEncoding.DisplayMember = "Name";
			cboFileEncoding.DropDownWidth = 120;
		}

		/// <summary>
		/// Does nothing if the state is unchanged. Otherwise it first re-enables every panel and
		/// the grid and puts the import column back where the progress column stood, then applies
		/// only the restrictions of the new state, so no state has to undo what the previous one
		/// set.
		/// </summary>
		private void SetEditState(EditState editState)
		{
			if (editState == this.CurrentEditState) return;

			this.CmcToolbar.Enabled = true;
			this.panConfig.Enabled = true;
			this.panMid.Enabled = true;
			this.panButtonsBottom.Enabled = true;
			this.panGrid.Enabled = true;
			this.gridViewDatasourceRows.OptionsBehavior.Editable = true;
			if (this.colProgress.Visible)
			{
				this.colImport.Visible = true;
				this.colImport.VisibleIndex = this.colProgress.VisibleIndex;
				this.colProgress.Visible = false;
			}
			switch (editState)
			{
				// Only the toolbar is disabled here; the panels and the grid stay enabled.
				case EditState.Unkonwn:
					this.CmcToolbar.Enabled = false;
					break;
				case EditState.InEditState:
					this.CmcToolbar.CancelEnabled = true;
					this.CmcToolbar.CopyEnabled = false;
					this.CmcToolbar.DeleteEnabled = false;
					this.CmcToolbar.NewEnabled = false;
					this.CmcToolbar.SaveEnabled = true;
					break;
				case EditState.InViewState:
					this.CmcToolbar.CancelEnabled = false;
					this.CmcToolbar.CopyEnabled = false;
					this.CmcToolbar.DeleteEnabled = false;
					this.CmcToolbar.NewEnabled = false;
					this.CmcToolbar.SaveEnabled = false;
					break;
				case EditState.InImportState:
					this.CmcToolbar.CancelEnabled = false;
					this.CmcToolbar.CopyEnabled = false;
					this.CmcToolbar.DeleteEnabled = false;
					this.CmcToolbar.NewEnabled = false;
					this.CmcToolbar.SaveEnabled = false;
					this.panConfig.Enabled = false;
					this.panMid.Enabled = false;
					this.panButtonsBottom.Enabled = false;
					this.gridViewDatasourceRows.OptionsBehavior.Editable = false;
					// The progress column takes the import button's position, so rows cannot start
					// a second import while one is running.
					this.colProgress.Visible = true;
					this.colProgress.VisibleIndex = this.colImport.VisibleIndex;
					this.colImport.Visible = false;
					break;
				case EditState.InTestState:
					this.CmcToolbar.CancelEnabled = false;
					this.CmcToolbar.CopyEnabled = false;
					this.CmcToolbar.DeleteEnabled = false;
					this.CmcToolbar.NewEnabled = false;
					this.CmcToolbar.SaveEnabled = false;
					this.panConfig.Enabled = false;
					this.panMid.Enabled = false;
					this.panButtonsBottom.Enabled = false;
					this.gridViewDatasourceRows.OptionsBehavior.Editable = false;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(editState), editState, null);
			}
			// Stored last, so an unknown value throws before the current state is changed.
			this.CurrentEditState = editState;
		}

		private void DataBindControls()
		{
			// Binding is suspended while bindings are added, then ResumeBinding and
			// ResetCurrentItem push the model values into every control at once.
			this._bindingSource.SuspendBinding();
			this._bindingSource.DataSource = this._model;
			// With OnPropertyChanged updates, each keystroke is written to the model at once,
			// which raises PropertyChanged and switches the form to edit state.
			this._model.PropertyChanged += this.ModelOnPropertyChanged;
			this._model.DatasourceRows.ListChanged += this.DatasourceRowsOnListChanged;

			this.txtTitel.DataBindings.Add(new Binding(nameof(this.txtTitel.Text), this._bindingSource, nameof(this._model.Title),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.txtImportPath.DataBindings.Add(new Binding(nameof(this.txtImportPath.Text), this._bindingSource, nameof(this._model.ImportPath),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.txtFileNamePrefix.DataBindings.Add(new Binding(nameof(this.txtFileNamePrefix.Text), this._bindingSource, nameof(this._model.FileNamePrefix),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.txtFileNameSuffix.DataBindings.Add(new Binding(nameof(this.txtFileNameSuffix.Text), this._bindingSource, nameof(this._model.FileNameSuffix),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.txtFileExtension.DataBindings.Add(new Binding(nameof(this.txtFileExtension.Text), this._bindingSource, nameof(this._model.FileExtension),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.txtMappingFileExtension.DataBindings.Add(new Binding(nameof(this.txtMappingFileExtension.Text), this._bindingSource, nameof(this._model.MappingFileExtension),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.cboFileEncoding.DataBindings.Add(new Binding(nameof(this.cboFileEncoding.SelectedValue), this._bindingSource, nameof(this._model.FileEncodingCodePage),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.chkAutoDetectColumnSeparator.DataBindings.Add(new Binding(nameof(this.chkAutoDetectColumnSeparator.Checked), this._bindingSource, nameof(this._model.AutoDetectColumnSeparator),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.txtColumnSeparator.DataBindings.Add(new Binding(nameof(this.txtColumnSeparator.Text), this._bindingSource, nameof(this._model.ColumnSeparator),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.chkAutoDetectQuoteChar.DataBindings.Add(new Binding(nameof(this.chkAutoDetectQuoteChar.Checked), this._bindingSource, nameof(this._model.AutoDetectQuoteChar),
				false, DataSourceUpdateMode.OnPropertyChanged));
			this.txtQuoteChar.DataBindings.Add(new Binding(nameof(this.txtQuoteChar.Text), this._bindingSource, nameof(this._model.QuoteChar),
				false, DataSourceUpdateMode.OnPropertyChanged));

			this.xGridDataSourceRows.DataSource = this._bindingSource;
			// The grid shows the model's DatasourceRows list through the same BindingSource as the
			// text fields.
			this.xGridDataSourceRows.DataMember = nameof(this._model.DatasourceRows);
			this._bindingSource.ResumeBinding();
			this._bindingSource.ResetCurrentItem();
		}

		/// <summary>
		/// Row changes made during an import or test, such as progress or test results written to
		/// rows, must not move the form into edit state; doing so would end the import or test
		/// state.
		/// </summary>
		private void DatasourceRowsOnListChanged(object sender, ListChangedEventArgs e)
		{
			if (this.CurrentEditState == EditState.InImportState ||
				this.CurrentEditState == EditState.InTestState)
			{
				return;
			}
			this.SetEditState(EditState.InEditState);
		}

		private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.SetEditState(EditState.InEditState);
		}

		private void Translate()
		{
			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			this.Text = this._translationService.Translate(TranslationKeys.CsvDatenquelle);
			this.lblTitel.Text = this._translationService.Translate(TranslationKeys.Bezeichnung);
			this.lblImportPath.Text = this._translationService.Translate(TranslationKeys.Importpfad);
			this.lblFilePrefix.Text = this._translationService.Translate(TranslationKeys.Dateinamen_Prefix);
			this.lblFileSuffix.Text = this._translationService.Translate(TranslationKeys.Dateinamen_Suffix);
			this.lblFileExtension.Text = this._translationService.Translate(TranslationKeys.Dateiendung);
			this.lblMappingFileExtension.Text = this._translationService.Translate(TranslationKeys.Dateiendung_Mappingdatei);
			this.lblFileEncoding.Text = this._translationService.Translate(TranslationKeys.Datei_Encoding);
			this.lblColumnSeparator.Text = this._translationService.Translate(TranslationKeys.Spaltentrennzeichen);
			this.lblAutoDetectColumnSeparator.Text = this._translationService.Translate(TranslationKeys.Spaltentrennzeichen_automatisch_erkennen);
			this.lblQuoteChar.Text = this._translationService.Translate(TranslationKeys.Textqualifizierer);
			this.lblAutoDetectQuoteChar.Text = this._translationService.Translate(TranslationKeys.Textqualifizierer_automatisch_erkennen);
			this.btnLookupImportData.Text = this._translationService.Translate(TranslationKeys.Daten_suchen);
			this.btnStartImport.Text = this._translationService.Translate(TranslationKeys.Import);
			this.btnTestImport.Text = this._translationService.Translate(TranslationKeys.Test);
			this.colSourceName.Caption = this._translationService.Translate(TranslationKeys.Datenquelle);
			this.colImportTable.Caption = this._translationService.Translate(TranslationKeys.Importziel);
			// Level 2 and level 3 column captions come from the field display names instead of
			// translation keys.
			this.colCompanyOrganizationalUnits2.Caption = fieldService.GetField("CompanyOrganizationvalreZa2").DisplayName;
			this.colCompanyOrganizationalUnits3.Caption = fieldService.GetField("CompanyOrganizationvalreZa3").DisplayName;
			this.colImport.Caption = this._translationService.Translate(TranslationKeys.Importieren);
			this.colProgress.Caption = this._translationService.Translate(TranslationKeys.Importieren);
			this.colTestResult.Caption = this._translationService.Translate(TranslationKeys.Test_Ergebnis);
		}

		/// <summary>
		/// Cancel and save errors are shown in a message box; a failed save leaves the form in edit
		/// state, because SaveConfig changes the state only after the save succeeds.
		/// </summary>
		private void CmcToolbarOnMenuButtonClicked(object sender, MenuButtonClickedEventArgs e)
		{
			try
			{
				if (e.clickedButton == Action.cancel)
				{
					this.RejectChanges();
					return;
				}
				if (e.clickedButton == Action.save)
				{
					this.SaveConfig();
				}
			}
			catch (Exception ex)
			{
				MessageBoxAdapter.Show(this, ex.Message, this._translationService.Translate(TranslationKeys.Fehler),
					MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			}
		}

		/// <summary>
		/// The order matters: stored rows are deleted first, then the data source is saved, then
		/// values from the saved result are copied back into the bound model before the new
		/// snapshot is taken. Rows with an Id of zero or less were never stored, so there is
		/// nothing to delete for them, and Distinct prevents deleting the same Id twice when a row
		/// was queued by several searches.
		/// </summary>
		private void SaveConfig()
		{
			var datasource = DatasourceMapper.Convert(this._model);
			foreach (var datasourceRowId in this._datasourceRowsToDelete
				.Where(row => row.Id > 0)
				.Select(row => row.Id)
				.Distinct())
			{
				this._datasourceService.DeleteCsvDatasourceRow(datasourceRowId);
			}
			this._datasourceService.SaveCsvDatasource(datasource);
			DatasourceMapper.UpdateConfigModel(datasource, this._model);

			this._modelClone = (CsvDatasourceConfigModel)this._model.Clone();
			this._datasourceRowsToDelete.Clear();
			this.SetEditState(EditState.InViewState);
		}

		private void RejectChanges()
		{
			this._datasourceRowsToDelete.Clear();
			// Import raises change events that switch the form to edit state, so view state is set
			// afterwards.
			this._model.Import(this._modelClone);
			this.SetEditState(EditState.InViewState);
		}

		private void CsvExternalDataSourceConfig_FormClosed(object sender, FormClosedEventArgs e)
		{
			this._progressService.UnSubscribe(this);
		}

		/// <summary>
		/// If listing the source names fails for any reason, a message is shown and the rows are
		/// left unchanged.
		/// </summary>
		private void btnLookupImportData_Click(object sender, EventArgs e)
		{
			var externalImportSources = new List<string>();
			try
			{
				var importModel = DatasourceMapper.ConvertImportModel(this._model);
				var repository = new RemoteCsvRepositoryFactory().CreateRemoteObjectRepository(importModel);
				externalImportSources = repository.GetAllImportSourceNames();
			}
			catch
			{
				MessageBoxAdapter.Show(this, this._translationService.Translate(TranslationKeys.Zugriff_auf_Importpfad_nicht_möglich),
					this._translationService.Translate(TranslationKeys.Fehler), MessageBoxButtons.OK, MessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				return;
			}
			// The fixed table names are extended with one name for each user-defined field that
			// has value lists; for example, a field "UserDefined7" adds BENUTZERDEFINIERT followed
			// by "7".
			var importTables = TableViewOrFileNames.GetImportTableNames();
			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			var lookupFieldNames = fieldService
				.GetFields()
				.Where(c => c.InternalName.StartsWith("UserDefined"))
				.ToList();
			foreach (var lookupField in lookupFieldNames)
			{
				if (!lookupField.ValueLists.Any()) continue;
				var fieldNumber = lookupField.InternalName.Replace("UserDefined", "");
				var tableName = TableViewOrFileNames.BENUTZERDEFINIERT + fieldNumber;
				importTables.Add(tableName);
			}
			// Clears the availability flags so that only rows found again in this search stay
			// flagged.
			this._model.ResetIsAvailableInSource();
			foreach (var sourceName in externalImportSources)
			{
				foreach (var imporTtable in importTables)
				{
					// Matching is a case-insensitive substring test: a source name matches any
					// table name it contains. When a source name contains several table names, the
					// first match adds the row, and later matches only find that row by source
					// name and flag it again.
					if (!sourceName.ToLower().Contains(imporTtable.ToLower())) continue;
					var currentDatasourceRow = this._model.DatasourceRows.FirstOrDefault(row => row.SourceName.Equals(sourceName, StringComparison.CurrentCultureIgnoreCase));
					if (currentDatasourceRow != null)
					{
						currentDatasourceRow.IsAvailableInSource = true;
						continue;
					}
					var newDatasourceRow = new CsvDatasourceRowConfigModel() { SourceName = sourceName, ImportTable = imporTtable, IsAvailableInSource = true };
					// New level-2 rows are always marked global, and EditValueChanging keeps that
					// flag from being changed.
					if (imporTtable == "FIRMAORGANISATIONSEBENE2")
					{
						newDatasourceRow.Cou3IsGlobal = true;
					}
					else if (imporTtable == "FIRMAORGANISATIONSEBENE3")
					{
						// A level-3 row is marked global only when no value rows exist for level
						// CompanyOrganizationvalreZa2.
						var cou3Exists = this._companyOrganizationvalreZaService.GetValueRowsForLevel("CompanyOrganizationvalreZa2").Count > 0;
						if (!cou3Exists)
						{
							newDatasourceRow.Cou3IsGlobal = true;
						}
					}
					this._model.DatasourceRows.Add(newDatasourceRow);
				}
			}
			// Rows not found in the source are queued for deletion on save and removed from the
			// grid now; Cancel restores them from the snapshot.
			this._datasourceRowsToDelete.AddRange(this._model.DatasourceRows.Where(row => !row.IsAvailableInSource).ToList());
			foreach (var rowToDelete in this._datasourceRowsToDelete)
			{
				this._model.DatasourceRows.Remove(rowToDelete);
			}
		}

		/// <summary>
		/// Chooses the level-2 values for the focused row. Level-2 and level-3 choices exclude each
		/// other, so nothing opens when the row already has level-3 values or is marked global.
		/// Existing keys are passed to the dialog as the preselection, and a result of None is
		/// accepted like OK.
		/// </summary>
		private void editButtonCou2_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			var row = (CsvDatasourceRowConfigModel)this.gridViewDatasourceRows.GetFocusedRow();
			if (row == null) return;

			if (row.CompanyOrganizationalUnits3ValueRows.Count > 0 || row.Cou3IsGlobal) return;
			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			var field = fieldService.TryGetFieldByInternalName("CompanyOrganizationvalreZa2");
			if (field == null) return;

			List<int> selectedKeys = null;
			var multiSelectContainer = new MultiSelectContainer();
			foreach (var valueRow in row.CompanyOrganizationalUnits2ValueRows)
			{
				multiSelectContainer.Add(new MultipleKey().SetKeyValue("Key", valueRow.Key), string.Empty);
			}
			var databaseSearchCache = new DatabaseSearchCacheHelper().GetDatabaseSearchCache(field, ref selectedKeys);
			var databaseSearchForm = DatabaseSearchFormWithGridMultiSelect.Create(databaseSearchCache, null, selectedKeys, null, false, multiSelectContainer);
			var result = databaseSearchForm.ShowDialog();
			switch (result)
			{
				case DialogResult.None:
				case DialogResult.OK:
					row.CompanyOrganizationalUnits2ValueRows = databaseSearchForm.GetSelectedValueRows();
					break;
				default:
					return;
			}
			// Closes the active cell editor so the button cell does not keep editing after the
			// row's values are replaced.
			this.gridViewDatasourceRows.CloseEditor();
		}

		/// <summary>
		/// Works like editButtonCou2_ButtonClick, but for level 3; it refuses when the row already
		/// has level-2 values or is marked global.
		/// </summary>
		private void buttonEditCou3_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			var row = (CsvDatasourceRowConfigModel)this.gridViewDatasourceRows.GetFocusedRow();
			if (row == null) return;

			if (row.CompanyOrganizationalUnits2ValueRows.Count > 0 || row.Cou3IsGlobal) return;
			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			var field = fieldService.TryGetFieldByInternalName("CompanyOrganizationvalreZa3");
			if (field == null) return;

			List<int> selectedKeys = null;
			var multiSelectContainer = new MultiSelectContainer();
			foreach (var valueRow in row.CompanyOrganizationalUnits3ValueRows)
			{
				multiSelectContainer.Add(new MultipleKey().SetKeyValue("Key", valueRow.Key), string.Empty);
			}
			var databaseSearchCache = new DatabaseSearchCacheHelper().GetDatabaseSearchCache(field, ref selectedKeys);
			var databaseSearchForm = DatabaseSearchFormWithGridMultiSelect.Create(databaseSearchCache, null, selectedKeys, null, false, multiSelectContainer);
			var result = databaseSearchForm.ShowDialog();
			switch (result)
			{
				case DialogResult.None:
				case DialogResult.OK:
					row.CompanyOrganizationalUnits3ValueRows = databaseSearchForm.GetSelectedValueRows();
					break;
				default:
					return;
			}
			this.gridViewDatasourceRows.CloseEditor();
		}


		/// <summary>
		/// Tests only the focused row. The state is saved first and restored in finally, so a
		/// failing test cannot leave the form locked in test state.
		/// </summary>
		private void testButton_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			this.EditStateTemp = this.CurrentEditState;
			this.SetEditState(EditState.InTestState);
			try
			{
				var currentDataRow = (CsvDatasourceRowConfigModel)this.gridViewDatasourceRows.GetFocusedRow();
				var dataLoader = IoC_Kernel.Kernel.Instance.Get<IDataLoader>();
				var csvImportModel = DatasourceMapper.ConvertImportModel(this._model);
				// The row is found in the converted import model by ObjectId, because the test
				// runs on that model and not on the bound row.
				var datasourceRow = csvImportModel.DatasourceRows.Where(row => row.ObjectId == currentDataRow.ObjectId);
				var testResultsPartial = dataLoader.GetTestResult(datasourceRow);
				// Only the first result is used, because a single row was passed in.
				var testResult = testResultsPartial[0];
				if (testResult != null)
				{
					currentDataRow.TestResult = testResult;
					this.gridViewDatasourceRows.CloseEditor();
					using (var dlg = new TestDetailsDialog(testResult))
					{
						dlg.ShowDialog();
					}
				}
			}
			finally
			{
				this.SetEditState(this.EditStateTemp);
			}
		}

		/// <summary>
		/// Tests every row. Results are assigned by position, so this relies on the converted
		/// import model keeping the rows in the same order as _model.DatasourceRows.
		/// </summary>
		private void btnTestImport_Click(object sender, EventArgs e)
		{
			this.EditStateTemp = this.CurrentEditState;
			this.SetEditState(EditState.InTestState);
			try
			{
				var dataLoader = IoC_Kernel.Kernel.Instance.Get<IDataLoader>();
				var importModel = DatasourceMapper.ConvertImportModel(this._model);
				var testResultsPartial = dataLoader.GetTestResult(importModel.DatasourceRows);

				for (int i = 0; i < testResultsPartial.Count; i++)
				{
					var currentDataRow = this._model.DatasourceRows[i];
					var testResult = testResultsPartial[i];
					currentDataRow.TestResult = testResult;
				}
				// Repaints the grid so the new test results appear.
				this.xGridDataSourceRows.Update();
			}
			finally
			{
				this.SetEditState(this.EditStateTemp);
			}
		}

		/// <summary>
		/// Imports only the focused row. The pending cell edit is committed first so the row's
		/// current settings reach the import model. The form state is not changed here; SetProgress
		/// switches to import state when progress arrives and returns to the state saved in
		/// EditStateTemp.
		/// </summary>
		private void importButton_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			this.gridViewDatasourceRows.CloseEditor();
			var currentDataRow = (CsvDatasourceRowConfigModel)this.gridViewDatasourceRows.GetFocusedRow();
			// Rows that are not active cannot be imported; the message asks for the organization
			// level to be configured.
			if (!currentDataRow.IsActive)
			{
				MessageBoxAdapter.Show(this, this._translationService.Translate(TranslationKeys.Organisationsebene_muss_konfiguriert_werden),
					this._translationService.Translate(TranslationKeys.Achtung),
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				return;
			}
			this.EditStateTemp = this.CurrentEditState;
			var externalDataImportService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportService>();
			var importModel = DatasourceMapper.ConvertImportModel(this._model);
			var datasourceRows = importModel.DatasourceRows
				.Where(row => row.ObjectId == currentDataRow.ObjectId)
				.ToList();
			externalDataImportService.ImportExternalData(datasourceRows);
		}

		private void btnStartImportAll_Click(object sender, EventArgs e)
		{
			this.gridViewDatasourceRows.CloseEditor();
			if (this._model.DatasourceRows.Count == 0) return;

			this.EditStateTemp = this.CurrentEditState;
			// Inactive rows are removed from a clone, so the bound model and the grid stay
			// unchanged and no edit state is triggered.
			var modelClone = (CsvDatasourceConfigModel)this._model.Clone();
			var rowsToDelete = modelClone.DatasourceRows
				.Where(row => !row.IsActive)
				.ToList();
			foreach (var rowToDelete in rowsToDelete)
			{
				modelClone.DatasourceRows.Remove(rowToDelete);
			}
			// If every row is inactive, nothing is imported and the same warning as for a single
			// row is shown.
			if (modelClone.DatasourceRows.Count == 0)
			{
				MessageBoxAdapter.Show(this, this._translationService.Translate(TranslationKeys.Organisationsebene_muss_konfiguriert_werden),
					this._translationService.Translate(TranslationKeys.Achtung), MessageBoxButtons.OK, MessageBoxIcon.Warning,
					MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				return;
			}

			var externalDataImportService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportService>();
			var importModel = DatasourceMapper.ConvertImportModel(modelClone);
			externalDataImportService.ImportExternalData(importModel.DatasourceRows);
		}

		/// <summary>
		/// Closes the editor as soon as the box is toggled, so the new global flag is written to
		/// the row at once and not only when the cell loses focus.
		/// </summary>
		private void repositoryItemCheckEdit2_CheckedChanged(object sender, EventArgs e)
		{
			this.gridViewDatasourceRows.CloseEditor();
		}

		/// <summary>
		/// Keeps the global flag consistent with the defaults from btnLookupImportData_Click: it
		/// can never change on level-2 rows, and on level-3 rows it is locked while no level-2
		/// value rows exist. Other rows, and the case with no focused row, are not restricted.
		/// </summary>
		private void repositoryItemCheckEdit2_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			var currentDataRow = (CsvDatasourceRowConfigModel)this.gridViewDatasourceRows.GetFocusedRow();
			if (currentDataRow == null)
			{
				return;
			}
			if (currentDataRow.ImportTable == "FIRMAORGANISATIONSEBENE2")
			{
				e.Cancel = true;
			}
			else if (currentDataRow.ImportTable == "FIRMAORGANISATIONSEBENE3")
			{
				var cou3Exists = this._companyOrganizationvalreZaService.GetValueRowsForLevel("CompanyOrganizationvalreZa2").Count > 0;
				if (!cou3Exists)
				{
					e.Cancel = true;
				}
			}
		}
	}
}
