/*
 * Checks a gross total against the sum of the line items' gross amounts after discount. When they
 * agree within Config.SumTolerance, it marks the total and every non-empty row amount as safe by
 * calculation. A mismatch changes no validity state, and the check reports success either way.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.RemittanceAdvice
{
	public class LineItemTotalsGross : ValidationBase
    {
	    public LineItemTotalsGross()
	    {
	        Name = nameof(LineItemTotalsGross);
	    }

	    [PreConditionDescription("[GrossTotal]")]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// Without a gross total there is nothing to compare against, so the check is skipped.
			if (container.GrossTotal.IsEmpty)
				return false;
			return true;
		}

	    [ValidationDescription("[TotalPriceGross] + [TotalPriceGross] = [GrossTotal]")]
	    [CellExampleHeadlineDescription("[TotalPriceGross] [TotalPriceGross] [GrossTotal]", false)]
        [CellExampleDescription("[SAFE] 50 +100 =150; [WRONG] 7 +100 =200", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            var lineItemAmounts = container.LineItems.Rows.Select(v => v.TotalPriceGrossAfterDiscount.Value)?.ToList();
            if (container.GrossTotal.Value.IsSum(lineItemAmounts, Config.SumTolerance))
            {
                container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;
                foreach (var lineItem in container.LineItems.Rows)
                {
                    // Empty cells keep their validity, so only filled amounts are marked; in the
                    // example 50 + 100 = 150, both rows and the total become safe.
                    if (!lineItem.TotalPriceGrossAfterDiscount.IsEmpty)
                    {
                        lineItem.TotalPriceGrossAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        lineItem.RowStatesChanged = true;
                    }
                }
            }

            return true;

        }
    }
}
