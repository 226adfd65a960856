/*
 * Fills an empty tax rate key on every row of every line item table. The key is the configured
 * default for that row's tax rate. It marks the key SafeByCalculation and flags the row's values
 * as changed. The calculation runs only when at least one table exists.
 */
using valreza.Learning.Domain.Validation;
using System;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Validation.Core.Calculations
{
    public class TaxRateKeyByTaxRate : ValidationCalculationBase
    {

        public TaxRateKeyByTaxRate()
        {
            Name = "TaxRateKeyByTaxRate";
        }

        protected override bool CheckPreCalculation(ValidationInputContainer container)
        {
            return container.LineItemTables.Count > 0;
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            foreach (var lineItemTable in container.LineItemTables)
            {
                foreach (var row in lineItemTable.Rows)
                {
                    // An exception on one row is handed to the debug helper and swallowed, so the
                    // remaining rows and tables are still processed.
                    try
                    {
                        if (row.TaxRateKey.IsEmpty && !row.TaxRate.IsEmpty)
                        {
                            var taxRateKey = this.Config.GetDefaultTaxRateKeyForTaxRate(row.TaxRate.Value);
                            // A null key means the configuration has no default for this rate, and
                            // the row is left as it was.
                            if (taxRateKey != null)
                            {
                                row.TaxRateKey.Value = taxRateKey;
                                row.TaxRateKey.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;
                                row.RowValuesChanged = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(ex.ToString());
                    }
                }
            }
        }
    }
}
