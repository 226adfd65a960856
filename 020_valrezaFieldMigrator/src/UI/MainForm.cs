/*
 * Drives a field-migration run from a form. The user supplies a SQL connection string and
 * supervisor host, port and HTTPS flag, either typed in, from command-line arguments, or through
 * SetParameter. Connect points the database layer at that connection, fills the five source/target
 * combo pairs from all fields, and only then unlocks the mapping and button panels. The start
 * button reads the five rows into a MigrationConfiguration and runs IFieldMigrator on a worker
 * task. Progress comes back through Progress<T> and a module-started event, and a profile flag is
 * written once the run succeeds. Several handlers keep the per-row delete-source checkbox and
 * training-rule radios consistent, finding each other by the digit at the end of the control name.
 */
#region Using Directives
using valreza.AF.Common;
using valreza.AF.Data.NHibernate;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.Migrations;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
#endregion

namespace valreza.FieldMigrator.UI
{
    public partial class MainForm : FormBaseWithServices
    {
        #region private fields

        /// <summary>
        /// One logger for the class; every catch block logs the exception here before passing it to
        /// HandleException.
        /// </summary>
        private static readonly valreza.AF.Common.Logging.ILog _log =
            valreza.AF.Common.Logging.LogManager.GetLogger(typeof(MainForm));

        /// <summary>
        /// Becomes true only after a run and the profile update both succeed; from then on the
        /// start button closes the form instead of migrating again.
        /// </summary>
        private bool _migrationFinished = false;

        #endregion

        #region constructor

