/*
 * Shows the rule conflicts carried by a FieldTrainingConflictException, one FieldConflictControl
 * per field, and lets the user check again, retrain or ignore them. SolveConflict fetches the form
 * by name from ActiveFormController, assigns Conflict and shows the form non-modally, so the
 * caller continues at once. Assigning a different Conflict rebuilds the content panel through
 * LoadData, and assigning null empties it. Conflicts come back as exceptions: a
 * FieldTrainingConflictException from the check or from training replaces the shown conflict and
 * keeps the dialog open. A check that throws nothing reports no conflicts and closes the dialog
 * with OK.
 */
namespace valreza.LearningTool.UI.Training {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using valreza.Learning.Domain.ValueObjects.Training.FieldConflict;
    using valreza.Learning.Domain.Entities.Profiles;
    using DevExpress.XtraEditors;
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Tools;
    using valreza.AF.Common.Exceptionhandling.Exceptions;
    using valreza.AF.Common.Logging;
    using Ninject;
    using valreza.CompletionV2.WinForm;

    /// <summary>
    /// Dialog that lists the field rule conflicts found during training and lets the user check again or ignore them.
    /// </summary>
    public partial class frmFieldConflictSolver : valreza.CaptureThis.Common.Presentation.FormBaseWithServices {
        #region Members
        private static readonly ILog _log = LogManager.GetLogger(typeof(frmFieldConflictSolver));
        /// <summary>
        /// This is the backing field for Conflict. Change it only through the setter so the panel
        /// stays in step.
        /// </summary>
        private FieldTrainingConflictException _conflict;

        public static void SolveConflict(FieldTrainingConflictException fieldTrainingConflict){
            // The name is the lookup key, so repeated calls reuse one open instance and replace
            // its conflict.
            var form = ActiveFormController.Instance.GetOrCreateForm<frmFieldConflictSolver>("frmFieldConflictSolver");
            form.Conflict = fieldTrainingConflict;
            form.Show();
            form.BringToFront();
        }
        #endregion

        #region Propperties
       
        /// <summary> Hide in Designer to avoid error</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FieldTrainingConflictException Conflict {
            get { return _conflict; }
            set {
                // Assigning the instance already shown does not reload. A different instance, or
                // null, rebuilds the panel.
                if (_conflict != value) {
                    _conflict = value;
                    LoadData();
                }
            }
        }
        #endregion

        #region Constructor
        
        /// <summary>Initializes a new instance of the <see cref="frmFieldConflictSolver"/> class.</summary>
        public frmFieldConflictSolver() {
            InitializeComponent();

            if (!this.DesignMode && !DebugTools.IsVisualStudio) {
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Closes without checking again and sets the result to Ignore.
        /// </summary>
        private void ignoreButton_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Ignore;
            this.Close();
        }

        private void checkButton_Click(object sender, EventArgs e) {
            try {
                try {
                    var currentSupplier = TrainingSession.Instance.CurrentSenderInTraining;
                    // When this profile setting is off (it defaults to true), no check runs and
                    // the dialog goes straight to the no-conflicts message.
                    if (TrainingSession.Instance.ChosenProfile.GetCustomSettingValue<bool>(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.TRAINING_SHOW_FIELD_CONFLICTS, true)) {
                        var trainingService = Kernel.Instance.Get<Learning.Core.IServices.ITrainingService>();
                        trainingService.CheckFieldRulesForConflicts(currentSupplier);
                    }
                    // Clears the panel before the message box appears.
                    Conflict = null;
                    valreza.AF.Presentation.Forms.MessageBoxAdapter.Show(TranslationService.Translate(valreza.Translation.TranslationKeys.Keine_Konflikte_gefunden));
                    DialogResult = DialogResult.OK;
                    this.Close();
                } catch (FieldTrainingConflictException cfe) {
                    Conflict = cfe;
                }
            }
            catch (Exception ex) {
                HandleException(ex);
            }
        }

        private void trainButton_Click(object sender, EventArgs e) {
            try {
                try {
                    // The train button is hidden in the designer layout. LoadData below runs even
                    // without an exception and redraws the current conflict. After a new conflict
                    // it runs a second time, because the setter has already loaded it.
                    TrainingSession.Instance.FieldTrainingControl.TrainDocument();
                }
                catch (FieldTrainingConflictException cfe) {
                    Conflict = cfe;
                }
                LoadData();
            }
            catch (Exception ex) {
                HandleException(ex);
            }
        }

        #endregion

        #region Private Methods

        private void LoadData() {
            try {
                // Runs on every load, including a reset to an empty panel.
                TrainingSession.Instance.ResetAndStartLockTimer();
                var conflict = Conflict;
                if (conflict == null) {
                    ResetStatus();
                    return;
                }
                
                // Load ConflictEntries
                this.contentPanel.Controls.Clear();
                // Each value holds the rule conflicts of one field, so the panel gets one control
                // per field.
                foreach (var ruleConflictsForField in conflict.RuleConflictsPerInternalNameOFields.Values) {
                    var control = new FieldConflict.FieldConflictControl();
                    control.Dock = DockStyle.Top;
                    control.RuleConflictsForField = ruleConflictsForField;
                    contentPanel.Controls.Add(control);
                }
            }
            catch(Exception ex) {
                HandleException(ex);
            }
        }

        private void ResetStatus() {
            contentPanel.Controls.Clear();
        }

        #endregion
    }
}
