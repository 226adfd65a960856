/*
 * Sets each line item's tax rate from the repository's rate for its booking code, marking it safe
 * by database and flagging the row's values and states as changed. Rows with no booking code, with
 * a code listed in the configured invalid booking codes, or with no rate known to the repository
 * keep their current tax rate.
 */
using System;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Normalization;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTaxRateByBookingCode : ValidationBase
    {
        public LineItemTaxRateByBookingCode()
        {
            Name = nameof(LineItemTaxRateByBookingCode);
        }

        [PreConditionDescription("[ValidationRepository]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (ValidationRepository == null || !ValidationRepository.Initialized)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[BookingCode] [THEN] [TaxRate]")]
        [CellExampleHeadlineDescription("[BookingCode] [TaxRate]")]
        [CellExampleDescription("[SAFE] Vat1 =0.19; [WRONG] XYZ =0.0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            foreach (var row in container.LineItems.Rows)
            {
                // Excluding invalid codes here matches LineItemBookingCode, which writes such
                // codes into the row but never marks them safe.
                if (string.IsNullOrEmpty(row.BookingCode.Value) || Config.InvalidBookingCodes.Contains(row.BookingCode.Value))
                {
                    continue;
                }

                // The rate is looked up by booking code alone; the manufacturer plays no part.
                var taxRate = ValidationRepository!.GetTaxRateByBookingCode(row.BookingCode.Value);
                if (!taxRate.HasValue)
                {
                    continue;
                }

                row.TaxRate.Value = taxRate;
                row.TaxRate.CalculatedValue = taxRate;
                row.TaxRate.Validity = ValidityContainer.SafeByDatabase;

                row.RowStatesChanged = true;
                row.RowValuesChanged = true;
            }

            return true;
        }
    }
}
