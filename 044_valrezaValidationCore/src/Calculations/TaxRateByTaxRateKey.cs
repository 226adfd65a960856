/*
 * Fills an empty tax rate from the row's tax rate key in every line-item table, storing it as a
 * percentage. The pre-check only requires that at least one line-item table exists.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
	public class TaxRateByTaxRateKey : ValidationCalculationBase
	{
		public TaxRateByTaxRateKey()
		{
			Name = nameof(TaxRateByTaxRateKey);
		}

		protected override bool CheckPreCalculation(ValidationInputContainer container)
		{
			return container.LineItemTables.Count > 0;
		}

		protected override void Calculate(ValidationInputContainer container)
		{
			decimal base1 = 1;
			decimal base100 = 100.0m;

			foreach (ValidationInputTable currentTable in container.LineItemTables)
            {
				foreach (ValidationInputRow row in currentTable.Rows)
				{
					if (row.TaxRate.IsEmpty && !row.TaxRateKey.IsEmpty)
					{
						decimal? taxRate = row.TaxRateKey.Value.DecimalValue;

						// This scales in the opposite direction to the posting calculations: a key
						// value below 1 is treated as a factor and multiplied up, so 0.07 becomes
						// 7 while 7 stays 7.
						if (taxRate < base1)
							taxRate = taxRate * base100;

						row.TaxRate.Value = taxRate;
						// A key without a decimal value leaves TaxRate null and unvalidated, yet
						// the row is still flagged as changed.
						if (taxRate.HasValue)
						{
							row.TaxRate.Validity = ValidityContainer.SafeByCalculation;
						}
						else
						{
							DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Es ist hinter dem Steuerschlüssel kein Steuersatz hinterlegt!");
						}
						row.RowValuesChanged = true;
					}
				}
			}           
		}
	}
}
