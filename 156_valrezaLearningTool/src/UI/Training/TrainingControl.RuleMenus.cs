/*
 * Menu and checkbox handlers for the training control act on whatever sender, statistic result and
 * profile the TrainingSession singleton currently holds. They delete all rules of the current
 * sender, save its documents for support, run sender or field-rule conflict checks, and jump to a
 * sender, classification rule or field rule. Each menu handler wraps its work in a try/catch that
 * passes any exception to HandleException with false. The conflict checks report problems by
 * throwing, and the solver dialogs are opened from those catch blocks. Dispose detaches this
 * control's handlers from the session events before releasing components.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Completion.DocumentMonitor.Support;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Training.FieldConflict;
using valreza.Learning.WinForms;
using valreza.LearningTool.UI.Training;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Ninject;
using valreza.AF.Presentation;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.ValueObjects.Training.SenderConflict;
using valreza.Completion;
using valreza.Learning.Data;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Training;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using valreza.Translation;

namespace valreza.LearningTool.UI.Training
{
    public partial class TrainingControl : ControlBaseWithServices
    {
        #region Events

        /// <summary>
        /// Nothing is deleted unless the user answers Yes in the confirmation box, whose text and
        /// caption come from the translation service.
        /// </summary>
        private void alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var messageConfirmation = TranslationService.Translate(TranslationKeys.Frage_alle_Absender_Regeln_löschen);
                var messageCaption = TranslationService.Translate(TranslationKeys.Loeschen);
                if (MessageBoxAdapter.Show(messageConfirmation, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                {
                    // The current sender is read before the deletion and list refresh, so the
                    // navigation at the end goes to this captured sender rather than to whatever
                    // the session holds after the refresh.
                    Supplier sender4UC = TrainingSession.Instance.CurrentSenderInTraining;
                    RuleDeleteHelper ruleDeleteHelper = new RuleDeleteHelper();
                    // Deletion is keyed on the session's current statistic monitor result, not on
                    // the Supplier read just above.
                    ruleDeleteHelper.DeleteAllRulesForSender(TrainingSession.Instance.CurrentStatisticMonitorResultInTraining);
                    WorkingObject.Instance.LearningForm.RefreshTrainingLists(false, false);
                    TrainingGoToHelper.GoToSender(sender4UC);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Hands the session's current sender to SaveDocument4SupportTool. Any failure, including
        /// one from a missing sender, ends in HandleException.
        /// </summary>
        private void dokumenteFürSupportSpeichernToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var supplier = TrainingSession.Instance.CurrentSenderInTraining;
                SaveDocument4SupportTool.SaveSupplierDocumentsForSupport(supplier);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void konfliktprüfungDurchführenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                CheckForSenderConflict();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// A conflict is signalled by CheckFingerprintsForConflicts throwing
        /// SenderConflictException, so the "no conflicts" message appears only when the check
        /// returns normally. Any other exception, including one thrown by the solver dialog,
        /// reaches the caller's HandleException.
        /// </summary>
        private void CheckForSenderConflict()
        {
            try
            {
                // The training service is resolved from the Ninject kernel on every call rather
                // than held in a field.
                var trainingService = IoC_Kernel.Kernel.Instance.Get<ITrainingService>();
                var sender = TrainingSession.Instance.CurrentSenderInTraining;
                trainingService.CheckFingerprintsForConflicts(sender);
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Keine_Konflikte_gefunden), null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            catch (SenderConflictException senderEx)
            {
                // The caught exception is passed whole to the solver dialog, so the dialog works
                // from whatever conflict data the exception carries.
                frmSenderConflictSolver.SolveConflict(senderEx);
            }
        }

        private void konfliktprüfungFürFeldregelnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                CheckForFieldConflict();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Works like CheckForSenderConflict, but the check can be switched off per profile. The
        /// setting is read with a default of true, so a profile without it still runs the check.
        /// </summary>
        private void CheckForFieldConflict()
        {
            try
            {
                var sender = TrainingSession.Instance.CurrentSenderInTraining;
                if (TrainingSession.Instance.ChosenProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.TRAINING_SHOW_FIELD_CONFLICTS, true))
                {
                    var trainingService = IoC_Kernel.Kernel.Instance.Get<ITrainingService>();
                    trainingService.CheckFieldRulesForConflicts(sender);
                }
                // This message is also shown when the profile setting is false and no check ran.
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Keine_Konflikte_gefunden), null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            catch (FieldTrainingConflictException fieldEx)
            {
                // Only FieldTrainingConflictException is handled here. Other exceptions propagate
                // to the menu handler.
                frmFieldConflictSolver.SolveConflict(fieldEx);
            }
        }

        private void zuAnderemAbsenderSpringenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Called without an argument, unlike the call after rule deletion, which passes a
                // specific sender.
                TrainingGoToHelper.GoToSender();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void zurKlassifizierungsregelSpringenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TrainingGoToHelper.GoToSupplierFingerprint();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }
        
        private void zurFeldregelSpringenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TrainingGoToHelper.GoToLearningFieldDocument();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Layout is suspended while several controls change visibility. The finally block resumes
        /// it even if an update throws, and ResumeLayout(true) performs the pending layout at once.
        /// </summary>
        private void chkShowRuleFields_CheckedChanged(object sender, EventArgs e)
        {
            base.SuspendLayout();
            try
            {
                SetRuleFieldsVisibilityForClassification();
            }
            finally
            {
                base.ResumeLayout(true);
            }
        }

        private void SetRuleFieldsVisibilityForClassification()
        {
            // The checkbox state is written to the session before any control is updated, so the
            // session flag and the checkbox agree while the controls refresh.
            var show = chkShowRuleFields.Checked;
            TrainingSession.Instance.ShowRuleFields = show;
            // Each optional session control is null-checked, because the session may not hold
            // every one of them. The controls that are present each receive the chosen doctype.
            if (TrainingSession.Instance.DocumentDirectionControl != null)
                TrainingSession.Instance.DocumentDirectionControl.SetVisibility(TrainingSession.Instance.ChosenDoctype);
            if (TrainingSession.Instance.SubDoctypeOrTransactionTypeControl != null)
                TrainingSession.Instance.SubDoctypeOrTransactionTypeControl.SetVisibility(TrainingSession.Instance.ChosenDoctype);

            if (TrainingSession.Instance.CompanyOrganizationvalreZa2 != null)
                TrainingSession.Instance.CompanyOrganizationvalreZa2.SetVisibility(TrainingSession.Instance.ChosenDoctype);
            if (TrainingSession.Instance.CompanyOrganizationvalreZa3 != null)
                TrainingSession.Instance.CompanyOrganizationvalreZa3.SetVisibility(TrainingSession.Instance.ChosenDoctype);
            if (TrainingSession.Instance.CompanyOrganizationvalreZa4 != null)
                TrainingSession.Instance.CompanyOrganizationvalreZa4.SetVisibility(TrainingSession.Instance.ChosenDoctype);
            if (TrainingSession.Instance.CompanyOrganizationvalreZa5 != null)
                TrainingSession.Instance.CompanyOrganizationvalreZa5.SetVisibility(TrainingSession.Instance.ChosenDoctype);
            if (TrainingSession.Instance.CompanyOrganizationvalreZa6 != null)
                TrainingSession.Instance.CompanyOrganizationvalreZa6.SetVisibility(TrainingSession.Instance.ChosenDoctype);
            if (TrainingSession.Instance.CompanyOrganizationvalreZa7 != null)
                TrainingSession.Instance.CompanyOrganizationvalreZa7.SetVisibility(TrainingSession.Instance.ChosenDoctype);

            if (TrainingSession.Instance.PersonalAccountControl != null)
                TrainingSession.Instance.PersonalAccountControl.SetVisibility(TrainingSession.Instance.ChosenDoctype);
            if (TrainingSession.Instance.SenderOfGoodsAddressControl != null)
                TrainingSession.Instance.SenderOfGoodsAddressControl.SetVisibility(TrainingSession.Instance.ChosenDoctype);
            if (TrainingSession.Instance.ReceiverOfGoodsAddressControl != null)
                TrainingSession.Instance.ReceiverOfGoodsAddressControl.SetVisibility(TrainingSession.Instance.ChosenDoctype);
            if (TrainingSession.Instance.ReceiverOfInvoiceAddressControl != null)
                TrainingSession.Instance.ReceiverOfInvoiceAddressControl.SetVisibility(TrainingSession.Instance.ChosenDoctype);

            // Sorting runs only after every visibility change, so controls that were hidden or
            // shown are placed in their new order.
            SortControls();

            SortCompanyControls();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Handlers are removed from the singleton session so that it stops calling into this
        /// control after disposal. This is skipped in design mode and under Visual Studio.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                TrainingSession.Instance.DisableRecognitionOnTrainingActionChangedEvent -= disableRecognitionOnTrainingActionChangedEvent;
                TrainingSession.Instance.RecognizeOnlyCurrentSelectedFileChangedEvent -= recognizeOnlyCurrentSelectedFileChangedEvent;
                TrainingSession.Instance.ShowCompletedValueColumnChangedEvent -= InstanceOnShowCompletedValueColumnChangedEvent;
                TrainingSession.Instance.ShowRuleFieldsChangedEvent -= OnShowRuleFieldsChangedEvent;
            }

            // Designer components are released only on an explicit dispose (disposing true) and
            // only when the container exists. base.Dispose runs last in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
