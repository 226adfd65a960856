/*
 * Rebuilds the booking line-item table from the tax control's line items and writes the result
 * back into the tax control. Run looks up the target line-item control in the current completion
 * layout and hands its current table, a fresh empty table and the tax control's saved table to
 * CreateBookingTableFromLineItemTable, passing itself as the IGetRecognitionResult. Afterwards,
 * rows with a zero amount may be removed and the table's revision is raised. When the profile asks
 * for it, the user must confirm a net or gross difference of 0.01 or more before the table is
 * applied. Run stores the layout container in a field that GetPostingText and GetResult both read,
 * so they depend on Run having set it first.
 */
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Completion.Tax.Forms
{
    /// <summary>
    /// Serves as the IGetRecognitionResult that Run hands to the booking-table builder, answering
    /// with values from fields in the layout Run was given.
    /// </summary>
    public class LineItemToBooking : IGetRecognitionResult
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemToBooking));

        /// <summary>
        /// Null until Run reaches the assignment below. GetResult dereferences it without a check,
        /// so calling GetResult before that point throws.
        /// </summary>
        private ICompletionLayoutContainer _completionLayoutContainer;

        /// <summary>
        /// Nothing is returned. The outcome is the new table set on lineItemTaxCompletionControl,
        /// or no change if the target control is missing or the user declines a difference dialog.
        /// </summary>
        public void Run(LineItemTaxCompletionControl lineItemTaxCompletionControl, string groupIdentifierColumnName,
            string selectedColumnName,
            Learning.Domain.Entities.Doctypes.Doctype doctype, int clientId, Profile profile, 
            CaptureThis.Common.Doctypes.DocumentInputType documentInputType, string dataTableToLoadFrom)
        {
            // Any exception is logged and swallowed, so callers never see a failure from this
            // method.
            try
            {
                ICompletionLayoutContainer completionLayoutContainer = CompletionSession.Instance.CompletionLayoutContainer;

                ILineItemCompletionControl dataTableControl = completionLayoutContainer.GetControlByInternalName<ILineItemCompletionControl>(dataTableToLoadFrom);
                // If no line-item control has the given internal name, the run ends before
                // anything is changed. The debugger break fires only when a debugger is attached.
                if (dataTableControl == null)
                {
                    string message = string.Format("Positionsdatentabelle {0} nicht gefunden!", dataTableToLoadFrom);
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                    _log.Error(message);
                    return;
                }

                // When the profile has no such setting, the warning is on for developer machines
                // and off elsewhere.
                bool showWarning = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.COMPLETION_SHOW_LINEITEM_TO_BOOKING_DIFF_WARNING_DIALOG, DebugTools.IsDeveloperPC(null));

                // Three tables take part: the booking control's current table, a new empty table
                // from the same control, and the table saved from the tax control.
                CaptureThis.Common.Recognition.LineItems.LineItemDataTable buchhaltungOriginalDataTable = ((ILineItemCompletionControl4Validation)dataTableControl).LineItemTable;
                CaptureThis.Common.Recognition.LineItems.LineItemDataTable buchhaltungNeueDataTable = ((ILineItemCompletionControl4Validation)dataTableControl).CreateDataTable();
                CaptureThis.Common.Recognition.LineItems.LineItemDataTable steuerControlNeueDataTable = lineItemTaxCompletionControl.Save();

                if (showWarning)
                {
                    // With the warning on, the rebuild and cleanup work on a copy, so the table
                    // returned by Save is not altered if the user later declines.
                    steuerControlNeueDataTable = steuerControlNeueDataTable.Clone() as CaptureThis.Common.Recognition.LineItems.LineItemDataTable;
                }

                // Must be assigned here, before GetPostingText on the next lines and before the
                // builder runs, because both read the field.
                _completionLayoutContainer = completionLayoutContainer;

                CreateBookingTableFromLineItemTable createBookingTableFromLineItemTable = new CreateBookingTableFromLineItemTable();
                // Always true on this path.
                bool useCommitment = true;
                string postingText = GetPostingText();

                // The setting disables grouping, so it is negated below. With the default of
                // false, grouping is on.
                bool disableGrouping = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.COMPLETION_DISABLE_LINEITEM_GROUPING, false);

                createBookingTableFromLineItemTable.CreateBookingTable(
                    groupIdentifierColumnName, 
                    selectedColumnName, 
                    doctype, 
                    clientId,
                    profile,
                    documentInputType,
                    buchhaltungOriginalDataTable,
                    buchhaltungNeueDataTable,
                    steuerControlNeueDataTable, 
                    !disableGrouping, 
                    postingText, 
                    this,
                    useCommitment);


                // Cleanup and the revision bump only happen when there is a table to work on.
                if (steuerControlNeueDataTable != null)
                {
                    // Defaults to true, so zero-amount rows are removed unless the profile turns
                    // this off.
                    bool removeRowsWithZeroAmount = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_REMOVE_ROWS_WITH_ZERO_AMOUNT, true);
                    if (removeRowsWithZeroAmount)
                    {
                        RemoveRowsWithZeroAmount removeRowsWithZeroAmountClass = new RemoveRowsWithZeroAmount();
                        removeRowsWithZeroAmountClass.Execute(steuerControlNeueDataTable);
                    }
                    // Raised once per run, after the rebuild and the optional cleanup.
                    steuerControlNeueDataTable.Revision++;
                }

                if (steuerControlNeueDataTable != null)
                {
                    if (showWarning)
                    {
                        // Compares the PostingNet column sum of the control's current table with
                        // the rebuilt one. For example, 100.00 before and 98.50 after gives a
                        // difference of 1.50. If either sum is null, the lifted subtraction gives
                        // null and no net dialog appears.
                        CaptureThis.Common.Recognition.LineItems.LineItemDataColumn postingNetColumn = steuerControlNeueDataTable.GetColumnByInternalNameOrName("PostingNet");
                        decimal? originalNet = lineItemTaxCompletionControl.LineItemTable.GetColumnAmount(postingNetColumn.ColumnName);
                        decimal? newNet = steuerControlNeueDataTable.GetColumnAmount(postingNetColumn.ColumnName);
                        decimal? netDifference = originalNet - newNet;
                        bool netWarningHasBeenAsked = false;
                        if (netDifference != null)
                        {
                            decimal netDifferenceAbs = Math.Abs(netDifference.Value);

                            // Differences below one cent are ignored. A difference of 0.005 passes
                            // silently, while 0.01 triggers the dialog.
                            if (netDifferenceAbs >= 0.01m)
                            {
                                ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                                string tl1 = translationService.Translate(TranslationKeys.NettoDifferenz_Hoehe_p0, TranslationKeys.NettoDifferenz_Hoehe_p0);
                                string tl2 = translationService.Translate(TranslationKeys.FeldwerteUeberschrieben, TranslationKeys.FeldwerteUeberschrieben);
                                string tl3 = translationService.Translate(TranslationKeys.Fortfahren_Frage, TranslationKeys.Fortfahren_Frage);
                                // The text reads amount line, question, then the
                                // overwritten-values note. The {0} placeholder receives the
                                // absolute difference.
                                string txt = tl1 + Environment.NewLine + tl3 + Environment.NewLine + tl2;
                                string msg = string.Format(txt, netDifferenceAbs);

                                string title = translationService.Translate(TranslationKeys.Frage);
                                // The default button is No. Any answer other than Yes aborts
                                // before the new table is applied.
                                DialogResult result = MessageBoxAdapter.Show(msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                                if (result != DialogResult.Yes)
                                {
                                    return;
                                }
                                netWarningHasBeenAsked = true;
                            }
                        }

                        // The gross check runs only when the net check raised no dialog, so the
                        // user sees at most one question per run.
                        if (!netWarningHasBeenAsked)
                        {
                            CaptureThis.Common.Recognition.LineItems.LineItemDataColumn postingGrossColumn = steuerControlNeueDataTable.GetColumnByInternalNameOrName("PostingGross");
                            decimal? originalGross = lineItemTaxCompletionControl.LineItemTable.GetColumnAmount(postingGrossColumn.ColumnName);
                            decimal? newGross = steuerControlNeueDataTable.GetColumnAmount(postingGrossColumn.ColumnName);
                            decimal? grossDifference = originalGross - newGross;
                            if (grossDifference != null)
                            {
                                decimal grossDifferenceAbs = Math.Abs(grossDifference.Value);
                                if (grossDifferenceAbs >= 0.01m)
                                {
                                    ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                                    string tl1 = translationService.Translate(TranslationKeys.BruttoDifferenz_Hoehe_p0, TranslationKeys.BruttoDifferenz_Hoehe_p0);
                                    string tl2 = translationService.Translate(TranslationKeys.FeldwerteUeberschrieben, TranslationKeys.FeldwerteUeberschrieben);
                                    string tl3 = translationService.Translate(TranslationKeys.Fortfahren_Frage, TranslationKeys.Fortfahren_Frage);
                                    string txt = tl1 + Environment.NewLine + tl3 + Environment.NewLine + tl2;
                                    string msg = string.Format(txt, grossDifferenceAbs);

                                    // This dialog uses the literal "?" as its title, unlike the
                                    // translated title of the net dialog.
                                    DialogResult result = MessageBoxAdapter.Show(msg, "?", MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly);
                                    if (result != DialogResult.Yes)
                                    {
                                        return;
                                    }
                                    netWarningHasBeenAsked = true;
                                }
                            }
                        }

                    }
                }
                // Applies the result in order: set the table, clear manual gross history, refresh
                // the tax rate cell, then copy values to header fields from the table just set,
                // and finally update the sum-difference controls.
                lineItemTaxCompletionControl.SetLineItemTable(steuerControlNeueDataTable);
                lineItemTaxCompletionControl.ResetManualGrossHistory();
                lineItemTaxCompletionControl.RefreshTaxRateCell();
                lineItemTaxCompletionControl.SaveFieldValuesToHeaderFields(lineItemTaxCompletionControl.LineItemTable);
                lineItemTaxCompletionControl.UpdateSumDiffControls();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Returns the text of the first field linked to PostingText. If that is blank, it falls
        /// back to the contact number of the creditor/debitor address control, then of the first
        /// address control, and otherwise an empty string. For example, an empty PostingText with a
        /// creditor address numbered 70001 yields "70001".
        /// </summary>
        private string GetPostingText()
        {
            string retVal = string.Empty;

            // Errors are logged, and whatever value was found before the error is returned.
            try
            {
                IFieldCompletionControl ctrl = ControlTools.GetListOfControls<IFieldCompletionControl>(_completionLayoutContainer as Control).FirstOrDefault(x => x.LinkedField != null && x.LinkedField.InternalName == "PostingText");

                if (ctrl != null)
                {
                    retVal = ctrl.CompletionText;
                }

                if (string.IsNullOrWhiteSpace(retVal))
                {
                    ICollection<IAddressControl> addresses = ControlTools.GetListOfControls<IAddressControl>(_completionLayoutContainer as Control);
                    // A creditor/debitor address is preferred. Any other address is used only when
                    // none exists.
                    IAddressControl addr_crdr = addresses.FirstOrDefault(x => x.AddressType == AddressType.CREDITOR_DEBITOR);
                    if (addr_crdr == null)
                    {
                        addr_crdr = addresses.FirstOrDefault();
                    }
                    retVal = addr_crdr != null ? addr_crdr.ContactNumber : "";
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return retVal;
        }




        /// <summary>
        /// Returns null when no field control has the given internal name. Otherwise it builds a
        /// result marked as a manual source from the control's current value, text and validity.
        /// </summary>
        public CaptureThis.Common.Recognition.RecognitionResult GetResult(string internalName)
        {
            CaptureThis.Common.Recognition.RecognitionResult result = null;

            IFieldCompletionControl ctrl = _completionLayoutContainer.GetControlByInternalName<IFieldCompletionControl>(internalName);
            if (ctrl != null)
            {
                // ctrl.LinkedField is read here without the null check used in GetPostingText.
                result = new CaptureThis.Common.Recognition.RecognitionResult(CaptureThis.Common.Recognition.RecognitionSource.Manual, ctrl.LinkedField.Id, ctrl.FieldName, ctrl.InternalNameOfField);
                result.InternalValue = ctrl.CompletionInternalValue;
                result.Text = ctrl.CompletionText;
                result.Validity = ctrl.Validity;
            }
            return result;
        }
    }
}
