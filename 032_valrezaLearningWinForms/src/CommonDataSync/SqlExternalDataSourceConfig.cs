/*
 * Edits one SQL data source configuration in place and runs lookups, tests and imports against it.
 * The constructor keeps the caller's model and a clone of it. The clone is the baseline that
 * cancel restores and that save refreshes. Text boxes, numeric fields and the row grid all bind to
 * the model through one BindingSource, so any edit raises model events that switch the form into
 * edit state. The data lookup reads table names from the remote database, matches them against the
 * known import tables, and queues rows missing from the source for deletion on the next save.
 * Tests and imports run on converted copies of the model. Import progress returns through the
 * subscribed progress service, which updates row progress, the status text and the edit state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using static valreza.AF.Presentation.ContentManagementControl;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CompletionV2.WinForm.Controls;
using valreza.ImportExport.ExternalDataImport;
using valreza.ImportExport.Import;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.WinForms.CommonDataSync.Models;
using valreza.Learning.WinForms.Properties;
using valreza.Learning.WinForms.Sql;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraEditors.Controls;
using Ninject;
using valreza.Learning.Core.IServices.ValueLists;
using Action = valreza.AF.Presentation.ContentManagementControl.Action;

namespace valreza.Learning.WinForms.CommonDataSync
{
    public partial class SqlExternalDataSourceConfig : BaseExternalDataSourceConfigForm
    {
        #region Private Fields

        /// <summary>
        /// The single binding source shared by the header controls and the row grid, so both always
        /// show the same model instance.
        /// </summary>
        private readonly BindingSource _bindingSource = new BindingSource();

        /// <summary>
        /// The caller's model, edited directly by bindings and handlers. Save persists it and
        /// cancel overwrites it from the clone.
        /// </summary>
        private readonly SqlDatasourceConfigModel _model;

        /// <summary>
        /// Rows removed by the data lookup. SaveConfig deletes the persisted ones among them, and
        /// save or cancel clears the list.
        /// </summary>
        private readonly List<SqlDatasourceRowConfigModel> _datasourceRowToDelete = new List<SqlDatasourceRowConfigModel>();

        /// <summary>
        /// Snapshot of the last saved or opened state. RejectChanges copies it back into the model,
        /// and SaveConfig replaces it after a successful save.
        /// </summary>
        private SqlDatasourceConfigModel _modelClone;

        /// <summary>
        /// Delivers import progress per row. The form subscribes in Initialize and unsubscribes
        /// when it closes.
        /// </summary>
        private readonly IExternalDataImportProgressService _progressService
            = Kernel.Instance.Get<IExternalDataImportProgressService>();

        private readonly IDatasourceService _datasourceService
            = Kernel.Instance.Get<IDatasourceService>();

        private readonly ITranslationService _translationService
            = Kernel.Instance.Get<ITranslationService>();

        private readonly ICompanyOrganizationvalreZaService _companyOrganizationvalreZaService
            = Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();

        #endregion Private Fields

        #region Constructor

        // ReSharper disable once UnusedMember.Global
        public SqlExternalDataSourceConfig(SqlDatasourceConfigModel datasource)
        {
            // The clone is taken before any binding exists, so it holds the values the caller
            // passed in. This is the state Cancel returns to until the first save.
            _model = datasource ?? throw new ArgumentNullException(nameof(datasource));
            _modelClone = (SqlDatasourceConfigModel)datasource.Clone();
            InitializeComponent();
            Initialize();
        }

        #endregion

        #region Form Methods

        private void Initialize()
        {
            // The progress column starts hidden, so the Import button column is what the user sees
            // until an import runs.
            colProgress.Visible = false;

            // Binding, translation and service subscriptions are skipped when the form is hosted
            // by the designer.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                // Starting in view state leaves Save and Cancel disabled until an edit arrives
                // through the model's change events.
                SetEditState(EditState.InViewState);
                Icon = Resources.ValrezaIcon;
                Translate();
                DataBindControls();
                CmcToolbar.MenuButtonClicked += CmcToolbarOnMenuButtonClicked;
                _progressService.Subscribe(this, SetProgress);
            }
        }

        /// <summary>
        /// Handles one progress report. It stores the value on the matching row, then derives the
        /// overall status and edit state from every row that still reports progress.
        /// </summary>
        private void SetProgress(ExternalDataImportProgressEventArgs eventArgs)
        {
            var rowObjectId = eventArgs.ObjectId;
            var currentRow = _model.DatasourceRows
                .FirstOrDefault(row => row.ObjectId == rowObjectId);

            if (currentRow == null)
            {
                // Reports for rows that are not in this form's model, such as rows of another data
                // source, are ignored.
                return;
            }

            currentRow.Progress = eventArgs.Progress;

            var rowsWithProgress = _model.DatasourceRows
                .Where(row => row.Progress > 0)
                .ToList();

            var hasProgress = rowsWithProgress.Any();

            if (hasProgress)
            {
                // The overall figure is the average over rows with progress above zero. For
                // example, rows at 50, 25 and 25 give 100 / 3 = 33.33, which the int cast
                // truncates to 33.
                var progressSum = rowsWithProgress.Select(row => row.Progress).Sum();
                var progress = 0;

                if (progressSum != null)
                {
                    progress = (int)decimal
                        .Divide(progressSum.Value, rowsWithProgress.Count);
                }

                WriteStatus("Import läuft", progress);
            }
            else
            {
                // Once no row has positive progress, the import counts as finished and the status
                // bar is reset to zero.
                WriteStatus("Import abgeschlossen", 0);
            }

            // While any row is still importing, the form stays locked. Afterwards it returns to
            // EditStateTemp, the state the import button saved before starting.
            var editState = hasProgress
                ? EditState.InImportState
                : EditStateTemp;

            SetEditState(editState);
            // Processes pending window messages so the grid and status bar repaint between
            // progress reports.
            Application.DoEvents();
        }

        /// <summary>
        /// Only Cancel and Save are acted on. Any exception from them is shown to the user instead
        /// of propagating out of the toolbar event.
        /// </summary>
        private void CmcToolbarOnMenuButtonClicked(object sender, MenuButtonClickedEventArgs e)
        {
            try
            {
                if (e.clickedButton == Action.cancel)
                {
                    RejectChanges();
                    return;
                }

                if (e.clickedButton == Action.save)
                {
                    SaveConfig();
                }
            }
            catch (Exception exception)
            {
                MessageBoxAdapter.Show(this,
                    exception.Message,
                    _translationService.Translate(TranslationKeys.Fehler),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Deletions run before the save. Only after the save succeeds are the model, clone and
        /// delete list brought in line, so a failing call leaves the clone and delete list as they
        /// were.
        /// </summary>
        private void SaveConfig()
        {
            var datasource = DatasourceMapper.Convert(_model);

            // Rows with an Id of zero or less were never stored, so they are only dropped from the
            // list. Distinct makes sure each stored Id is deleted at most once.
            var datasourceRowIdsToDelete = _datasourceRowToDelete
                .Where(row => row.Id > 0)
                .Select(row => row.Id)
                .Distinct();

            foreach (var id in datasourceRowIdsToDelete)
            {
                _datasourceService.DeleteSqlDatasourceRow(id);
            }

            _datasourceService.SaveSqlDatasource(datasource);
            // Writes the saved entity back into the bound model, for example so rows created by
            // the save carry their stored values.
            DatasourceMapper.UpdateConfigModel(datasource, _model);
            // The freshly saved state becomes the new baseline for Cancel.
            _modelClone = (SqlDatasourceConfigModel)_model.Clone();
            _datasourceRowToDelete.Clear();
            SetEditState(EditState.InViewState);
        }

        private void RejectChanges()
        {
            // Copies the baseline back into the bound model, and rows queued for deletion are
            // forgotten.
            _model.Import(_modelClone);
            _datasourceRowToDelete.Clear();
            // Setting view state after the import overrides any edit state that change events
            // raised by the restore may have set.
            SetEditState(EditState.InViewState);
        }

        /// <summary>
        /// Wires every header control and the grid to the model through the shared binding source.
        /// </summary>
        private void DataBindControls()
        {
            // Data Binding für Controls
            _bindingSource.SuspendBinding();
            // Binding stays suspended while bindings are added, and is resumed and reset at the
            // end so every control reads its value once.
            _bindingSource.DataSource = _model;
            // Both subscriptions turn any change to the model or its row list into edit state,
            // which enables Save and Cancel.
            _model.PropertyChanged += ModelOnPropertyChanged;
            _model.DatasourceRows.ListChanged += DatasourceRowsOnListChanged;

            // OnPropertyChanged pushes each keystroke into the model immediately, so the toolbar
            // switches to edit state while the user types, not when focus leaves the field.
            txtTitel.DataBindings.Add("Text",
                _bindingSource, "Title",
                false, DataSourceUpdateMode.OnPropertyChanged);

            txtConnectionString.DataBindings.Add("Text",
                _bindingSource, "ConnectionString",
                false, DataSourceUpdateMode.OnPropertyChanged);

            numTimeOut.DataBindings.Add("Value",
                _bindingSource, "CommandTimeoutInSeconds",
                false, DataSourceUpdateMode.OnPropertyChanged);

            txtTablePrefix.DataBindings.Add("Text",
                _bindingSource, "TablePrefix",
                false, DataSourceUpdateMode.OnPropertyChanged);

            txtTableSuffix.DataBindings.Add("Text",
                _bindingSource, "TableSuffix",
                false, DataSourceUpdateMode.OnPropertyChanged);

            chkEnableDifferenceSync.DataBindings.Add("Checked",
                _bindingSource, "EnableDifferenceSync",
                false, DataSourceUpdateMode.OnPropertyChanged);

            numDifferenceSyncOffsetInMinutes.DataBindings.Add("Value",
                _bindingSource, "DifferenceSyncOffsetInMinutes",
                false, DataSourceUpdateMode.OnPropertyChanged);

            numDifferenceSyncAdjustmentInMinutes.DataBindings.Add("Value",
                _bindingSource, "DifferenceSyncAdjustmentInMinutes",
                false, DataSourceUpdateMode.OnPropertyChanged);

            // DataBinding für Grid
            xGridDataSourceRows.DataSource = _bindingSource;
            // The grid uses the same binding source but lists the model's DatasourceRows
            // collection, so row edits land in the same model that is saved.
            xGridDataSourceRows.DataMember = nameof(_model.DatasourceRows);

            _bindingSource.ResumeBinding();
            _bindingSource.ResetCurrentItem();
        }

        /// <summary>
        /// List changes during import or test come from progress and test-result updates, not from
        /// the user, so they must not mark the configuration as changed.
        /// </summary>
        private void DatasourceRowsOnListChanged(object sender, ListChangedEventArgs e)
        {
            if (CurrentEditState == EditState.InImportState
                || CurrentEditState == EditState.InTestState)
            {
                return;
            }

            SetEditState(EditState.InEditState);
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetEditState(EditState.InEditState);
        }

        /// <summary>
        /// Applies one UI state. It first re-enables everything, then disables per state, so no
        /// state has to undo the restrictions of the previous one.
        /// </summary>
        private void SetEditState(EditState editState)
        {
            if (editState == CurrentEditState)
            {
                // Repeating the current state does nothing, which keeps frequent progress and
                // change events cheap.
                return;
            }

            CmcToolbar.Enabled = true;
            panConfig.Enabled = true;
            panMid.Enabled = true;
            panButtonsBottom.Enabled = true;
            panGrid.Enabled = true;

            gridViewDatasourceRows.OptionsBehavior.Editable = true;

            // Import-Spalte wieder anzeigen wenn man Progress-Anzeige geschlossen hat
            if (colProgress.Visible)
            {
                // The Import column takes back the slot the progress column occupied, so the
                // columns keep their order when leaving import state.
                colImport.Visible = true;
                colImport.VisibleIndex = colProgress.VisibleIndex;
                colProgress.Visible = false;
            }

            switch (editState)
            {
                case EditState.Unkonwn:
                    // In the unknown state the whole toolbar is disabled, while the panels stay
                    // enabled.
                    CmcToolbar.Enabled = false;
                    break;

                case EditState.InEditState:
                    // Only Save and Cancel are offered while changes are pending. Copy, Delete and
                    // New stay off in every state.
                    CmcToolbar.CancelEnabled = true;
                    CmcToolbar.CopyEnabled = false;
                    CmcToolbar.DeleteEnabled = false;
                    CmcToolbar.NewEnabled = false;
                    CmcToolbar.SaveEnabled = true;
                    break;

                case EditState.InViewState:
                    CmcToolbar.CancelEnabled = false;
                    CmcToolbar.CopyEnabled = false;
                    CmcToolbar.DeleteEnabled = false;
                    CmcToolbar.NewEnabled = false;
                    CmcToolbar.SaveEnabled = false;
                    break;

                case EditState.InImportState:
                    CmcToolbar.CancelEnabled = false;
                    CmcToolbar.CopyEnabled = false;
                    CmcToolbar.DeleteEnabled = false;
                    CmcToolbar.NewEnabled = false;
                    CmcToolbar.SaveEnabled = false;
                    // Import state locks the configuration, the lookup button, the bottom buttons
                    // and grid editing. The grid panel itself stays enabled, so progress remains
                    // visible.
                    panConfig.Enabled = false;
                    panMid.Enabled = false;
                    panButtonsBottom.Enabled = false;
                    gridViewDatasourceRows.OptionsBehavior.Editable = false;

                    // Import-Spalte durch Progress-Bar-Anzeige ersetzen
                    colProgress.Visible = true;
                    // The progress bar column is shown at the position of the Import column, which
                    // it replaces for the duration of the import.
                    colProgress.VisibleIndex = colImport.VisibleIndex;
                    colImport.Visible = false;

                    break;

                case EditState.InTestState:
                    CmcToolbar.CancelEnabled = false;
                    CmcToolbar.CopyEnabled = false;
                    CmcToolbar.DeleteEnabled = false;
                    CmcToolbar.NewEnabled = false;
                    CmcToolbar.SaveEnabled = false;
                    // Test state locks the same areas as import state but keeps the Import column.
                    panConfig.Enabled = false;
                    panMid.Enabled = false;
                    panButtonsBottom.Enabled = false;
                    gridViewDatasourceRows.OptionsBehavior.Editable = false;
                    break;

                default:
                    // Values not handled above are rejected before CurrentEditState is changed.
                    throw new ArgumentOutOfRangeException(nameof(editState), editState, null);
            }

            // The state is recorded last, so a rejected state leaves the previous one in place.
            CurrentEditState = editState;
        }

        /// <summary>
        /// The title, buttons and most captions come from translation keys. The two
        /// organisation-level captions use the display names of the configured fields.
        /// </summary>
        private void Translate()
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();

            Text = _translationService.Translate(TranslationKeys.SqlDatenquelle);

            _translationService.Translate(lblTitel);
            _translationService.Translate(lblConnectionString);
            _translationService.Translate(lblTimeOut);
            _translationService.Translate(lblTablePrefix);
            _translationService.Translate(lblTablePostfix);
            _translationService.Translate(lblEnableDifferenceSync);
            _translationService.Translate(lblDifferenceSyncOffsetInMinutes);
            _translationService.Translate(lblDifferenceSyncAdjustmentInMinutes);

            btnLookupImportData.Text = _translationService.Translate(TranslationKeys.Daten_suchen);
            btnStartImport.Text = _translationService.Translate(TranslationKeys.Import);
            btnTestImport.Text = _translationService.Translate(TranslationKeys.Test);

            colSourceName.Caption = _translationService.Translate(TranslationKeys.Datenquelle);
            colImportTable.Caption = _translationService.Translate(TranslationKeys.Importziel);
            colCompanyOrganizationalUnits2.Caption = fieldService.GetField("CompanyOrganizationvalreZa2").DisplayName;
            colCompanyOrganizationalUnits3.Caption = fieldService.GetField("CompanyOrganizationvalreZa3").DisplayName;
            colImport.Caption = _translationService.Translate(TranslationKeys.Importieren);
            colProgress.Caption = _translationService.Translate(TranslationKeys.Importieren);
            colTestResult.Caption = _translationService.Translate(TranslationKeys.Test_Ergebnis);
        }

        private void SqlExternalDataSourceConfig_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Without this, progress reports would keep arriving at a closed form.
            _progressService.UnSubscribe(this);
        }

        /// <summary>
        /// Opens a multi-select search for level-2 organisation units on the focused row and stores
        /// the chosen value rows on it.
        /// </summary>
        private void editButtonCou2_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            var currentRow = (SqlDatasourceRowConfigModel)gridViewDatasourceRows.GetFocusedRow();

            if (currentRow == null)
            {
                return;
            }

            // A row is assigned either to level-2 units, to level-3 units, or globally. The
            // level-2 picker stays closed once level-3 units are set or the row is global.
            if (currentRow.CompanyOrganizationalUnits3ValueRows.Count > 0
                || currentRow.Cou3IsGlobal)
            {
                return;
            }

            var fieldService = Kernel.Instance.Get<IFieldService>();
            var field = fieldService.TryGetFieldByInternalName("CompanyOrganizationvalreZa2");

            if (field == null)
            {
                return;
            }

            List<int> groupIdList = null;
            var multiSelectContainer = new MultiSelectContainer();

            // Units already assigned to the row are pre-selected in the search dialog by their
            // Key.
            foreach (var valueRow in currentRow.CompanyOrganizationalUnits2ValueRows)
            {
                multiSelectContainer.Add(
                    new MultipleKey().SetKeyValue("Key", valueRow.Key),
                    String.Empty);
            }

            // The helper fills groupIdList through the ref parameter, and the search form receives
            // that list.
            IDatabaseSearchCacheList databaseSearchCache = new DatabaseSearchCacheHelper().GetDatabaseSearchCache(field, ref groupIdList, 0);
            var searchForm = DatabaseSearchFormWithGridMultiSelect.Create(
                databaseSearchCache, null, groupIdList, null, false,
                multiSelectContainer, null);

            var result = searchForm.ShowDialog();

            switch (result)
            {
                // Only None and OK accept the selection. Cancel or any other result leaves the row
                // unchanged.
                case DialogResult.None:
                case DialogResult.OK:
                    break;

                default:
                    return;
            }

            currentRow.CompanyOrganizationalUnits2ValueRows
                = searchForm.GetSelectedValueRows();

            // Ends the cell editor so the grid shows the new assignment right away.
            gridViewDatasourceRows.CloseEditor();
        }

        /// <summary>
        /// Mirrors the level-2 handler for level-3 units. It stays closed when level-2 units are
        /// set or the row is global.
        /// </summary>
        private void buttonEditCou3_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            var currentRow = (SqlDatasourceRowConfigModel)gridViewDatasourceRows.GetFocusedRow();

            if (currentRow == null)
            {
                return;
            }

            if (currentRow.CompanyOrganizationalUnits2ValueRows.Count > 0
                || currentRow.Cou3IsGlobal)
            {
                return;
            }

            var fieldService = Kernel.Instance.Get<IFieldService>();
            var field = fieldService.TryGetFieldByInternalName("CompanyOrganizationvalreZa3");

            if (field == null)
            {
                return;
            }

            List<int> groupIdList = null;
            var multiSelectContainer = new MultiSelectContainer();

            foreach (var valueRow in currentRow.CompanyOrganizationalUnits3ValueRows)
            {
                multiSelectContainer.Add(
                    new MultipleKey().SetKeyValue("Key", valueRow.Key),
                    String.Empty);
            }

            IDatabaseSearchCacheList databaseSearchCache = new DatabaseSearchCacheHelper().GetDatabaseSearchCache(field, ref groupIdList, 0);
            var searchForm = DatabaseSearchFormWithGridMultiSelect.Create(
                databaseSearchCache, null, groupIdList, null, false,
                multiSelectContainer, null);

            var result = searchForm.ShowDialog();

            switch (result)
            {
                case DialogResult.None:
                case DialogResult.OK:
                    break;

                default:
                    return;
            }

            currentRow.CompanyOrganizationalUnits3ValueRows
                = searchForm.GetSelectedValueRows();

            gridViewDatasourceRows.CloseEditor();
        }

        /// <summary>
        /// Reads all source names from the remote database and matches them with the known import
        /// tables. Matching sources become rows or are marked as present, and rows whose source has
        /// disappeared are queued for deletion.
        /// </summary>
        private void btnLookupImportData_Click(object sender, EventArgs e)
        {
            var externalTableNames = new List<string>();

            try
            {
                var datasourceImportModel = DatasourceMapper.ConvertImportModel(_model);
                var remoteObjectRepository
                    = new RemoteSqlRepositoryFactory().CreateRemoteObjectRepository(datasourceImportModel);
                // If the connection fails, the message box is shown and the lookup stops without
                // changing any row.
                externalTableNames = remoteObjectRepository.GetAllImportSourceNames();
            }
            catch
            {
                // If reading the source names fails, the message box is shown and the lookup stops
                // before any row is touched.
                MessageBoxAdapter.Show(this,
                    _translationService.Translate(TranslationKeys.Zugriff_auf_Datenbank_nicht_möglich),
                    _translationService.Translate(TranslationKeys.Fehler),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            var importTableNames
                = TableViewOrFileNames.GetImportTableNames();

            var fieldService = Kernel.Instance.Get<IFieldService>();

            // Fields named UserDefined… that have value lists add their own import table. For
            // example, UserDefined5 adds BENUTZERDEFINIERT followed by 5.
            var userDefinedFields
                = fieldService.GetFields().Where(c =>
                    c.InternalName.StartsWith("UserDefined")).ToList();

            foreach (var field in userDefinedFields)
            {
                if (field.ValueLists.Count == 0)
                {
                    continue;
                }

                var suffix = field.InternalName.Replace("UserDefined", "");
                importTableNames.Add($"{TableViewOrFileNames.BENUTZERDEFINIERT}{suffix}");
            }

            // Every row is first marked as missing. Only sources found below mark their row as
            // available again.
            _model.ResetIsAvailableInSource();

            foreach (var sourceName in externalTableNames)
            {
                foreach (var tableName in importTableNames)
                {
                    // The match is a case-insensitive substring test, so a source named
                    // import_person_data matches the table name PERSON.
                    if (sourceName.ToLower().Contains(tableName.ToLower()))
                    {
                        // Existing rows are found by their full source name, ignoring case. When a
                        // source matches several table names, the first match creates the row and
                        // later matches only find it again, so the row keeps the first matching
                        // table in list order.
                        var existingRow = _model.DatasourceRows.FirstOrDefault((row) =>
                            row.SourceName.Equals(sourceName, StringComparison.CurrentCultureIgnoreCase));

                        if (existingRow != null)
                        {
                            existingRow.IsAvailableInSource = true;
                        }
                        else
                        {
                            var newRow = new SqlDatasourceRowConfigModel()
                            {
                                SourceName = sourceName,
                                ImportTable = tableName,
                                IsAvailableInSource = true
                            };

                            // New level-2 rows start global. New level-3 rows start global only
                            // when no level-2 value rows exist yet.
                            if (tableName == "FIRMAORGANISATIONSEBENE2")
                            {
                                newRow.Cou3IsGlobal = true;
                            }
                            else if (tableName == "FIRMAORGANISATIONSEBENE3")
                            {
                                var level2ValueRows = _companyOrganizationvalreZaService.GetValueRowsForLevel("CompanyOrganizationvalreZa2");

                                if (level2ValueRows.Count == 0)
                                {
                                    newRow.Cou3IsGlobal = true;
                                }
                            }

                            _model.DatasourceRows.Add(newRow);
                        }
                    }
                }
            }

            // Rows whose source was not found are queued for deletion and removed from the bound
            // list. Only SaveConfig deletes them in storage, and Cancel brings them back.
            _datasourceRowToDelete.AddRange(_model.DatasourceRows
                .Where(row => !row.IsAvailableInSource)
                .ToList());

            foreach (var row in _datasourceRowToDelete)
            {
                _model.DatasourceRows.Remove(row);
            }

            xGridDataSourceRows.RefreshDataSource();
        }

        /// <summary>
        /// Tests only the focused row's source. The test state locks the form while it runs, and
        /// the previous state is always restored in finally.
        /// </summary>
        private void testButton_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            EditStateTemp = CurrentEditState;
            SetEditState(EditState.InTestState);

            try
            {
                var currentDataRow = (SqlDatasourceRowConfigModel)gridViewDatasourceRows.GetFocusedRow();
                var dataLoader = Kernel.Instance.Get<IDataLoader>();
                var datasource = DatasourceMapper.ConvertImportModel(_model);

                // Rows are selected by source name in a converted copy of the model, so the test
                // never changes the bound model.
                var importModels = datasource.DatasourceRows
                    .Where(row => row.SourceName == currentDataRow.SourceName);

                var testResults = dataLoader.GetTestResult(importModels);
                // Only the first result is used and shown in the details dialog.
                var testResult = testResults[0];

                if (testResult != null)
                {
                    currentDataRow.TestResult = testResult;

                    // Closing the editor makes the new test result visible in the focused cell.
                    gridViewDatasourceRows.CloseEditor();

                    using (var details = new TestDetailsDialog(testResult))
                    {
                        details.ShowDialog();
                    }
                }
            }
            finally
            {
                SetEditState(EditStateTemp);
            }
        }

        /// <summary>
        /// Tests every row and writes each result back onto the model row with the same index.
        /// </summary>
        private void btnTestImport_Click(object sender, EventArgs e)
        {
            EditStateTemp = CurrentEditState;
            SetEditState(EditState.InTestState);

            try
            {
                var dataLoader = Kernel.Instance.Get<IDataLoader>();
                var datasource = DatasourceMapper.ConvertImportModel(_model);
                var testResults = dataLoader.GetTestResult(datasource.DatasourceRows);

                // Writing back by position relies on the converted rows and their results keeping
                // the model's row order.
                for (int i = 0; i < testResults.Count; i++)
                {
                    var testResult = testResults[i];
                    _model.DatasourceRows[i].TestResult = testResult;
                }

                xGridDataSourceRows.Update();
            }
            finally
            {
                SetEditState(EditStateTemp);
            }
        }

        /// <summary>
        /// Starts an import for the focused row only. Progress then arrives through SetProgress,
        /// which locks the form while the row reports progress.
        /// </summary>
        private void importButton_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Closing the editor first commits pending cell edits, so the row read below carries
            // the current values.
            gridViewDatasourceRows.CloseEditor();

            var currentDataRow = (SqlDatasourceRowConfigModel)gridViewDatasourceRows.GetFocusedRow();

            // Inactive rows are refused with a message that the organisation level has to be
            // configured.
            if (!currentDataRow.IsActive)
            {
                MessageBoxAdapter.Show(this,
                    _translationService.Translate(TranslationKeys.Organisationsebene_muss_konfiguriert_werden),
                    _translationService.Translate(TranslationKeys.Achtung),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            // Saved so SetProgress can return to this state when the import reports completion.
            EditStateTemp = CurrentEditState;

            // Import via ImportService
            var importService = Kernel.Instance.Get<IExternalDataImportService>();

            // Create a model just with the current row
            var datasource = DatasourceMapper.ConvertImportModel(_model);
            var dataRows = datasource.DatasourceRows
                .Where(row => row.ObjectId == currentDataRow.ObjectId)
                .ToList();

            importService.ImportExternalData(dataRows, null, false);
        }

        /// <summary>
        /// Imports all active rows. An empty row list does nothing.
        /// </summary>
        private void btnStartImport_Click(object sender, EventArgs e)
        {
            gridViewDatasourceRows.CloseEditor();

            if (_model.DatasourceRows.Count == 0)
            {
                return;
            }

            EditStateTemp = CurrentEditState;

            // Don't start import for non activated rows
            var modelClone = (SqlDatasourceConfigModel)_model.Clone();
            var datasourceRowsToRemove = modelClone.DatasourceRows
                .Where(row => !row.IsActive)
                .ToList();

            foreach (var row in datasourceRowsToRemove)
            {
                modelClone.DatasourceRows.Remove(row);
            }

            // When no row remains active, the user gets the same warning as for a single inactive
            // row and no import starts.
            if (modelClone.DatasourceRows.Count == 0)
            {
                // User hasn't activated any datasource-rows for import
                MessageBoxAdapter.Show(this,
                    _translationService.Translate(TranslationKeys.Organisationsebene_muss_konfiguriert_werden),
                    _translationService.Translate(TranslationKeys.Achtung),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            // Import via ImportService
            var importService = Kernel.Instance.Get<IExternalDataImportService>();
            var datasource = DatasourceMapper.ConvertImportModel(modelClone);
            importService.ImportExternalData(datasource.DatasourceRows, null, false);
        }

        /// <summary>
        /// Ending the editor on every toggle commits the Global flag immediately instead of when
        /// the cell loses focus.
        /// </summary>
        private void repositoryItemCheckEdit2_CheckedChanged(object sender, EventArgs e)
        {
            gridViewDatasourceRows.CloseEditor();
        }

        /// <summary>
        /// Blocks changes to the Global flag that the organisation rules forbid. The cancel applies
        /// to both checking and unchecking.
        /// </summary>
        private void repositoryItemCheckEdit2_EditValueChanging(object sender, ChangingEventArgs e)
        {
            var currentDataRow = (SqlDatasourceRowConfigModel)gridViewDatasourceRows.GetFocusedRow();

            if (currentDataRow == null)
            {
                return;
            }

            if (currentDataRow.ImportTable == "FIRMAORGANISATIONSEBENE2")
            {
                // Level2 must always be assigned to a client and can't be global
                e.Cancel = true;
            }
            else if (currentDataRow.ImportTable == "FIRMAORGANISATIONSEBENE3")
            {
                // With no level-2 value rows at all, a level-3 row must stay global, so the change
                // is refused.
                var level2ValueRows = _companyOrganizationvalreZaService.GetValueRowsForLevel("CompanyOrganizationvalreZa2");

                if (level2ValueRows.Count == 0)
                {
                    // If level2 is global then level3 also must be global
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Opens the connection string editor with the current text. Only OK writes the result
        /// back, and the text binding then pushes it into the model, which switches to edit state.
        /// </summary>
        private void btnEditConnectionString_Click(object sender, EventArgs e)
        {
            using (var dlg = new FrmSqlConnectionStringEdit(txtConnectionString.Text))
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                var result = dlg.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    txtConnectionString.Text = dlg.ConnectionString;
                }
            }
        }

        #endregion
    }
}
