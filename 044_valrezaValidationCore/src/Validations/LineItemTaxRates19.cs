/*
 * A recognition-stage validation that runs only when net total, first VAT and gross are present
 * and second VAT, Net3 and used part tax are empty. It checks whether gross equals first VAT plus
 * net total within the configured tolerance. On a match, every line item gets the first base tax
 * rate, is marked safe by calculation and receives the first base tax key; Validate returns true
 * either way.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTaxRates19:ValidationBase
    {
        public LineItemTaxRates19()
        {
            Name = "LineItemTaxRates19";
        }


        [PreConditionDescription("[NetTotal] [Vat1] [Gross] ![Vat2] ![Net0] ![UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Any missing required field or any filled excluded field skips validation.
            if (container.NetTotal.IsEmpty || container.Vat1.IsEmpty || container.Gross.IsEmpty ||
                !container.Vat2.IsEmpty || !container.Net3.IsEmpty || !container.UsedPartTax.IsEmpty)
            {
                return false;
            }

            return true;
        }
        public override ValidationEnvironment ValidationEnvironment
        {
            get
            {
                return ValidationEnvironment.Recognition;
            }
        }

        [CellExampleHeadlineDescription("[Vat1] [NetTotal] [Gross]")]
        [CellExampleDescription("[SAFE] 19 +100 =119; [WRONG] 19 +100 =200")]
        [ValidationDescription("[Vat1] + [NetTotal] = [Gross]")]
        protected override bool Validate(ValidationInputContainer container)
        {

            // Example: Vat1 19 plus NetTotal 100 against Gross 119 matches, while Gross 200 leaves
            // rows untouched.
            if (container.Gross.Value.IsSum(new List<decimal?>{container.Vat1.Value, container.NetTotal.Value},Config.SumTolerance))
            {
                foreach (var li in container.LineItems.Rows)
                {
                    // The configured rate is multiplied by 100 to store it as a percentage.
                    li.TaxRate.Value = Config.BaseTaxRate1*100;
                    li.TaxRate.CalculatedValue = Config.BaseTaxRate1*100;
                    li.TaxRate.Validity = ValidityContainer.SafeByCalculation;
                    li.RowValuesChanged = true;
                    li.RowStatesChanged = true;
                    SetDefaultTaxRateKey(li, li.TaxRateKey,Config.BaseTaxKey1);
                }
            }

            return true;
        }


    }
}
