using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Validation 
    /// 
    /// [NetTotal] + [VatTotal] = [Gross]
    /// </summary>
    public class VatTotal : ValidationBase
    {
        /// <summary>
        /// Total of all parts.
        /// </summary>
        public VatTotal()
        {
            Name = "VatTotal";
            IsMandatory = true;
        }

        /// <summary>
        /// Perform pre-checks for conclusion.
        /// </summary>
        /// <returns>
        /// True - rule can be executed
        /// False - rule can't be executed
        /// </returns>
        [PreConditionDescription("[VatTotal] [Gross] [NetTotal]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // All three fields are needed because VatTotal is checked against NetTotal times a
            // rate and against the gross sum.
            if (container.NetTotal.IsEmpty || container.VatTotal.IsEmpty || 
                container.Gross.IsEmpty)
            {
                return false;
            }
            
            return true;
        }

        [ValidationDescription("[NetTotal] + [VatTotal] = [Gross]")]
        [CellExampleHeadlineDescription("[NetTotal] [VatTotal] [Gross]")]
        [CellExampleDescription("[SAFE] 100 +19 =119; [WRONG] 400 +90 =800")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // if we have a yes, we are done
            if (ValidateByTaxRate(container, Config.BaseTaxRate1AsFactor, Config.BaseTaxRate2AsFactor))
            {
                return true;
            }

            // if we do not have a yes, try the alternative tax rates
            if (ValidateByTaxRate(container, Config.BaseTaxRate1AlternativeAsFactor, Config.BaseTaxRate2AlternativeAsFactor))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// VatTotal is accepted if it lies within Config.ProductTolerance of NetTotal times either
        /// rate, and if NetTotal plus VatTotal equals Gross within Config.SumTolerance.
        /// </summary>
        private bool ValidateByTaxRate(ValidationInputContainer container, decimal? configBaseTaxRate1AsFactor, decimal? configBaseTaxRate2AsFactor)
        {
            var net = container.NetTotal.Value;
            var vat = container.VatTotal.Value;

            // A product without a value, for example because a rate is not configured, rejects
            // this pair of rates and does not throw.
            var productOfNetAndTaxrate1 = new List<decimal?>() { container.NetTotal.Value, configBaseTaxRate1AsFactor }.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);
            if (!productOfNetAndTaxrate1.HasValue)
                return false;

            var productOfNetAndTaxrate2 = new List<decimal?>() { container.NetTotal.Value, configBaseTaxRate2AsFactor }.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals);
            if (!productOfNetAndTaxrate2.HasValue)
                return false;


            // Vat total must be within tolerance of at least one of the taxrates
            if (System.Math.Abs(productOfNetAndTaxrate1.Value - container.VatTotal.Value.GetValueOrDefault()) > Config.ProductTolerance &&
                System.Math.Abs(productOfNetAndTaxrate2.Value - container.VatTotal.Value.GetValueOrDefault()) > Config.ProductTolerance)
            {
                return false;
            }

            // The tax check only limits which totals are accepted; the fields are marked safe only
            // after the gross sum also holds, e.g. 100 + 19 = 119.
            var gross = container.Gross.Value;
            // Validate net + tax = gross
            if (gross.IsSum(new List<decimal?> { net, vat }, Config.SumTolerance))
            {
                // Validation is true set all values to be valid
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            return false;
        }

        /// <inheritdoc />
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
          
        }
    }
}
