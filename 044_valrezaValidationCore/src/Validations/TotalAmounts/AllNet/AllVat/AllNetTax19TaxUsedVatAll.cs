/*
 * Checks a single-rate layout in which Net1 is taxed at BaseTaxRate1 and a UsedPartTax amount is
 * added on top to reach Gross, with Vat1 as the only tax. The precondition requires Gross,
 * NetTotal, VatTotal, Net1, Vat1 and UsedPartTax, and rejects any filled Net3, Net2 or Vat2.
 * Validate checks the gross sum, then exact equality of Net1 with NetTotal and of Vat1 with
 * VatTotal, then the rate relation, stopping at the first mismatch. On success it marks seven
 * fields SafeByCalculation, including NoDecimalPlaceDiffValue, which also enters the gross sum.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.AllNet.AllVat
{
    public class AllNetTax19TaxUsedVatAll : ValidationBase
    {
        #region Constructors ...

        public AllNetTax19TaxUsedVatAll()
        {
            Name = nameof(AllNetTax19TaxUsedVatAll);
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
        [PreConditionDescription("[Gross] [NetTotal] [VatTotal] [Net1] [Vat1] ![Net2] ![Vat2] ![Net0] [UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // UsedPartTax is required here, whereas AllNetTax19VatAll and AllNetTax19ExpVatAll
            // reject a filled UsedPartTax, so for a given container at most one of these three
            // preconditions can accept it.
            if (container.Net1.IsEmpty || container.Vat1.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty || container.NetTotal.IsEmpty)
            {
                return false;
            }

            if (container.VatTotal.IsEmpty)
            {
                return false;
            }

            // Net3, Net2 and Vat2 do not appear in any equation below, so a filled value in any of
            // them rejects the container.
            if (container.Net3.IsEmpty == false || container.Vat2.IsEmpty == false || container.Net2.IsEmpty == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asserts that (vat1+net1+usedPartTax=gross) AND (net1=nettotal) AND (vat1=vatTotal)
        /// AND (net1*taxRateFactor1+usedPartTax=gross).
        /// </summary>
        [ValidationDescription("[Vat1] + [Net1] + [UsedPartTax] = [Gross] [AND] [Net1] = [NetTotal] [AND] [Vat1] = [VatTotal] [AND] [Net1] * [BaseTaxRate1] + [UsedPartTax] = [Gross]")]
        [CellExampleHeadlineDescription("[Vat1] [Net1] [BaseTaxRate1] [UsedPartTax] [Gross] [Net1] [BaseTaxRate1] [Net1] [NetTotal] [Vat1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 +10 =129= 100 *1.19 +10 100 =100 19 =19; [WRONG] 100 +19 +10 =179= 100 *1.19 +10 100 =110 19 =19")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // vat1 + usedPartTax + noDecimalPlaceDiff + net1 == gross (19 + 10 + 0 + 100 == 129)
            if (AmountExtensions.IsSum(container.Gross.Value, new List<decimal?>() { container.Vat1.Value, container.UsedPartTax.Value, container.NoDecimalPlaceDiffValue.Value, container.Net1.Value}, Config.SumTolerance) == false) return false;
            
            // This is an exact decimal comparison with no tolerance: 100 against 100 passes, but
            // 100 against 100.01 fails. UsedPartTax is not counted in NetTotal in this layout.
            if (container.Net1.Value != container.NetTotal.Value) return false;
            
            // Vat1 and VatTotal must also match exactly, since Vat1 is the only tax amount here.
            if (container.Vat1.Value != container.VatTotal.Value) return false;
            
            // gross == (net1 * factor) + usedPartTax (129 == (100 * 1.19) + 10)
            if (AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false
                && AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false) return false;

            
            // This point is reached only when both HasVatRatio calls did not fail together,
            // meaning either the base or the alternative factor matched. With the example factor
            // 1.19, 100 * 1.19 + 10 = 129, which agrees with the gross sum 19 + 10 + 0 + 100.
            container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
            container.Vat1.Validity = ValidityContainer.SafeByCalculation;
           
            container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
            container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;
                
            container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
            container.Gross.Validity = ValidityContainer.SafeByCalculation;
            return true;
        }

        /// <summary>
        /// Flags the six fields the precondition requires. NoDecimalPlaceDiffValue is marked safe
        /// on success but is not flagged here.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
