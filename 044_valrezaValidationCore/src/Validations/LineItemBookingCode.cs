/*
 * Fills in each line item's booking code from the repository's safe code for the container's
 * manufacturer and the row's article number. Rows without an article number, rows whose booking
 * code the user entered, and rows for which the repository has no code are left alone. A found
 * code is always written as value and calculated value, and the row is flagged as changed. It is
 * only marked safe by database when it is not listed in the configured invalid booking codes.
 */
using System;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Normalization;

namespace valreza.Validation.Core.Validations
{
    public class LineItemBookingCode : ValidationBase
    {
        public LineItemBookingCode()
        {
            Name = nameof(LineItemBookingCode);
        }

        [PreConditionDescription("[ValidationRepository] [Manufacturer]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Besides existing, the repository must report itself initialized before any lookup is
            // attempted.
            if (ValidationRepository == null || !ValidationRepository.Initialized)
            {
                return false;
            }
            if (container.Manufacturer.Equals(ValidationInputField<string>.Empty) || string.IsNullOrEmpty(container.Manufacturer.Value))
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[ArticleNumber] + [Manufacturer] [THEN] [BookingCode]")]
        [CellExampleHeadlineDescription("[ArticleNumber] [Manufacturer] [BookingCode]")]
        [CellExampleDescription("[SAFE] 42956 BMW 0001; [WRONG] 87123 test 'leer'")]
        protected override bool Validate(ValidationInputContainer container)
        {
            foreach (var row in container.LineItems.Rows)
            {
                if (row.ArticleNumber.Equals(ValidationInputField<string>.Empty) ||
                    string.IsNullOrEmpty(row.ArticleNumber.Value) ||
                    row.BookingCode.IsUserInput)
                {
                    continue;
                }

                // The row's current article number value is passed as is, so if
                // LineItemArticleNumberDatasec ran earlier it is already in normalized form.
                var bookingCode = ValidationRepository!.GetSafeBookingCodeByManufacturer(container.Manufacturer.Value, row.ArticleNumber.Value);
                if (string.IsNullOrEmpty(bookingCode))
                {
                    continue;
                }

                row.BookingCode.Value = bookingCode;
                row.BookingCode.CalculatedValue = bookingCode;

                row.RowValuesChanged = true;

                if (Config.InvalidBookingCodes != null && Config.InvalidBookingCodes.Contains(bookingCode))
                    continue;

                row.BookingCode.Validity = ValidityContainer.SafeByDatabase;

                row.BookingCode.CalculatedValidatedState = ValidityContainer.SafeByDatabase;
                row.RowStatesChanged = true;
            }

            return true;
        }
    }
}
