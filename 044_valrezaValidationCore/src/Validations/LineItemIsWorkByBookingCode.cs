/*
 * Decides for each line item whether it is work by asking the repository whether the row's booking
 * code counts as work for the container's manufacturer. Rows without a booking code are skipped,
 * and a null answer from the repository leaves the row as it is. A definite answer, true or false,
 * is written to IsWork as value, calculated value and safe-by-database validity, and the row is
 * flagged as having changed values and states.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Normalization;

namespace valreza.Validation.Core.Validations
{
    public class LineItemIsWorkByBookingCode : ValidationBase
    {
        public LineItemIsWorkByBookingCode()
        {
            Name = nameof(LineItemIsWorkByBookingCode);
        }

        [PreConditionDescription("[ValidationRepository] [Manufacturer]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (ValidationRepository == null || !ValidationRepository.Initialized)
            {
                return false;
            }
            // Only the manufacturer's value is tested, unlike other checks in this folder that
            // also compare the field with the empty input field.
            if (string.IsNullOrEmpty(container.Manufacturer.Value))
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[Manufacturer] + [BookingCode] [THEN] [isWork]")]
        [CellExampleHeadlineDescription("[Manufacturer] [BookingCode] [isWork]")]
        [CellExampleDescription("[SAFE] ? ? ?; [WRONG] ? ? ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            foreach (var row in container.LineItems.Rows)
            {
                if (string.IsNullOrEmpty(row.BookingCode.Value))
                {
                    continue;
                }

                var isWork = ValidationRepository!.IsWorkBookingCode(container.Manufacturer.Value, row.BookingCode.Value);
                if (!isWork.HasValue)
                {
                    continue;
                }

                row.IsWork.Value = isWork.Value;
                row.IsWork.CalculatedValue = isWork.Value;
                row.IsWork.Validity = ValidityContainer.SafeByDatabase;
                row.RowStatesChanged = true;
                row.RowValuesChanged = true;
            }

            return true;
        }
    }
}
