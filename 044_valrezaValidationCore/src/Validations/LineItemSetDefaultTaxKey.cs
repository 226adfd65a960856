/*
 * Fills a default tax key into each line item whose TaxRateKey is null or default, choosing the
 * key by matching the row's recognized tax rate against six configured rate factors. Validate
 * turns the rate into a factor, picks the first matching configuration entry, hands the key to
 * SetDefaultTaxRateKey and flags the row as changed. A failure in one row is logged and makes the
 * overall result false without stopping the remaining rows. With no rows the result stays true.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    ///     Setzt in allen Zeilen den richtigen Default-Code anhand des dekodierten Steuersatzes fest.
    /// </summary>
    public class LineItemSetDefaultTaxKey : ValidationBase
    {
        public LineItemSetDefaultTaxKey()
        {
            this.Name = "LineItemSetDefaultTaxKey";
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // Used only as the threshold 1 that decides whether a rate is a percentage or already
            // a factor.
            int correctionDebitCreditSign = 1;

            var result = true;

            if (container.LineItems.Rows.Any())
            {
                foreach (var validationResultRow in container.LineItems.Rows)
                {
                    if (validationResultRow.TaxRateKey.IsNullOrDefault == false)
                        continue;

                    try
                    {

                        var taxRateKey = validationResultRow.TaxRate.Value;
                        if (taxRateKey == null)
                            continue;

                        // A rate above 1 is treated as a percentage; for example, 19 becomes 0.19.
                        // A rate of exactly 1 or below is compared unchanged.
                        if (taxRateKey != null && taxRateKey > correctionDebitCreditSign)
                            taxRateKey = taxRateKey / 100.0m;

                        CaptureThis.Common.Recognition.IValueRow key = null;

                        // Base factors are checked before alternatives, so a rate equal to both
                        // maps to the base key.
                        if (taxRateKey == Config.BaseTaxRate1AsFactor)
                        {
                            key = Config.BaseTaxKey1;
                        }
                        else if (taxRateKey == Config.BaseTaxRate2AsFactor)
                        {
                            key = Config.BaseTaxKey2;
                        }
                        else if (taxRateKey == Config.BaseTaxRate3AsFactor)
                        {
                            key = Config.BaseTaxKey3;
                        }
                        else if (taxRateKey == Config.BaseTaxRate1AlternativeAsFactor)
                        {
                            key = Config.BaseTaxKey1Alternative;
                        }
                        else if (taxRateKey == Config.BaseTaxRate2AlternativeAsFactor)
                        {
                            key = Config.BaseTaxKey2Alternative;
                        }
                        else if (taxRateKey == Config.BaseTaxRate3AlternativeAsFactor)
                        {
                            key = Config.BaseTaxKey3Alternative;
                        }
                        else
                        {
                            // An unsupported rate leaves the row untouched and does not change the
                            // result.
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Unsupported Taxrate" + taxRateKey.ToString());
                            continue;
                        }

                        // A configured key may be null, and then the row is not changed.
                        if (key != null)
                        {


                            this.SetDefaultTaxRateKey(validationResultRow, validationResultRow.TaxRateKey, key);
                            validationResultRow.RowValuesChanged = true;
                            validationResultRow.RowStatesChanged = true;
                            // The key now comes from this validation, so the field is marked as
                            // not entered by a user.
                            validationResultRow.TaxRateKey.IsUserInput = false;

                        }

                    }
                    catch (Exception e)
                    {
                        // Later rows are still processed; only the return value reports the
                        // failure.
                        Log.Error(e);
                        result = false;
                    }

                }
            }

            return result;

        }
    }
}
