/*
 * For "AccountingTable" rows that have both posting amounts but neither a tax rate nor a key,
 * infers the tax rate. It tries each configured rate and checks whether net plus the rounded tax
 * lands within Config.SumTolerance of the gross. A match fills TaxRate as a percentage, looks up a
 * default key, and marks both amounts SafeByCalculation.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
	public class PostingNetAndPostingGrossEqual : ValidationCalculationBase
	{
		public PostingNetAndPostingGrossEqual()
		{
			Name = nameof(PostingNetAndPostingGrossEqual);
		}

		protected override bool CheckPreCalculation(ValidationInputContainer container)
		{
			return container.ContainsTable("AccountingTable");
		}

		protected override void Calculate(ValidationInputContainer container)
		{
			ValidationInputTable table = container.GetLineItemTable("AccountingTable", RecognitionSource.None);

			foreach (ValidationInputRow row in table.Rows)
			{

				if (!row.PostingGross.IsEmpty && !row.PostingNet.IsEmpty && row.TaxRate.IsEmpty && row.TaxRateKey.IsEmpty)
				{

					// The loop does not stop at a match, so when several configured rates fit, the
					// last one wins. Example: net 100, gross 107 and rate 0.07 give 100 + 7 = 107,
					// so TaxRate becomes 7.
					foreach (decimal? currentTaxRate in Config.TaxRatesAsFactor)
                        {
						List<decimal?> list1 = new List<decimal?>(new decimal?[] { row.PostingNet.Value, currentTaxRate });
						decimal? list2 = list1.CalculateProduct(true, 2);
						decimal? sum = row.PostingNet.Value + list2;

						if (row.PostingGross.Value.IsSimilar(sum, Config.SumTolerance))
						{
							row.TaxRate.Value = currentTaxRate * 100.0m; //real value
							row.TaxRate.Validity = ValidityContainer.SafeByCalculation;
							row.TaxRateKey.Value = Config.GetDefaultTaxRateKeyForTaxRate(row.TaxRate.Value);

							// The key is marked SafeByDatabase only when the lookup found one;
							// otherwise its validity is left as it was.
							if(row.TaxRateKey.Value != null)
								row.TaxRateKey.Validity = ValidityContainer.SafeByDatabase;

							row.PostingGross.Validity = ValidityContainer.SafeByCalculation;
							row.PostingNet.Validity = ValidityContainer.SafeByCalculation;
							row.RowValuesChanged = true;
						}
					}
				}
			}
		}
	}
}
