/*
 * Completes and cross-checks the amounts of each row in the "Avis Line Items" table using one
 * equation: gross before cash discount equals cash discount plus gross after cash discount plus
 * Delkredere. When one of the two gross figures is missing and the cash discount is present, the
 * missing figure is derived from that equation. The row is then checked against it, and a match
 * marks all four amounts SafeByCalculation.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
	public class RemittanceAdvideCalculateMissingValues : ValidationCalculationBase
	{
		public RemittanceAdvideCalculateMissingValues()
		{
			Name = nameof(RemittanceAdvideCalculateMissingValues);
		}

		protected override bool CheckPreCalculation(ValidationInputContainer container)
		{
			ValidationInputTable table = container.GetLineItemTable("Avis Line Items", RecognitionSource.None);
			return table != null;
		}

		protected override void Calculate(ValidationInputContainer container)
		{
			// The table is fetched again and checked for null, so Calculate does nothing on its
			// own when the table is absent.
			ValidationInputTable table = container.GetLineItemTable("Avis Line Items", RecognitionSource.None);
			if (table != null)
			{
				foreach (ValidationInputRow row in table.Rows)
				{

					// 1) Calculate Gross, if values are missing

					if (row.AvisPositionGrossBeforeCashDiscount.ValueIsEmpty && !row.AvisPositionCashDiscount.ValueIsEmpty && !row.AvisPositionGrossAfterCashDiscount.ValueIsEmpty)
					{
						// Example: a cash discount of 3, a gross after discount of 95 and a
						// Delkredere of 2 give a gross before discount of 100. Delkredere is
						// optional and is read through ValueNotNullOrDefault.
						row.AvisPositionGrossBeforeCashDiscount.Value = row.AvisPositionCashDiscount.ValueNotNullOrDefault + row.AvisPositionGrossAfterCashDiscount.ValueNotNullOrDefault + row.AvisPositionDelkredere.ValueNotNullOrDefault;
						row.RowStatesChanged = true;
					}
					if (!row.AvisPositionGrossBeforeCashDiscount.ValueIsEmpty && !row.AvisPositionCashDiscount.ValueIsEmpty && row.AvisPositionGrossAfterCashDiscount.ValueIsEmpty)
					{
						row.AvisPositionGrossAfterCashDiscount.Value = row.AvisPositionGrossBeforeCashDiscount.ValueNotNullOrDefault - row.AvisPositionCashDiscount.ValueNotNullOrDefault - row.AvisPositionDelkredere.ValueNotNullOrDefault;
						// These filled-in values set RowStatesChanged, not RowValuesChanged as the
						// accounting-table calculations do.
						row.RowStatesChanged = true;
					}

					// 2) Validate Datasafe by calculation, if gross-backward calculation is matching

					if (!row.AvisPositionGrossBeforeCashDiscount.ValueIsEmpty && !row.AvisPositionCashDiscount.ValueIsEmpty && !row.AvisPositionGrossAfterCashDiscount.ValueIsEmpty)
					{
						decimal? sum1 = row.AvisPositionGrossAfterCashDiscount.ValueNotNullOrDefault;
						decimal? sum2 = row.AvisPositionGrossBeforeCashDiscount.ValueNotNullOrDefault - row.AvisPositionCashDiscount.ValueNotNullOrDefault - row.AvisPositionDelkredere.ValueNotNullOrDefault;

						if (sum1.IsSimilar(sum2, Config.SumTolerance))
						{
							row.AvisPositionGrossBeforeCashDiscount.Validity = ValidityContainer.SafeByCalculation;
							row.AvisPositionCashDiscount.Validity = ValidityContainer.SafeByCalculation;
							row.AvisPositionDelkredere.Validity = ValidityContainer.SafeByCalculation;
							row.AvisPositionGrossAfterCashDiscount.Validity = ValidityContainer.SafeByCalculation;
						}
					}
				}
			}
		}
	}
}
