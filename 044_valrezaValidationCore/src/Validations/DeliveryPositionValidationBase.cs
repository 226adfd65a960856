/*
 * Derives a document-level delivery check status and delivery note number from per-row values of a
 * validation table. SetDeliveryCheckStatusForDocumentByRows picks the relevant rows and reduces
 * their distinct statuses to one header status. It then uses the two private helpers to choose a
 * shared delivery note number and a row message to copy onto the header fields. Config and
 * CurrentValidationEnvironment are inherited from ERPValidationBase.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public abstract class DeliveryPositionValidationBase : ERPValidationBase
    {
        #region methods

        protected void SetDeliveryCheckStatusForDocumentByRows(ValidationInputContainer container, ValidationInputTable validationInputTable)
        {
            IEnumerable<ValidationInputRow> relevantLines = validationInputTable.Rows;
            // When the ERP comparison of packaging and delivery net is off, only rows with a blank
            // category or the category "AmountOfGoods" count.
            if (!Config.CheckPackagingAndDeliveryNetVsDataFromERP)
            {
                // we do not care about packaging, since they will not be recognized!
                relevantLines = relevantLines.Where(row => string.IsNullOrWhiteSpace(row.Category.Value) || row.Category.Value == "AmountOfGoods");
            }

            // Null statuses count as a value too; with no relevant rows the list is empty and the
            // container is left untouched.
            var states = relevantLines.Select(x => x.DeliveryCheckStatus.Value).Distinct().ToList();

            if (states.Count == 0)
            {
                // nothing to do
            }
            else
            {
                IValueRow defaultDlvNo = container.DeliveryNoteNumber.Value;
                // The container's current number serves as fallback only in the Completion
                // environment; anywhere else the fallback is null.
                if (CurrentValidationEnvironment != ValidationEnvironment.Completion)
                {
                    // it is dangerous to use it as automatic default while predicting!!
                    defaultDlvNo = null;
                }

                // With one status, header validity is safe only when IsOK returns true, and unsafe
                // for false or null; with several, the worst from GetWorst is used and validity is
                // always unsafe.
                if (states.Count == 1)
                {
                    var worstCheckStatus = states.FirstOrDefault();
                    // set header status and dlv no. 
                    container.DeliveryCheckStatus.Value = worstCheckStatus;
                    container.DeliveryCheckStatus.Validity = InternalNameCheckStatusMapper.IsOK(worstCheckStatus) == true ? ValidityContainer.SafeByDatabase : ValidityContainer.UnsafeByDatabase;
                    container.DeliveryCheckStatus.ValueChanged = true;
                    container.DeliveryCheckStatus.StateChanged = true;

                    IValueRow dlvno = GetUniqeOrDefault(relevantLines, defaultDlvNo);
                    container.DeliveryNoteNumber.Value = dlvno;
                    string message = GetValidityMessageForStatus(relevantLines, worstCheckStatus);
                    // Messages are set after Validity is replaced, so they land on the newly
                    // assigned validity object.
                    container.DeliveryNoteNumber.Validity.Message = message;
                    container.DeliveryCheckStatus.Validity.Message = message;
                }
                else if (states.Count > 1)
                {
                    // set header status and dlv no. 
                    var worstCheckStatus = InternalNameCheckStatusMapper.GetWorst(states);
                    container.DeliveryCheckStatus.Value = worstCheckStatus;
                    container.DeliveryCheckStatus.Validity = ValidityContainer.UnsafeByDatabase;
                    container.DeliveryCheckStatus.ValueChanged = true;
                    container.DeliveryCheckStatus.StateChanged = true;

                    IValueRow dlvno = GetUniqeOrDefault(relevantLines, defaultDlvNo);
                    container.DeliveryNoteNumber.Value = dlvno;
                    string message = GetValidityMessageForStatus(relevantLines, worstCheckStatus);
                    container.DeliveryNoteNumber.Validity.Message = message;
                    container.DeliveryCheckStatus.Validity.Message = message;
                }
            }
        }

        /// <summary>
        /// Returns the number shared by every row, e.g. rows A, A give A, while A, B give the
        /// fallback; a shared null also falls back.
        /// </summary>
        private static IValueRow GetUniqeOrDefault(IEnumerable<ValidationInputRow> relevantLines, IValueRow defaultValue = null)
        {
            // use the DeliveryNoteNumber only if all lines share the same one
            var dlvNosGroupedBy = relevantLines.GroupBy(x => x.DeliveryNoteNumber.Value);
            if (dlvNosGroupedBy.Count() == 1)
            {
                return dlvNosGroupedBy.FirstOrDefault().Key ?? defaultValue;
            }
            return defaultValue;
        }

        private static string GetValidityMessageForStatus(IEnumerable<ValidationInputRow> relevantLines, string status)
        {
            // Takes the first row with the given status and prefers its status message, then its
            // delivery note message, else empty; with no matching row the result is an empty
            // string.
            ValidationInputRow header = relevantLines.FirstOrDefault(x => x.DeliveryCheckStatus?.Value == status);
            var message = "";
            if (header != null)
            {
                message = header?.DeliveryCheckStatus?.Validity?.Message ?? header?.DeliveryNoteNumber?.Validity?.Message ?? string.Empty;
            }
            return message;
        }

        #endregion
    }
}
