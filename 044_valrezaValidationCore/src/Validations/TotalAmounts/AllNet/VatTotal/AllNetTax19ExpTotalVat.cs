/*
 * Checks a layout with one taxed net amount (Net1) plus Net3, in which only the overall VatTotal
 * is read and the per-rate Vat1 and Vat2 must be absent. The precondition requires Gross,
 * NetTotal, VatTotal, Net1 and Net3, and rejects any filled UsedPartTax, Vat1 or Vat2. Validate
 * tests that VatTotal, Net1 and Net3 add up to Gross, that Net1 and Net3 add up to NetTotal, and
 * that Net1 times the base or alternative factor plus Net3 gives Gross. Success marks those five
 * amounts SafeByCalculation, and SetMandatoryFieldsFailed flags them together with Vat1.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.TotalAmounts.AllNet.VatTotal
{
    public class AllNetTax19ExpTotalVat : ValidationBase
    {
        #region Constructors ...

        public AllNetTax19ExpTotalVat()
        {
            Name = nameof(AllNetTax19ExpTotalVat);
            IsMandatory = true;
        }

        #endregion

        #region Operations ...

        [PreConditionDescription("[Gross] [NetTotal] [VatTotal] [Net1] ![Vat1] ![Vat2] [Net0] ![UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // These four amounts all appear in the gross sum or the ratio check, so an empty one
            // rejects the container.
            if (container.Net1.IsEmpty || container.VatTotal.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty)
            {
                return false;
            }

            if (container.NetTotal.IsEmpty) // Other fields are mandatory
            {
                return false;
            }

            // Vat1 must be empty here, while AllNetTax19ExpVatAll requires it, so a container with
            // Vat1 filled goes to that check's precondition instead.
            if (container.UsedPartTax.IsEmpty == false || container.Vat1.IsEmpty == false || container.Vat2.IsEmpty == false)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[VatTotal] + [Net1] + [Net0] = [Gross] [AND] [Net1] + [Net0] = [NetTotal] [AND] [Net1] * [BaseTaxRate1] + [Net0] = [Gross]")]
        [CellExampleHeadlineDescription("[VatTotal] [Net1] [Net0] [Gross] [Net1] [BaseTaxRate1] [Net0] [Net1] [Net0] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 +10 =129= 100 *1.19 +10 100 +10 =110; [WRONG] 100 +19 +10 =179= 100 *1.19 +10 100 +10 =110")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // vatTotal + net1 + net3 == gross (19 + 100 + 10 == 129)
            if (AmountExtensions.IsSum(container.Gross.Value, new List<decimal?>() { container.VatTotal.Value, container.Net1.Value, container.Net3.Value }, Config.SumTolerance) == false) return false;

            // net1 + net3 == nettotal (100 + 10 = 110)
            if (AmountExtensions.IsSum(container.NetTotal.Value, new List<decimal?>() { container.Net1.Value, container.Net3.Value }, Config.SumTolerance) == false) return false;

            // gross == net1 * factor + net3 (129 == 100 * 1.19 + 10)
            if (AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false
                && AmountExtensions.HasVatRatio(container.Gross.Value, container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) == false) return false;

            // There is no Vat1 = VatTotal step here, so VatTotal is tied to the other amounts only
            // through the gross sum. For example, 19 + 100 + 10 = 129 matches 100 * 1.19 + 10 =
            // 129.
            container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
            container.Gross.Validity = ValidityContainer.SafeByCalculation;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
            container.Net3.Validity = ValidityContainer.SafeByCalculation;
            container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
            return true;
        }

        /// <summary>
        /// Flags the five amounts the precondition requires, and also Vat1.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.VatTotal.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
