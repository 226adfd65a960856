using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Validation of total
    /// </summary>
    public class TotalNetTaxAllExpenditures : ValidationBase
    {
        /// <summary>
        /// Total of all expenditures.
        /// </summary>
        public TotalNetTaxAllExpenditures()
        {
            Name = "TotalNetTaxAllExpenditures";
            IsMandatory = true;
        }

        /// <summary>
        /// Perform pre-checks for conclusion.
        /// </summary>
        /// <returns>
        /// True - rule can be executed
        /// False - rule can't be executed
        /// </returns>
        [PreConditionDescription("[NetTotal] [Gross] ![Net1] [Vat1] ![Net2] [Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Net3 is the field checked and summed here for what the descriptions call [Net0];
            // Net1 and Net2 must be empty, so this rule covers only invoices that list their taxes
            // without separate net parts.
            if ((container.NetTotal.IsEmpty ||
                container.Vat2.IsEmpty ||
                container.Vat1.IsEmpty ||
                container.UsedPartTax.IsEmpty ||
                container.Gross.IsEmpty ||
                container.Net3.IsEmpty ||
                !container.Net1.IsEmpty ||                
                !container.Net2.IsEmpty))
            {
                return false;
            };
            return true;
        }

        /// <summary>
        /// Validates whether the following expression is true.
        /// 
        /// [NetTotal] + [Vat1] + [Vat2] + [UsedPartTax] + [Net0] = [Gross] 
        /// 
        /// Sets [VatTotal] to [Vat1] + [Vat2] if the conclusion is true and it is no user input.
        /// </summary>
        /// <returns>
        /// True - Rule OK.
        /// False - Rule not OK.
        /// </returns>
        [ValidationDescription("[NetTotal] + [Vat1] + [Vat2] + [UsedPartTax] + [Net0] = [Gross] [THEN] [Vat1] + [Vat2] = [VatTotal]", true)]
        [CellExampleHeadlineDescription("[NetTotal] [Vat1] [Vat2] [UsedPartTax] [Net0] [Gross] [VatTotal]")]
        [CellExampleDescription("[SAFE] 200 +19 +7 +20 +5 =251 =31; [WRONG] 200 +19 +7 +20 +5 =149 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // These are the same emptiness checks as the precondition, repeated so that Validate
            // never reads a missing value even if it is called on its own.
            if (container.NetTotal.IsEmpty ||
                container.Vat2.IsEmpty ||
                container.Vat1.IsEmpty ||
                container.UsedPartTax.IsEmpty ||
                container.Gross.IsEmpty ||
                container.Net3.IsEmpty)
            {
                return false;
            }
            
            // All five parts must add up to gross within Config.SumTolerance; in the safe example
            // 200 + 19 + 7 + 20 + 5 = 251.
            var gross = container.Gross.Value;
            // Validate total = Vat + Net Total + used part tax in one expression.
            if (gross.IsSum(new List<decimal?>() { container.Vat1.Value, container.Vat2.Value, container.UsedPartTax.Value,container.NetTotal.Value, container.Net3.Value }, Config.SumTolerance))
            {
                // Sum condition is true set all values to be valid
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                // The rule only holds for the set as a whole, so every part that entered the sum
                // is marked as safe together.
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                container.Net3.Validity = ValidityContainer.SafeByCalculation;                

                // A value the user typed in is never overwritten; otherwise VatTotal becomes Vat1
                // + Vat2, which is 19 + 7 = 26 in the example.
                if (!container.VatTotal.IsUserInput)
                {
                   
                    container.VatTotal.Value = (container.Vat1.Value + container.Vat2.Value);
                    container.VatTotal.CalculatedValue = container.Vat1.Value + container.Vat2.Value;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }
  

                return true;
            }
            
            return false;
        }

        /// <inheritdoc />
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // These are the same fields the sum touches, plus VatTotal, which this rule derives.
            output.Vat2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;

        }
    }
}
