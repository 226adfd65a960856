/*
 * Adds three behaviours to the capture/completion screen. A key press opens the booking export
 * dialog for the current profile. Leaving one of three account or tax-key fields can put a VAT id
 * into the current line-item row. Saving a document is cancelled unless the line-item tax control
 * yields rows and passes its value check. The VAT path has two routes: it writes the supplier's
 * VAT id at once when the profile allows it, or it opens a non-modal chooser whose FormClosing
 * handler writes the chosen id back into the same row later. Both the export and the VAT lookups
 * resolve services from the process-wide IoC kernel.
 */
namespace Torderel.Erfassung
{
    using global::Torderel.Torderel.Repositories;
    using global::Torderel.Torderel.Services;
    using valreza.AF.Common;
    using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
    using valreza.AF.Common.Exceptionhandling.Exceptions;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Assemblies;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Completion.Tax.Forms;
    using valreza.CompletionV2.WinForm.Base;
    using valreza.CompletionV2.WinForm.Programmability;
    using valreza.CompletionV2.WinForm.Supplier;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Addresses;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.ValueLists;
    using valreza.Translation;
    using valreza.Translation.Service;
    using Ninject;
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    [Programmability("Torderel Tastenkombinationen und Validierungen (Completion)", 999999)]
    [KeyDescription("Buchungssätze an Torderel exportieren")]
    public class CompletionEvents : CompletionEventBase
    {
        /// <summary>
        /// No key is filtered here: every key press that reaches this handler with a profile opens
        /// the export dialog, and without a profile it does nothing.
        /// </summary>
        public override void OnKeyPress(object sender, OnKeyPressEventArgs e)
        {
            var profile = e.Profile;

            if (profile == null)
            {
                return;
            }

            ShowExportBookingItems(profile);
        }

        /// <summary>
        /// Public and static so it can be called without an event instance; a null profile throws
        /// ArgumentNullException before anything else happens.
        /// </summary>
        public static void ShowExportBookingItems(Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            // Rebind replaces any earlier binding in the shared kernel, so this change outlives
            // the dialog and affects every later resolution of these two interfaces in the
            // process.
            IoC_Kernel.Kernel.Instance.Rebind<IAccountingRecordService>().To<AccountingRecordService>();
            IoC_Kernel.Kernel.Instance.Rebind<IAccountingRecordRepository>().To<AccountingRecordRepository>();


            using (var frm = new frmExportBookingItems())
            {
                frm.Profile = profile;
                bool belegling = false;
                // The flag becomes true only when the setting exists and its value matches "true"
                // ignoring case; a missing key or any other text leaves it false.
                if (profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.BELEGLING_ENABLED))
                {
                    var belegling_enabled = profile.CustomSettings[ProfileCustomSettingConstants.BELEGLING_ENABLED];
                    if (belegling_enabled.ToUpper() == "TRUE")
                    {
                        belegling = true;
                    }
                }

                var exportFolderKey = ProfileCustomSettingConstants.TORDEREL_BUCHUNGSEXPORTDIR;
                // The export folder setting is mandatory: without it an exception is thrown and
                // the dialog is never initialized, and the using block still disposes the form.
                if (!profile.CustomSettings.ContainsKey(exportFolderKey))
                {
                    throw new Exception("Konstante " + exportFolderKey + " muss in den erweiterten Profileinstellungen definiert sein");
                }

                // Default booking text template with two placeholders, used unless the profile
                // overrides it.
                var bookingTextKey = "{Monat} {Typ}";
                if (profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.TORDEREL_CONFIG_BOOKINGTEXT))
                {
                    bookingTextKey = profile.CustomSettings[ProfileCustomSettingConstants.TORDEREL_CONFIG_BOOKINGTEXT];
                }

                var exportFolder = profile.CustomSettings[exportFolderKey];

                // Failing to create the folder is only logged as a warning, so the dialog still
                // opens with that path and later writes may fail there.
                try
                {
                    if (!System.IO.Directory.Exists(exportFolder))
                    {
                        System.IO.Directory.CreateDirectory(exportFolder);
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }

                // The form receives the folder, flag, template and profile before it loads
                // records; ShowDialog blocks until the user closes it, after which the using block
                // disposes it.
                frm.Initialize(exportFolder, belegling, bookingTextKey, profile);
                frm.LoadRecordsToExport();
                frm.ShowDialog();
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionEvents));

