/*
 * Fills in the missing posting gross amount for rows of the "AccountingTable" that carry a net
 * amount and an explicit tax rate but no tax rate key, and marks both amounts SafeByCalculation.
 * Rows that do have a key instead meet the condition of PostingNetAndPostingGrossByTaxRateKey.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
	public class PostingNetAndPostingGrossByTaxRate : ValidationCalculationBase
	{
		public PostingNetAndPostingGrossByTaxRate()
		{
			Name = nameof(PostingNetAndPostingGrossByTaxRate);
		}

		protected override bool CheckPreCalculation(ValidationInputContainer container)
		{
			return container.ContainsTable("AccountingTable");
		}

		protected override void Calculate(ValidationInputContainer container)
		{
			decimal _base100 = 100.0m;
			int roundTolerance = 1;
			ValidationInputTable table = container.GetLineItemTable("AccountingTable", RecognitionSource.None);

			foreach (ValidationInputRow row in table.Rows)
			{
				if (row.PostingGross.IsEmpty && !row.PostingNet.IsEmpty && !row.TaxRate.IsEmpty && row.TaxRateKey.IsEmpty)
				{
					decimal? taxRate = row.TaxRate.Value;
					// roundTolerance serves as the percentage threshold: a rate of 7 becomes 0.07,
					// while 0.07 stays as given.
					if (taxRate > roundTolerance)
						taxRate = taxRate / _base100;

					if (taxRate != null)
					{
						List<decimal?> list1 = new List<decimal?>(new decimal?[] { row.PostingNet.Value, taxRate });
						// The tax amount is the product of net and rate, rounded by
						// CalculateProduct in mercantile mode; a net of 200 at 0.07 gives 14, so
						// the gross becomes 214.
						decimal? list2 = list1.CalculateProduct(true, 2, RoundingMode.Mercantile);

						row.PostingGross.Value = row.PostingNet.Value + list2;

						row.PostingGross.Validity = ValidityContainer.SafeByCalculation;
						row.PostingNet.Validity = ValidityContainer.SafeByCalculation;
						row.RowValuesChanged = true;
					}
				}
			}
		}
	}
}