        public MainForm(string[] args)
        {
            // The designer controls must exist before InitializeForm writes defaults and argument
            // values into them.
            InitializeComponent();

            InitializeForm(args);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Builds the IoC kernel first, because Connect resolves every service from
        /// Kernel.Instance. The session values then replace whatever the arguments or defaults put
        /// in the boxes. Connect failures are logged and shown, not rethrown.
        /// </summary>
        public void SetParameter(string connectionString,
            valreza.Recognition.WorkflowSession workflowSession)
        {
            Program.InitKernel();

            txtConnectionString.Text = connectionString;
            txtSupervisorHost.Text = workflowSession.WorkFlowHost;
            txtSupervisorPort.Text = workflowSession.WorkFlowPort;
            chkSupervisorHostUseHttps.Checked = workflowSession.UseHttps;

            Connect();
        }

        #endregion

        #region private methods

        #region in init and connect steps

        /// <summary>
        /// Defaults are written first and SetUpParamsByEnvironmentArgs runs after them, so any
        /// non-blank argument wins. lblProgress is cleared because the designer text is "100%".
        /// </summary>
        private void InitializeForm(string[] args)
        {
            lblProgress.Text = string.Empty;
            txtSupervisorHost.Text = "localhost";
            txtSupervisorPort.Text = "8732";
            chkSupervisorHostUseHttps.Checked = false;

            SetUpParamsByEnvironmentArgs(args);

            InitializeFieldCombosDisplayMember(cmbSourceField1);
            InitializeFieldCombosDisplayMember(cmbSourceField2);
            InitializeFieldCombosDisplayMember(cmbSourceField3);
            InitializeFieldCombosDisplayMember(cmbSourceField4);
            InitializeFieldCombosDisplayMember(cmbSourceField5);

            InitializeFieldCombosDisplayMember(cmbTargetField1);
            InitializeFieldCombosDisplayMember(cmbTargetField2);
            InitializeFieldCombosDisplayMember(cmbTargetField3);
            InitializeFieldCombosDisplayMember(cmbTargetField4);
            InitializeFieldCombosDisplayMember(cmbTargetField5);
        }

        private void SetUpParamsByEnvironmentArgs(string[] args)
        {
            // With no arguments every default stays. Otherwise, connection string, host and port
            // are replaced only by non-whitespace values, but the HTTPS box is set from
            // parser.UseHttps unconditionally.
            if (args.Length != 0)
            {
                LearningArgumentParser parser = new LearningArgumentParser(args);

                string connectionString = parser.LearningDB;

                if (!string.IsNullOrWhiteSpace(connectionString))
                {
                    txtConnectionString.Text = connectionString;
                }

                if (!string.IsNullOrWhiteSpace(parser.Workflow))
                {
                    txtSupervisorHost.Text = parser.Workflow;
                }

                if (!string.IsNullOrWhiteSpace(parser.Port))
                {
                    txtSupervisorPort.Text = parser.Port;
                }

                chkSupervisorHostUseHttps.Checked = parser.UseHttps;
            }
        }

        private static void InitializeFieldCombosDisplayMember(ComboBox comboBox)
        {
            // Every combo shows the item's DisplayValue, so each combo's Text is that display
            // string rather than the field's InternalName.
            comboBox.DisplayMember = nameof(MirgrationComboBoxFieldSelectionItem.DisplayValue);
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            Connect();
        }

        private void Connect()
        {
            // On success the connection panel is locked and the mapping and button panels are
            // unlocked. On failure none of the panels change, so the user can edit the connection
            // and retry.
            try
            {
                Initialize();

                panConnectionString.Enabled = false;
                panFields.Enabled = true;
                panButtons.Enabled = true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                HandleException(ex);
            }
        }

        public void Initialize()
        {
            // The database connection must be set up first, because FillFields reads the fields
            // through services that use it.
            InitDbConnection();

            FillFields();
        }

        #endregion

        #region run migration steps

        /// <summary>
        /// An async void handler, so anything thrown after the await is handled only by the catch
        /// below. The confirmation dialog defaults to No (Button2).
        /// </summary>
        private async void btnStartMigration_Click(object sender, EventArgs e)
        {
            DebugCTTools.WriteLine4Debug(nameof(btnStartMigration_Click));

            if (_migrationFinished)
            {
                this.Close();
                return;
            }

            DialogResult msgBoxResult = MessageBoxAdapter.Show(
                "Während der Migration muss der Supervisor Dienst laufen. Alle anderen Dienste dürfen nicht laufen."
                + System.Environment.NewLine + System.Environment.NewLine
                + "Möchten Sie die Migration wirklich starten?",
                "Möchten Sie die Migration wirklich starten?", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2);

            if (msgBoxResult == DialogResult.No)
            {
                DebugCTTools.WriteLine4Debug("Canceled start");

                return;
            }

            // Progress<T> is created on the UI thread and posts ProgressChanged back to it, which
            // is why OnProgressChanged can touch controls directly.
            Progress<MigrationProgressLog> progress = new Progress<MigrationProgressLog>();
            progress.ProgressChanged += OnProgressChanged;

            // A fresh migrator is resolved for each start, and its module event is wired before
            // the run.
            IFieldMigrator fieldMigrator = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldMigrator>();
            fieldMigrator.MigrationModuleStarted += FieldMigrator_MigrationModuleStarted;

            try
            {
                // Locking all panels stops a second start and stops edits to the mapping while the
                // task runs.
                panConnectionString.Enabled = false;
                panFields.Enabled = false;
                panButtons.Enabled = false;

                // Both configurations are read here on the UI thread, because they read controls.
                // The worker task receives only the resulting values.
                var migrationConfiguration = GetMigrationConfiguration();
                var (workflowHost, workflowPort, useHttps) = GetWorkflowConfiguration();

                // The migration runs on the thread pool, and the await resumes on the UI thread,
                // so the code after it may touch controls again.
                await Task.Run(() =>
                    fieldMigrator.RunMigration(migrationConfiguration, progress, workflowHost, workflowPort,
                        useHttps));

                // The migrated flag is stored on the default profile only after RunMigration
                // returns without throwing.
                var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var profile = profileService.GetDefaultProfile();
                profile.SetCustomSettingValue("CompanyOrganizationvalreZaFieldsWereMigrated",
                    true);
                profileService.Update(profile);

                _migrationFinished = true;

                // Only the button panel comes back, with the button relabelled "Beenden", so the
                // finished form can only be closed.
                panButtons.Enabled = true;
                btnStartMigration.Text = "Beenden";

                MessageBoxAdapter.Show(
                    "Migration abgeschlossen. Bitte Stamm-/Bewegungsdatenimport ausführen. Die Dienste können wieder gestartet werden.");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                HandleException(ex);

                // After a failure the handlers are detached and all panels are reopened, so a
                // corrected retry starts with a new migrator and a new Progress instance.
                progress.ProgressChanged -= OnProgressChanged;
                fieldMigrator.MigrationModuleStarted -= FieldMigrator_MigrationModuleStarted;

                panConnectionString.Enabled = true;
                panFields.Enabled = true;
                panButtons.Enabled = true;
            }
        }

        /// <summary>
        /// This event may arrive on the worker thread. When InvokeRequired is true, the method
        /// re-enters itself on the UI thread through Invoke and returns.
        /// </summary>
        private void FieldMigrator_MigrationModuleStarted(object sender, MigrationModuleStartedEventArgs e)
        {
            try
            {
                if (lblModuleCounter.InvokeRequired)
                {
                    lblModuleCounter?.Invoke(
                        new Action<object, MigrationModuleStartedEventArgs>(FieldMigrator_MigrationModuleStarted),
                        new object[] { sender, e });
                    return;
                }

                // For example, CurrentModule 2 and TotalModules 5 show "2/5".
                lblModuleCounter.Text = $@"{e.CurrentModule}/{e.TotalModules}";
                this.lblModuleCounter.Update();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                HandleException(ex);
            }
        }

        private void OnProgressChanged(object sender, MigrationProgressLog migrationProgressLog)
        {
            try
            {
                // ProgressBar.Value accepts only 0 to 100 (the designer sets no other range); a
                // value outside that throws ArgumentOutOfRangeException, which the catch below
                // logs.
                int currentProgress = migrationProgressLog.GetCurrentProgress();

                // Compared before the assignment, so the status text is rebuilt only when the
                // whole percent changes, not on every report.
                bool doUpdate = progressBar.Value != currentProgress;

                progressBar.Value = currentProgress;
                progressBar.Update();

                if (doUpdate)
                {
                    DateTime start = migrationProgressLog.Processtart;
                    TimeSpan estimatedRest = migrationProgressLog.GetEstimatedRest();
                    DateTime estimatedFinishDate = migrationProgressLog.GetEstimatedFinishDate();

                    // The "hh" format shows only the hours part, without days, so a remaining 26 h
                    // 5 min displays as "02:05".
                    string estimatedRestString = estimatedRest.ToString(@"hh\:mm");

                    // For example, 42 % at step 21 of 50 gives "<Scope> 42% (21/50) Start: <start>
                    // (+~ 01:30  =~<finish>)".
                    string progressString =
                        $"{migrationProgressLog.Scope} {currentProgress}% ({migrationProgressLog.CurrentStep}/{migrationProgressLog.TotalSteps}) Start: {start} (+~ {estimatedRestString}  =~{estimatedFinishDate})";

                    this.lblProgress.Text = progressString;
                    this.lblProgress.Update();

                    DebugCTTools.WriteLine4Debug(progressString);
                }

                // Log lines are appended whether or not the percentage changed.
                if (!string.IsNullOrEmpty(migrationProgressLog.Log))
                {
                    lstLog.Items.Add(migrationProgressLog.Log);
                    // Selecting the last entry scrolls the list to the newest line.
                    lstLog.SelectedIndex = lstLog.Items.Count - 1;
                    lstLog.Update();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                HandleException(ex);
            }
        }

        #endregion

        #region get migration element from gui

        private void FillFields()
        {
            var fieldService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();

            Profile profile = profileService.GetDefaultProfile();

            var fields = fieldService.GetAllFieldInternalNames().OrderBy(f => f).Select(f => (object)f).ToArray();

            // One shared list, sorted by InternalName and then DisplayName, feeds all ten combos.
            // CAN_USE_QUANETRO is read from the default profile.
            List<MirgrationComboBoxFieldSelectionItem> allFields = fieldService
                .GetAllFields()
                .OrderBy(f => f.InternalName).ThenBy(f => f.DisplayName)
                .Select(f => new MirgrationComboBoxFieldSelectionItem(f))
                .ToList();

            // Row 1 always proposes ExternalClientNumber as its source. Rows 2 to 5 propose a
            // source only when CAN_USE_QUANETRO is set; otherwise they pass "" and the source combo
            // stays unselected. Targets are always proposed, as levels 3 to 7.
            FillFields(cmbSourceField1, cmbTargetField1, allFields, "ExternalClientNumber",
                "CompanyOrganizationvalreZa3");
            FillFields(cmbSourceField2, cmbTargetField2, allFields,
                profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO) ? "AreaCode" : "",
                "CompanyOrganizationvalreZa4");
            FillFields(cmbSourceField3, cmbTargetField3, allFields,
                profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO)
                    ? "ObjectNumber"
                    : "", "CompanyOrganizationvalreZa5");
            FillFields(cmbSourceField4, cmbTargetField4, allFields,
                profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO)
                    ? "RentalUnit"
                    : "", "CompanyOrganizationvalreZa6");
            FillFields(cmbSourceField5, cmbTargetField5, allFields,
                profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO)
                    ? "Tenant"
                    : "", "CompanyOrganizationvalreZa7");
        }

        private static void FillFields(ComboBox cmbSourceField, ComboBox cmbTargetField,
            List<MirgrationComboBoxFieldSelectionItem> allFields, string sourceField, string targetField)
        {
            MirgrationComboBoxFieldSelectionItem fieldItem = null;

            // Clearing first means a repeated fill replaces the entries instead of doubling them.
            cmbSourceField.Items.Clear();
            cmbSourceField.Items.AddRange(allFields.Cast<object>().ToArray());
            if (!string.IsNullOrEmpty(sourceField))
            {
                // The match is an exact, case-sensitive comparison on InternalName. With no match,
                // Find returns null and the combo is left without a selection. Setting
                // SelectedItem on a source combo raises SelectedIndexChanged, which reruns the
                // ExternalClientNumber check.
                fieldItem = allFields.Find(item => item.Field.InternalName.Equals(sourceField));
                cmbSourceField.SelectedItem = fieldItem;
            }

            cmbTargetField.Items.Clear();
            cmbTargetField.Items.AddRange(allFields.Cast<object>().ToArray());
            fieldItem = allFields.Find(item => item.Field.InternalName.Equals(targetField));
            cmbTargetField.SelectedItem = fieldItem;
        }

        #endregion

        #region main database creation and supervisor configuration

        private void InitDbConnection()
        {
            string connectionString = txtConnectionString.Text;

            // An empty box falls back to the development connection string, which is written back
            // so the user can see what was used. A malformed string makes
            // SqlConnectionStringBuilder throw, and Connect catches that.
            if (string.IsNullOrEmpty(connectionString))
            {
                connectionString = DataBasesDevConfigForMigration.GetConnectionString4DevForMigration();
                txtConnectionString.Text = connectionString;
            }

            var dbConnectionFactory = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
            dbConnectionFactory.Setup(builder);

            // The connection string the factory finally built is the one handed to
            // NHibernateHelper, and it can differ from the text typed in.
            var dbConnection = dbConnectionFactory.LastSetupDbConnection;
            connectionString = dbConnection.GetConnectionString();

            NHibernateHelper.ConnectionString = connectionString;
        }

        public (string HostServerNames, string servicePort, bool useHttps) GetWorkflowConfiguration()
        {
            // The values are returned as typed; the port stays a string and is not checked here.
            return (txtSupervisorHost.Text, txtSupervisorPort.Text, chkSupervisorHostUseHttps.Checked);
        }

        #endregion

        #region private ui event handlers

        public MigrationConfiguration GetMigrationConfiguration()
        {
            MigrationConfiguration migrationConfiguration = new MigrationConfiguration();

            // An empty combo makes the "as" cast yield null, so ?. passes a null Field to
            // AddMappingIfNotEmpty.
            MirgrationComboBoxFieldSelectionItem fieldSource =
                cmbSourceField1.SelectedItem as MirgrationComboBoxFieldSelectionItem;
            MirgrationComboBoxFieldSelectionItem fieldTarget =
                cmbTargetField1.SelectedItem as MirgrationComboBoxFieldSelectionItem;

            // Argument order per row: source, target, delete source, migrate training rules,
            // lookup rules, documents, completion behaviour, delete training rules. The three-way
            // training choice becomes two flags, and "keep" is both false.
            migrationConfiguration.AddMappingIfNotEmpty(fieldSource?.Field, fieldTarget?.Field,
                chbDeleteSourceField1.Checked,
                rdTrainingRulesMigrate1.Checked, chkMigrateLookupRules1.Checked, chkMigrateDocuments1.Checked,
                chkMigrateCompletionBehaviour1.Checked, rdTrainingRulesDelete1.Checked);
            fieldSource = cmbSourceField2.SelectedItem as MirgrationComboBoxFieldSelectionItem;
            fieldTarget = cmbTargetField2.SelectedItem as MirgrationComboBoxFieldSelectionItem;
            migrationConfiguration.AddMappingIfNotEmpty(fieldSource?.Field, fieldTarget?.Field,
                chbDeleteSourceField2.Checked,
                rdTrainingRulesMigrate2.Checked, chkMigrateLookupRules2.Checked, chkMigrateDocuments2.Checked,
                chkMigrateCompletionBehaviour2.Checked, rdTrainingRulesDelete2.Checked);
            fieldSource = cmbSourceField3.SelectedItem as MirgrationComboBoxFieldSelectionItem;
            fieldTarget = cmbTargetField3.SelectedItem as MirgrationComboBoxFieldSelectionItem;
            migrationConfiguration.AddMappingIfNotEmpty(fieldSource?.Field, fieldTarget?.Field,
                chbDeleteSourceField3.Checked,
                rdTrainingRulesMigrate3.Checked, chkMigrateLookupRules3.Checked, chkMigrateDocuments3.Checked,
                chkMigrateCompletionBehaviour3.Checked, rdTrainingRulesDelete3.Checked);
            fieldSource = cmbSourceField4.SelectedItem as MirgrationComboBoxFieldSelectionItem;
            fieldTarget = cmbTargetField4.SelectedItem as MirgrationComboBoxFieldSelectionItem;
            migrationConfiguration.AddMappingIfNotEmpty(fieldSource?.Field, fieldTarget?.Field,
                chbDeleteSourceField4.Checked,
                rdTrainingRulesMigrate4.Checked, chkMigrateLookupRules4.Checked, chkMigrateDocuments4.Checked,
                chkMigrateCompletionBehaviour4.Checked, rdTrainingRulesDelete4.Checked);
            fieldSource = cmbSourceField5.SelectedItem as MirgrationComboBoxFieldSelectionItem;
            fieldTarget = cmbTargetField5.SelectedItem as MirgrationComboBoxFieldSelectionItem;
            migrationConfiguration.AddMappingIfNotEmpty(fieldSource?.Field, fieldTarget?.Field,
                chbDeleteSourceField5.Checked,
                rdTrainingRulesMigrate5.Checked, chkMigrateLookupRules5.Checked, chkMigrateDocuments5.Checked,
                chkMigrateCompletionBehaviour5.Checked, rdTrainingRulesDelete5.Checked);

            migrationConfiguration.MigrateExportedDocuments = chkMigrateExportedDocuments.Checked;

            return migrationConfiguration;
        }

        private void cmbSourceField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The handler ignores its sender and re-checks all five rows each time.
            CheckForExternalNumberFieldAndDiableDeletion(cmbSourceField1, chbDeleteSourceField1, panRules1);
            CheckForExternalNumberFieldAndDiableDeletion(cmbSourceField2, chbDeleteSourceField2, panRules2);
            CheckForExternalNumberFieldAndDiableDeletion(cmbSourceField3, chbDeleteSourceField3, panRules3);
            CheckForExternalNumberFieldAndDiableDeletion(cmbSourceField4, chbDeleteSourceField4, panRules4);
            CheckForExternalNumberFieldAndDiableDeletion(cmbSourceField5, chbDeleteSourceField5, panRules5);
        }

        private void CheckForExternalNumberFieldAndDiableDeletion(Control cmbSourceField,
            CheckEdit chbDeleteSourceField, Control panRules)
        {
            // This compares the shown text, that is the DisplayValue. For that field, the delete
            // box is unchecked and disabled and the rules panel is disabled, which makes
            // panRules_EnabledChanged select "migrate".
            if (cmbSourceField.Text == "ExternalClientNumber")
            {
                chbDeleteSourceField.Checked = false;
                chbDeleteSourceField.Enabled = false;
                panRules.Enabled = false;
            }
            else
            {
                // The controls are re-enabled, but the delete box is not re-checked.
                chbDeleteSourceField.Enabled = true;
                panRules.Enabled = true;
            }
        }

        private void cmbSourceField_Validating(object sender, CancelEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;

            // Typed text that matches no item cancels validation and keeps focus in the combo.
            // Blank text passes, leaving the row empty. Target combos use the same handler.
            if (!string.IsNullOrWhiteSpace(comboBox.Text) && comboBox.SelectedItem == null)
            {
                e.Cancel = true;
            }
        }

        private void panRules_EnabledChanged(object sender, EventArgs e)
        {
            Control control = (Control)sender;

            // When panFields is locked, groupBox1.Enabled also reads false, so this returns early
            // and the user's choices survive the lock. Only a panel disabled on its own is reset.
            if (control.Enabled || !groupBox1.Enabled)
            {
                return;
            }

            foreach (Control innerControl in control.Controls)
            {
                // The name prefix is compared case-insensitively, and only the first match is
                // checked.
                if (innerControl.Name.ToLower().StartsWith("rdTrainingRulesMigrate".ToLower()))
                {
                    (innerControl as RadioButton).Checked = true;
                    break;
                }
            }
        }

        private void rdTrainingRulesKeep_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton control = (RadioButton)sender;

            if (control.Checked)
            {
                // The row comes from the last character of the name, for example
                // "rdTrainingRulesKeep3" gives "3" and so chbDeleteSourceField3. This only works
                // while rows are numbered 1 to 9.
                string index = control.Name.Substring(control.Name.Length - 1, 1);
                CheckEdit checkbox = (CheckEdit)groupBox1.Controls["chbDeleteSourceField" + index];

                // Keeping training rules excludes deleting the source field, so that row's delete
                // box is cleared.
                checkbox.Checked = false;
            }
        }

        private void chbDeleteSourceField_CheckedChanged(object sender, EventArgs e)
        {
            CheckEdit control = (CheckEdit)sender;

            if (control.Checked)
            {
                // The reverse of the rule above: checking delete moves a "keep" row to "migrate".
                // The radios are looked up inside their rules panel, because they are that panel's
                // children, not groupBox1's.
                string index = control.Name.Substring(control.Name.Length - 1, 1);

                Panel panel = (Panel)groupBox1.Controls["panRules" + index];
                RadioButton radioKeep = (RadioButton)panel.Controls["rdTrainingRulesKeep" + index];
                RadioButton radioMigrate = (RadioButton)panel.Controls["rdTrainingRulesMigrate" + index];

                if (radioKeep.Checked)
                {
                    radioKeep.Checked = false;
                    radioMigrate.Checked = true;
                }
            }
        }

        #endregion                                     

        #endregion
    }
}
