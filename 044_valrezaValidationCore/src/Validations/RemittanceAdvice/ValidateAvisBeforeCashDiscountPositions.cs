/*
 * Compares the remittance total gross before cash discount with the sum of that column in the Avis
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
	public class ValidateAvisBeforeCashDiscountPositions : ValidationBase
    {
        public ValidateAvisBeforeCashDiscountPositions()
        {
            Name = nameof(ValidateAvisBeforeCashDiscountPositions);
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			return container.ContainsTable("Avis Line Items") && !container.TotalAvisGrossBeforeCashDiscount.ValueIsEmpty;
		}

	    public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
	    {
	        return false;
	    }

		protected override bool Validate(ValidationInputContainer container)
	    {
	        var result = true;
		    var lineItemTable = container.GetLineItemTable("Avis Line Items", RecognitionSource.None);

            if (lineItemTable.Rows.Any())
            {
                var lineItemTabelRows = lineItemTable.Rows.Select(x => x.AvisPositionGrossBeforeCashDiscount).ToList();
                var lineItemSum = lineItemTabelRows.Sum(x => x.Value);
                // The computed sum is stored before the comparison, so it is available even on a
                // mismatch. For rows 200 and 50 it is 250, and a stated total of 240 marks all
                // three cells wrong unless the tolerance covers the gap.
                container.TotalAvisGrossBeforeCashDiscount.CalculatedValue = lineItemSum;
                var validityState = container.TotalAvisGrossBeforeCashDiscount.Value.IsSimilar(lineItemSum, Config.SumTolerance)
                    ? ValidityContainer.SafeByCalculation
                    : ValidityContainer.WrongByCalculation;
                
                foreach (var item in lineItemTabelRows)
                {
                    item.Validity = validityState;
                }

                container.TotalAvisGrossBeforeCashDiscount.Validity = validityState;
                return result;
		    }

		    return false;

	    }
    }
}
