using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts.Vat
{
    /// <summary>
    /// Checks Vat1 against the gross total by deriving gross from VAT at base rate 1 or its
    /// alternative rate. On success it fills Net1, the net total and the VAT total.
    /// </summary>
    public class Vat1AndGross : ValidationBase
    {
        public Vat1AndGross()
        {
            Name = nameof(Vat1AndGross);
            // Normally should not pass in trained documents, removed mandatory because of too many version conflicts.
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // At first we make sure the values are not gross.
            if (GrossTotalEqualNetTotal(container)) return false;

            // To see, if this is even necessary, net1 and vat1 must be empty or gross not and usedPartVat not empty e.g. results in 1905 65 1930,65
            // If net 2 and vat2 are not empty, it makes no sense apply this rule.
            if ((container.Net1.IsEmpty && !container.Vat1.IsEmpty && !container.Gross.IsEmpty && !container.UsedPartTax.IsEmpty) || (container.Net2.IsEmpty && container.Vat2.IsEmpty))
            {
                return true;
            }

            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // If gross == vat * BaseTaxRate => gross == 100
            decimal? calculatedGross1 = container.Vat1.Value.CalcGrossFromVat(Config.BaseTaxRate1);
            decimal? calculatedGross1Alternative = container.Vat1.Value.CalcGrossFromVat(Config.BaseTaxRate1Alternative);

            if (calculatedGross1.IsSimilar(container.GrossTotal.Value, Config.ProductTolerance) || Config.BaseTaxRate1Alternative != null && calculatedGross1Alternative.IsSimilar(container.GrossTotal.Value, Config.ProductTolerance))
            {
                container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;

                // Net1 is gross minus Vat1, with no partial tax or rounding correction. For
                // example, 119 minus 19 gives 100.
                decimal? calcNet = container.GrossTotal.Value - container.Vat1.Value;
                container.Net1.SetValueIfEmptyOrValidateIfSimilar(calcNet, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                // The net total follows Net1 after that may have been filled, so it uses the final
                // Net1 value.
                container.NetTotal.SetValueIfEmptyOrValidateIfSimilar(container.Net1.Value, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
                container.VatTotal.SetValueIfEmptyOrValidateIfSimilar(container.Vat1.Value, Config.ProductTolerance, ValidityContainer.SafeByCalculation);

                return true;
            }

            return false;
        }
    }
}
