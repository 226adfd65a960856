/*
 * Goes through every line item and fills a missing or zero gross amount from the row's net amount
 * and tax rate. An error on one row is logged and makes the overall result false, while the
 * remaining rows are still processed.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemSetGrossIfEmpty3 : ValidationBase
    {
        public LineItemSetGrossIfEmpty3()
        {
            Name = "LineItemSetGrossIfEmpty3";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Gross.IsEmpty)
            {
                return false;
            }

            return true;
        }

        //cannot add new fields during the validations, only setting values in existing Fields!!!!!!
        protected override bool Validate(ValidationInputContainer container)
        {
            // The result stays true unless some row throws.
            var returnValue = true; //wenn exception dann false

            if (container.LineItems.Rows.Any())
            {
                foreach (var position in container.LineItems.Rows)
                {
                    try
                    {
                        // A zero gross is treated like a missing one and is recomputed.
                        if (!position.TotalPriceGrossAfterDiscount.HasValue ||
                            position.TotalPriceGrossAfterDiscount.ValueOrCalculatedValueOrDefault == 0)
                        {
                            //Position Gross ist aus irgendwelchen gründen leer und muss pro Zeile nachgelesen werden
                            var taxRate = position.TaxRate.Value;
                            // Without a tax rate no gross can be derived, so the row is left as it
                            // is.
                            if (!taxRate.HasValue)
                            {
                                continue;
                            }

                            // A zero net is skipped, so no zero gross is written for rows without
                            // an amount.
                            if (position.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault != 0)
                            {
                                decimal? gross = position.TotalPriceNetAfterDiscount.ValueOrCalculatedValueOrDefault.CalcGrossFromNet(taxRate);
                                // No validity is passed here, and the change flags are raised
                                // whether or not the value was accepted.
                                position.TotalPriceGrossAfterDiscount.SetValueIfEmptyOrValidateIfSimilar(gross, Config.ProductTolerance);
                                position.RowValuesChanged = true;
                                position.RowStatesChanged = true;
                            }
                        }
                    }
                    catch (Exception _e)
                    {
                        // The failure is logged, and the loop moves on to the next row.
                        Log.Error(_e);
                        returnValue = false;
                    }
                }
            }

            return returnValue;
        }
    }
}
