/*
 * Compares the remittance total gross after cash discount with the sum of that column in the Avis
 * Line Items table. One shared verdict, safe or wrong by calculation, goes on the total and on
 * every row cell. The check runs only when the table exists and the total has a value; it is
 * optional and never aborts. A table without rows returns false and leaves all validities
 * untouched.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.RemittanceAdvice
{
	public class ValidateAvisAfterCashDiscountPositions : ValidationBase
    {
        public ValidateAvisAfterCashDiscountPositions()
        {
            Name = nameof(ValidateAvisAfterCashDiscountPositions);
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			return container.ContainsTable("Avis Line Items") && !container.TotalAvisGrossAfterCashDiscount.ValueIsEmpty;
		}

	    public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
	    {
	        return false;
	    }

		protected override bool Validate(ValidationInputContainer container)
	    {
            var lineItemTable = container.GetLineItemTable("Avis Line Items", RecognitionSource.None);
		    bool result = true;

            if (lineItemTable.Rows.Any())
            {
                var lineItemTabelRows = lineItemTable.Rows.Select(x => x.AvisPositionGrossAfterCashDiscount).ToList();
                var lineItemSum = lineItemTabelRows.Sum(x => x.Value);
                // The computed sum is stored before the comparison, so it is available even on a
                // mismatch. For rows 40 and 60 it is 100, and a stated total of 110 marks all
                // three cells wrong unless the tolerance covers the gap.
                container.TotalAvisGrossAfterCashDiscount.CalculatedValue = lineItemSum;
                var validityState = container.TotalAvisGrossAfterCashDiscount.Value.IsSimilar(lineItemSum, Config.SumTolerance)
                    ? ValidityContainer.SafeByCalculation
                    : ValidityContainer.WrongByCalculation;
                
                foreach (var item in lineItemTabelRows)
                {
                    item.Validity = validityState;
                }

                container.TotalAvisGrossAfterCashDiscount.Validity = validityState;
                return result;
		    }

		    return false;

	    }
    }
}
