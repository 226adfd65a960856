/*
 * Works row by row through the Avis Line Items table, first filling a missing gross before or
 * gross after cash discount from the other amounts. It then checks that gross after equals gross
 * before minus cash discount and Delkredere, and marks a checked row's four cells safe or wrong by
 * calculation together. The result is false if any row mismatches or still lacks one of the three
 * main amounts, or if the table has no rows. The loop keeps going after a failure, so every row is
 * handled.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.RemittanceAdvice
{
	public class ValidateAvisPositions : ValidationBase
    {
        public ValidateAvisPositions()
        {
            Name = nameof(ValidateAvisPositions);
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			return container.ContainsTable("Avis Line Items");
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
                foreach (var lineItem in lineItemTable.Rows)
                {

                    // calculation of Gross BEFORE discount
                    if (lineItem.AvisPositionGrossBeforeCashDiscount.ValueIsEmpty &&
                        lineItem.AvisPositionCashDiscount.ValueIsEmpty == false &&
                        lineItem.AvisPositionGrossAfterCashDiscount.ValueIsEmpty == false)
                    {
                        // Gross before is rebuilt as discount plus gross after plus Delkredere;
                        // for discount 3, gross after 96 and Delkredere 1 it becomes 100.
                        // Delkredere need not be filled, and an empty one contributes its
                        // ValueNotNullOrDefault.
                        lineItem.AvisPositionGrossBeforeCashDiscount.Value = lineItem.AvisPositionCashDiscount.ValueNotNullOrDefault + lineItem.AvisPositionGrossAfterCashDiscount.ValueNotNullOrDefault + lineItem.AvisPositionDelkredere.ValueNotNullOrDefault;
                        lineItem.RowStatesChanged = true;
                    }

                    if (lineItem.AvisPositionGrossBeforeCashDiscount.ValueIsEmpty == false &&
                        lineItem.AvisPositionCashDiscount.ValueIsEmpty == false &&
                        lineItem.AvisPositionGrossAfterCashDiscount.ValueIsEmpty)
                    {
                        // This reverse fill runs only when gross after is the missing amount. A
                        // row missing both gross amounts, or missing the discount, is filled by
                        // neither step.
                        lineItem.AvisPositionGrossAfterCashDiscount.Value = lineItem.AvisPositionGrossBeforeCashDiscount.ValueNotNullOrDefault - (lineItem.AvisPositionCashDiscount.ValueNotNullOrDefault + lineItem.AvisPositionDelkredere.ValueNotNullOrDefault);
                        lineItem.RowStatesChanged = true;
                    }

                    if (lineItem.AvisPositionGrossBeforeCashDiscount.ValueIsEmpty == false &&
                        lineItem.AvisPositionCashDiscount.ValueIsEmpty == false &&
                        lineItem.AvisPositionGrossAfterCashDiscount.ValueIsEmpty == false)
                    {
                        // Uses the same formula as the fills, so a value filled just above is
                        // expected to pass. With gross before 100, discount 3 and Delkredere 1,
                        // the expected gross after is 96.
                        var calcValue =
                            lineItem.AvisPositionGrossBeforeCashDiscount.ValueNotNullOrDefault -
                            (lineItem.AvisPositionCashDiscount.ValueNotNullOrDefault +
                             lineItem.AvisPositionDelkredere.ValueNotNullOrDefault);
                        if (lineItem.AvisPositionGrossAfterCashDiscount.Value.IsSimilar(calcValue, Config.SumTolerance))
                        {
                            lineItem.AvisPositionGrossBeforeCashDiscount.Validity = ValidityContainer.SafeByCalculation;
                            lineItem.AvisPositionCashDiscount.Validity = ValidityContainer.SafeByCalculation;
                            lineItem.AvisPositionDelkredere.Validity = ValidityContainer.SafeByCalculation;
                            lineItem.AvisPositionGrossAfterCashDiscount.Validity = ValidityContainer.SafeByCalculation;
                        }
                        else
                        {
                            // All four cells share the verdict, since the mismatch cannot be
                            // pinned on one of them.
                            result = false;
                            lineItem.AvisPositionGrossBeforeCashDiscount.Validity = ValidityContainer.WrongByCalculation;
                            lineItem.AvisPositionCashDiscount.Validity = ValidityContainer.WrongByCalculation;
                            lineItem.AvisPositionDelkredere.Validity = ValidityContainer.WrongByCalculation;
                            lineItem.AvisPositionGrossAfterCashDiscount.Validity = ValidityContainer.WrongByCalculation;
                        }
                    }
                    else
                    {
                        // A row still missing an amount after the fills counts as a failure but
                        // keeps its validity states unchanged.
                        result = false;
                    }
                }
            }
            else
            {
                result = false;
            }

            return result;
		}
    }
}
