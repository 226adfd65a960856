/*
 * Checks the plainest single-rate layout: Gross must be Net1 plus Vat1, NetTotal must equal Net1,
 * VatTotal must equal Vat1, and Gross must equal Net1 times the BaseTaxRate1 factor or its
 * alternative. The precondition requires those five amounts and rejects any filled UsedPartTax,
 * Net3, Net2 or Vat2, so no other amount can sit between net and gross. Validate stops at the
 * first failing check and marks all five fields SafeByCalculation only when every check passes.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.AllNet.AllVat
{
    public class AllNetTax19VatAll : ValidationBase
    {
        #region Constructors ...

        public AllNetTax19VatAll()
        {
            Name = nameof(AllNetTax19VatAll);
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
        [PreConditionDescription("[Gross] [NetTotal] [VatTotal] [Net1] [Vat1] ![Net2] ![Vat2] ![Net0] ![UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Each of these four amounts is read by Validate, so an empty one means the equations
            // cannot be evaluated.
            if (container.Net1.IsEmpty || container.Vat1.IsEmpty || container.Gross.IsEmpty || container.NetTotal.IsEmpty)
            {
                return false;
            }

            if (container.VatTotal.IsEmpty)
            {
                return false;
            }

            // Any filled extra amount is excluded because the gross sum below adds only Vat1 and
            // Net1.
            if (container.UsedPartTax.IsEmpty == false || container.Net3.IsEmpty == false || container.Net2.IsEmpty == false || container.Vat2.IsEmpty == false)
            {
                return false;
            } 
            
            return true;
        }

        /// <summary>
        /// With a factor of 1.19, the SAFE example gives 100 + 19 = 119 and 100 * 1.19 = 119. The
        /// WRONG example's gross of 179 already fails the first sum.
        /// </summary>
        [ValidationDescription("[Vat1] + [Net1] = [Gross] [AND] [Net1] = [NetTotal] [AND] [Vat1] = [VatTotal] [AND] [Net1] * [BaseTaxRate1] = [Gross]")]
        [CellExampleHeadlineDescription("[Vat1] [Net1] [Gross] [Net1] [BaseTaxRate1] [Net1] [NetTotal] [Vat1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 =119= 100 *1.19 100 =100 19 =19; [WRONG] 100 +19 =179= 100 *1.19 100 =110 19 =19")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // vat1 + net1 == gross (19 + 100 == 119)
            if (AmountExtensions.IsSum(container.Gross.Value, new List<decimal?>() { container.Vat1.Value, container.Net1.Value }, Config.SumTolerance) == false) return false;
            // Net1 and NetTotal are compared exactly, without the Config.SumTolerance used in the
            // sum above.
            if (container.Net1.Value != container.NetTotal.Value) return false;
            
            if (container.Vat1.Value != container.VatTotal.Value) return false;

            // gross == net1 * factor (119 == 100 * 1.19)
             if (AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false
                && AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false) return false;
            
            // HasVatRatio is called here without an added amount, since nothing besides Net1 makes
            // up Gross in this layout. Fields are marked safe only after both equalities and at
            // least one of the two factors succeed.
            container.Vat1.Validity = ValidityContainer.SafeByCalculation;
            container.Gross.Validity = ValidityContainer.SafeByCalculation;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
            container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
            container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

            return true;
        }

        /// <summary>
        /// Flags the five fields the precondition requires.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
