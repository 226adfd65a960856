/*
 * Checks whether a recognized Vat2 fits the gross total at the second tax rate or its configured
 * alternative. On a match it marks both as safe by calculation and derives Net2, NetTotal and
 * VatTotal from them. The order of steps matters, because NetTotal is copied from Net2 after Net2
 * has been updated. A field whose recognition source is learning is never overwritten; it is only
 * marked safe when its value is within ProductTolerance of the derived one.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts.Vat
{
    public class Vat2AndGross : ValidationBase
    {
        public Vat2AndGross()
        {
            Name = nameof(Vat2AndGross);
            // Normally should not pass in trained documents, removed mandatory because of too many version conflicts.
            IsMandatory = false;
        }

        /// <summary>
        /// Applies either when Net2 is missing but Vat2, Gross and UsedPartTax are all present, or
        /// when Net1 and Vat1 are both empty, so the whole gross can be put on the second rate.
        /// </summary>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // To see, if this is even necessary, net2 and vat2 must be empty or gross not and usedPartVat not empty e.g. results in 1905 65 1930,65
            // If net 1 and vat1 are not empty, it makes no sense apply this rule.
            if ((container.Net2.IsEmpty && !container.Vat2.IsEmpty && !container.Gross.IsEmpty && !container.UsedPartTax.IsEmpty) || (container.Net1.IsEmpty && container.Vat1.IsEmpty))
            {
                return true;
            }

            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // If gross == vat * BaseTaxRate => gross == 100
            decimal? calculatedGross2 = container.Vat2.Value.CalcGrossFromVat(Config.BaseTaxRate2);
            decimal? calculatedGross2Alternative = container.Vat2.Value.CalcGrossFromVat(Config.BaseTaxRate2Alternative);

            // The && binds tighter than ||, so the alternative rate is only tried when
            // BaseTaxRate2Alternative is configured.
            if (calculatedGross2.IsSimilar(container.GrossTotal.Value, Config.ProductTolerance) || Config.BaseTaxRate2Alternative != null && calculatedGross2Alternative.IsSimilar(container.GrossTotal.Value, Config.ProductTolerance))
            {
                container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;

                // Example: a GrossTotal of 107 and a Vat2 of 7 give a net of 100; if either value
                // is null, the lifted subtraction gives null.
                decimal? calcNet = container.GrossTotal.Value - container.Vat2.Value;
                if (!container.Net2.RecognitionSource.IsLearning())
                {
                    container.Net2.Value = calcNet;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                }
                else
                {
                    if (container.Net2.Value.IsSimilar(calcNet, Config.ProductTolerance))
                    {
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
                if (!container.NetTotal.RecognitionSource.IsLearning())
                {
                    // Copies Net2 as it stands now. If Net2 is learned and did not match calcNet,
                    // this is still the learned value, not calcNet.
                    container.NetTotal.Value = container.Net2.Value;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                }
                else
                {
                    if (container.NetTotal.Value.IsSimilar(container.Net2.Value, Config.ProductTolerance))
                    {
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
                if (!container.VatTotal.RecognitionSource.IsLearning())
                {
                    container.VatTotal.Value = container.Vat2.Value;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }
                else
                {
                    if (container.VatTotal.Value.IsSimilar(container.Vat2.Value, Config.ProductTolerance))
                    {
                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    }
                }

                return true;
            }

            return false;
        }
    }
}
