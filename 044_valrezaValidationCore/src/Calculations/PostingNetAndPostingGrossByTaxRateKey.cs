/*
 * For "AccountingTable" rows with a net amount and a tax rate key but no gross, derives the rate
 * from the key's decimal value. It writes that rate back to TaxRate as a percentage and computes
 * the gross as net plus the rounded tax. TaxRate, PostingGross and PostingNet are then marked
 * SafeByCalculation.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
	public class PostingNetAndPostingGrossByTaxRateKey : ValidationCalculationBase
	{
		public PostingNetAndPostingGrossByTaxRateKey()
		{
			Name = nameof(PostingNetAndPostingGrossByTaxRateKey);
		}

		protected override bool CheckPreCalculation(ValidationInputContainer container)
		{
			return container.ContainsTable("AccountingTable");
		}

		protected override void Calculate(ValidationInputContainer container)
		{
			decimal base5 = 0.5M;
			decimal _base100 = 100.0m;

			ValidationInputTable table = container.GetLineItemTable("AccountingTable", RecognitionSource.None);

			foreach (ValidationInputRow row in table.Rows)
			{

				if (row.PostingGross.IsEmpty && !row.PostingNet.IsEmpty && !row.TaxRateKey.IsEmpty)
				{
					// The row's existing TaxRate is not checked, so any value already present is
					// overwritten with the one taken from the key.
					decimal? taxRate = row.TaxRateKey.Value.DecimalValue;

					// Here the percentage threshold is 0.5 rather than 1: a key value of 7 becomes
					// 0.07, and 0.07 stays 0.07; either way, TaxRate is later stored as 7.
					if (taxRate > base5)
						taxRate = taxRate / _base100;

					if (taxRate != null)
					{
						List<decimal?> list1 = new List<decimal?>(new decimal?[] { row.PostingNet.Value, taxRate });
						decimal? list2 = list1.CalculateProduct(true, 2);

						row.TaxRate.Value = taxRate * _base100;
						row.TaxRate.ValueChanged = true;
						row.TaxRate.Validity = ValidityContainer.SafeByCalculation;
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
