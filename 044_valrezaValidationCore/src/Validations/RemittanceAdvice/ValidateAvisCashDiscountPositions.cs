/*
 * Checks the remittance total cash discount against the summed cash discount and Delkredere
 * columns of the Avis Line Items table, so the stated total is expected to include both. One
 * shared verdict, safe or wrong by calculation, goes on the total and on every cell of both
 * columns. The check runs only when the table exists and the total has a value, and it never
 * aborts. A table without rows returns false and leaves all validities untouched.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.RemittanceAdvice
{
	public class ValidateAvisCashDiscountPositions : ValidationBase
    {
        public ValidateAvisCashDiscountPositions()
        {
            Name = nameof(ValidateAvisCashDiscountPositions);
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			return container.ContainsTable("Avis Line Items") && !container.TotalAvisPositionCashDiscount.ValueIsEmpty;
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
	            var lineItemTabelCashDiscountRows = lineItemTable.Rows.Select(x => x.AvisPositionCashDiscount).ToList();
	            var lineItemTabelDelkredereRows = lineItemTable.Rows.Select(x => x.AvisPositionDelkredere).ToList();

	            var lineItemSumCashDiscount = lineItemTabelCashDiscountRows.Sum(x => x.Value);
	            var lineItemSumDelkredere = lineItemTabelDelkredereRows.Sum(x => x.Value);
	            // For cash discounts 2 and 3 and Delkredere 1 and 0, the expected total is 6. A
	            // stated total of 5 marks every involved cell wrong unless Config.SumTolerance
	            // covers the gap.
	            var lineItemsTotalCashDiscount = lineItemSumCashDiscount + lineItemSumDelkredere;

	            container.TotalAvisPositionCashDiscount.CalculatedValue = lineItemsTotalCashDiscount;
                var validityState = container.TotalAvisPositionCashDiscount.Value.IsSimilar(lineItemsTotalCashDiscount, Config.SumTolerance)
                    ? ValidityContainer.SafeByCalculation
                    : ValidityContainer.WrongByCalculation;
                
                foreach (var item in lineItemTabelCashDiscountRows)
                {
                    item.Validity = validityState;
                }

                // Delkredere cells get the same verdict because they are part of the compared sum.
                foreach (var item in lineItemTabelDelkredereRows)
                {
                    item.Validity = validityState;
                }

                container.TotalAvisPositionCashDiscount.Validity = validityState;
                return result;
		    }

		    return false;

	    }
    }
}
