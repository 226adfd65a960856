/*
 * Reduces the JobNumberCheckStatus values of all rows to one header status and copies a shared job
 * number and a row message onto the container, in the same way as the delivery note variant.
 * Unlike that variant, no row is filtered out by category.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public abstract class JobPositionValidationBase : ERPValidationBase
    {
        #region methods

        protected void SetJobNoCheckStatusForDocumentByRows(ValidationInputContainer container, ValidationInputTable validationInputTable)
        {
            var relevantLines = validationInputTable.Rows;

            // An empty table yields no states, and the container is then not changed.
            var states = relevantLines.Select(x => x.JobNumberCheckStatus.Value).Distinct().ToList();

            if (states.Count == 0)
            {
                // nothing to do
            }
            else
            {
                IValueRow defaultJobNumber = container.JobNumber.Value;
                // Outside Completion the container's existing job number is not used as fallback.
                if (CurrentValidationEnvironment != ValidationEnvironment.Completion)
                {
                    // it is dangerous to use it as automatic default while predicting!!
                    defaultJobNumber = null;
                }
                if (states.Count == 1)
                {
                    var worstCheckStatus = states.FirstOrDefault();
                    // set header status and Job No. 
                    container.JobNumberCheckStatus.Value = worstCheckStatus;
                    // IsOK must return exactly true for safe validity; null or false marks it
                    // unsafe.
                    container.JobNumberCheckStatus.Validity = InternalNameCheckStatusMapper.IsOK(worstCheckStatus) == true ? ValidityContainer.SafeByDatabase : ValidityContainer.UnsafeByDatabase;
                    container.JobNumberCheckStatus.ValueChanged = true;
                    container.JobNumberCheckStatus.StateChanged = true;

                    string message = GetValidityMessageForStatus(relevantLines, worstCheckStatus);
                    container.JobNumber.Validity.Message = message;
                    container.JobNumberCheckStatus.Validity.Message = message;
                    container.JobNumber.Value = GetUniqeOrDefault(relevantLines, defaultJobNumber);
                }
                else if (states.Count > 1)
                {
                    // set header status and Job No.
                    var worstCheckStatus = InternalNameCheckStatusMapper.GetWorst(states);
                    // With several states, validity is unsafe no matter which status is worst.
                    container.JobNumberCheckStatus.Value = worstCheckStatus;
                    container.JobNumberCheckStatus.Validity = ValidityContainer.UnsafeByDatabase;
                    container.JobNumberCheckStatus.ValueChanged = true;
                    container.JobNumberCheckStatus.StateChanged = true;
                    container.JobNumber.Value = GetUniqeOrDefault(relevantLines, defaultJobNumber);
                    string message = GetValidityMessageForStatus(relevantLines, worstCheckStatus);
                    container.JobNumber.Validity.Message = message;
                    container.JobNumberCheckStatus.Validity.Message = message;
                }
            }
        }

        /// <summary>
        /// Keeps the job number only when all rows share one, e.g. 7, 7 gives 7 while 7, 8 gives
        /// the fallback; a shared null also gives the fallback.
        /// </summary>
        private static IValueRow GetUniqeOrDefault(IEnumerable<ValidationInputRow> relevantLines, IValueRow defaultValue = null)
        {
            // use the JobNumber only if all lines share the same one
            var jobNumbersGroupedBy = relevantLines.GroupBy(x => x.JobNumber.Value);
            if (jobNumbersGroupedBy.Count() == 1)
            {
                return jobNumbersGroupedBy.FirstOrDefault().Key ?? defaultValue;
            }
            return defaultValue;
        }

        private static string GetValidityMessageForStatus(IEnumerable<ValidationInputRow> relevantLines, string status)
        {
            // The first row with the status supplies the message, trying its status message first
            // and then its job number message; the result is empty when neither exists or no row
            // matches.
            ValidationInputRow header = relevantLines.FirstOrDefault(x => x.JobNumberCheckStatus?.Value == status);
            var message = "";
            if (header != null)
            {
                message = header?.JobNumberCheckStatus?.Validity?.Message ?? header?.JobNumber?.Validity?.Message ?? string.Empty;
            }
            return message;
        }

        #endregion
    }
}
