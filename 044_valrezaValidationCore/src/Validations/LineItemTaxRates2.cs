/*
 * When only the second VAT amount is stated and Gross equals Vat2 plus NetTotal within the
 * configured tolerance, every line item gets the container's TaxRate2, calculated validity and the
 * default tax key for that rate.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTaxRates2 : ValidationBase
    {
        public LineItemTaxRates2()
        {
            Name = "LineItemTaxRates2";
        }

        [Input.PreConditionDescription("[NetTotal] ![Vat1] [Gross] [Vat2] ![Net0] ![UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Requires NetTotal, Vat2 and Gross to be filled and Vat1, Net3 and UsedPartTax all
            // empty.
            if (container.NetTotal.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || container.Vat1.IsEmpty == false || container.Net3.IsEmpty == false || container.UsedPartTax.IsEmpty == false) return false;
            return true;
        }

        // Vat2 beinhaltet den genauen Steuerwert - somit sollten die Summen einfach aufgehen

        [Input.ValidationDescription("[Vat2] + [NetTotal] = [Gross]")]
        [Input.CellExampleHeadlineDescription("[Vat2] [NetTotal] [Gross]")]
        [Input.CellExampleDescription("[SAFE] 7 +100 =107; [WRONG] 7 +100 =200")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var vatAndNetTotal = new List<decimal?> { container.Vat2.Value, container.NetTotal.Value };
            // E.g. 7 + 100 against a Gross of 107 passes; a Gross of 200 leaves every row
            // unchanged.
            if (container.Gross.Value.IsSum(vatAndNetTotal, Config.SumTolerance))
            {
                // apply taxes to the line items
                foreach (ValidationInputRow row in container.LineItems.Rows)
                {
                    // Overwrites every row's rate, including user input and database-confirmed
                    // values.
                    row.TaxRate.Value = container.TaxRate2.Value;
                    row.TaxRate.CalculatedValue = container.TaxRate2.Value;
                    row.TaxRate.Validity = ValidityContainer.SafeByCalculation;

                    row.RowValuesChanged = true;
                    row.RowStatesChanged = true;

                    // The key is looked up for the rate just written to the row.
                    IValueRow taxRateKeyValueRow = Config.GetDefaultTaxRateKeyForTaxRate(row.TaxRate.Value);
                    this.SetDefaultTaxRateKey(row, row.TaxRateKey, taxRateKeyValueRow);
                }
            }
            return true;
        }
    }
}
