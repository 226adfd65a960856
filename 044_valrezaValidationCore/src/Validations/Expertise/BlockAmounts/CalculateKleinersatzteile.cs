/*
 * Derives or confirms the small-parts ("Kleinersatzteile") row of the "ErsatzteileESK" block table
 * as 2% of that block's "Ersatzteile" net total. Validate first tries CalculatePrice, which
 * computes the amount and accepts it when the block rows plus that amount add up to the safe parts
 * sum, then writes the amount into the row. If that fails, it tries CalculatePercent, which keeps
 * an amount already read when the row's count reads close to 2 and the amount matches. Both
 * methods read the tables that PreValidationCheck stores in fields, so that check must run first.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    public class CalculateKleinersatzteile : ValidationBase
    {
        /// <summary>
        /// Loaded by PreValidationCheck; only its presence and row count are checked before
        /// validation.
        /// </summary>
        private ValidationInputTable _partTable;
        /// <summary>
        /// Block table holding the "Ersatzteile" and "Kleinersatzteile" rows that both calculations
        /// read and update.
        /// </summary>
        private ValidationInputTable _partBlockTable;

        public CalculateKleinersatzteile()
        {
            Name = "CalculateKleinersatzteile";
        }

        [PreConditionDescription("[_partTable] [_partBlockTable]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.SumParts.IsEmpty)
                return false;

            _partTable = container.GetLineItemTable("Ersatzteile");
            _partBlockTable = container.GetLineItemTable("ErsatzteileESK");

            // Both tables must be present and not the shared Empty instance, and the parts table
            // needs at least one row.
            if (_partTable == null || _partTable.Equals(ValidationInputTable.Empty) 
                || _partBlockTable == null || _partBlockTable.Equals(ValidationInputTable.Empty)
                || _partTable.Rows.Count <= 0)
                return false;

            return true;
        }

        [ValidationDescription("[_partTable] + [_partTable] = [TotalPrice]", false)]
        [CellExampleHeadlineDescription("[_paintTable] [_paintTable] [TotalPrice]", false)]
        [CellExampleDescription("[SAFE] 5 +10 =15; [WRONG] 5 +10 =20", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            var isChanged = false;
            // CalculatePrice runs first, so a derivable price is written before the looser percent
            // check is tried; either success ends validation with true.
            if (CalculatePrice(container))
                return true;
            if (CalculatePercent(container))
                return true;

            return isChanged;
        }

        /// <summary>
        /// Returns true only when the computed 2% amount plus every other block row total matches
        /// the safe parts sum; on success it overwrites the small-parts total with the computed
        /// amount.
        /// </summary>
        private bool CalculatePrice(ValidationInputContainer container)
        {
            decimal? result = null;

            // 1. Get summary for all parts with mwst
            if (container.SumParts.IsEmpty)
                return false;
            else if (!container.SumParts.IsSafe)
                return false;
            else
            {
                // 2. Get total net price for the block item "ErsatzTeile" to match position below that block
                var matchTblKlpos =
                    _partBlockTable.Rows.FirstOrDefault(
                        c => c.Category != null && c.Category.Value != null && c.Category.Value.Equals("Ersatzteile", StringComparison.InvariantCultureIgnoreCase));
                // Rows are found by case-insensitive category text, and only the first match is
                // used.
                if (matchTblKlpos == null)
                    return false;
                if (matchTblKlpos.TotalPriceNetAfterDiscount.IsEmpty)
                    return false;
                else if (!matchTblKlpos.TotalPriceNetAfterDiscount.IsSafe)
                    return false;
                else
                {
                    // 3. Get Kleinersatzteile from block table
                    var kleinersatzTl =
                      _partBlockTable.Rows.FirstOrDefault(
                          c => c.Category != null && c.Category.Value != null && c.Category.Value.Equals("Kleinersatzteile", StringComparison.InvariantCultureIgnoreCase));
                    if (kleinersatzTl == null)
                        return false;
                    // Only a count that is present and not yet safe is considered; a count already
                    // marked safe makes this method return false.
                    if (kleinersatzTl.Count.IsEmpty)
                        return false;
                    else if (kleinersatzTl.Count.IsSafe)
                        return false;
                    else if (kleinersatzTl.Count.Value == 2) // currently the expected amount is 2%
                    {

                        // 4. Calculate percent value and round up with two decimals
                        result =
                            (matchTblKlpos.TotalPriceNetAfterDiscount.Value * (decimal)0.02).Round(2, RoundingMode.Mercantile);
                        // Worked example: an Ersatzteile total of 1000.00 gives a result of 20.00.
                        // With only that row and an empty small-parts total, the sum is 1000.00 +
                        // 20.00 = 1020.00, which must match SumParts within Config.SumTolerance.
                        decimal sumOfCostPositions = 0;
                        foreach (var entry in _partBlockTable.Rows)
                        {
                            // The small-parts row is skipped so its read amount does not count and
                            // the computed result stands in for it; the Ersatzteile row itself is
                            // included.
                            if (entry != kleinersatzTl && !entry.TotalPriceNetAfterDiscount.IsEmpty)
                            {
                                sumOfCostPositions += entry.TotalPriceNetAfterDiscount.Value.Value;
                            }
                        }

                        sumOfCostPositions += result.Value;
                        // 5. Check if values are identical with sumOfCostPositions
                        if (sumOfCostPositions.IsSimilar(container.SumParts.Value.Value, Config.SumTolerance)) // should be identical
                        {
                            // The computed value replaces whatever was read, and all three cells
                            // of the row are marked safe together.
                            kleinersatzTl.TotalPriceNetAfterDiscount.Value = result;
                            kleinersatzTl.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            kleinersatzTl.Category.Validity = ValidityContainer.SafeByCalculation;
                            kleinersatzTl.Count.Validity = ValidityContainer.SafeByCalculation;
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// Unlike CalculatePrice, it keeps the amount that was read and compares it with 2% of the
        /// Ersatzteile total. That amount must already be safe, and the count only has to read
        /// roughly as 2.
        /// </summary>
        private bool CalculatePercent(ValidationInputContainer container)
        {
            decimal? result = null;
            // 1. Get summary for all parts with mwst
            if (container.SumParts.IsEmpty)
                return false;
            else if (!container.SumParts.IsSafe)
                return false;
            else
            {
                // 2. Get total net price for the block item "ErsatzTeile" to match position below that block
                var matchTblKlpos =
                    _partBlockTable.Rows.FirstOrDefault(
                        c => c.Category != null && c.Category.Value != null && c.Category.Value.Equals("Ersatzteile", StringComparison.InvariantCultureIgnoreCase));
                if (matchTblKlpos == null)
                    return false;
                if (matchTblKlpos.TotalPriceNetAfterDiscount.IsEmpty)
                    return false;
                else if (!matchTblKlpos.TotalPriceNetAfterDiscount.IsSafe)
                    return false;
                else
                {
                    // 3. Get Kleinersatzteile from block table
                    var kleinersatzTl =
                      _partBlockTable.Rows.FirstOrDefault(
                          c => c.Category != null && c.Category.Value != null && c.Category.Value.Equals("Kleinersatzteile", StringComparison.InvariantCultureIgnoreCase));
                    if (kleinersatzTl == null)
                        return false;
                    if (kleinersatzTl.Count.IsEmpty)
                        return false;
                    else if (kleinersatzTl.Count.IsSafe)
                        return false;
                    else if (!kleinersatzTl.TotalPriceNetAfterDiscount.IsSafe)
                        return false;
                    else if (kleinersatzTl.Count.IsEmpty)
                        return false;
                    else
                    {
                        // 4. Calculate percent value and round up with two decimals
                        result =
                            (matchTblKlpos.TotalPriceNetAfterDiscount.Value * (decimal)0.02).Round(2, RoundingMode.Mercantile);

                        // 5. Compare datamatrix value with calculated value
                        var val2 = 2m.ToString("n2", new System.Globalization.CultureInfo(1031));
                        // Both numbers use the same culture and "n2" format, so the two strings
                        // differ only where their digits differ.
                        var val1 = kleinersatzTl.Count.Value.Value.ToString("n2", new System.Globalization.CultureInfo(1031));
                        var dist = valreza.AF.Common.Levensthein.LevenstheinFunctions.DefaultLevenshtein(val1, val2);

                        // At most one edit is allowed: a count of 20 is one inserted digit away
                        // from 2 and passes, while 200 needs two edits and is rejected.
                        if(dist > 1)
                        {
                            // There is no match. Don't rewrite validity to "safe"
                            return false;
                        }
                        else if (result.IsSimilar(kleinersatzTl.TotalPriceNetAfterDiscount.Value, Config.SumTolerance)) // should be identical
                        {
                            // The count is normalised to exactly 2, since the amount has confirmed
                            // the 2% rate.
                            kleinersatzTl.Count.Value = 2m;
                            kleinersatzTl.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            kleinersatzTl.Category.Validity = ValidityContainer.SafeByCalculation;
                            kleinersatzTl.Count.Validity = ValidityContainer.SafeByCalculation;
                            return true;
                        }
                        else
                            return false;
                    }
                }
            }
        }
    }
}
