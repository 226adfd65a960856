/*
 * Confirms a single-rate invoice where NetTotal already includes the Net3 amount. Net3 is
 * subtracted from NetTotal to get the taxed net. Gross must equal that net plus Net3 plus Vat1,
 * Vat1 must equal VatTotal, and the net times either first base rate factor plus Net3 must match
 * Gross. PreValidationCheck decides from which fields are filled whether the rule applies.
 * Validate writes to the container only after every check has passed: it marks the inputs
 * SafeByCalculation and fills Net1 with the derived net.
 */
namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatAll
{
    using AF.Common.Extensions;
    using CaptureThis.Common.Recognition;
    using Input;
    using Learning.Domain.Validation;
    using System.Collections.Generic;

    public class TotalNetTax19ExpNotInclVatAll : ValidationBase
    {
        public TotalNetTax19ExpNotInclVatAll()
        {
            Name = this.GetType().Name;
        }

        /// <summary>
        /// Accepts only when NetTotal, Vat1, Gross, Net3 and VatTotal are filled and Net1, Net2,
        /// Vat2 and UsedPartTax are empty. The description strings label Net3 as [Net0].
        /// </summary>
        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.NetTotal.IsEmpty
                && !container.Vat1.IsEmpty
                && !container.Gross.IsEmpty
                && !container.Net3.IsEmpty
                && container.Net1.IsEmpty
                && !container.VatTotal.IsEmpty
                && container.Net2.IsEmpty
                && container.Vat2.IsEmpty
            )
            {
                if (!container.UsedPartTax.IsEmpty) return false;
                else return true;
            }

            return false;
        }

        [ValidationDescription("[NetTotal] - [Net0] + [Net0] + [Vat1] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate1] + [Net0] = [Gross] [AND] [Vat1] = [VatTotal]", false)]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Net0] [Vat1] [Gross] [NetTotal] [Net0] [BaseTaxRate1] [Net0] [Vat1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 105 -5 +5 +19 =124= (105 -5) *1.19 +5 19 =19; [WRONG] 105 -5 +5 +19 =149= (105 -5) *1.19 +5 19 =24", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Worked example: NetTotal 105 with Net3 5 gives a taxed net of 100. Gross 124 then
            // equals 19 + 100 + 5, and 100 * 1.19 + 5 also gives 124.
            var projectedNet = container.NetTotal.Value - container.Net3.Value;

            // A zero or negative remainder, as with NetTotal 5 and Net3 5, ends the rule before
            // any field is touched.
            if (projectedNet <= 0m)
            {
                return false;
            }

            var numbers = new List<decimal?>() { container.Vat1.Value, projectedNet, container.Net3.Value };

            if (container.Gross.Value.IsSum(numbers, Config.SumTolerance))
            {
                // Compared exactly, without the tolerances used by the sum and rate checks.
                if (container.VatTotal.Value == container.Vat1.Value)
                {
                    if (container.Gross.Value.HasVatRatio(projectedNet, Config.BaseTaxRate1AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance) ||
                        container.Gross.Value.HasVatRatio(projectedNet, Config.BaseTaxRate1AlternativeAsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                    {
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;

                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;

                        // A user-entered Net1 is left as it is; otherwise it receives the derived
                        // net rather than NetTotal.
                        if (!container.Net1.IsUserInput)
                        {
                            container.Net1.Value = projectedNet;
                            container.Net1.CalculatedValue = projectedNet;
                            container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        }

                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                        return true;
                    }
                }
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // ignored
        }
    }
}
