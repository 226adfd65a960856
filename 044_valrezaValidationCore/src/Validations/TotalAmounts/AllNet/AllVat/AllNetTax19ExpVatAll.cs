/*
 * Checks a single-rate invoice layout in which Net1 is taxed at BaseTaxRate1, Net3 is added
 * untaxed, and Vat1 is the only tax amount. PreValidationCheck accepts the container only when
 * Gross, NetTotal, VatTotal, Net1, Vat1 and Net3 are filled and UsedPartTax,
 * NoDecimalPlaceDiffValue, Net2 and Vat2 are empty. Validate then runs four arithmetic checks in
 * order and returns false at the first one that fails, leaving validity untouched. Only when all
 * four pass are the six fields marked SafeByCalculation, and SetMandatoryFieldsFailed flags that
 * same set of six.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.AllNet.AllVat
{
    public class AllNetTax19ExpVatAll : ValidationBase
    {
        #region Constructors ...

        public AllNetTax19ExpVatAll()
        {
            // Name comes from nameof, so renaming the class also renames the check.
            Name = nameof(AllNetTax19ExpVatAll);
            IsMandatory = true;
        }

        #endregion

        #region Operations ...

        /// <summary>
        /// Set precondition. Preconditions required.
        /// </summary>
        /// <param name="container">The input container.</param>
        /// <returns>
        /// True if container ready to validate. Otherwise, false.
        /// </returns>
        [PreConditionDescription("[Gross] [NetTotal] [VatTotal] [Net1] [Vat1] ![Net2] ![Vat2] [Net0] ![UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Every amount read by the four equations in Validate must be present, otherwise the
            // container is turned away before any arithmetic runs.
            if (container.Net1.IsEmpty || container.Vat1.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || container.NetTotal.IsEmpty)
            {
                return false;
            }

            // VatTotal is required separately because Validate compares it to Vat1 directly.
            if (container.VatTotal.IsEmpty)
            {
                return false;
            }


            // None of these four fields appears in the equations below, so a container with any of
            // them filled is rejected rather than checked against sums that leave them out.
            if (container.UsedPartTax.IsEmpty == false || container.NoDecimalPlaceDiffValue.IsEmpty == false || container.Vat2.IsEmpty == false || container.Net2.IsEmpty == false)
            {
                return false;
            } 

            return true;
        }

        /// <summary>
        /// Asserts that (vat1+net1+net0=gross) AND (net1+net0=nettotal) AND
        /// (vat1=vatTotal) AND (net1*taxRateFactor1+net0=gross).
        /// </summary>
        [ValidationDescription("[Vat1] + [Net1] + [Net0] = [Gross] [AND] [Net1] + [Net0] = [NetTotal] [AND] [Vat1] = [VatTotal] [AND] [Net1] * [BaseTaxRate1] + [Net0] = [Gross]")]
        [CellExampleHeadlineDescription("[Vat1] [Net1] [Net0] [Gross] [Net1] [BaseTaxRate1] [Net0] [Net1] [Net0] [NetTotal] [Vat1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 +10 =129= 100 *1.19 +10 100 +10 =110 19 =19; [WRONG] 100 +19 +10 =179= 100 *1.19 +10 100 +10 =110 19 =19")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // vat1 + net1 + net3 == gross (19 + 100 + 10 == 129)
            if (AmountExtensions.IsSum(container.Gross.Value, new List<decimal?>() { container.Vat1.Value, container.Net1.Value, container.Net3.Value}, Config.SumTolerance) == false) return false;
            
            // net1 + net3 == nettotal (100 + 10 = 110)
            if (AmountExtensions.IsSum(container.NetTotal.Value, new List<decimal?>() { container.Net1.Value, container.Net3.Value}, Config.SumTolerance) == false) return false;
            
            // vat1 == vatTotal (19 == 19)
            if (container.Vat1.Value != container.VatTotal.Value) return false;

            // gross == (net1 * factor) + net3 (129 == (100 * 1.19) + 10)
            if (AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false
                && AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false) return false;
            
            // This point is reached only after all four checks pass. The ratio step rejects only
            // if both HasVatRatio calls fail, so a match with either BaseTaxRate1AsFactor or
            // BaseTaxRate1AlternativeAsFactor is enough. Vat1 and VatTotal are compared exactly,
            // with no tolerance, unlike the two sums that use Config.SumTolerance.
            container.Vat1.Validity = ValidityContainer.SafeByCalculation;
            container.Gross.Validity = ValidityContainer.SafeByCalculation;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
            container.Net3.Validity = ValidityContainer.SafeByCalculation;
            container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
            container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
            return true;
        }

        /// <summary>
        /// Flags the same six fields that the precondition requires and that Validate marks safe on
        /// success.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
