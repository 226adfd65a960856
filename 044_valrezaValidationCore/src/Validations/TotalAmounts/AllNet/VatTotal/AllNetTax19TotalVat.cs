/*
 * Checks the simplest VatTotal-only layout: Gross must be VatTotal plus Net1, NetTotal must equal
 * Net1 exactly, and Gross must equal Net1 times the base or alternative BaseTaxRate1 factor. The
 * precondition requires Gross, NetTotal, VatTotal and Net1, and rejects any filled UsedPartTax,
 * Net3, Net2, Vat2 or Vat1. Validate returns false at the first failing check, and only a full
 * pass marks the four amounts SafeByCalculation.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.AllNet.VatTotal
{
    public class AllNetTax19TotalVat : ValidationBase
    {
        #region Constructors ...

        public AllNetTax19TotalVat()
        {
            Name = nameof(AllNetTax19TotalVat);
            IsMandatory = true;
        }

        #endregion

        #region Operations ...

        [PreConditionDescription("[Gross] [NetTotal] [VatTotal] [Net1] ![Vat1] ![Net2] ![Vat2] ![Net0] ![UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Net1.IsEmpty || container.Gross.IsEmpty || container.NetTotal.IsEmpty)
            {
                return false;
            }

            if (container.VatTotal.IsEmpty)
            {
                return false;
            }

            // None of these fields appears in the equations below, so a filled value in any of
            // them rejects the container.
            if (container.UsedPartTax.IsEmpty == false || container.Net3.IsEmpty == false || container.Net2.IsEmpty == false || container.Vat2.IsEmpty == false)
            {
                return false;
            }

            // With Vat1 empty, VatTotal is the only tax amount read. When Vat1 is filled, the
            // precondition of AllNetTax19VatAll can accept the same amounts instead.
            if (container.Vat1.IsEmpty == false) // Total Highest should be missing.
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// With a factor of 1.19, the SAFE example gives 100 + 19 = 119 and 100 * 1.19 = 119. In
        /// the WRONG example, the gross of 179 fails the sum.
        /// </summary>
        [ValidationDescription("[VatTotal] + [Net1] = [Gross] [AND] [Net1] = [NetTotal] [AND] [Net1] * [BaseTaxRate1] = [Gross]")]
        [CellExampleHeadlineDescription("[VatTotal] [Net1] [Gross] [Net1] [BaseTaxRate1] [Net1] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 =119= 100 *1.19 100 =100; [WRONG] 100 +19 =179= 100 *1.19 100 =110")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // vatTotal + net1 == gross (19 + 100 == 119)
            if (AmountExtensions.IsSum(container.Gross.Value, new List<decimal?>() { container.VatTotal.Value, container.Net1.Value }, Config.SumTolerance) == false) return false;

            // net1 == nettotal and gross == net1 * factor (119 == 100 * 1.19)
            if ((container.Net1.Value != container.NetTotal.Value) ||
                AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false &&
                AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false) return false;

            // The condition above reads as Net1 != NetTotal || (base ratio fails && alternative
            // ratio fails), because && binds tighter than ||. So a NetTotal mismatch rejects on
            // its own, while the ratio rejects only when both factors fail.
            container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
            container.Gross.Validity = ValidityContainer.SafeByCalculation;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
            container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
            return true;
        }

        /// <summary>
        /// Flags the four required amounts and also Vat1.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {            
            output.VatTotal.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
