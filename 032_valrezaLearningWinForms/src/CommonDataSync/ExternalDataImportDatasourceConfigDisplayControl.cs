/*
 * Shows one configured external import datasource as a toolbar plus a grid of its rows, and lets
 * the user edit, delete, test and import it. The constructor stores the display model and builds
 * the designer layout. Initialize then picks the LDAP grid view for LDAP datasources, translates
 * captions, binds the grid to the model's DatasourceRows and subscribes to import progress. Each
 * action branches on the model's DatasourceType among SQL, CSV and LDAP; test and import reload
 * the stored datasource through the datasource service and map it to an import model first.
 * SetEditState, fed by _currentEditState and _editStateTemp, locks the UI during tests and imports
 * and swaps import button columns for progress columns while rows report progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.ImportExport.ExternalDataImport;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;
using valreza.Learning.WinForms.CommonDataSync.Models;
using valreza.Learning.WinForms.Properties;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraEditors.Controls;
using Ninject;

namespace valreza.Learning.WinForms.CommonDataSync
{
    public partial class ExternalDataImportDatasourceConfigDisplayControl : UserControl
    {
        /// <summary>
        /// Static logger for the class; edit and delete log exceptions here before rethrowing them.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(ExternalDataImportDatasourceConfigDisplayControl));

        /// <summary>
        /// Resolved from the Ninject kernel when the instance is created; after Initialize
        /// subscribes, it delivers progress events to SetProgress, and
        /// DeleteExternalDataSourceConfig unsubscribes.
        /// </summary>
        private readonly IExternalDataImportProgressService _progressService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportProgressService>();
        /// <summary>
        /// Sits between _model and the grid; replacing its DataSource after an edit rebinds the
        /// grid to the new model and raises DataSourceChanged, which refreshes the title label.
        /// </summary>
        private readonly BindingSource _bindingSource = new BindingSource();

        /// <summary>
        /// State last applied by SetEditState; starts as Unknown so the first call with InViewState
        /// in Initialize is not skipped by the equality check.
        /// </summary>
        private EditState _currentEditState = EditState.Unknown;
        /// <summary>
        /// State to return to once a test or import ends; handlers save _currentEditState here
        /// before switching, and SetProgress falls back to it when no row has progress left.
        /// </summary>
        private EditState _editStateTemp = EditState.Unknown;
        private readonly IDatasourceService _datasourceService = IoC_Kernel.Kernel.Instance.Get<IDatasourceService>();
        private readonly ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        /// <summary>
        /// Not readonly because OpenExternalDataSourceConfig replaces it with a freshly mapped
        /// model after the config dialog closes.
        /// </summary>
        private DatasourceConfigDisplayModel _model;
        /// <summary>
        /// Must equal the Name of the second view registered in the designer's ViewCollection;
        /// Initialize looks the view up by this string.
        /// </summary>
        private const string LdapGridViewName = "ldapView";

        public ExternalDataImportDatasourceConfigDisplayControl(DatasourceConfigDisplayModel datasource)
        {
            // Checked before InitializeComponent so a null model fails at once rather than later
            // inside Initialize.
            _model = datasource ?? throw new ArgumentNullException(nameof(datasource));
            
            InitializeComponent();
            
            // Must follow InitializeComponent because it touches the designer's columns, views and
            // labels.
            Initialize();
        }

        private void Initialize()
        {
            // Both progress columns start hidden so the import button columns show; SetEditState
            // swaps them in only for InImportState.
            colProgress.Visible = false;
            colLdapProgress.Visible = false;
            // Runs before the design-mode check, so the designer also sees the control in view
            // state.
            SetEditState(EditState.InViewState);
            
            // In the designer or under Visual Studio the method stops here: no title, translation,
            // binding or progress subscription, all of which use IoC services and the model.
            if (DesignMode || DebugTools.IsVisualStudio)
            {
                return;
            }

            lblDisplayname.Text = _model.Title;

            // LDAP datasources use the LDAP view, which shows import target, mapping, import,
            // progress and test columns and is not editable; other types keep defaultView.
            if (_model.DatasourceType == typeof(LdapDatasource))
            {
                xGridDataSourceRows.MainView =
                    xGridDataSourceRows.ViewCollection.First(view => view.Name == LdapGridViewName);
            }

            Translate();
            DataBindControls();
            // Registers SetProgress as this control's callback.
            _progressService.Subscribe(this, SetProgress);
        }

        private void SetProgress(ExternalDataImportProgressEventArgs eventArgs)
        {
            // Events are matched to rows by ObjectId; events for objects not in this control's
            // model are ignored.
            var objectId = eventArgs.ObjectId;

            var datasourceRow = _model.DatasourceRows.FirstOrDefault(row => row.ObjectId == objectId);

            if (datasourceRow == null)
            {
                return;
            }

            datasourceRow.Progress = eventArgs.Progress;

            // While any row has progress above zero the control stays in InImportState, otherwise
            // it returns to the saved state. Example: rows at 0 and 40 keep import state; once the
            // second reports 0 the state saved in _editStateTemp is applied.
            var newEditState = _model.DatasourceRows.Any(row => row.Progress > 0) ? EditState.InImportState : _editStateTemp;

            SetEditState(newEditState);

            // Pumps pending window messages so the grid can repaint the new progress value before
            // the event call returns.
            Application.DoEvents();
        }

        private void SetEditState(EditState editState)
        {
            // Repeated progress events with the same state return here, so columns are not
            // reshuffled on every event.
            if (editState == _currentEditState)
            {
                return;
            }

            // Every change first restores the baseline: panels enabled, both views editable and
            // import columns visible; the switch then adds only what the target state needs.
            panToolBar.Enabled = true;
            panButtonsBottom.Enabled = true;
            defaultView.OptionsBehavior.Editable = true;
            ldapView.OptionsBehavior.Editable = true;

            // Copying VisibleIndex before hiding keeps column order: the restored import column
            // takes the slot the progress column held.
            if (colProgress.Visible)
            {
                colImport.Visible = true;
                colImport.VisibleIndex = colProgress.VisibleIndex;
                colProgress.Visible = false;
            }

            if (colLdapProgress.Visible)
            {
                colLdapImport.Visible = true;
                colLdapImport.VisibleIndex = colLdapProgress.VisibleIndex;
                colLdapProgress.Visible = false;
            }

            switch (editState)
            {
                case EditState.Unknown:
                case EditState.InViewState:
                    break;
                // Import state locks toolbar, bottom buttons and editing, and puts each progress
                // column in its import column's slot.
                case EditState.InImportState:
                    panToolBar.Enabled = false;
                    panButtonsBottom.Enabled = false;
                    defaultView.OptionsBehavior.Editable = false;
                    ldapView.OptionsBehavior.Editable = false;
                    colProgress.Visible = true;
                    colProgress.VisibleIndex = colImport.VisibleIndex;
                    colImport.Visible = false;
                    colLdapProgress.Visible = true;
                    colLdapProgress.VisibleIndex = colLdapImport.VisibleIndex;
                    colLdapImport.Visible = false;
                    break;
                // Test state locks the same controls but keeps the import columns visible.
                case EditState.InTestState:
                    panToolBar.Enabled = false;
                    panButtonsBottom.Enabled = false;
                    defaultView.OptionsBehavior.Editable = false;
                    ldapView.OptionsBehavior.Editable = false;
                    break;
                default:
                    // Any other value throws after the baseline is applied, leaving
                    // _currentEditState unchanged.
                    throw new ArgumentOutOfRangeException(nameof(editState), editState, null);
            }

            _currentEditState = editState;
        }

        #region Initialization
        private void DataBindControls()
        {
            // Attached before DataSource is assigned, so the first assignment also sets the title.
            _bindingSource.DataSourceChanged += BindingSourceOnDataSourceChanged;

            // Suspending binding while DataSource and DataMember are set lets the grid bind once
            // to the DatasourceRows list; ResetCurrentItem then makes bound controls reread the
            // current item.
            _bindingSource.SuspendBinding();
            _bindingSource.DataSource = _model;
            xGridDataSourceRows.DataSource = _bindingSource;
            xGridDataSourceRows.DataMember = nameof(DatasourceConfigDisplayModel.DatasourceRows);
            _bindingSource.ResumeBinding();
            _bindingSource.ResetCurrentItem();
        }

        private void BindingSourceOnDataSourceChanged(object sender, EventArgs e)
        {
            // Runs whenever _bindingSource.DataSource is replaced, including after an edit swaps
            // _model, keeping the toolbar label in step with the model title.
            lblDisplayname.Text = _model.Title;
        }

        private void Translate()
        {
            var fieldSvc = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            btnEdit.Text = _translationService.Translate(valreza.Translation.TranslationKeys.Bearbeiten);
            btnDelete.Text = _translationService.Translate(valreza.Translation.TranslationKeys.Loeschen);
            btnStartImport.Text = _translationService.Translate(valreza.Translation.TranslationKeys.Import);
            btnTestImport.Text = _translationService.Translate(valreza.Translation.TranslationKeys.Test);
            gridColumn1.Caption = _translationService.Translate(TranslationKeys.Zuordnung);
            gridColumn2.Caption = _translationService.Translate(TranslationKeys.Importziel);
            colSourceName.Caption = _translationService.Translate(TranslationKeys.Datenquelle);
            colImportTable.Caption = _translationService.Translate(TranslationKeys.Importziel);
            // The two organisational unit captions come from the field service's display names
            // rather than from translation keys.
            colCompanyOrganizationalUnits2.Caption = fieldSvc.GetField("CompanyOrganizationvalreZa2").DisplayName;
            colCompanyOrganizationalUnits3.Caption = fieldSvc.GetField("CompanyOrganizationvalreZa3").DisplayName;
            colImport.Caption = _translationService.Translate(TranslationKeys.Importieren);
            colProgress.Caption = _translationService.Translate(TranslationKeys.Importieren);
            colTestResult.Caption = _translationService.Translate(TranslationKeys.Test_Ergebnis);

            colLdapImport.Caption = _translationService.Translate(TranslationKeys.Importieren);
            colLdapProgress.Caption = _translationService.Translate(TranslationKeys.Importieren);
            colLdapTestResult.Caption = _translationService.Translate(TranslationKeys.Test_Ergebnis);
        }
        #endregion

        #region Button Events
        private void btnEdit_Click(object sender, EventArgs e)
        {
            OpenExternalDataSourceConfig();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            DeleteExternalDataSourceConfig();
        }

        /// <summary>
        /// Opens the config dialog for the model's datasource type with a config model mapped from
        /// the stored datasource.
        /// </summary>
        private void OpenExternalDataSourceConfig()
        {
            try
            {
                if (_model.DatasourceType == typeof(SqlDatasource))
                {
                    var sqlDataSource = _datasourceService.GetSqlDatasource(_model.Id);
                    var sqlConfigModel = DatasourceMapper.Convert(sqlDataSource);

                    using (var dataSourceConfig = new SqlExternalDataSourceConfig(sqlConfigModel))
                    {
                        dataSourceConfig.StartPosition = FormStartPosition.CenterScreen;
                        // The dialog is modal; whatever it returns, the datasource is reloaded by
                        // Id afterwards and the display model rebuilt, so grid rows and title
                        // reflect what was saved.
                        dataSourceConfig.ShowDialog(this);
                        sqlDataSource = _datasourceService.GetSqlDatasource(_model.Id);
                        _model = DatasourceMapper.ConvertDisplayModel(sqlDataSource);
                        // Binding is suspended while the new model is assigned, then
                        // ResetCurrentItem refreshes bound controls; DataSourceChanged updates the
                        // title.
                        _bindingSource.SuspendBinding();
                        _bindingSource.DataSource = _model;
                        _bindingSource.ResumeBinding();
                        _bindingSource.ResetCurrentItem();
                    }
                }

                if (_model.DatasourceType == typeof(CsvDatasource))
                {
                    var csvDataSource = _datasourceService.GetCsvDatasource(_model.Id);
                    var csvConfigModel = DatasourceMapper.Convert(csvDataSource);

                    using (var dataSourceConfig = new CsvExternalDataSourceConfig(csvConfigModel))
                    {
                        dataSourceConfig.StartPosition = FormStartPosition.CenterScreen;
                        dataSourceConfig.ShowDialog(this);
                        csvDataSource = _datasourceService.GetCsvDatasource(_model.Id);
                        _model = DatasourceMapper.ConvertDisplayModel(csvDataSource);
                        _bindingSource.SuspendBinding();
                        _bindingSource.DataSource = _model;
                        _bindingSource.ResumeBinding();
                        _bindingSource.ResetCurrentItem();
                    }
                }

                if (_model.DatasourceType == typeof(LdapDatasource))
                {
                    var ldapDataSource = _datasourceService.GetLdapDatasource(_model.Id);
                    var ldapConfigModel = DatasourceMapper.Convert(ldapDataSource);

                    using (var dataSourceConfig = new LdapExternalDataSourceConfig(ldapConfigModel))
                    {
                        dataSourceConfig.StartPosition = FormStartPosition.CenterScreen;
                        dataSourceConfig.ShowDialog(this);
                        ldapDataSource = _datasourceService.GetLdapDatasource(_model.Id);
                        _model = DatasourceMapper.ConvertDisplayModel(ldapDataSource);
                        _bindingSource.SuspendBinding();
                        _bindingSource.DataSource = _model;
                        _bindingSource.ResumeBinding();
                        _bindingSource.ResetCurrentItem();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged, then rethrown unchanged to the click handler's caller.
                Log.Error(ex.Message, ex);
                throw;
            }
        }

        private void DeleteExternalDataSourceConfig()
        {
            // Asks for confirmation first; any answer other than Yes returns without deleting.
            var deleteQuestionDialogResult =
                MessageBoxAdapter.Show(
                    this,
                    TranslationKeys.Datenquelle_loeschen_Frage,
                    _translationService.Translate(TranslationKeys.Loeschen),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);

            if (deleteQuestionDialogResult != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // Exactly one delete call runs, chosen by the model's datasource type.
                if (_model.DatasourceType == typeof(SqlDatasource))
                {
                    _datasourceService.DeleteSqlDatasource(_model.Id);
                }

                if (_model.DatasourceType == typeof(CsvDatasource))
                {
                    _datasourceService.DeleteCsvDatasource(_model.Id);
                }

                if (_model.DatasourceType == typeof(LdapDatasource))
                {
                    _datasourceService.DeleteLdapDatasource(_model.Id);
                }

                // After the stored datasource is deleted, the control removes itself from its
                // parent, disposes itself and stops receiving progress events.
                Parent.Controls.Remove(this);
                Dispose(true);
                _progressService.UnSubscribe(this);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                throw;
            }
        }
        #endregion



        private void testButton_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Saves the current state so the finally block can return to it even if the test or
            // the dialog throws.
            _editStateTemp = _currentEditState;
            SetEditState(EditState.InTestState);

            try
            {
                IList<ExternalDataImportTestResult> testResults = new List<ExternalDataImportTestResult>();
                var currentRow = GetCurrentDataRow();

                // A stored TestResult is reused, so later clicks on the same row show the details
                // without running the test again.
                if (currentRow.TestResult == null)
                {
                    var dataLoader = IoC_Kernel.Kernel.Instance.Get<IDataLoader>();

                    if (_model.DatasourceType == typeof(SqlDatasource))
                    {
                        var sqlDataSourceK = _datasourceService.GetSqlDatasource(_model.Id);
                        var sqlD = DatasourceMapper.ConvertImportModel(sqlDataSourceK);
                        // Only import rows whose Id equals the focused row's Id are passed to the
                        // loader.
                        var rows = sqlD.DatasourceRows.Where(row => row.Id == currentRow.Id);
                        testResults = dataLoader.GetTestResult(rows);
                    }

                    if (_model.DatasourceType == typeof(CsvDatasource))
                    {
                        var csvDataSource = _datasourceService.GetCsvDatasource(_model.Id);
                        var sqlModel = DatasourceMapper.ConvertImportModel(csvDataSource);
                        var rows = sqlModel.DatasourceRows.Where(row => row.Id == currentRow.Id);
                        testResults = dataLoader.GetTestResult(rows);
                    }

                    if (_model.DatasourceType == typeof(LdapDatasource))
                    {
                        var ldapDataSource = _datasourceService.GetLdapDatasource(_model.Id);
                        var sqlModel = DatasourceMapper.ConvertImportModel(ldapDataSource);
                        var rows = sqlModel.DatasourceRows.Where(row => row.Id == currentRow.Id);
                        testResults = dataLoader.GetTestResult(rows);
                    }

                    // Stores the first result the loader returns for that selection on the focused
                    // row; UpdateCurrentRow then makes the grid show it.
                    currentRow.TestResult = testResults[0];
                    xGridDataSourceRows.MainView.UpdateCurrentRow();
                }

                // The details dialog shows either the fresh or the stored result.
                using (var testDetails = new TestDetailsDialog(currentRow.TestResult))
                {
                    testDetails.ShowDialog();
                }
            }
            finally
            {
                SetEditState(_editStateTemp);
            }
        }

        private async void btnTestImport_Click(object sender, EventArgs e)
        {
            // Saved locally because TestAll overwrites _editStateTemp with InTestState, the state
            // current when it starts.
            var previousEditState = _currentEditState;
            _editStateTemp = previousEditState;
            SetEditState(EditState.InTestState);

            try
            {
                // Runs TestAll on a thread pool thread; its row writes and grid refresh marshal
                // back to the UI thread.
                await Task.Run(TestAll);
            }
            finally
            {
                // Restores the pre-click state. Without resetting _editStateTemp here the control
                // would stay in test state, since TestAll's own finally re-applies the InTestState
                // it saved.
                _editStateTemp = previousEditState;
                SetEditState(_editStateTemp);
            }
        }

        /// <summary>
        /// Public entry that tests every row of the stored datasource with one loader call.
        /// </summary>
        public void TestAll()
        {
            _editStateTemp = _currentEditState;
            SetEditState(EditState.InTestState);

            try
            {
                var dataLoader = IoC_Kernel.Kernel.Instance.Get<IDataLoader>();
                IList<ExternalDataImportTestResult> testResults = new List<ExternalDataImportTestResult>();

                if (_model.DatasourceType == typeof(SqlDatasource))
                {
                    var sqlDataSource = _datasourceService.GetSqlDatasource(_model.Id);
                    var sqlModel = DatasourceMapper.ConvertImportModel(sqlDataSource);
                    testResults = dataLoader.GetTestResult(sqlModel.DatasourceRows);
                }

                if (_model.DatasourceType == typeof(CsvDatasource))
                {
                    var csvDataSource = _datasourceService.GetCsvDatasource(_model.Id);
                    var sqlModel = DatasourceMapper.ConvertImportModel(csvDataSource);
                    testResults = dataLoader.GetTestResult(sqlModel.DatasourceRows);
                }

                if (_model.DatasourceType == typeof(LdapDatasource))
                {
                    var ldapDataSource = _datasourceService.GetLdapDatasource(_model.Id);
                    var sqlModel = DatasourceMapper.ConvertImportModel(ldapDataSource);
                    testResults = dataLoader.GetTestResult(sqlModel.DatasourceRows);
                }

                // Results are written back by position: result i goes to _model.DatasourceRows[i],
                // e.g. the third result lands on the third grid row, so the loader's result order
                // must match the display rows.
                for (int i = 0; i < testResults.Count; i++)
                {
                    var testResult = testResults[i];
                    SetRowTestResult(i, testResult);
                }

                // Repaints the grid once after all results are stored.
                UpdateGrid();
            }
            finally
            {
                SetEditState(_editStateTemp);
            }
        }

        /// <summary>
        /// Shared by the import button editors of both views.
        /// </summary>
        private void importButton_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Closing any open cell editor in both views commits pending input before the focused
            // row is read.
            defaultView.CloseEditor();
            ldapView.CloseEditor();
            var currentRow = GetCurrentDataRow();
            var externalDataImportService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportService>();

            // Saved so SetProgress can return to this state once every row's progress falls back
            // to zero.
            _editStateTemp = _currentEditState;

            if (_model.DatasourceType == typeof(SqlDatasource))
            {
                var sqlDataSource = _datasourceService.GetSqlDatasource(_model.Id);
                var sqlModel = DatasourceMapper.ConvertImportModel(sqlDataSource);
                // Matched by ObjectId, so every import row sharing the focused row's ObjectId is
                // imported; progress arrives through SetProgress during the call.
                var rows = sqlModel.DatasourceRows.Where(row => row.ObjectId == currentRow.ObjectId).ToList();
                externalDataImportService.ImportExternalData(rows);
            }

            if (_model.DatasourceType == typeof(CsvDatasource))
            {
                var csvDataSource = _datasourceService.GetCsvDatasource(_model.Id);
                var sqlModel = DatasourceMapper.ConvertImportModel(csvDataSource);
                var rows = sqlModel.DatasourceRows.Where(row => row.ObjectId == currentRow.ObjectId).ToList();
                externalDataImportService.ImportExternalData(rows);
            }

            if (_model.DatasourceType == typeof(LdapDatasource))
            {
                var ldapDataSource = _datasourceService.GetLdapDatasource(_model.Id);
                var sqlModel = DatasourceMapper.ConvertImportModel(ldapDataSource);
                var rows = sqlModel.DatasourceRows.Where(row => row.ObjectId == currentRow.ObjectId).ToList();
                externalDataImportService.ImportExternalData(rows);
            }

            // Refreshes the focused row after the import call returns.
            UpdateCurrentGridRow();
        }

        private void SetRowTestResult(int rowIndex, ExternalDataImportTestResult testResult)
        {
            // Calls from other threads are re-run on the UI thread through Invoke, which blocks
            // until done, because the row object is bound to the grid. rowIndex must lie within
            // DatasourceRows.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate
                {
                    SetRowTestResult(rowIndex, testResult);
                });
            }
            else
            {
                _model.DatasourceRows[rowIndex].TestResult = testResult;
            }
        }

        private void UpdateGrid()
        {
            if (InvokeRequired)
            {
                // Same marshaling as SetRowTestResult; Control.Update repaints invalidated areas
                // of the grid.
                Invoke((MethodInvoker)UpdateGrid);
            }
            else
            {
                xGridDataSourceRows.Update();
            }
        }

        private void UpdateCurrentGridRow()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)UpdateCurrentGridRow);
            }
            else
            {
                // Null-conditional access skips the refresh when the grid or its main view is
                // absent.
                xGridDataSourceRows?.MainView?.UpdateCurrentRow();
            }
        }

        private void btnStartImport_Click(object sender, EventArgs e)
        {
            ImportAll();
        }

        /// <summary>
        /// Imports the whole stored datasource in one call, using the same import model
        /// GetImportModel builds.
        /// </summary>
        private void ImportAll()
        {
            _editStateTemp = _currentEditState;
            // Test state locks toolbar, buttons and editing for the duration; progress events can
            // switch to InImportState meanwhile and back to the saved state.
            SetEditState(EditState.InTestState);

            try
            {
                var externalDataImportService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportService>();
                var importModel = GetImportModel();

                externalDataImportService.ImportExternalData(importModel);

                xGridDataSourceRows.Update();
            }
            finally
            {
                // Runs even when the import throws, so the lock is always lifted.
                SetEditState(_editStateTemp);
            }
        }

        /// <summary>
        /// Reloads the stored datasource by the model's Id and maps it to an import model of the
        /// matching type; returns null when DatasourceType is none of SQL, CSV or LDAP.
        /// </summary>
        public IDatasourceImportModel GetImportModel()
        {
            if (_model.DatasourceType == typeof(SqlDatasource))
            {
                var sqlDataSource = _datasourceService.GetSqlDatasource(_model.Id);
                var sqlModel = DatasourceMapper.ConvertImportModel(sqlDataSource);

                return sqlModel;
            }

            if (_model.DatasourceType == typeof(CsvDatasource))
            {
                var csvDataSource = _datasourceService.GetCsvDatasource(_model.Id);
                var sqlModel = DatasourceMapper.ConvertImportModel(csvDataSource);

                return sqlModel;
            }

            if (_model.DatasourceType == typeof(LdapDatasource))
            {
                var ldapDataSource = _datasourceService.GetLdapDatasource(_model.Id);
                var sqlModel = DatasourceMapper.ConvertImportModel(ldapDataSource);

                return sqlModel;
            }

            return null;
        }

        private DatasourceRowConfigDisplayModel GetCurrentDataRow()
        {
            if (this.InvokeRequired)
            {
                // Marshals to the UI thread through Invoke and returns that call's result, so grid
                // state is read only there.
                return (DatasourceRowConfigDisplayModel)Invoke((Func<DatasourceRowConfigDisplayModel>)GetCurrentDataRow);
            }
            else
            {
                // Reads the object behind the focused row handle of whichever view is main; the
                // cast matches the row type DataBindControls binds to the grid.
                return (DatasourceRowConfigDisplayModel)xGridDataSourceRows.MainView.GetRow(xGridDataSourceRows.MainView.FocusedRowHandle);
            }
        }
    }
}
