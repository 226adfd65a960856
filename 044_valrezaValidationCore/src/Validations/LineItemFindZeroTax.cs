/*
 * Assigns the third tax rate to line items whose net amounts add up to the container's Net3 value.
 * Validate collects candidate rows whose rate is zero or not yet confirmed and takes the net of
 * rows already confirmed at zero off the target. It then searches the rest with
 * LineItemSumCalculator, exactly first and then with the configured tolerance. Each candidate row
 * whose amount appears in the match gets the configured rate-3 factor, the rate-3 key and
 * calculated validity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class LineItemFindZeroTax : ValidationBase
    {
        public LineItemFindZeroTax()
        {
            Name = "LineItemFindZeroTax";
        }

        [PreConditionDescription("[Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The precondition reads Net3; without it there is no target sum.
            if (container.Net3.IsEmpty) return false;
            return true;
        }

        /// <summary>
        /// Find matching sum for Tax Rate Zero in network partition
        /// and take all other rows for any another taxation.
        /// If a match was found than set corresponding tax rate and tax rate key.
        /// </summary>
        /// <param name="container">Validation container for input</param>
        [ValidationDescription("[TotalPrice] - [TotalPrice] = [Net0]", true)]
        [CellExampleHeadlineDescription("[TotalPrice] [TotalPrice] [Net0]")]
        [CellExampleDescription("[SAFE] 15 -10 =5; [WRONG] 10 -10 =10")]
        protected override bool Validate(ValidationInputContainer container)
        {
            int maximumMillisecondsForSumCalculation = Config.MaximumMillisecondsForSumCalculation;
            // Completion caps the search at 200 ms, or at the configured limit if that is lower.
            if (this.CurrentValidationEnvironment == ValidationEnvironment.Completion)
            {
                // in an interactive correction process the user waits for calculation and should be interrupting early
                maximumMillisecondsForSumCalculation = Math.Min(200, maximumMillisecondsForSumCalculation);
            }

            List<decimal?> rows = new List<decimal?>();
            decimal? sumNet = container.Net3.Value;

            var matchingRows = new List<decimal?>();

            // The capacity comes from the row count; the cast requires Rows to be a
            // List<ValidationInputRow> at run time.
            List<ValidationInputRow> additionalMatchingRows = new List<ValidationInputRow>(((List<ValidationInputRow>)container.LineItems.Rows).Count);

            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                // Candidates are rows with rate 0 or with a rate not confirmed by calculation,
                // database, learning or user input; rows with a confirmed non-zero rate are left
                // out completely.
                if (row.TaxRate.Value == 0m
                    || !(row.TaxRate.Validity == ValidityContainer.SafeByCalculation || row.TaxRate.Validity == ValidityContainer.SafeByDatabase || row.TaxRate.RecognitionSource.IsLearning() || row.TaxRate.IsUserInput)
                    )
                {
                    // A confirmed zero row already belongs to Net3, so its net is taken off the
                    // target instead of being searched, e.g. a Net3 of 50 with a confirmed zero
                    // row of 20 leaves 30 to find among the other candidates.
                    if (row.TaxRate.Value == 0m &&
                        (row.TaxRate.Validity == ValidityContainer.SafeByCalculation || row.TaxRate.Validity == ValidityContainer.SafeByDatabase || row.TaxRate.RecognitionSource.IsLearning() || row.TaxRate.IsUserInput)
                        )
                    {
                        matchingRows.Add(row.TotalPriceNetAfterDiscount.Value);
                        sumNet = sumNet - row.TotalPriceNetAfterDiscount.Value;
                    }
                    else
                    {
                        rows.Add(row.TotalPriceNetAfterDiscount.Value);
                    }
                    additionalMatchingRows.Add(row);
                }
            }

            var lineItemSumCalculator = new LineItemSumCalculator();
            // Exact search first; the tolerant search below runs only when this finds nothing.
            var matchingRowsForSum = lineItemSumCalculator.CheckPossibleSums(rows, sumNet, 0m, maximumMillisecondsForSumCalculation);

            if (matchingRowsForSum == null || matchingRowsForSum.Count <= 0)
            {
                matchingRowsForSum = lineItemSumCalculator.CheckPossibleSums(rows, sumNet, Config.SumTolerance, maximumMillisecondsForSumCalculation);
            }

            if (matchingRowsForSum != null && matchingRowsForSum.Count > 0)
            {
                foreach (ValidationInputRow row in additionalMatchingRows)
                {
                    // Matching is by Contains, so every candidate whose amount appears in the
                    // match is set, including several rows that share one amount and confirmed
                    // zero rows whose amount was matched.
                    if (row.TotalPriceNetAfterDiscount.Value != null &&
                        matchingRowsForSum.Contains(row.TotalPriceNetAfterDiscount.Value.Value))
                    {
                        row.TaxRate.Value = Config.BaseTaxRate3AsFactor;
                        row.TaxRate.CalculatedValue = Config.BaseTaxRate3AsFactor;
                        row.TaxRate.Validity = ValidityContainer.SafeByCalculation;
                        IValueRow taxRateKey1 = Config.BaseTaxKey3;
                        this.SetDefaultTaxRateKey(row, row.TaxRateKey, taxRateKey1);

                        row.RowValuesChanged = true;
                        row.RowStatesChanged = true;
                        row.TaxRate.IsUserInput = false; //if we change this the user can also change this value
                    }
                }
            }

            // Returns true whether or not a match was found.
            return true;
        }
    }
}
