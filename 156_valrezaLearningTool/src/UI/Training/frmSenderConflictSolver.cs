/*
 * Shows the sender classification conflicts carried by a SenderConflictException and lets the user
 * check again, retrain or ignore them. SolveConflict fetches the form by name from
 * ActiveFormController, assigns Conflict and shows the form non-modally. Assigning a different
 * Conflict rebuilds the entries panel in LoadData, which picks a control by entry type: one for
 * fingerprint conflicts and one for conflicts with client data. Conflicts arrive as exceptions: a
 * SenderConflictException from the check or from training replaces the shown conflict. A check
 * that throws nothing reports no conflicts and closes the dialog with OK.
 */
namespace valreza.LearningTool.UI.Training {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using valreza.AF.Common.Logging;
    using Ninject;
    using valreza.CompletionV2.WinForm;
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Exceptionhandling.Exceptions;
    using valreza.AF.Common.Tools;
    using valreza.CaptureThis.Common.Tools;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Suppliers;
    using valreza.Learning.Domain.ValueObjects.Training.SenderConflict;
    using valreza.LearningTool.UI.Training.SenderConflict;
    
    /// <summary>
    /// Dialog that lists the sender classification conflicts found during training and lets the user check again or ignore them.
    /// </summary>
    public partial class frmSenderConflictSolver : valreza.CaptureThis.Common.Presentation.FormBaseWithServices {
        #region Members
        private static readonly ILog _log = LogManager.GetLogger(typeof(frmSenderConflictSolver));
        /// <summary>
        /// This is the backing field for Conflict. Set it through the property so the panel is
        /// rebuilt.
        /// </summary>
        private SenderConflictException _conflict;

        public static void SolveConflict(SenderConflictException senderConflictException){
            // The same form name is used on each call, so an open instance is reused and its
            // conflict replaced.
            var form = ActiveFormController.Instance.GetOrCreateForm<frmSenderConflictSolver>("frmSenderConflictSolver");
            form.Conflict = senderConflictException;
            form.Show();
            form.BringToFront();
        }
        #endregion

        #region Propperties
       
        /// <summary> Hide in Designer to avoid error</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SenderConflictException Conflict {
            get { return _conflict; }
            set {
                // Assigning the same instance again skips the reload, and assigning null clears
                // the panel.
                if (_conflict != value) {
                    _conflict = value;
                    LoadData();
                }
            }
        }
        #endregion

        #region Constructor
        
        /// <summary>Initializes a new instance of the <see cref="frmSenderConflictSolver"/> class.</summary>
        public frmSenderConflictSolver() {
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
                    // With this profile setting off (it defaults to true), the fingerprint check
                    // is skipped and the no-conflicts path follows.
                    if (TrainingSession.Instance.ChosenProfile.GetCustomSettingValue<bool>(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.TRAINING_SHOW_SENDER_CONFLICTS, true)) {
                        var trainingService = Kernel.Instance.Get<Learning.Core.IServices.ITrainingService>();
                        trainingService.CheckFingerprintsForConflicts(currentSupplier);
                    }
                    Conflict = null;
                    valreza.AF.Presentation.Forms.MessageBoxAdapter.Show(TranslationService.Translate(valreza.Translation.TranslationKeys.Keine_Konflikte_gefunden));
                    DialogResult = DialogResult.OK;
                    this.Close();
                } catch (SenderConflictException cfe) {
                    // The dialog stays open and now lists the newly found conflicts.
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
                    // The train button is hidden in the designer layout. Success clears the panel
                    // but leaves the dialog open, and no separate reload follows.
                    TrainingSession.Instance.TrainingControl.TrainWithoutExceptionHandling();
                    Conflict = null;
                }
                catch (SenderConflictException cfe) {
                    Conflict = cfe;
                }
            }
            catch (Exception ex) {
                HandleException(ex);
            }
        }

        #endregion

        #region Private Methods

        private void LoadData() {
            try {
                // Runs on every load, including when the panel is only cleared.
                TrainingSession.Instance.ResetAndStartLockTimer();
                var conflict = Conflict;
                if (conflict == null) {
                    ResetStatus();
                    return;
                }
                
                // Writes the full conflict text to debug output before the entries are built.
                DebugCTTools.WriteLine4Debug(conflict.DetailedMessage, true);

                // Load ConflictEntries
                conflictEntriesPanel.Controls.Clear();
                foreach (var entry in conflict.ConflictEntries) {
                    // Each entry is built in its own try, so a failing entry is logged and the
                    // remaining entries still appear.
                    try {
                        Control entryControl = null;
                        switch (entry) {
                            case SenderConflictInfoByFingerprint senderConflictInfoByFingerprint:
                                var senderConflictBetweenFingerprintsControl = new SenderConflictBetweenFingerprintsControl() {SenderConflict = senderConflictInfoByFingerprint};
                                entryControl = senderConflictBetweenFingerprintsControl;
                                break;
                            case SenderConflictInfoByClientData senderConflictInfoByClientData:
                                var senderConflictWithCompanyDataControl = new SenderConflictWithCompanyDataControl() {SenderConflict = senderConflictInfoByClientData};
                                entryControl = senderConflictWithCompanyDataControl;
                                break;
                            // An entry of any other type is logged and leaves entryControl null,
                            // so nothing is added for it.
                            default:
                                _log.Error($"Not supported Type: {entry.GetType()}");
                                break;
                        }
                        if (entryControl != null) {
                            entryControl.Dock = DockStyle.Top;
                            conflictEntriesPanel.Controls.Add(entryControl);
                        }
                    } catch (Exception ex) {
                        _log.Error(ex);
                    }
                }
            }
            catch(Exception ex) {
                // Errors outside the per-entry block, such as in the timer reset or while clearing
                // the panel, go to the form's HandleException.
                HandleException(ex);
            }
        }

        private void ResetStatus() {
            conflictEntriesPanel.Controls.Clear();
        }

        #endregion
    }
}
