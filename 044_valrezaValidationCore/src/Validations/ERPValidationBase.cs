/*
 * Abstract base for ERP-backed validations: it runs only on final containers with an initialized
 * repository and never reports abort criteria as met. It gives derived validations helpers to name
 * a field, pick the line-item table that fits the document type, and copy ERP row values into
 * editable cells. The display-name lookup prefers the configured field's DisplayName and falls
 * back to translation, and copied cells are marked as safe database values and flagged as changed.
 */
using System;
using System.Linq;
using valreza.Learning.Domain.Validation;
using valreza.Translation.Service;
using valreza.AF.Common;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Validation.Core.Validations
{
    [ProductManagementCategory("Validierung")]
    [ProductManagementCategory("Sachliche Prüfung")]
    public abstract class ERPValidationBase : NonAmountValidationBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ERPValidationBase));

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Non-final containers (the OCR call) and a missing or uninitialized repository both
            // skip validation by returning false.
            if (container.IsFinal == false) // OCR call
            {
                return false;
            }

            if (ValidationRepository is null || ValidationRepository.Initialized == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always false, regardless of container content.
        /// </summary>
        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            return false;
        }


        public ITranslationService TranslationService => IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        /// <summary>
        /// A configured field's DisplayName wins when the internal name is non-blank and the field
        /// service finds a field with a non-empty display name; otherwise, e.g. for an unknown
        /// field, the translation of the key is used.
        /// </summary>
        protected string FieldToCheckDisplayName(string internalFieldName, string translationKey)
        {
            string result = "";

            if (!string.IsNullOrWhiteSpace(internalFieldName))
            {
                // use field configuration to find DisplayName for internal field name, e.g. Vendor -> Client number
                IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                Field resultField = fieldService.GetFieldByInternalName(internalFieldName);
                if (resultField is not null)
                {
                    result = resultField.DisplayName;
                }
            }

            // use translation service to find translation key for internal field name, e.g. Vendor, Buyer -> Client number
            if (string.IsNullOrEmpty(result) )
            {
                result = TranslationService.Translate(translationKey, translationKey);
            }

            return result;
        }

        protected ValidationInputTable GetValidationInputTableForDoctype(ValidationInputContainer container)
        {
            ValidationInputTable validationInputTable = null;

            // Doctype values are matched as literal strings; whatever the mapper classes as
            // invoice or debit note uses the invoice line items.
            if (InternalNameDoctypeMapper.IsInvoiceOrDebitNote(container.Doctype.Value))
            {
                validationInputTable = container.GetLineItemTable("Invoice Line Items", RecognitionSource.None);
            }
            else if (container.Doctype.Value == "Lieferschein")
            {
                validationInputTable = container.GetLineItemTable("Delivery note Line Items", RecognitionSource.None);
            }
            else if (container.Doctype.Value == "Auftragsbestätigung")
            {
                validationInputTable = container.GetLineItemTable("Order Confirmation Line Items", RecognitionSource.None);
            }
            else if (container.Doctype.Value == "Bestellung")
            {
                validationInputTable = container.GetLineItemTable("Order Line Items", RecognitionSource.None);
            }
            // Falls back to invoice line items when no doctype matched or the chosen table is null
            // or has no rows; e.g. a delivery note with an empty delivery table reads invoice rows
            // instead. The returned table can still be null.
            if (validationInputTable is null || validationInputTable.Rows.Count == 0)
            {
                validationInputTable = container.GetLineItemTable("Invoice Line Items", RecognitionSource.None);
            }

            return validationInputTable;
        }

        /// <summary>
        /// sets Row Values, which can be found in the reference system
        /// </summary>
        protected bool FillValidationInputRowByValueRow(ValidationInputRow validationInputRow, IValueRow valueRowFromERP)
        {
            // The null check sits outside the try, so this exception reaches the caller instead of
            // being logged.
            if (validationInputRow is null) throw new ArgumentNullException(nameof(validationInputRow));

            bool changed = false;

            try
            {
                // Only concrete ValueRow instances are handled; any other IValueRow leaves the row
                // unchanged and returns false.
                if (valueRowFromERP is ValueRow valueRow)
                {
                    // Only columns mapped to a target field name are copied.
                    var displaySettingList = valueRow.ColumnDisplaySettings.Values.Where(x => !string.IsNullOrWhiteSpace(x.ReferenceTargetFieldName)).ToArray();
                    var editableCells = validationInputRow.GetCells();
                    foreach (var displaySettings in displaySettingList)
                    {
                        // Null ERP values never overwrite a cell, and a column whose target name
                        // matches no cell is skipped.
                        object value = valueRowFromERP.TryGetRowData(displaySettings.ColumnName);
                        if (value is not null)
                        {
                            var cell = editableCells.FirstOrDefault(x => x.Name == displaySettings.ReferenceTargetFieldName);
                            if (cell is not null && cell.Value != value)
                            {
                                // Each overwritten cell is marked as a safe database value and
                                // flagged as changed in both value and state.
                                cell.Value = value;
                                cell.RecognitionSource = RecognitionSource.SafeDatabase;
                                cell.ValueChanged = true;
                                cell.Validity = ValidityContainer.SafeByDatabase;
                                cell.StateChanged = true;
                                _log.InfoFormatOrConsole($"Set Row {validationInputRow.Id} Value {displaySettings.ReferenceTargetFieldName}={value} by Referencesystem");
                                changed = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; cells updated before the failure keep their new
                // values and the returned flag reflects them.
                _log.Error(ex);
            }

            return changed;
        }

    }
}
