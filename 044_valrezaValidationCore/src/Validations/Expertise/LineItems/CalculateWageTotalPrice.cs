/*
 * Checks that the recognized totals of the wage line items match a price recomputed from count,
 * time base and the shared single price of the wage block rows, and that these prices add up to
 * the block totals plus the wage-related additional costs. PreValidationCheck loads the three
 * tables into fields that the later methods read, so it has to run first on the same instance.
 * Validate tries a strict strategy, which also requires the counts to add up, and then a looser
 * one. A strategy that succeeds writes its corrected totals back into the wage rows. A strategy
 * that fails leaves them untouched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Levensthein;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.LineItems
{
    /// <summary>
    /// The fields carry state from PreValidationCheck into Validate, so an instance should not
    /// check two containers at once.
    /// </summary>
    internal class CalculateWageTotalPrice : ValidationBase
    {
        #region Members
        /// <summary>
        /// Wage line items whose counts are summed and whose totals are recomputed and may be
        /// overwritten.
        /// </summary>
        private ValidationInputTable _wageTable;
        /// <summary>
        /// Wage block rows; they supply the single price and the target totals.
        /// </summary>
        private ValidationInputTable _wageBlockTable;
        /// <summary>
        /// Additional cost block; only rows whose description contains "lohn", in any case, add to
        /// the count and total sums.
        /// </summary>
        private ValidationInputTable _additionalCostBlockTable;
        #endregion

        #region Constructor
        public CalculateWageTotalPrice()
        {
            Name = nameof(CalculateWageTotalPrice);
        }
        #endregion Constructor

        #region Validation

        [PreConditionDescription("[_partTable] [_partBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _wageTable = container.GetLineItemTable("Arbeitslohn", RecognitionSource.None);
            _wageBlockTable = container.GetLineItemTable("ArbeitslohnESK", RecognitionSource.None);
            _additionalCostBlockTable = container.GetLineItemTable("NebenkostenESK", RecognitionSource.None);

            // Unlike the other two tables, the additional cost table may be empty, because its
            // sums then fall back to 0. The wage table also needs at least one row.
            if (_wageTable == null
                || _wageTable.Equals(ValidationInputTable.Empty)
                || _wageBlockTable == null
                || _wageBlockTable.Equals(ValidationInputTable.Empty)
                || _additionalCostBlockTable == null
                || _wageTable.Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[_partTable] + [_partTable] = [TotalPrice]", false)]
        [CellExampleHeadlineDescription("[_paintTable] [_paintTable] [TotalPrice]", false)]
        [CellExampleDescription("[SAFE] 5 +10 =15; [WRONG] 5 +10 =20", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The strict check runs first. Neither strategy writes to rows before all of its
            // checks pass, so a failed strict attempt leaves the original totals for the looser
            // one.
            if (ValidateWithAllCountColumnsFilled(container)) return true;
            if (ValidateWithAllColumnsSimilar(container)) return true;
            return false;
        }

        /// <summary>
        /// Looser strategy: it skips the count-sum check and allows up to three deviating totals,
        /// but it needs at least eight priced rows. It also tries rounding to one decimal when no
        /// time base formula applies.
        /// </summary>
        private bool ValidateWithAllColumnsSimilar(ValidationInputContainer container)
        {
            if (container.TimeBase.IsEmpty) return false;
            if (_wageTable.Rows.Count(c => !c.Count.IsEmpty) < 6) return false;
            if (_wageBlockTable.Rows.Count == 0) return false;
            // Every block row must have a non-empty, safe count, single price and total; one
            // incomplete row rejects this strategy.
            if (_wageBlockTable.Rows.Any(c => !(!c.Count.IsEmpty && c.Count.IsSafe && !c.SinglePriceNetAfterDiscount.IsEmpty && c.SinglePriceNetAfterDiscount.IsSafe && !c.TotalPriceNetAfterDiscount.IsEmpty && c.TotalPriceNetAfterDiscount.IsSafe)))
                return false;

            var singlePriceSafe = _wageBlockTable.Rows.Select(c => c.SinglePriceNetAfterDiscount.Value).Distinct().ToList();
            // All block rows must share one single price, e.g. 12,50 on each row; two different
            // prices reject this strategy.
            if (singlePriceSafe.Count() > 1) return false;
            decimal singlePrice = singlePriceSafe.FirstOrDefault().Value;

            // Berechnung auf 10 Minuten Basis 
            // 1. Gesamtpreis mit anzahl (AW) * 10 min(Stundensätze) * Einzelpreis
            // In den 6 Blöcken stimmen teilweise die Gesamtpreise nicht 100% mit der Berechnung überein
            // Aufgrund anderer Vorgaben werden diese Abstände in der Summe berücksichtigt und die Gesamtpreise der Blöcke angepasst.
            var resultPrices = new List<decimal?>();
            var updatedTotalPrice = new Dictionary<ValidationInputRow, decimal?>();
            var diffCount = 0;
            foreach (var wageRow in _wageTable.Rows)
            {
                var totalPriceSafeStr = wageRow.TotalPriceNetAfterDiscount.Value;
                // Rows without a recognized total are skipped and count neither toward the sum nor
                // toward the minimum row count.
                if (totalPriceSafeStr == null) continue;
                // The de-DE two-decimal format gives strings like "1.151,24", which are compared
                // character by character below.
                var totalPriceSafeStrOtherType = totalPriceSafeStr.Value.ToString("n2", new CultureInfo("de-DE"));

                // erste Multiplikation 
                var calculatedTotalPriceFirst = CalculateTotalPrice(wageRow, container.TimeBase.Value, singlePrice);

                // falls die erste Berechnung nicht funktioniert, probiere die zweite Multiplikation 
                if (calculatedTotalPriceFirst == null && !totalPriceSafeStrOtherType.EndsWith("0"))
                {
                  // Reached only when the time base gave no formula and the formatted total does
                  // not end in 0. For example, 12,34 becomes 12,3, which then differs from the
                  // recognized value and counts as a deviation.
                  calculatedTotalPriceFirst = (wageRow.TotalPriceNetAfterDiscount.Value).Round(1, RoundingMode.Mercantile);
                }

                // falls keine Multiplikation funktioniert, soll der Gesamtpreis weder einer Kalkulation entsprechen.
                // daher wird der originale Gesamtpreis aus dem Recognition und nicht der Gesamtpreis aus der Berechnung 
                // damit verwendet
                if (calculatedTotalPriceFirst == null)
                    calculatedTotalPriceFirst = totalPriceSafeStr;

                // The chosen price always enters the sum, whether it was recomputed, rounded or
                // kept as recognized.
                resultPrices.Add(calculatedTotalPriceFirst);
                var calculatedTotalPriceStr = calculatedTotalPriceFirst.Value.ToString("n2", new CultureInfo("de-DE"));

                // Decimal equality ignores scale, so a computed 50,000 matches a recognized 50,00
                // and is not a deviation.
                if (calculatedTotalPriceFirst != totalPriceSafeStr)
                {
                    updatedTotalPrice.Add(wageRow, calculatedTotalPriceFirst);
                    var levenshtein =
                        LevenstheinFunctions.DefaultLevenshtein(totalPriceSafeStrOtherType, calculatedTotalPriceStr);
                    // A deviating total may differ by at most one edit, as in "150,20" against
                    // "150,21". A larger difference rejects the whole table, not just the row.
                    if (levenshtein > 1) return false;
                    diffCount++;
                }
            }

            // More than three deviating rows is too many for this strategy; the strict one allows
            // two.
            if (diffCount > 3) return false;
            if (resultPrices.Count < 8) return false;
            // 2. Sum(richtige Gesamtpreis) = Blockpreis(1.151,24 €)
            var blockTotalSum = _wageBlockTable.Rows.GetTotalPriceNetAfterDiscount().Sum();
            var additionalCostSum = GetTotalSumNk();
            decimal? totalSum = blockTotalSum + additionalCostSum;

            // The chosen prices must sum to the block totals plus the wage-related additional
            // costs, within Config.SumTolerance.
            if (!resultPrices.Sum().IsSimilar(totalSum, Config.SumTolerance)) return false;

            foreach (var tuple in updatedTotalPrice)
            {
                // Corrections are applied only after every check has passed; they replace the
                // recognized totals of the deviating rows.
                tuple.Key.TotalPriceNetAfterDiscount.Value = tuple.Value;
            }
            
            return true;
        }

        /// <summary>
        /// Strict strategy: the counts must add up exactly, at most two totals may deviate, and at
        /// least six priced rows are needed.
        /// </summary>
        private bool ValidateWithAllCountColumnsFilled(ValidationInputContainer container)
        {
            if (container.TimeBase.IsEmpty) return false;
            if (_wageTable.Rows.Count(c => !c.Count.IsEmpty) < 6) return false;
            if (_wageBlockTable.Rows.Count == 0) return false;
            if (_wageBlockTable.Rows.Any(c => !(!c.Count.IsEmpty && c.Count.IsSafe && !c.SinglePriceNetAfterDiscount.IsEmpty && c.SinglePriceNetAfterDiscount.IsSafe && !c.TotalPriceNetAfterDiscount.IsEmpty && c.TotalPriceNetAfterDiscount.IsSafe)))
                return false;
            // Empty counts are ignored here, for example wage counts 8 + 12 = 20, which must equal
            // the block counts 15 plus 5 from "lohn" additional cost rows, with zero tolerance.
            var countSum = _wageTable.Rows.Where(c => !c.Count.IsEmpty).Sum(c => c.Count.Value);
            
            // Anzahl der Stunden im Blochbereich sollen mit AW summen übereinstimmen!
            var blockCountSum = _wageBlockTable.Rows.Sum(c => c.Count.Value);

            decimal? blockCountNkSum = GetCountSumNk();

            if (!countSum.IsSimilar(blockCountSum + blockCountNkSum, 0)) return false;
            // ~1.151,24€
            var singlePriceSafe = _wageBlockTable.Rows.Select(c => c.SinglePriceNetAfterDiscount.Value).Distinct().ToList();
            if (singlePriceSafe.Count() > 1) return false;
            decimal singlePrice = singlePriceSafe.FirstOrDefault().Value;

            // Berechnung auf 10 Minuten Basis 
            // 1. Gesamtpreis mit anzahl (AW) * 10 min(Stundensätze) * Einzelpreis
            // In den 6 Blöcken stimmen teilweise die Gesamtpreise nicht 100% mit der Berechnung überein
            // Aufgrund anderer Vorgaben werden diese Abstände in der Summe berücksichtigt und die Gesamtpreise der Blöcke angepasst.
            var resultPrices = new List<decimal?>();
            var updatedTotalPrice = new Dictionary<ValidationInputRow, decimal?>();
            var diffCount = 0;
            foreach (var wageRow in _wageTable.Rows)
            {
                // The price is computed before the null check, but a row without a recognized
                // total discards it.
                var calculatedTotalPrice = CalculateTotalPrice(wageRow, container.TimeBase.Value, singlePrice);
                var totalPriceSafeStr = wageRow.TotalPriceNetAfterDiscount.Value;
                if (totalPriceSafeStr == null) continue;
                if (calculatedTotalPrice == null)
                    calculatedTotalPrice = totalPriceSafeStr;
                resultPrices.Add(calculatedTotalPrice);
                var totalPriceSafeStrOtherType = totalPriceSafeStr.Value.ToString("n2",
                    new CultureInfo("de-DE"));
                var calculatedTotalPriceStr = calculatedTotalPrice.Value.ToString("n2",
                    new CultureInfo("de-DE"));
                if (calculatedTotalPrice != totalPriceSafeStr)
                {
                    updatedTotalPrice.Add(wageRow, calculatedTotalPrice);
                    var levenshtein =
                        LevenstheinFunctions.DefaultLevenshtein(totalPriceSafeStrOtherType, calculatedTotalPriceStr);
                    if (levenshtein > 1) return false;
                    diffCount++;
                }
            }
            if (diffCount > 2) return false;
            if (resultPrices.Count < 6) return false;
            // 2. Sum(richtige Gesamtpreis) = Blockpreis(1.151,24 €)
            var blockTotalSum = _wageBlockTable.Rows.GetTotalPriceNetAfterDiscount().Sum();
            var additionalCostSum = GetTotalSumNk();
            decimal? totalSum = blockTotalSum + additionalCostSum;

            if (!resultPrices.Sum().IsSimilar(totalSum, Config.SumTolerance)) return false;

            foreach (var tuple in updatedTotalPrice)
            {
                tuple.Key.TotalPriceNetAfterDiscount.Value = tuple.Value;
            }
            
            return true;
        }

        /// <summary>
        /// Returns the expected total of one wage row from its count, the container's time base and
        /// the shared block single price, or null when the time base has no formula.
        /// </summary>
        private decimal? CalculateTotalPrice(ValidationInputRow row, int? timebase, decimal singlePrice)
        {
            decimal? countResult = row.Count.Value;

            // wenn die Preise nicht pro Stunde sind, sondern als Preise pro Reperatur(z.B. 140€ fix für Verkleiden)
            if (singlePrice > 40)
            {
                var count = countResult;
                var singlePriceVal = timebase;
                decimal? quantityAdj = singlePriceVal != null ? (decimal)singlePriceVal.Value : (decimal?)null;
                countResult = count / quantityAdj;
            }

            // Time bases 10, 100 and 12 all compute single price times count rounded to three
            // decimals, e.g. 12,50 × 8 = 100,000. Any other time base, including none, returns
            // null, and callers then fall back to the recognized total.
            switch (timebase)
            {
                case 10:
                    return (singlePrice * countResult).Round(3);
                case 100:
                    return (singlePrice * countResult).Round(3);
                case 12:
                    // 1.151,23<1.151,24
                    return (singlePrice * countResult).Round(3);
            }

            return null;
        }

        private decimal? GetCountSumNk()
        {
            var additionalCostRows = _additionalCostBlockTable.Rows.Where(v => v.Count.Value != null && v.DescriptionESK.Value != null && v.DescriptionESK.Value.ToLower().Contains("lohn")).ToList();
            // Returning 0 when no row matches keeps the count comparison in the strict strategy
            // from adding null.
            if (additionalCostRows.Count == 0) return 0;
            return additionalCostRows.Sum(c => c.Count.Value);
        }

        private decimal? GetTotalSumNk()
        {
            var additionalCostRows = _additionalCostBlockTable.Rows.Where(v => v.TotalPriceNetAfterDiscount.Value != null && v.DescriptionESK.Value != null && v.DescriptionESK.Value.ToLower().Contains("lohn")).ToList();
            // Same "lohn" filter as the count sum, but on totals. Returns 0 when no row matches,
            // so the block total sum stays usable.
            if (additionalCostRows.Count == 0) return 0;
            return additionalCostRows.Sum(c => c.TotalPriceNetAfterDiscount.Value);
        }

        #endregion Validation
    }
}
