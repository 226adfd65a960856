/*
 * Gives line items of category TÜV, compared ignoring case, a fixed tax rate taken from the
 * configured third base tax factor. It also sets the row's tax rate key through the base class
 * using the third base tax key. Other categories and rows with an empty category are left alone.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Normalization;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTaxRateByCategory : ValidationBase
    {
        public LineItemTaxRateByCategory()
        {
            Name = nameof(LineItemTaxRateByCategory);
        }

        [PreConditionDescription("[Category]")]
        [ValidationDescription("[Category] = TUF [THEN] [BaseTaxRate3] * 100 = [TaxRate]")]
        [CellExampleHeadlineDescription("[Category] [BaseTaxRate3] [TaxRate]")]
        [CellExampleDescription("[SAFE] TÜF 0.005*100 =0.5; [WRONG] XYZ 0.005*100 =0.5")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The configured value is a factor, so it is scaled to a percentage: a factor of 0.005
            // gives a tax rate of 0.5.
            var multiplicator = 100;

            foreach (var row in container.LineItems.Rows)
            {
                if (Equals(row.Category, ValidationInputField<string>.Empty))
                {
                    continue;
                }
                if (string.Equals(row.Category.Value, "TÜV", StringComparison.OrdinalIgnoreCase))
                {
                    row.TaxRate.Value = Config.BaseTaxRate3AsFactor * multiplicator;
                    row.TaxRate.CalculatedValue = Config.BaseTaxRate3AsFactor * multiplicator;
                    
                    row.RowValuesChanged = true;

                    // The rate is recorded as user input validated by the user rather than as a
                    // database result.
                    row.TaxRate.IsUserInput = true;
                    row.TaxRate.Validity = ValidityContainer.ValidatedByUser;

                    var baseTaxKey3 = Config.BaseTaxKey3;
                    SetDefaultTaxRateKey(row, row.TaxRateKey, baseTaxKey3);
                }
            }

            return true;
        }
    }
}
