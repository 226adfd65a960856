using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Rule that finds which unlocked line items add up to the separately stated goodwill sum and
    /// marks them with the goodwill category.
    /// </summary>
    public class LineItemFindGoodwill : ValidationBase
    {
        public LineItemFindGoodwill()
        {
            Name = "LineItemFindGoodwill";
        }

        [PreConditionDescription("[SumGoodwill]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Without a stated goodwill sum there is no target to search for, so the rule is
            // skipped.
            if (container.SumGoodwill.IsEmpty) return false;
            return true;
        }

        /// <summary>
        /// Find the rows whose amounts add up to the goodwill which was stated
        /// separately and set Category to Kulanz for these rows.
        /// Resets all tax rates and goodwill categories that are not safe.
        /// </summary>
        [ValidationDescription("[TotalPrice] - [SumGoodwill] > 0")]
        [CellExampleHeadlineDescription("[TaxRate] [Result] [BaseTaxRate1] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 19 =19= 0.19 *100; [WRONG] 40 =40= 0.19 *100")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Net amounts of the candidate rows only; the search result holds amounts, not row
            // references.
            var rows = new List<decimal?>();

            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                // Rows whose tax rate is already safe by calculation or entered by the user are
                // left out of the search so their decision is not overridden.
                if (row.TaxRate.Validity == ValidityContainer.SafeByCalculation
                    || row.TaxRate.IsUserInput)
                {
                    // DFT 1648: If this algorithm decides differently than the auditor then we dont want to change this
                }
                else
                {
                    rows.Add(row.TotalPriceNetAfterDiscount.Value);
                }
            }
            var lineItemSumCalculator = new LineItemSumCalculator();
            // Exact match only (tolerance 0); the search is cut off after the configured time.
            var matchingRowsForSum = lineItemSumCalculator.CheckPossibleSums(
                rows,
                container.SumGoodwill.Value,
                0m,
                Config.MaximumMillisecondsForSumCalculation);

            if (matchingRowsForSum != null && matchingRowsForSum.Count > 0)
            {
                var remainingAmounts = matchingRowsForSum.ToList();
                foreach (ValidationInputRow row in container.LineItems.Rows)
                {
                    // Rows are matched back by amount; rows left out of the search are skipped and
                    // each found amount is used for one row only.
                    if (row.TaxRate.Validity == ValidityContainer.SafeByCalculation
                        || row.TaxRate.IsUserInput)
                    {
                        continue;
                    }
                    if (row.TotalPriceNetAfterDiscount.Value != null
                        && remainingAmounts.Remove(row.TotalPriceNetAfterDiscount.Value.Value))
                    {
                        row.Category.Value = "Kulanz";
                        row.Category.CalculatedValue = "Kulanz";
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                        row.RowValuesChanged = true;
                        row.RowStatesChanged = true;

                        // Clearing the user-input flag lets the user change the tax rate of this
                        // row again.
                        row.TaxRate.IsUserInput = false; // DFT 1648
                    }
                }
            }

            // Runs whether or not a match was found, so rows not decided above lose any unsafe tax
            // rate and goodwill category.
            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                if (row.TaxRate.Validity != ValidityContainer.SafeByCalculation
                        && row.TaxRate.Validity != ValidityContainer.SafeByDatabase
                        && row.TaxRate.IsUserInput == false)
                {
                    // all tax rates which could not matched above becomes zero tax rated
                    row.TaxRate.Value = null;
                    row.TaxRate.CalculatedValue = null;
                    row.TaxRate.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.None, null);
                    row.TaxRate.CalculatedValidatedState = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.None, null);
                }

                if (row.Category.Validity != ValidityContainer.SafeByCalculation
                        && row.Category.Validity != ValidityContainer.SafeByDatabase
                        && row.Category.IsUserInput == false)
                {
                    // Only empty or goodwill categories are reset; any other unsafe category is
                    // kept.
                    if (String.IsNullOrEmpty(row.Category.Value) || row.Category.Value.Equals("Kulanz", StringComparison.OrdinalIgnoreCase))
                    {
                        // clean goodwill category for rows which could not be matched
                        row.Category.Value = null;
                        row.Category.CalculatedValue = null;
                        row.Category.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.None, null);
                        row.Category.CalculatedValidatedState = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.None, null);
                    }
                }
            }

            // Always reports success, even when no rows matched.
            return true;
        }
    }
}
