/*
 * When only the first VAT amount is stated and Gross equals Vat1 plus NetTotal within the
 * configured tolerance, every line item receives the container's TaxRate1, calculated validity and
 * the default tax key for that rate. The rule runs only in the Recognition environment.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTaxRates1 : ValidationBase
    {
        public LineItemTaxRates1()
        {
            Name = "LineItemTaxRates19";
        }

        [Input.PreConditionDescription("[NetTotal] [Vat1] [Gross] ![Vat2] ![Net0] ![UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Applies only when NetTotal, Vat1 and Gross are filled and Vat2, Net3 and UsedPartTax
            // are all empty.
            if (container.NetTotal.IsEmpty || container.Vat1.IsEmpty || container.Gross.IsEmpty || container.Vat2.IsEmpty == false || container.Net3.IsEmpty == false || container.UsedPartTax.IsEmpty == false) return false;
            return true;
        }

        public override ValidationEnvironment ValidationEnvironment
        {
            get
            {
                return ValidationEnvironment.Recognition;
            }
        }

        // Vat1 beinhaltet den genauen Steuerwert - somit sollten die Summen einfach aufgehen

        [Input.ValidationDescription("[Vat1] + [NetTotal] = [Gross]")]
        [Input.CellExampleHeadlineDescription("[Vat1] [NetTotal] [Gross]")]
        [Input.CellExampleDescription("[SAFE] 19 +100 =119; [WRONG] 19 +100 =200")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var taxAndNetTotal = new List<decimal?> { container.Vat1.Value, container.NetTotal.Value };
            // E.g. Vat1 19 plus NetTotal 100 against a Gross of 119 passes; a Gross of 200 fails
            // and leaves every row untouched.
            if (container.Gross.Value.IsSum(taxAndNetTotal, Config.SumTolerance))
            {
                // apply taxes to the line items
                foreach (ValidationInputRow row in container.LineItems.Rows)
                {
                    // Every row is overwritten, whatever its current rate, validity or user input.
                    row.TaxRate.Value = container.TaxRate1.Value;
                    row.TaxRate.CalculatedValue = container.TaxRate1.Value;
                    row.TaxRate.Validity = ValidityContainer.SafeByCalculation;

                    row.RowValuesChanged = true;
                    row.RowStatesChanged = true;

                    IValueRow taxRateKeyValueRow = Config.GetDefaultTaxRateKeyForTaxRate(row.TaxRate.Value);
                    this.SetDefaultTaxRateKey(row, row.TaxRateKey, taxRateKeyValueRow);
                }
            }
            // Returns true whether or not the totals added up.
            return true;
        }
    }
}
