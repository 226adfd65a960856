/*
 * Prepares the training tab for the current session mode, runs a document training and handles the
 * tab, checkbox and context-menu events around it. Training starts from the train button and goes
 * through TrainWithExceptionHandling, or through TrainWithoutExceptionHandling for callers that
 * handle errors themselves. Both restart the lock timer, try to lock the current supplier and
 * guard Train with the _inTraining flag. Train collects FieldElementData from the visible, enabled
 * header controls and passes it, with the session's supplier, profile, file, user and mode, to
 * ITrainingService. It then refreshes the thumbnail, recognition states or control colours, and
 * the supplier analyzer. All handlers share state through the TrainingSession.Instance and
 * WorkingObject.Instance singletons rather than through parameters.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Data;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.Completion.DocumentMonitor.Support;
using valreza.Data;
using valreza.Jalretor;
using valreza.FieldMigrator;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Suppliers;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Training;
using valreza.Learning.Domain.ValueObjects.Training.SenderConflict;
using valreza.Learning.WinForms;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Iesi.Collections.Generic;
using Ninject;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

#endregion

namespace valreza.LearningTool.UI.Training
{
    public partial class TrainingControl : ControlBaseWithServices
    {
        #region initializing

        /// <summary>
        /// Sets up tab pages, read-only flags and the document viewer from
        /// TrainingSession.Instance.TrainControlMode, so it must run after the session's mode,
        /// read-only flags and learning file are set.
        /// </summary>
        public void InitializeForTraining()
        {
            TrainingSession trainingSession = TrainingSession.Instance;
            // In lookup training only the classification page is hidden. Nothing below runs in
            // that mode, so viewer read-only state, save-event subscriptions, tab order and review
            // mode keep whatever values they had before.
            if (trainingSession.TrainControlMode == TrainControlMode.LookupTraining)
            {
                xtraTabPageClassification.PageVisible = false;
            }
            else
            {
                xtraTabPageClassification.PageVisible = true;
                xtraTabPageTableFieldDetails.PageVisible = true;

                lineItemOverviewXtraTabPage.PageVisible = true;

                // The supplier element control is shown only in bundle training and hidden in
                // every other non-lookup mode.
                supplierFieldElementControl1.Visible = trainingSession.TrainControlMode
                                                       == TrainControlMode.BundleTraining;
                fieldTrainingControl.ReadOnly = trainingSession.FieldTrainingsReadOnly;
                lineItemControl.ReadOnly = trainingSession.TableTrainingsReadOnly;

                // When the classification page is already selected, the doctype control gets focus
                // and is recorded as the active field element control. Without this, later field
                // actions would target whatever control was active before.
                if (xtraTabLearning.SelectedTabPage == xtraTabPageClassification)
                {
                    if (trainingSession.DoctypeFieldElementControl != null)
                    {
                        trainingSession.DoctypeFieldElementControl.Select();
                        trainingSession.ActiveFieldElementControl = trainingSession.DoctypeFieldElementControl;
                    }
                }

                if (trainingSession.TrainControlMode == TrainControlMode.BundleTraining)
                {
                    // In bundle training, whether the viewer is read-only comes from the chosen
                    // profile's custom setting, with false passed as the fallback value.
                    bool readOnly = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(
                      ProfileCustomSettingConstants.DocumentViewer_Readonly_In_Training,
                      false);
                   WorkingObject.Instance.Viewer.IsReadOnly = readOnly;

                   // Removing both handlers before adding them keeps exactly one subscription
                   // each, however often this method runs. Without the removal, every call would
                   // add another pair and each save would trigger the handlers several times.
                   WorkingObject.Instance.Viewer.BeforeSave -= OnViewerBeforeSave;
                   WorkingObject.Instance.Viewer.AfterSave -= OnViewerAfterSave;

                   WorkingObject.Instance.Viewer.BeforeSave += OnViewerBeforeSave;
                   WorkingObject.Instance.Viewer.AfterSave += OnViewerAfterSave;
                }
                else
                {
                    // Outside bundle training the viewer is always read-only, whatever the profile
                    // setting says.
                    WorkingObject.Instance.Viewer.IsReadOnly = true;
                }

                // These calls run before FixTabIndex so that the tab order is assigned to the
                // control collections as they stand after these calls return.
                SetRuleFieldsVisibilityForClassification();
                SortCompanyControls();

                FixTabIndex();

                // Review mode holds only when a learning file is set and its name ends in ".xml".
                // EndsWith(string) is case-sensitive, so "a.xml" turns review mode on and "a.XML"
                // does not. A null LearningFile gives false, and the training is not shown
                // read-only.
                bool inReviewMode = trainingSession.LearningFile != null && trainingSession.LearningFile.FileName.EndsWith(".xml");

                ShowTrainingAsReadonly(inReviewMode);
            }
        }

        /// <summary>
        /// Numbers the controls in two containers by their position in each Controls collection.
        /// For example, three children get TabIndex 0, 1 and 2.
        /// </summary>
        private void FixTabIndex()
        {
            int index = 0;
            for (int i = 0; i < panTrainingControls.Controls.Count; i++)
            {
                Control control = panTrainingControls.Controls[i];
                control.TabIndex = index;
                index++;
            }

            // The counter restarts at 0 because tab order is relative to each parent container, so
            // the second panel numbers its own children independently of the first.
            index = 0;
            for (int i = 0; i < tableLayoutPanel1.Controls.Count; i++)
            {
                Control control = tableLayoutPanel1.Controls[i];
                control.TabIndex = index;
                index++;
            }
        }

        /// <summary>
        /// The click goes through the exception-handling variant so that training errors reach the
        /// user as messages instead of leaving the click handler.
        /// </summary>
        private void btnTrainDocument_Click(object sender, EventArgs e)
        {
            DebugCTTools.WriteLine4Debug("TrainingControl.btnTrainDocument_Click // Classification and Doctype");
            TrainWithExceptionHandling();
        }

        /// <summary>
        /// wenn wir hier die Exceptions nicht abfangen, kommt alles weiter rauf und die anderen Trainings werden somit nicht mehr durchgeführt
        /// </summary>
        public void TrainWithoutExceptionHandling()
        {
            // Unlike TrainWithExceptionHandling, this variant catches nothing, and exceptions from
            // Train reach the caller. The finally block below only clears the _inTraining flag.
            TrainingSession.Instance.ResetAndStartLockTimer();

            Supplier supplier = TrainingSession.Instance.CurrentSupplierInTraining;

            // With a supplier set, a failed lock logs an error and returns without training. The
            // method returns void, so the caller gets no signal that nothing was trained. Without
            // a supplier no lock is attempted and training proceeds.
            if (supplier != null)
            {
                // Absender bereits hier speichern, damit das Sperren funktioniert
                if (TrainingSession.Instance.LockSender(supplier) == false)
                {
                    _log.ErrorFormat("Sperren des Absenders {0} war nicht möglich!", supplier);

                    return;
                }
            }

            try
            {
                // The flag turns a second call that arrives while Train is still running into a
                // no-op, for example one triggered from a dialog that pumps messages.
                if (_inTraining == false)
                {
                    _inTraining = true;
                    Train();
                }
            }
            finally
            {
                _inTraining = false;
            }
        }

        /// <summary>
        /// Same lock-timer reset, supplier lock and reentrancy guard as
        /// TrainWithoutExceptionHandling. Here each expected exception type is turned into a user
        /// message instead of propagating.
        /// </summary>
        private void TrainWithExceptionHandling()
        {
            TrainingSession.Instance.ResetAndStartLockTimer();
            Supplier supplier = TrainingSession.Instance.CurrentSupplierInTraining;

            if (supplier != null)
            {
                // Absender bereits hier speichern, damit das Sperren funktioniert
                if (TrainingSession.Instance.LockSender(supplier) == false)
                {
                    _log.ErrorFormat("Sperren des Absenders {0} war nicht möglich!", supplier);

                    return;
                }
            }

            try
            {
                if (_inTraining == false)
                {
                    _inTraining = true;
                    Train();
                }
            }
            catch (UserCancelledTrainingException ex)
            {
                // Cancellation by the user is logged as a warning only, and no dialog is shown.
                _log.Warn(ex);
            }
            catch (NoClassificationException ex)
            {
                // A missing classification is shown twice, in the learning form's message area and
                // in a warning box.
                WorkingObject.Instance.LearningForm.ShowMessage(ex.Message, true);
                MessageBoxAdapter.Show(
                   ex.Message,
                   TranslationService.Translate(TranslationKeys.Achtung),
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Warning);
            }
            catch (SenderConflictException ex)
            {
                string message = ex.Message;
                // When the exception has no detailed text, it is logged as an error. With detailed
                // text, nothing is logged here.
                if (string.IsNullOrWhiteSpace(ex.DetailedMessage) == false)
                {
                    message += Environment.NewLine + ex.DetailedMessage;
                }
                else
                {
                    _log.Error(ex);
                }

                WorkingObject.Instance.LearningForm.ShowMessage(ex.Message, true);
                // The sender-conflict exception is handed to the conflict solver dialog, which
                // receives the exception itself.
                frmSenderConflictSolver.SolveConflict(ex);
            }

            catch (NoTrainingPossibleException ex)
            {
                WorkingObject.Instance.LearningForm.ShowMessage(ex.Message, true);

                // The warning box shows the message, plus the detailed text on a new line when
                // there is any. For example, "A" with detail "B" becomes "A" + Environment.NewLine
                // + "B". The exception is logged only when the detail is empty.
                string message = ex.Message;
                if (string.IsNullOrWhiteSpace(ex.DetailedMessage) == false)
                {
                    message += Environment.NewLine + ex.DetailedMessage;
                }
                else
                {
                    _log.Error(ex);
                }

                MessageBoxAdapter.Show(
                   message,
                   TranslationService.Translate(TranslationKeys.Achtung),
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Warning);
            }





            catch (InvalidOperationException ex)
            {
                // An InvalidOperationException is shown as a warning and is not logged. It must be
                // caught before the general Exception clause, or it would go to HandleException
                // instead.
                MessageBoxAdapter.Show(
                   ex.Message,
                   TranslationService.Translate(TranslationKeys.Achtung),
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                // Any other exception goes to HandleException with false.
                HandleException(ex, false);
            }
            finally
            {
                // Clears the reentrancy flag on every exit path, including every caught exception,
                // so the next click can train again.
                _inTraining = false;
            }
        }

        /// <summary>
        /// Gathers training input from nine session-held controls in a fixed order. The order is
        /// supplier, four address-region controls (receiver, receiver of goods, sender of goods,
        /// receiver of invoice), three address controls (receiver of goods, sender of goods,
        /// receiver of invoice), and finally doctype. A control is skipped when it is null,
        /// disabled or hidden, and a null result from CreateFieldElementData is skipped too. If
        /// nothing qualifies, the list is empty rather than null.
        /// </summary>
        private List<FieldElementData> GetFieldElementDataForSenderReceiverAndDoctype()
        {
            List<FieldElementData> result = new List<FieldElementData>();

            valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls.SupplierFieldElementControl supplierFieldElementControl = TrainingSession.Instance.SupplierFieldElementControl;
            if (supplierFieldElementControl != null && supplierFieldElementControl.Enabled && supplierFieldElementControl.Visible)
            {
                List<FieldElementData> elementDatas = supplierFieldElementControl.CreateFieldElementData();
                if (elementDatas != null)
                {
                    _log.DebugFormat("FieldElementData: {0} created", elementDatas);
                    result.AddRange(elementDatas);
                }
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl recieverRegionControl = TrainingSession.Instance.ReceiverRegionControl;
            if (recieverRegionControl != null && recieverRegionControl.Enabled && recieverRegionControl.Visible)
            {
                List<FieldElementData> elementDatas = recieverRegionControl.CreateFieldElementData();
                if (elementDatas != null)
                {
                    _log.DebugFormat("FieldElementData: {0} created", elementDatas);
                    result.AddRange(elementDatas);
                }
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl recieverOfGoodsRegionControl = TrainingSession.Instance.ReceiverOfGoodsRegionControl;
            if (recieverOfGoodsRegionControl != null && recieverOfGoodsRegionControl.Enabled && recieverOfGoodsRegionControl.Visible)
            {
                List<FieldElementData> elementDatas = recieverOfGoodsRegionControl.CreateFieldElementData();
                if (elementDatas != null)
                {
                    _log.DebugFormat("FieldElementData: {0} created", elementDatas);
                    result.AddRange(elementDatas);
                }
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl senderOfGoodsRegionControl = TrainingSession.Instance.SenderOfGoodsRegionControl;
            if (senderOfGoodsRegionControl != null && senderOfGoodsRegionControl.Enabled && senderOfGoodsRegionControl.Visible)
            {
                List<FieldElementData> elementDatas = senderOfGoodsRegionControl.CreateFieldElementData();
                if (elementDatas != null)
                {
                    _log.DebugFormat("FieldElementData: {0} created", elementDatas);
                    result.AddRange(elementDatas);
                }
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl recieverOfInvoiceRegionControl = TrainingSession.Instance.ReceiverOfInvoiceRegionControl;
            if (recieverOfInvoiceRegionControl != null && recieverOfInvoiceRegionControl.Enabled && recieverOfInvoiceRegionControl.Visible)
            {
                List<FieldElementData> elementDatas = recieverOfInvoiceRegionControl.CreateFieldElementData();
                if (elementDatas != null)
                {
                    _log.DebugFormat("FieldElementData: {0} created", elementDatas);
                    result.AddRange(elementDatas);
                }
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl recieverOfGoodsAddressControl = TrainingSession.Instance.ReceiverOfGoodsAddressControl;
            if (recieverOfGoodsAddressControl != null && recieverOfGoodsAddressControl.Enabled && recieverOfGoodsAddressControl.Visible)
            {
                List<FieldElementData> elementDatas = recieverOfGoodsAddressControl.CreateFieldElementData();
                if (elementDatas != null)
                {
                    _log.DebugFormat("FieldElementData: {0} created", elementDatas);
                    result.AddRange(elementDatas);
                }
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl senderOfGoodsAddressControl = TrainingSession.Instance.SenderOfGoodsAddressControl;
            if (senderOfGoodsAddressControl != null && senderOfGoodsAddressControl.Enabled && senderOfGoodsAddressControl.Visible)
            {
                List<FieldElementData> elementDatas = senderOfGoodsAddressControl.CreateFieldElementData();
                if (elementDatas != null)
                {
                    _log.DebugFormat("FieldElementData: {0} created", elementDatas);
                    result.AddRange(elementDatas);
                }
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl recieverOfInvoiceAddressControl = TrainingSession.Instance.ReceiverOfInvoiceAddressControl;
            if (recieverOfInvoiceAddressControl != null && recieverOfInvoiceAddressControl.Enabled && recieverOfInvoiceAddressControl.Visible)
            {
                List<FieldElementData> elementDatas = recieverOfInvoiceAddressControl.CreateFieldElementData();
                if (elementDatas != null)
                {
                    _log.DebugFormat("FieldElementData: {0} created", elementDatas);
                    result.AddRange(elementDatas);
                }
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls.DoctypeFieldElementControl doctypeFieldElementControl = TrainingSession.Instance.DoctypeFieldElementControl;
            if (doctypeFieldElementControl != null && doctypeFieldElementControl.Enabled && doctypeFieldElementControl.Visible)
            {
                List<FieldElementData> elementDatas = doctypeFieldElementControl.CreateFieldElementData();
                if (elementDatas != null)
                {
                    _log.DebugFormat("FieldElementData: {0} created", elementDatas);
                    result.AddRange(elementDatas);
                }
            }

            return result;
        }

        private void Train()
        {
            // The training service is resolved from the Ninject kernel on every call rather than
            // cached.
            ITrainingService trainingService = IoC_Kernel.Kernel.Instance.Get<ITrainingService>();

            // Only visible, enabled header controls contribute, so hidden fields are never sent to
            // the training service.
            var elementDatas = GetFieldElementDataForSenderReceiverAndDoctype();

            TrainingSession trainingSession = TrainingSession.Instance;
            int fingerprintId = trainingSession.GetFingerprintId(); //already set in TrainingSession. ValueChanged of comboboxes
            // LearningFile is dereferenced here without a check, so a file must be loaded before
            // Train runs.
            DebugCTTools.WriteLine4Debug("Train " + trainingSession.LearningFile.FileName);
            // If the service throws, none of the follow-up steps below run: sender groups are not
            // saved, the thumbnail is not recoloured and recognition is not reset.
            trainingService.Train(  elementDatas,
                                    trainingSession.CurrentSupplierInTraining,
                                    trainingSession.ChosenProfile,
                                    trainingSession.LearningFile,
                                    trainingSession.Login.User.Id,
                                    trainingSession.TrainControlMode,
                                    fingerprintId);


            // SupplierFieldElementControl is used without a null check here, unlike during data
            // collection, so it must be set whenever Train runs.
            trainingSession.SupplierFieldElementControl.SaveSendergroups();

            WorkingObject workingObject = WorkingObject.Instance;

            workingObject.CurrentThumbNail.ColorThumbnail();

            // DisableRecognitionOnTrainingAction is the flag set by the checkbox and context-menu
            // handlers further down. It decides whether recognition is reset or the header
            // controls are only recoloured.
            if (trainingSession.DisableRecognitionOnTrainingAction == false)
            {
                //Überschreibt automatisch nachgetrainierte Felder
                workingObject.ViewerControl.ResetAllRecognitionStates();
            }
            else
            {
                //Muss manuell gesetzt werden!
                ColorControls();
            }

            // The supplier fingerprint analyzer is reinitialised after every successful training.
            workingObject.RecognitionRunner.ReInitializeSupplierFpAnalyzer();

            // The field overview is not reloaded here. The flag marks it for loading again by code
            // that reads MustLoadFieldOverview.
            workingObject.MustLoadFieldOverview = true;
        }

        /// <summary>
        /// Recolours nineteen header controls held on the session. Beyond the nine used for data
        /// collection, this covers sub-doctype or transaction type, document direction, company,
        /// personal account and six company-organization address controls. Each is skipped when it
        /// is null, hidden or disabled.
        /// </summary>
        private static void ColorControls()
        {
            valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls.SupplierFieldElementControl supplierFieldElementControl = TrainingSession.Instance.SupplierFieldElementControl;
            if (supplierFieldElementControl != null && supplierFieldElementControl.Visible && supplierFieldElementControl.Enabled)
            {
                supplierFieldElementControl.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls.DoctypeFieldElementControl doctypeFieldElementControl = TrainingSession.Instance.DoctypeFieldElementControl;
            if (doctypeFieldElementControl != null && doctypeFieldElementControl.Visible && doctypeFieldElementControl.Enabled)
            {
                doctypeFieldElementControl.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.SubDoctypeOrTransactionTypeControl subDoctypeOrTransactionTypeControl = TrainingSession.Instance.SubDoctypeOrTransactionTypeControl;
            if (subDoctypeOrTransactionTypeControl != null && subDoctypeOrTransactionTypeControl.Visible && subDoctypeOrTransactionTypeControl.Enabled)
            {
                subDoctypeOrTransactionTypeControl.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls.DocumentDirectionControl documentDirectionControl = TrainingSession.Instance.DocumentDirectionControl;
            if (documentDirectionControl != null && documentDirectionControl.Visible && documentDirectionControl.Enabled)
            {
                documentDirectionControl.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl addressRegionTrainingControl1 = TrainingSession.Instance.ReceiverRegionControl;
            if (addressRegionTrainingControl1 != null && addressRegionTrainingControl1.Visible && addressRegionTrainingControl1.Enabled)
            {
                addressRegionTrainingControl1.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl addressTrainingControl1 = TrainingSession.Instance.ReceiverOfGoodsAddressControl;
            if (addressTrainingControl1 != null && addressTrainingControl1.Visible && addressTrainingControl1.Enabled)
            {
                addressTrainingControl1.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl addressTrainingControl2 = TrainingSession.Instance.SenderOfGoodsAddressControl;
            if (addressTrainingControl2 != null && addressTrainingControl2.Visible && addressTrainingControl2.Enabled)
            {
                addressTrainingControl2.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl addressTrainingControl3 = TrainingSession.Instance.ReceiverOfInvoiceAddressControl;
            if (addressTrainingControl3 != null && addressTrainingControl3.Visible && addressTrainingControl3.Enabled)
            {
                addressTrainingControl3.ColorControls();
            }
            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl addressRegionTrainingControl2 = TrainingSession.Instance.ReceiverOfGoodsRegionControl;
            if (addressRegionTrainingControl2 != null && addressRegionTrainingControl2.Visible && addressRegionTrainingControl2.Enabled)
            {
                addressRegionTrainingControl2.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl addressRegionTrainingControl3 = TrainingSession.Instance.SenderOfGoodsRegionControl;
            if (addressRegionTrainingControl3 != null && addressRegionTrainingControl3.Visible && addressRegionTrainingControl3.Enabled)
            {
                addressRegionTrainingControl3.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl addressRegionTrainingControl4 = TrainingSession.Instance.ReceiverOfInvoiceRegionControl;
            if (addressRegionTrainingControl4 != null && addressRegionTrainingControl4.Visible && addressRegionTrainingControl4.Enabled)
            {
                addressRegionTrainingControl4.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.CompanyControls.CompanyControl companyControl1 = TrainingSession.Instance.CompanyControl;
            if (companyControl1 != null && companyControl1.Visible && companyControl1.Enabled)
            {
                companyControl1.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.PersonalAccountControl personalAccountControl = TrainingSession.Instance.PersonalAccountControl;
            if (personalAccountControl != null && personalAccountControl.Visible && personalAccountControl.Enabled)
            {
                personalAccountControl.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl addressTrainingControl4 = TrainingSession.Instance.CompanyOrganizationvalreZa2;
            if (addressTrainingControl4 != null && addressTrainingControl4.Visible && addressTrainingControl4.Enabled)
            {
                addressTrainingControl4.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl addressTrainingControl5 = TrainingSession.Instance.CompanyOrganizationvalreZa3;
            if (addressTrainingControl5 != null && addressTrainingControl5.Visible && addressTrainingControl5.Enabled)
            {
                addressTrainingControl5.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl addressTrainingControl6 = TrainingSession.Instance.CompanyOrganizationvalreZa4;
            if (addressTrainingControl6 != null && addressTrainingControl6.Visible && addressTrainingControl6.Enabled)
            {
                addressTrainingControl6.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl addressTrainingControl7 = TrainingSession.Instance.CompanyOrganizationvalreZa5;
            if (addressTrainingControl7 != null && addressTrainingControl7.Visible && addressTrainingControl7.Enabled)
            {
                addressTrainingControl7.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl addressTrainingControl8 = TrainingSession.Instance.CompanyOrganizationvalreZa6;
            if (addressTrainingControl8 != null && addressTrainingControl8.Visible && addressTrainingControl8.Enabled)
            {
                addressTrainingControl8.ColorControls();
            }

            valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl addressTrainingControl9 = TrainingSession.Instance.CompanyOrganizationvalreZa7;
            if (addressTrainingControl9 != null && addressTrainingControl9.Visible && addressTrainingControl9.Enabled)
            {
                addressTrainingControl9.ColorControls();
            }
        }

        /// <summary>
        /// Every tab-index change restarts the lock timer and logs user activity before any focus
        /// handling.
        /// </summary>
        private void xtraTabLearning_TabIndexChanged(object sender, EventArgs e)
        {
            TrainingSession.Instance.ResetAndStartLockTimer();
            ILoginLogService loginLogService = IoC_Kernel.Kernel.Instance.Get<ILoginLogService>();
            loginLogService.LogActivity();

            // The switch reads the TabIndex property of the tab control itself. Only value 1 has a
            // case, and it focuses the field value of the first child of fieldTrainingControl.
            switch (xtraTabLearning.TabIndex)
            {
                case 1: //fieldTrainingControl
                    if (fieldTrainingControl.Controls != null && fieldTrainingControl.Controls.Count > 0)
                    {
                        // The hard cast throws InvalidCastException if the first child is not a
                        // LearningFieldElementControl. The Count check only guards against an
                        // empty collection.
                        LearningFieldElementControl learningFieldElementControl = (LearningFieldElementControl)fieldTrainingControl.Controls[0];
                        learningFieldElementControl.SetFieldValueFocused();
                    }
                    break;
            }
        }

        private void xtraTabControlFields_Selected(object sender, TabPageEventArgs e)
        {
            // Selecting any page of the fields tab control moves focus to the field list.
            fieldTrainingControl.SetFieldListFocus();
        }

        #endregion initializing

        /// <summary>
        /// Switches to the tab page that hosts the RuleTrainingControl and forwards the chosen
        /// lookup table to it. Any exception goes to HandleException rather than escaping the
        /// event.
        /// </summary>
        private void LookupCompletionService_LookupTableForTrainingChosen(
           object sender, OnLookupTableForTrainingChosenEventArgs e)
        {
            try
            {
                if (xtraTabLearning == null)
                {
                    return;
                }
                RuleTrainingControl lookupControl =
                    GetCustomTrainingTab<RuleTrainingControl>() as RuleTrainingControl;

                if (lookupControl != null)
                {
                    // The page is looked up once and cached in _tabPageLookups. Controls.Contains
                    // checks only direct children, so if no page holds the control directly the
                    // cache stays null and the search repeats on the next event.
                    if (_tabPageLookups == null)
                    {
                        _tabPageLookups =
                           xtraTabLearning.TabPages.FirstOrDefault(
                              x => x.Controls.Contains(lookupControl));
                    }
                }

                // With a cached page but no rule control found this time, the page is still
                // selected and no selection is forwarded.
                if (_tabPageLookups != null && xtraTabLearning != null)
                {
                    xtraTabLearning.SelectedTabPage = _tabPageLookups;
                    if (lookupControl != null)
                    {
                        lookupControl.SelectFromTraining(e, null);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        #region Eventhandler

        private void xtraTabControl1_Selected(object sender, TabPageEventArgs e)
        {
        }

        /// <summary>
        /// Each page change updates the learning tool action and restarts the lock timer. Only two
        /// pages load data: the doctype and supplier details page fills its overview with an empty
        /// string argument, and the line-items page initialises its overview. Other pages load
        /// nothing.
        /// </summary>
        private void xtraTabControl1_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            SetLearningToolAction();

            TrainingSession.Instance.ResetAndStartLockTimer();

            if (e.Page == xtraTabPageDoctypeAndSupplierDetails)
            {
                FillOverviewData("");
            }
            else if (e.Page == xtraTabPageLineItems)
            {
                InitializeLineItemOverviewIfSelected();
            }
        }

        /// <summary>
        /// False when no rule training control exists. Otherwise it reports that control's
        /// SomethingChanged value.
        /// </summary>
        public bool SomethingChangedRules
        {
            get
            {
                if (_ruleTrainingControl == null) return false;
                return _ruleTrainingControl != null && _ruleTrainingControl.SomethingChanged;
            }
        }

        #endregion Eventhandler

        #region Commands und Checkbox --> verlagert nach WorkingObject

        /// <summary>
        /// This checkbox and the context-menu item below write the same session flag. Neither
        /// handler updates the other control, so the two can show different states.
        /// </summary>
        private void disableAutoRecCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            TrainingSession.Instance.DisableRecognitionOnTrainingAction = disableAutoRecCheckBox.Checked;
        }

        /// <summary>
        /// Shares RecognizeOnlyCurrentSelectedFile with the context-menu item further down. The
        /// last one changed wins.
        /// </summary>
        private void runRecognitionOnlyOnCurrentDocumentCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            TrainingSession.Instance.RecognizeOnlyCurrentSelectedFile = runRecognitionOnlyOnCurrentDocumentCheckBox.Checked;
        }

        #endregion Commands und Checkbox --> verlagert nach WorkingObject

        #region Kontextmenu

        private void nurAktuellesDokumentErkennenToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            TrainingSession.Instance.RecognizeOnlyCurrentSelectedFile = runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.Checked;
        }

        private void erkennungNichtAutomatischStartenToolStripMenuItem_CheckedChanged(
           object sender, EventArgs e)
        {
            TrainingSession.Instance.DisableRecognitionOnTrainingAction = disableAutoRecToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Opens the menu under the button, with its right edge aligned to the button's right edge.
        /// For example, with an 80×24 button and a 200-wide menu, the offset is (-120, 24) in
        /// button coordinates, which is then converted to screen coordinates.
        /// </summary>
        private void btnMoreOptions_Click(object sender, EventArgs e)
        {
            try
            {
                Point pos = btnMoreOptions.PointToScreen(new Point(
                   -contextMenuStrip1.Width + btnMoreOptions.Width,
                   btnMoreOptions.Height));
                contextMenuStrip1.Show(pos);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void belegdetailsAnzeigenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the document details dialog for the session's current archive id.
                frmDocumentDetailsController.ShowDialog(TrainingSession.Instance.CurrentArchiveId, "Statistik");
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Deleting rules needs the ManageRules permission and a Yes in the confirmation box.
        /// Without the permission only a message is shown.
        /// </summary>
        private void deleteTrainedRulesFromFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                IUserLoginService loginService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();

                if (loginService.HasPermission(WorkingObject.Instance.Login.User, Permissions.ManageRules))
                {
                    string message = TranslationService.Translate(TranslationKeys.Frage_alle_Regeln_des_Dokuments_löschen);
                    DialogResult dialogResult = MessageBoxAdapter.Show(
                       message,
                       TranslationService.Translate(TranslationKeys.Loeschen),
                       MessageBoxButtons.YesNo,
                       MessageBoxIcon.Question);

                    if (dialogResult == DialogResult.Yes)
                    {
                        // The profile comes from WorkingObject here, while Train takes it from
                        // TrainingSession.
                        Profile chosenProfile = WorkingObject.Instance.ChosenProfile;
                        LearningFile learningFile = TrainingSession.Instance.LearningFile;

                        //not really logic at this place, but holding logic in service doesn't work
                        //because in many cases we are using a parent/main profile
                        //so we would have to determine the correct profile first

                        RuleDeleteHelper ruleDeleteHelper = new RuleDeleteHelper();
                        ruleDeleteHelper.DeleteAllRulesForFile(chosenProfile, learningFile, true);

                        // Recognition states are reset only when automatic recognition on training
                        // actions is enabled. This matches the branch in Train.
                        if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction)
                            WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
                    }
                }
                else
                {
                    MessageBoxAdapter.Show(
                       TranslationService.Translate(TranslationKeys.Keine_Berechtigung_zum_Löschen_der_Regel));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Rule updates are checked only while the lookup tab, as cached by the lookup-table
        /// handler, is the selected page.
        /// </summary>
        public void CheckForLookupRuleUpdate()
        {
            if (xtraTabLearning.SelectedTabPage == _tabPageLookups)
            {
                _ruleTrainingControl.CheckOnControlSelection();
            }
        }

        #endregion Kontextmenu

        /// <summary>
        /// Switches back to the classification page only when the supplier id differs from the last
        /// one seen. For example, ids 12, 12, 15 switch on the first call and on the third, and the
        /// second keeps the current tab.
        /// </summary>
        private void ResetTabPageOnSupplierChange(int currentSupplierID)
        {
            if (previousSupplierID != currentSupplierID)
            {
                previousSupplierID = currentSupplierID;
                xtraTabLearning.SelectedTabPage = xtraTabPageClassification;
            }
        }

        /// <summary>
        /// Exports training data for a one-element list that holds the session's current supplier.
        /// </summary>
        private void exportTrainingRulesToolStripMenuItem_Click(object pSender, EventArgs e)
        {
            try
            {
                Supplier supplier = TrainingSession.Instance.CurrentSupplierInTraining;

                TrainingImportExportUiHelper trainingImportExportUiHelper = new TrainingImportExportUiHelper();
                trainingImportExportUiHelper.ExportTrainingData(new List<Supplier>() { supplier });
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void saveDocumentForSupportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // new Guid throws for a null or malformed id. HandleException then receives the
                // exception, and no document is saved.
                string ArchiveIDwithHyphens = TrainingSession.Instance.CurrentArchiveId;

                SaveDocument4SupportTool.SaveDocumentForSupport(new Guid(ArchiveIDwithHyphens));
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }

        }

        /// <summary>
        /// The menu item writes the session flag. InstanceOnShowCompletedValueColumnChangedEvent
        /// mirrors the flag back into the menu item when it changes elsewhere.
        /// </summary>
        private void showCompletedValueColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TrainingSession.Instance.ShowCompletedValueColumn = showCompletedValueColumnToolStripMenuItem.Checked;
        }

        private void InstanceOnShowCompletedValueColumnChangedEvent(object sender, EventArgs e)
        {
            // Keeps the menu item's check mark equal to the session value after any change to it.
            showCompletedValueColumnToolStripMenuItem.Checked = TrainingSession.Instance.ShowCompletedValueColumn;
        }

        private void OnShowRuleFieldsChangedEvent(object sender, EventArgs e)
        {
            // Mirrors the session's ShowRuleFields value into the checkbox so the checkbox follows
            // changes made elsewhere.
            chkShowRuleFields.Checked = TrainingSession.Instance.ShowRuleFields;
        }
    }
}
