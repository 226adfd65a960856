/*
 * Edits one LDAP data source: the connection fields are bound to a shared model, and a DevExpress
 * grid lists that model's rows, each with mapping, test and import buttons. Edits go straight into
 * the live `_model` through `_bindingSource`. A clone taken at load and after each save lets
 * Cancel restore the last state. `SetEditState` is the single place that enables or locks the
 * toolbar, panels and grid. The test and import handlers store the current state in
 * `EditStateTemp` so it can be restored later. Import progress arrives through `_progressService`
 * and drives both the import lock and the status line, until `FormClosed` unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.ImportExport.ExternalDataImport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;
using valreza.Learning.WinForms.CommonDataSync.Models;
using valreza.Translation;
using System.DirectoryServices.Protocols;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using valreza.AF.Common;
using valreza.Learning.WinForms.Properties;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.WinForms.CommonDataSync
{
    public partial class LdapExternalDataSourceConfig : BaseExternalDataSourceConfigForm
    {
        /// <summary>
        /// Both tags are compared with `e.Button.Tag` in `ButtonEditMapping_ButtonClick` and set as
        /// the `Tag` of the two mapping buttons in `InitializeComponent`. They must stay constants
        /// because they are used as `switch` case labels.
        /// </summary>
        private const string ButtonDeleteMappingTag = "deleteMapping";
        private const string ButtonEditMappingTag = "editMapping";
        /// <summary>
        /// Live instance bound to every control and the grid; user edits change it immediately,
        /// with no separate apply step.
        /// </summary>
        private readonly LdapDatasourceConfigModel _model;
        /// <summary>
        /// Services are resolved from the Ninject kernel while fields initialize, which happens
        /// before the constructor body and `InitializeComponent` run.
        /// </summary>
        private readonly IExternalDataImportProgressService _progressService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportProgressService>();
        private readonly IDatasourceService _datasourceService = IoC_Kernel.Kernel.Instance.Get<IDatasourceService>();
        private readonly ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        /// <summary>
        /// One binding source serves both the master fields and the grid, which reaches the detail
        /// rows through its `DataMember`.
        /// </summary>
        private readonly BindingSource _bindingSource = new BindingSource();
        /// <summary>
        /// Snapshot of the last loaded or saved state, used by `RejectChanges` to restore `_model`;
        /// it is replaced after every successful save.
        /// </summary>
        private LdapDatasourceConfigModel _modelClone;
        private GridColumn colBaseDn;
        private GridColumn colFilter;
        private Panel panMid;
        private Panel panConfig;
        private RepositoryItemButtonEdit testButton;
        private RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private DevExpress.XtraGrid.GridControl xGridDataSourceRows;
        private RepositoryItemButtonEdit editButttonImport;
        private Panel panGrid;
        private DevExpress.XtraEditors.SimpleButton btnTestImport;
        private DevExpress.XtraEditors.SimpleButton btnStartImport;
        private Panel panButtonsBottom;
        private Label lblLdapBindPassword;
        private ComboBox cboProtocolVersion;
        private DevExpress.XtraEditors.CheckEdit chkUseSsl;
        private Label lblLdapUseSsl;
        private TextBox txtBindDn;
        private Label lblLdapBindDn;
        private TextBox txtBindPassword;
        private Label lblLdapProtocolVersion;
        private Label lblLdapAuthType;
        private Label lblLdapPort;
        private TextBox txtTitel;
        private Label lblTitel;
        private TextBox txtServerName;
        private Label lblLdapServerName;
        private DevExpress.XtraEditors.CheckEdit chkTrustAllCertificates;
        private Label lblLdapTrustAllCertificates;
        private NumericUpDown numServerPort;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewDatasourceRows;
        private GridColumn colImportTable;
        private GridColumn colCou3IsGlobal;
        private GridColumn colImport;
        private GridColumn colTestResult;
        private GridColumn colMapping;
        private RepositoryItemButtonEdit ButtonEditMapping;
        private ComboBox cboAuthType;
        private RepositoryItemProgressBar importProgress;
        private GridColumn colProgress;

        public LdapExternalDataSourceConfig(LdapDatasourceConfigModel datasource)
        {
            // A null model is rejected at once, because cloning, binding and every handler
            // dereference it.
            _model = datasource ?? throw new ArgumentNullException(nameof(datasource));
            // The snapshot is cloned before any binding exists, so it holds the incoming values
            // untouched by control initialization.
            _modelClone = (LdapDatasourceConfigModel)datasource.Clone();

            InitializeComponent();
            // In the designer or under Visual Studio tooling, the form only builds its controls;
            // it binds no data and subscribes to no services.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Initialize();
                Translate();
            }
        }
        private void Initialize()
        {
            // The progress column starts hidden so only the import button column shows;
            // `SetEditState` swaps the two only when entering or leaving import state.
            colProgress.Visible = false;
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                // View state is applied before `DataBindControls` attaches the model change
                // handlers, so the form opens with Save and Cancel disabled.
                SetEditState(EditState.InViewState);

                Icon = Resources.ValrezaIcon;

                Translate();

                // The combo lists and their `ValueMember` must exist before `DataBindControls`
                // adds the `SelectedValue` bindings, or the model values could not be matched to
                // items.
                FillCbo();

                DataBindControls();

                CmcToolbar.MenuButtonClicked += CmcToolbarOnMenuButtonClicked;

                // From here on, progress events call `SetProgress`; the subscription is released
                // in `LdapExternalDataSourceConfig_FormClosed`.
                _progressService.Subscribe(this, SetProgress);
            }
        }

        /// <summary>
        /// Applies one progress event to its row and recomputes the overall state. Events whose
        /// `ObjectId` matches no row of this model are ignored.
        /// </summary>
        private void SetProgress(ExternalDataImportProgressEventArgs eventArgs)
        {
            var objectId = eventArgs.ObjectId;

            var row = _model.DatasourceRows.FirstOrDefault(row => row.ObjectId == objectId);
            if (row == null)
            {
                return;
            }

            row.Progress = eventArgs.Progress;

            // Only rows with progress above zero count as running; rows that are null or 0 are
            // left out of the average.
            var list = _model.DatasourceRows.Where(row => row.Progress != null && row.Progress > 0).ToList();

            bool importRunning = list.Any();
            if (importRunning)
            {
                var sum = list.Select(row => row.Progress).Sum();
                var value = 0;

                if (sum != null)
                {
                    // Averages progress over the running rows and truncates the result toward
                    // zero. For example, rows at 40 and 81 give 121 / 2 = 60.5, which is written
                    // as 60.
                    value = (int)decimal.Divide((decimal)sum.Value, list.Count);
                }

                WriteStatus("Import läuft", value);
            }
            else
            {
                // Once no row has progress above zero, completion is reported with 0 and the state
                // falls back to `EditStateTemp`, which the import click handlers stored.
                WriteStatus("Import abgeschlossen", 0);
            }

            var editState = importRunning ? EditState.InImportState : EditStateTemp;
            SetEditState(editState);

            // Processes pending window messages so the grid and status text redraw before this
            // handler returns.
            Application.DoEvents();
        }

        /// <summary>
        /// Both lists are bound by property name, so the strings "ValueMember" and "DisplayMember"
        /// must match the nested entry classes below. Protocol versions offered are 2 and 3; auth
        /// types are shown by their enum names.
        /// </summary>
        private void FillCbo()
        {
            var lstProtocols = new List<LdapProtocolVersionEntry>
            {
                new LdapProtocolVersionEntry {DisplayMember = "2", ValueMember = 2},
                new LdapProtocolVersionEntry {DisplayMember = "3", ValueMember = 3}
            };
            this.cboProtocolVersion.DataSource = lstProtocols;
            this.cboProtocolVersion.ValueMember = "ValueMember";
            this.cboProtocolVersion.DisplayMember = "DisplayMember";


            var lstAuth = new List<LdapAuthTypeEntry>
            {
                new LdapAuthTypeEntry {DisplayMember = AuthType.Anonymous.ToString(), ValueMember = AuthType.Anonymous},
                new LdapAuthTypeEntry {DisplayMember = AuthType.Basic.ToString(), ValueMember = AuthType.Basic},
                new LdapAuthTypeEntry {DisplayMember = AuthType.Digest.ToString(), ValueMember = AuthType.Digest},
                new LdapAuthTypeEntry {DisplayMember = AuthType.Dpa.ToString(), ValueMember = AuthType.Dpa},
                new LdapAuthTypeEntry {DisplayMember = AuthType.External.ToString(), ValueMember = AuthType.External},
                new LdapAuthTypeEntry {DisplayMember = AuthType.Kerberos.ToString(), ValueMember = AuthType.Kerberos},
                new LdapAuthTypeEntry {DisplayMember = AuthType.Msn.ToString(), ValueMember = AuthType.Msn},
                new LdapAuthTypeEntry {DisplayMember = AuthType.Ntlm.ToString(), ValueMember = AuthType.Ntlm},
                new LdapAuthTypeEntry {DisplayMember = AuthType.Negotiate.ToString(), ValueMember = AuthType.Negotiate},
                new LdapAuthTypeEntry {DisplayMember = AuthType.Sicily.ToString(), ValueMember = AuthType.Sicily}
            };

            this.cboAuthType.DataSource = lstAuth;
            this.cboAuthType.ValueMember = "ValueMember";
            this.cboAuthType.DisplayMember = "DisplayMember";
        }

        /// <summary>
        /// Binding is suspended while the bindings are attached. It is then resumed and the current
        /// item is reset so every control reads its value from `_model` once.
        /// </summary>
        private void DataBindControls()
        {
            this._bindingSource.SuspendBinding();
            this._bindingSource.DataSource = this._model;

            // These subscriptions turn any model or row change into edit state; see the two
            // handlers below.
            this._model.PropertyChanged += ModelOnPropertyChanged;
            this._model.DatasourceRows.ListChanged += DatasourceRowsOnListChanged;

            // Master
            txtTitel.DataBindings.Add(
                new Binding("Text", _bindingSource, "Title", false, DataSourceUpdateMode.OnPropertyChanged));
            txtServerName.DataBindings.Add(
                new Binding("Text", _bindingSource, "ServerName", false, DataSourceUpdateMode.OnPropertyChanged));
            numServerPort.DataBindings.Add(
                new Binding("Value", _bindingSource, "ServerPort", false, DataSourceUpdateMode.OnPropertyChanged));
            chkUseSsl.DataBindings.Add(
                new Binding("Checked", _bindingSource, "UseSsl", false, DataSourceUpdateMode.OnPropertyChanged));
            cboAuthType.DataBindings.Add(
                new Binding("SelectedValue", _bindingSource, "AuthType", false, DataSourceUpdateMode.OnPropertyChanged));
            chkTrustAllCertificates.DataBindings.Add(
                new Binding("Checked", _bindingSource, "TrustAllCertificates", false, DataSourceUpdateMode.OnPropertyChanged));
            cboProtocolVersion.DataBindings.Add(
                new Binding("SelectedValue", _bindingSource, "ProtocolVersion", false, DataSourceUpdateMode.OnPropertyChanged));

            txtBindDn.DataBindings.Add(
                new Binding("Text", _bindingSource, "BindDn", false, DataSourceUpdateMode.OnPropertyChanged));
            txtBindPassword.DataBindings.Add(
                new Binding("Text", _bindingSource, "BindPassword", false, DataSourceUpdateMode.OnPropertyChanged));

            // Detail
            xGridDataSourceRows.DataSource = _bindingSource;
            // The grid shows the `DatasourceRows` list of the bound model, the detail side of the
            // same binding source.
            xGridDataSourceRows.DataMember = "DatasourceRows";

            this._bindingSource.ResumeBinding();
            this._bindingSource.ResetCurrentItem();
        }

        /// <summary>
        /// Rows are also changed by progress and test results; while importing or testing, those
        /// changes must not mark the configuration as edited.
        /// </summary>
        private void DatasourceRowsOnListChanged(object sender, ListChangedEventArgs e)
        {
            if (CurrentEditState == EditState.InImportState || CurrentEditState == EditState.InTestState)
            {
                return;
            }

            SetEditState(EditState.InEditState);
        }

        /// <summary>
        /// Any master property change enables Save and Cancel, whatever the current state.
        /// </summary>
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetEditState(EditState.InEditState);
        }

        /// <summary>
        /// Only Cancel and Save are handled; other toolbar actions are ignored. Any exception from
        /// either path is shown in a message box with a translated error title.
        /// </summary>
        private void CmcToolbarOnMenuButtonClicked(object sender, AF.Presentation.ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            try
            {
                if (e.clickedButton == AF.Presentation.ContentManagementControl.Action.cancel)
                {
                    RejectChanges();
                    return;
                }

                if (e.clickedButton == AF.Presentation.ContentManagementControl.Action.save)
                {
                    SaveConfig();
                }
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show(this, ex.Message, _translationService.Translate(TranslationKeys.Fehler),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Stops progress callbacks from reaching a closed form.
        /// </summary>
        private void LdapExternalDataSourceConfig_FormClosed(object sender, FormClosedEventArgs e)
        {
            _progressService.UnSubscribe(this);
        }

        /// <summary>
        /// Maps the model to a data source entity, saves it, and copies the saved entity back into
        /// the model. Only then is the snapshot taken, so it matches what was stored; if saving
        /// throws, model, snapshot and state stay as they were.
        /// </summary>
        private void SaveConfig()
        {
            var _datasource = DatasourceMapper.Convert(_model);
            _datasourceService.SaveLdapDatasource(_datasource);

            DatasourceMapper.UpdateConfigModel(_datasource, _model);

            _modelClone = (LdapDatasourceConfigModel)_model.Clone();

            SetEditState(EditState.InViewState);
        }

        /// <summary>
        /// `Import` copies the snapshot into the existing bound instance, so bindings stay
        /// attached. View state is set afterwards because the copied values may raise change events
        /// that switch to edit state.
        /// </summary>
        private void RejectChanges()
        {
            _model.Import(_modelClone);
            SetEditState(EditState.InViewState);
        }

        /// <summary>
        /// Setting the current state again is a no-op. Otherwise everything is first re-enabled and
        /// the progress column is swapped back, then the chosen state applies its own restrictions.
        /// `CurrentEditState` is updated last, so the early return compares against the last state
        /// actually applied.
        /// </summary>
        private void SetEditState(EditState editState)
        {
            if (editState == this.CurrentEditState)
            {
                return;
            }

            CmcToolbar.Enabled = true;
            panConfig.Enabled = true;
            panMid.Enabled = true;
            panButtonsBottom.Enabled = true;
            panGrid.Enabled = true;

            this.gridViewDatasourceRows.OptionsBehavior.Editable = true;

            if (colProgress.Visible)
            {
                colImport.Visible = true;
                // The import column takes back the slot the progress column held. For example,
                // index 5 goes to progress on entering import state and returns to import on
                // leaving it.
                colImport.VisibleIndex = colProgress.VisibleIndex;
                colProgress.Visible = false;
            }

            switch (editState)
            {
                case EditState.Unkonwn:
                    // Unknown state disables the whole toolbar but leaves panels and grid enabled.
                    CmcToolbar.Enabled = false;
                    break;
                case EditState.InEditState:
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

                    // init importstate
                    panConfig.Enabled = false;
                    panMid.Enabled = false;
                    panButtonsBottom.Enabled = false;

                    this.gridViewDatasourceRows.OptionsBehavior.Editable = false;

                    colProgress.Visible = true;
                    colProgress.VisibleIndex = colImport.VisibleIndex;
                    colImport.Visible = false;
                    break;
                case EditState.InTestState:
                    CmcToolbar.CancelEnabled = false;
                    CmcToolbar.CopyEnabled = false;
                    CmcToolbar.DeleteEnabled = false;
                    CmcToolbar.NewEnabled = false;
                    CmcToolbar.SaveEnabled = false;

                    // init testState
                    panConfig.Enabled = false;
                    panMid.Enabled = false;
                    panButtonsBottom.Enabled = false;

                    this.gridViewDatasourceRows.OptionsBehavior.Editable = false;
                    break;
                default:
                    // Any value outside the five handled states throws, leaving the previous state
                    // in place.
                    throw new ArgumentOutOfRangeException(nameof(editState), editState, null);
            }

            this.CurrentEditState = editState;
        }

        private void Translate()
        {
            this.Text = _translationService.Translate(TranslationKeys.LdapDatenquelle);
            this.btnStartImport.Text = _translationService.Translate(TranslationKeys.Import);
            this.btnTestImport.Text = _translationService.Translate(TranslationKeys.Test);

            colImportTable.Caption = _translationService.Translate(TranslationKeys.Importziel);
            this.colMapping.Caption = _translationService.Translate(TranslationKeys.Zuordnung);
            this.colBaseDn.Caption = _translationService.Translate(TranslationKeys.Basis_DN);
            this.colFilter.Caption = _translationService.Translate(TranslationKeys.Filter);
            this.colImport.Caption = _translationService.Translate(TranslationKeys.Importieren);
            // Both columns use the same caption key because they occupy the same position in turn.
            this.colProgress.Caption = _translationService.Translate(TranslationKeys.Importieren);
            this.colTestResult.Caption = _translationService.Translate(TranslationKeys.Test_Ergebnis);
        }

        /// <summary>
        /// Acts on the focused grid row. The edit button opens the mapping dialog modally for that
        /// row, and only an OK result marks the form as edited.
        /// </summary>
        private void ButtonEditMapping_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            var currentDataRow = (LdapDatasourceRowConfigModel)this.gridViewDatasourceRows.GetFocusedRow();

            switch (e.Button.Tag)
            {
                case ButtonEditMappingTag:
                    {
                        try
                        {
                            using var form = new ExternalDataImportLdapMappingConfiguration(_model, currentDataRow);
                            form.StartPosition = FormStartPosition.CenterScreen;
                            var result = form.ShowDialog(this);
                            if (result == DialogResult.OK)
                            {
                                SetEditState(EditState.InEditState);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors from the mapping dialog are shown with their full exception
                            // text instead of being thrown on.
                            MessageBox.Show(ex.ToString());
                        }
                        break;
                    }
                case ButtonDeleteMappingTag:
                    break;
            }
        }

        private void testButton_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            var currentDataRow = (LdapDatasourceRowConfigModel)this.gridViewDatasourceRows.GetFocusedRow();

            // Inactive rows are not tested, and the state is left unchanged.
            if (!currentDataRow.IsActive)
            {
                return;
            }

            this.EditStateTemp = CurrentEditState;
            SetEditState(EditState.InTestState);
            try
            {
                var importService = IoC_Kernel.Kernel.Instance.Get<IDataLoader>();

                // The whole model is converted, then filtered to the focused row by `ObjectId`, so
                // only that row is tested.
                var importMaster = DatasourceMapper.ConvertImportModel(_model);

                var result = importService.GetTestResult(importMaster.DatasourceRows.Where(row => row.ObjectId == currentDataRow.ObjectId));

                var res = result[0];

                if (res != null)
                {
                    currentDataRow.TestResult = res;
                    // The result is stored on the row and the cell editor is closed, so the grid
                    // shows the new value before the details dialog opens.
                    this.gridViewDatasourceRows.CloseEditor();

                    using var form = new TestDetailsDialog(res);
                    form.ShowDialog();
                }
            }
            finally
            {
                // The earlier state is restored even when testing throws.
                SetEditState(EditStateTemp);
            }
        }

        /// <summary>
        /// Tests every row. Results are written back by position, so `GetTestResult` must return
        /// them in the order of `importMaster.DatasourceRows`, and that order must follow
        /// `_model.DatasourceRows`.
        /// </summary>
        private void btnTestImport_Click(object sender, EventArgs e)
        {
            this.EditStateTemp = CurrentEditState;

            SetEditState(EditState.InTestState);
            try
            {
                var importService = IoC_Kernel.Kernel.Instance.Get<IDataLoader>();

                var importMaster = DatasourceMapper.ConvertImportModel(_model);
                var result = importService.GetTestResult(importMaster.DatasourceRows);

                for (int i = 0; i < result.Count; i++)
                {
                    var res = result[i];

                    _model.DatasourceRows[i].TestResult = res;
                }

                // Redraws the grid so the new test results become visible.
                this.xGridDataSourceRows.Update();
            }
            finally
            {
                SetEditState(EditStateTemp);
            }
        }

        /// <summary>
        /// Starts the import for the focused row only. This handler does not change state itself;
        /// import state comes from `SetProgress` once progress arrives, and `EditStateTemp` is
        /// where it returns afterwards.
        /// </summary>
        private void editButttonImport_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            this.EditStateTemp = CurrentEditState;

            // Pending cell edits, such as the global checkbox, are committed before the focused
            // row is read and converted.
            this.gridViewDatasourceRows.CloseEditor();
            var currentDataRow = (LdapDatasourceRowConfigModel)this.gridViewDatasourceRows.GetFocusedRow();

            var importService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportService>();

            var importSource = DatasourceMapper.ConvertImportModel(_model);
            var importRows = importSource.DatasourceRows.Where(row => row.ObjectId == currentDataRow.ObjectId).ToList();

            importService.ImportExternalData(importRows, null, false);
        }

        /// <summary>
        /// Starts the import for all rows, with the same state handling as the single-row import.
        /// </summary>
        private void btnStartImport_Click(object sender, EventArgs e)
        {
            this.EditStateTemp = CurrentEditState;
            var importService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportService>();
            var importMaster = DatasourceMapper.ConvertImportModel(_model);

            importService.ImportExternalData(importMaster.DatasourceRows, null, false);
            this.gridViewDatasourceRows.CloseEditor();
        }

        private void repositoryItemCheckEdit2_CheckedChanged(object sender, EventArgs e)
        {
            // Commits the checkbox value to its row as soon as it changes, instead of when the
            // cell loses focus.
            this.gridViewDatasourceRows.CloseEditor();
        }
        /// <summary>
        /// Item type for the protocol version combo; its property names are the strings set in
        /// `FillCbo`.
        /// </summary>
        private class LdapProtocolVersionEntry
        {
            public string DisplayMember { get; set; }
            public int ValueMember { get; set; }
        }
        /// <summary>
        /// Item type for the authentication combo, holding an `AuthType` value.
        /// </summary>
        private class LdapAuthTypeEntry
        {
            public string DisplayMember { get; set; }
            public AuthType ValueMember { get; set; }
        }
    }
}
