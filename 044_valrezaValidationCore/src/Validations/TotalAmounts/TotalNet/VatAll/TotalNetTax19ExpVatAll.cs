/*
 * Confirms a single-rate invoice where Net3 is added on top of the net total. Gross must equal
 * Vat1 plus NetTotal plus Net3, Vat1 must equal VatTotal, and NetTotal times either first base
 * rate factor plus Net3 must match Gross. PreValidationCheck decides from which fields are filled
 * whether the rule applies at all. Validate changes the container only after all three checks
 * pass: it marks the inputs SafeByCalculation and copies NetTotal into Net1 when Net1 was not
 * typed by the user.
 */
namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatAll
{
    using AF.Common.Extensions;
    using CaptureThis.Common.Recognition;
    using Input;
    using Learning.Domain.Validation;
    using System.Collections.Generic;

    public class TotalNetTax19ExpVatAll : ValidationBase
    {
        public TotalNetTax19ExpVatAll()
        {
            Name = this.GetType().Name;
        }

        /// <summary>
        /// Requires NetTotal, Vat1, Gross, Net3 and VatTotal to be filled and Net1, Net2, Vat2 and
        /// UsedPartTax to be empty. This is the same field pattern as the variant that subtracts
        /// Net3 from NetTotal, so the preconditions alone do not choose between them; the
        /// arithmetic in Validate does.
        /// </summary>
        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (!container.NetTotal.IsEmpty
                && !container.Vat1.IsEmpty
                && !container.Gross.IsEmpty
                && !container.Net3.IsEmpty
                && container.Net1.IsEmpty
                && container.Net2.IsEmpty
                && !container.VatTotal.IsEmpty
                && container.Vat2.IsEmpty)
            {
                if (!container.UsedPartTax.IsEmpty) return false;
                else return true;
            }

            return false;
        }

        [ValidationDescription("[NetTotal] + [Net0] + [Vat1] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] + [Net0] = [Gross] [AND] [Vat1] = [VatTotal]", false)]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Vat1] [Gross] [NetTotal] [BaseTaxRate1] [Net0] [Vat1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +5 +19 =124= 100 *1.19 +5 19 =19; [WRONG] 100 +5 +19 =149= 100 *1.19 +5 19 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: NetTotal 100, Net3 5 and Vat1 19 sum to the Gross of 124, and 100 * 1.19 +
            // 5 also gives 124, so the rule passes when VatTotal is 19.
            var numbers = new List<decimal?>() { container.Vat1.Value, container.NetTotal.Value, container.Net3.Value };

            if (container.Gross.Value.IsSum(numbers, Config.SumTolerance))
            {
                // Exact equality; the tolerances only apply to the sum and the rate checks.
                if (container.Vat1.Value == container.VatTotal.Value)
                {
                    // Either the first base rate or its alternative factor is enough to pass.
                    if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance) ||
                        container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                    {
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;

                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;

                        if (!container.Net1.IsUserInput)
                        {
                            container.Net1.Value = container.NetTotal.Value;
                            container.Net1.CalculatedValue = container.Net1.Value;
                            container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        }

                        if (!container.NetTotal.IsUserInput)
                        {
                            container.NetTotal.Value = container.Net1.Value + container.Net3.Value;
                            container.NetTotal.CalculatedValue = container.Net1.Value + container.Net3.Value;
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