        #region fill vat id fields
        /// <summary>
        /// Acts only for the three named fields, only while actually leaving the field, and only
        /// with a current row; base.OnFieldLeaving runs afterwards unless the VAT id was filled
        /// automatically, which returns early.
        /// </summary>
        public override void OnFieldLeaving(object sender, FieldLeavingEventArgs e)
        {
            if ((e.Field.InternalName == "ImpersonalAccount" ||
                e.Field.InternalName == "PostingAccount" ||
                e.Field.InternalName == "TaxRateKey")
                && e.FieldLeaving && e.Row != null)
            {
                try
                {
                    var search_key = e.Value;
                    if (!string.IsNullOrEmpty(search_key))
                    {

                        var valuelist_service = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

                        // Only the field's first value list is searched for the entered key.
                        var list_id = e.Field.ValueListIds.FirstOrDefault();

                        IDatabaseSearchCache cache = valuelist_service.CreateDatabaseSearchCache(list_id);
                        if (cache != null)
                        {
                            // The lookup is scoped to the session's client, so the same key can
                            // resolve differently per client.
                            ValueRow valuerow = cache.GetEntryByKey(search_key, Session.ClientId);
                            if (valuerow != null)
                            {
                                // A case-insensitive match of "EU-Erw" anywhere in the entry text
                                // triggers VAT id handling, so "eu-erw" in lower case matches as
                                // well; any other entry leaves the row untouched.
                                Match code = Regex.Match(valuerow.Text, @"EU-Erw", RegexOptions.IgnoreCase);
                                if (code.Success)
                                {
                                    // Same column name as in v_FormClosing; both must change
                                    // together.
                                    var columnname = "__UmsatzsteuerId";
                                    string vatid = null;

                                    var mainform = GetContactControl();
                                    if (mainform != null)
                                    {
                                        var supplier = mainform as IContactControl;
                                        if (supplier != null)
                                        {
                                            ContactContainer contact = supplier.GetContactData();
                                            if (contact != null && contact.Address != null)
                                            {
                                                vatid = contact.Address.VatId;
                                                // if the option is enabled, use the vat id from the supplier.
                                                if (!string.IsNullOrEmpty(vatid))
                                                {
                                                    // Automatic fill needs both a non-empty supplier VAT
                                                    // id and the VAT_AUTOMATIC profile setting;
                                                    // otherwise the chooser dialog below is shown.
                                                    if (FillVatIdFromAddressAutomatic())
                                                    {
                                                        e.Row.Cells[columnname].Value = vatid;
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }


                                    // show a window where the user can choose one of the vat ids.
                                    var v = new frmChooseVatId();
                                    v.FormClosing += new FormClosingEventHandler(v_FormClosing);
                                    v.StartPosition = FormStartPosition.CenterParent;
                                    v.Row = e.Row;
                                    // A missing cell or value yields "", so the supplier's id is
                                    // offered instead.
                                    var row_vatid = v.Row.Cells[columnname]?.Value?.ToString() ?? "";
                                    // An existing non-blank row value wins over the supplier's VAT
                                    // id, which may itself be null here.
                                    v.VatId = string.IsNullOrWhiteSpace(row_vatid) ? vatid : row_vatid;
                                    // Show is non-modal, so this method continues and calls base
                                    // immediately; the row is updated later only through
                                    // v_FormClosing.
                                    v.Show();
                                    // if the user clicked OK, set the UmsatzsteuerId in the row.
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed so that leaving the field still reaches the
                    // base handler.
                    _log.Error(ex);
                }
            }
            base.OnFieldLeaving(sender, e);
        }

        /// <summary>
        /// Writes the chooser's VatId into the row it was opened for, and only when it closes with
        /// OK; any other result leaves the row as it was.
        /// </summary>
        private void v_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                var v = sender as frmChooseVatId;
                if (v != null && v.DialogResult == DialogResult.OK)
                {
                    var column = v.Row.Cells["__UmsatzsteuerId"];
                    column.Value = v.VatId;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Resolves the exception handler from the kernel on each call instead of keeping one.
        /// </summary>
        private void HandleException(Exception ex)
        {
            var exceptionHandler = IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>();
            exceptionHandler.HandleException(ex);
        }

        #endregion feeling vat id fields

        #region checking line item

        /// <summary>
        /// validate line item tax
        /// </summary>
        public override void OnDocumentSaving(object sender, PreDocumentSavingEventArgs e)
        {
            // If the control is not a LineItemTaxCompletionControl, no check runs and the save
            // goes ahead.
            var control = GetLineItemTaxControl();

            var lineitem_completion_control = control as LineItemTaxCompletionControl;
            if (lineitem_completion_control != null)
            {
                // Save also commits the line items, so they are stored even when the checks below
                // cancel the document save.
                LineItemDataTable lineitems = lineitem_completion_control.Save(); // ok, saves (Commit) at the same time
                // Null or empty line items cancel the save with a translated message asking for a
                // booking line.
                if ((lineitems == null) || (lineitems.Rows.Count == 0))
                {
                    e.Cancel = true;
                    e.Message = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Erfassen_Buchungszeile);
                }
                else
                {
                    // write calculated tax to header field, bug 31785
                    // beside normal validation. in some cases throws some unhandled errors.. in this cases we do not
                    // need to break the indexing process...
                    try
                    {
                        // A false comparison result cancels the save before any header field is
                        // written.
                        var required_field_check_result = lineitem_completion_control.AreFieldAndRowValuesEqual(true, false);
                        if (required_field_check_result == false)
                        {
                            e.Cancel = true;
                            e.Message = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Betraege_anpassen);
                            return;
                        }

                        lineitem_completion_control.SaveFieldValuesToHeaderFields(lineitems);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the comparison or header write are only logged, leaving
                        // e.Cancel unset, so the save continues.
                        _log.Error(ex);
                    }
                }
            }
        }
        #endregion

        #region set vat id automatically
        /// <summary>
        /// Returns false when there is no session or no chosen profile; otherwise the VAT_AUTOMATIC
        /// setting, with false as the default.
        /// </summary>
        private bool FillVatIdFromAddressAutomatic()
        {
            if (Session != null)
            {
                if (Session.ChosenProfile != null)
                {
                    return Session.ChosenProfile.GetCustomSettingValue("VAT_AUTOMATIC", false);
                }
            }
            return false;
        }
        #endregion
    }
}
