/*
 * Detects a single tax row that was recognised in the wrong slot and moves it into the other row.
 * PreValidationCheck needs NetTotal and Gross, plus exactly one full Net/Vat pair with the other
 * pair completely empty. Validate tests the filled row against the other row's rate. If the row
 * passes the sum, net-total and ratio checks, the two rows trade places. Because the validation is
 * not mandatory, a failure flags nothing.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class Net1ToNet2Switch : ValidationBase
    {
        public Net1ToNet2Switch()
        {
            Name = "Net1ToNet2Switch";
            IsMandatory = false;
        }


        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.NetTotal.IsEmpty)
            {
                return false;
            }

            if (container.Gross.IsEmpty)
            {
                return false;
            }

            // One row must hold a full pair and the other row must be completely empty.
            if (((!container.Net1.IsEmpty && !container.Vat1.IsEmpty) && (container.Net2.IsEmpty && container.Vat2.IsEmpty))
                || ((!container.Net2.IsEmpty && !container.Vat2.IsEmpty) && (container.Net1.IsEmpty && container.Vat1.IsEmpty)))
            {
                return true;
            }

            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            ValidationInputField<decimal?> vat;
            ValidationInputField<decimal?> net;

            decimal? taxRate;

            // Rate selection is crossed on purpose: a pair found in row 1 is tested with rate 2,
            // and a pair in row 2 with rate 1. The values only move when they fit the other row's
            // rate.
            if (!container.Vat1.IsEmpty && !container.Net1.IsEmpty)
            {
                vat = container.Vat1;
                net = container.Net1;
                taxRate = Config.BaseTaxRate2AsFactor;
            }
            else if (!container.Vat2.IsEmpty && !container.Net2.IsEmpty)
            {
                vat = container.Vat2;
                net = container.Net2;
                taxRate = Config.BaseTaxRate1AsFactor;
            }
            else
            {
                // This branch is only reachable if IsEmpty and the pair checks disagree, since
                // PreValidationCheck already demands one full pair.
                return false;
            }

            var list = new List<decimal?> {vat.Value, net.Value};

            // First the gross has to be the sum of vat and net
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                // Second check if the net matches the net total
                if (net.Value == container.NetTotal.Value)
                {
                    if (container.Gross.Value.HasVatRatio(net.Value, taxRate, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                    {
                        // Row-2 values are saved before row 2 is overwritten. The empty row's
                        // nulls become 0, so the vacated row ends up as zeros rather than empty.
                        var vatTemp2 = container.Vat2.Value.GetValueOrDefault(0.0m);
                        var netTemp2 = container.Net2.Value.GetValueOrDefault(0.0m);

                        // Copy values
                        container.Vat2.Value = container.Vat1.Value.GetValueOrDefault(0.0m);
                        container.Vat2.CalculatedValue = container.Vat1.Value.GetValueOrDefault(0.0m);
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                        container.Net2.Value = container.Net1.Value.GetValueOrDefault(0.0m);
                        container.Net2.CalculatedValue = container.Net1.Value.GetValueOrDefault(0.0m);
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;

                        container.Vat1.Value = vatTemp2;
                        container.Vat1.CalculatedValue = vatTemp2;
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Net1.Value = netTemp2;
                        container.Net1.CalculatedValue = netTemp2;
                        container.Net1.Validity = ValidityContainer.SafeByCalculation;

                        // Gross and NetTotal were both used in the checks above, so they are
                        // marked along with the moved rows.
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                        return true;
                    }
                }
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
