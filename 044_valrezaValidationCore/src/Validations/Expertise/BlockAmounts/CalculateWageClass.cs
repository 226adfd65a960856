/*
 * Reconciles work line-item rows whose category is not safe against block-amount rows, matching
 * summed counts and net prices within Config.SumTolerance. When the amounts reconcile, every cell
 * involved is set to SafeByCalculation, and the work rows are given the block row's category.
 * PreValidationCheck loads the tables into fields that Validate and its helpers read, so it must
 * run first. Validate tries ValidateMSpecial3 and then ValidateMSpecial4. Each helper returns
 * before changing any row, so a failed attempt leaves the data as it was, and the first success
 * ends the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Data;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Validations.Expertise.BlockAmounts;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    public class CalculateWageClass : ValidationBase
    {
        /// <summary>
        /// These fields are filled by PreValidationCheck and read by both helpers; the last field
        /// is loaded but no shown method reads it.
        /// </summary>
        private ValidationInputTable _workTable;
        private ValidationInputTable _workBlockTable;
        private ValidationInputTable _additionalCostBockTable;
        private ValidationInputTable _additionalCostTable;

        public CalculateWageClass() { Name = "CalculateWageClass"; }

        [PreConditionDescription("[_workTable] [_workBockTable] [_additionalCostBockTable] [_additionalCostTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Tables are looked up by their line-item table names; a lookup can come back null or
            // as ValidationInputTable.Empty, which the next check handles.
            _workTable = container.GetLineItemTable("Arbeitslohn");
            _workBlockTable = container.GetLineItemTable("ArbeitslohnESK");
            _additionalCostBockTable = container.GetLineItemTable("NebenkostenESK");
            _additionalCostTable = container.GetLineItemTable("Nebenkosten");

            // Only the work table and the work-block table must have rows; the two additional-cost
            // tables may be empty.
            if (_workBlockTable == null || _workTable == null || _workBlockTable.Equals(ValidationInputTable.Empty) || _workTable.Equals(ValidationInputTable.Empty) || _workTable.Rows.Count <= 0 || _workBlockTable.Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[_workBockTable] + [_workBockTable] = [wageClasses] [AND] [_additionalCostBockTable] + [_additionalCostBockTable] = [validationInputRow]")]
        [CellExampleHeadlineDescription("[_workBockTable] [_workBockTable] [wageClasses] [_additionalCostBockTable] [_additionalCostBockTable] [validationInputRow]")]
        [CellExampleDescription("[SAFE] ?; [WRONG] ?")]
        //Kalkulieren der Lohnklasse / Pauschalen
        //Wenn nur in den Block Beträgen abgerechnet wird und die Summe auf die Kompletten Arbeiten ausgelegt werden kann, wird die Lohnklasse daraus errechnet.Ebenso verhält es sich mit Nebenkosten.

        protected override bool Validate(ValidationInputContainer container)
        {
            // Block rows with a null category are left out, so every group key is non-null and the
            // helpers' StartsWith calls on keys cannot hit null; each group holds at least one
            // row.
            var wageClasses = _workBlockTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value).ToList();
            // The order matters, because a successful ValidateMSpecial3 has already rewritten
            // categories and validities, and ValidateMSpecial4 must not run over that changed
            // data.
            var validMSpecial3 = ValidateMSpecial3(wageClasses);

            if(validMSpecial3)
                return true;

            var validMSpecial4 = ValidateMSpecial4(wageClasses);

            if (validMSpecial4)
                return true;

            // This is reached only when both helpers returned false, so it yields false.
            return validMSpecial4;
        }

        /// <summary>
        /// This case needs some work rows whose category is safe, plus non-safe work rows that all
        /// carry one category. The non-safe block rows must be one or two, and if two, one of them
        /// must start with "M". The wageClasses argument is not read here.
        /// </summary>
        private bool ValidateMSpecial3(List<IGrouping<string, ValidationInputRow>> wageClasses)
        {
            try
            {
                // Rows are split by Category.IsSafe. The non-safe halves are the ones reconciled
                // below, while the safe halves only have to be non-empty.
                var blockRowsSafe = _workBlockTable.Rows.Where(c => c.Category.IsSafe).ToList();
                var blockRowsNotSafe = _workBlockTable.Rows.Where(c => !c.Category.IsSafe).ToList();
                var workRowsSafe = _workTable.Rows.Where(c => c.Category.IsSafe).ToList();
                var workRowsNotSafe = _workTable.Rows.Where(c => !c.Category.IsSafe).ToList();

                if (!workRowsSafe.Any())
                    return false;

                if (!blockRowsNotSafe.Any())
                    return false;

                // Despite its name, this list holds the distinct non-empty categories of the
                // non-safe work rows; exactly one is required.
                var distinctSafeCategories = workRowsNotSafe.Where(c => !c.Category.IsEmpty).Select(c => c.Category.Value).Distinct().ToList();

                if (distinctSafeCategories.Count == 0)
                    return false;

                if (distinctSafeCategories.Count != 1)
                    return false;

                if (blockRowsNotSafe.Count() > 2)
                    return false;

                // With two non-safe block rows, one must start with "M". Together with the two-row
                // limit, this allows at most one "M" row and one other row to take part.
                if (blockRowsNotSafe.Count() > 1)
                {
                    if (!blockRowsNotSafe.Any(c => c.Category.Value != null && c.Category.Value.StartsWith("M")))
                        return false;
                }

                if (!blockRowsSafe.Any())
                    return false;

                if (!workRowsNotSafe.Any())
                    return false;

                // The non-"M" block row is the one checked against the work rows. The "M" row, if
                // present, must be covered by the booking-code "601" work rows.
                var notValidCategory = blockRowsNotSafe.FirstOrDefault(c => c.Category.Value != null && !c.Category.Value.StartsWith("M"));
                var wageClassM = blockRowsNotSafe.FirstOrDefault(c => c.Category.Value != null && c.Category.Value.StartsWith("M"));
                
                if (notValidCategory == null)
                    return false;
                
                // The block category and the work category match when RemoveNonNumberChars gives
                // equal, non-empty results for both; an empty result rejects the case.
                var notValidCategoryEsk = notValidCategory.Category.Value.RemoveNonNumberChars();

                if (string.IsNullOrEmpty(notValidCategoryEsk))
                    return false;

                if (!distinctSafeCategories.Any(c => c.RemoveNonNumberChars() == notValidCategoryEsk))
                    return false;


                //Korrektur von MSpecial3esk. wenn die Kategorie aus der block die nebenKosten hat erhöhen wir diese mit den Beträgen der sicheren Kategorien
                var additonalCostBlock = _additionalCostBockTable.Rows.FirstOrDefault(c => c.Category.Value == notValidCategory.Category.Value && c.Count.Value.HasValue &&
                        c.TotalPriceNetAfterDiscount.Value.HasValue);

                // The block row needs both a count and a price. Counts summed below skip null
                // values through the nullable LINQ Sum.
                if (notValidCategory.Count.Value == null || notValidCategory.TotalPriceNetAfterDiscount.Value == null)
                    return false;

                var countValueTotalSafeRows = workRowsNotSafe.Sum(c => c.Count.Value);
                var totalPriceNetAfterDiscountTotalSafeRows = workRowsNotSafe.Where(c => c.TotalPriceNetAfterDiscount.Value.HasValue).Sum(c => c.TotalPriceNetAfterDiscount.Value);
                var totalPriceNetAfterDiscountUncheckedRow = notValidCategory.TotalPriceNetAfterDiscount.Value;
                var countUncheckedRow = notValidCategory.Count.Value;

                // These "601" rows are a subset of workRowsNotSafe. Their totals are checked
                // against the "M" block row and then removed from the overall totals.
                var totalEskMRows = workRowsNotSafe.Where(c => c.BookingCode.Value == "601").ToList();

                if (wageClassM != null)
                {
                    if (!totalEskMRows.Any())
                        return false;

                    var countValueTotalMRows = totalEskMRows.Sum(c => c.Count.Value);
                    var countPriceTotalMRows = totalEskMRows.Where(c => c.TotalPriceNetAfterDiscount.Value.HasValue).Sum(c => c.TotalPriceNetAfterDiscount.Value);
                    var totalPriceNetAfterDiscountMRow = wageClassM.TotalPriceNetAfterDiscount.Value;
                    var countValueMRow = wageClassM.Count.Value;


                    // For example, "601" rows with counts 2 and 1 total 3, which must match an "M"
                    // row count of 3 within tolerance. Subtracting them leaves only the rows that
                    // the non-"M" block row has to explain.
                    if (!countValueTotalMRows.IsSimilar(countValueMRow, Config.SumTolerance))
                        return false;
                    if (!countPriceTotalMRows.IsSimilar(totalPriceNetAfterDiscountMRow, Config.SumTolerance))
                        return false;

                    //im erste Schritt die variable neutralieren
                    countValueTotalSafeRows -= countValueTotalMRows;
                    totalPriceNetAfterDiscountTotalSafeRows -= countPriceTotalMRows;
                }

                // A matching additional-cost block row is added to the block side. For example, a
                // block count of 4 plus an additional-cost count of 1 must match the remaining
                // work count of 5.
                if (additonalCostBlock != null)
                {
                    totalPriceNetAfterDiscountUncheckedRow += additonalCostBlock.TotalPriceNetAfterDiscount.Value;
                    countUncheckedRow += additonalCostBlock.Count.Value;
                }

                // Both the count and the net price must reconcile, and no row has been changed up
                // to this point.
                if (!countValueTotalSafeRows.IsSimilar(countUncheckedRow, Config.SumTolerance))
                    return false;
                if (!totalPriceNetAfterDiscountTotalSafeRows.IsSimilar(totalPriceNetAfterDiscountUncheckedRow, Config.SumTolerance))
                    return false;

                if (additonalCostBlock != null)
                {
                    additonalCostBlock.Count.Validity = ValidityContainer.SafeByCalculation;
                    additonalCostBlock.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    additonalCostBlock.Category.Validity = ValidityContainer.SafeByCalculation;
                }

                // Every non-safe work row takes the non-"M" block category. The "601" loop further
                // down then overwrites those rows with the "M" category, so swapping the two loops
                // would leave "601" rows with the wrong category.
                foreach (var row in workRowsNotSafe)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.Category.Validity = ValidityContainer.SafeByCalculation;
                    row.Category.Value = notValidCategory.Category.Value;
                    row.Count.Validity = ValidityContainer.SafeByCalculation;
                }

                notValidCategory.Category.Validity = ValidityContainer.SafeByCalculation;
                notValidCategory.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                notValidCategory.Count.Validity = ValidityContainer.SafeByCalculation;

                // The "M" block row and its "601" work rows are marked only when an "M" row took
                // part in the reconciliation.
                if (wageClassM != null)
                {
                    wageClassM.Count.Validity = ValidityContainer.SafeByCalculation;
                    wageClassM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    wageClassM.Category.Validity = ValidityContainer.SafeByCalculation;

                    foreach (var validationInputRow in totalEskMRows)
                    {
                        validationInputRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        validationInputRow.Category.Validity = ValidityContainer.SafeByCalculation;
                        validationInputRow.Category.Value = wageClassM.Category.Value;
                        validationInputRow.Count.Validity = ValidityContainer.SafeByCalculation;
                    }
                }

                return true;
            }
            finally { }
        }

        /// <summary>
        /// This case needs every work row to have an empty category and a count, and exactly two
        /// block categories, one starting with "M" and one not. Work rows with booking code "601"
        /// are matched to the "M" category, and all other work rows to the other category.
        /// </summary>
        private bool ValidateMSpecial4(List<IGrouping<string, ValidationInputRow>> wageClasses)
        {
            try
            {
                // A row counts as visible when its category or category value is null, or the
                // value is an empty string.
                var visibleRows = _workTable.Rows.Where(c => c.Category == null || c.Category.Value == null || c.Category.Value == "").ToList();

                var visibleRowsWithCount = visibleRows.Where(c => c.Count.Value.HasValue).ToList();

                // visibleRowsWithCount is a subset of the work rows, so equal counts mean every
                // work row has an empty category and a count.
                if (visibleRowsWithCount.Count() == _workTable.Rows.Count && wageClasses.Count == 2 && wageClasses.Any(c => c.Key.StartsWith("M")) &&
                    wageClasses.Any(x => !x.Key.StartsWith("M")))
                {
                    var totalSafeRows = _workTable.Rows.Where(c => c.BookingCode.Value == "601").ToList();
                    var totalNotSafeRows = _workTable.Rows.Where(c => c.BookingCode.Value != "601").ToList();

                    // Only the first row of each category group is compared. Further block rows
                    // with the same category are neither summed nor marked.
                    var totaleMRows = wageClasses.FirstOrDefault(c => c.Key.StartsWith("M")).FirstOrDefault();
                    var blockRowNotM = wageClasses.FirstOrDefault(c => !c.Key.StartsWith("M")).FirstOrDefault();

                    if (totaleMRows == null)
                        return false;

                    if (blockRowNotM == null)
                        return false;

                    // This is a deferred query, so it is evaluated both when summing and when
                    // marking. Its filter reads values that nothing here changes, so both passes
                    // see the same rows.
                    var overallCategories = _additionalCostBockTable.Rows.Where(c => c.Category.Value == blockRowNotM.Category.Value && c.Count.Value.HasValue &&
                                                                                       c.TotalPriceNetAfterDiscount.Value.HasValue);

                    if (totaleMRows.Count.Value == null)
                        return false;

                    if (blockRowNotM.Count.Value == null)
                        return false;

                    if (totaleMRows.TotalPriceNetAfterDiscount.Value == null)
                        return false;

                    if (blockRowNotM.TotalPriceNetAfterDiscount.Value == null)
                        return false;

                    // Counts and prices are summed separately for the "601" rows and the other
                    // rows. Null prices are filtered out, and null counts are skipped by the
                    // nullable Sum.
                    var totalSafeRowsSCount = totalSafeRows.Sum(c => c.Count.Value);
                    var totalSafeRowsSMCount = totalNotSafeRows.Sum(c => c.Count.Value);
                    var totalSafeRowsSPrice = totalSafeRows.Where(c => c.TotalPriceNetAfterDiscount.Value.HasValue).Sum(c => c.TotalPriceNetAfterDiscount.Value);
                    var totalSafeRowsSMPrice = totalNotSafeRows.Where(c => c.TotalPriceNetAfterDiscount.Value.HasValue).Sum(c => c.TotalPriceNetAfterDiscount.Value);

                    var totalCostAmountUncheckedRow = blockRowNotM.TotalPriceNetAfterDiscount.Value;
                    var totalCostAmountCountUncheckedRow = blockRowNotM.Count.Value;

                    // All matching additional-cost block rows are added to the non-"M" block row's
                    // count and price before the comparison.
                    foreach (var c in overallCategories)
                    {
                        if (c != null)
                        {
                            totalCostAmountUncheckedRow += c.TotalPriceNetAfterDiscount.Value;
                            totalCostAmountCountUncheckedRow += c.Count.Value;
                        }
                    }

                    // All four comparisons must pass: "601" totals against the "M" block row, and
                    // the remaining totals against the non-"M" block row plus its additional
                    // costs.
                    if (!totalSafeRowsSCount.IsSimilar(totaleMRows.Count.Value, Config.SumTolerance))
                        return false;
                    if (!totalSafeRowsSMCount.IsSimilar(totalCostAmountCountUncheckedRow, Config.SumTolerance))
                        return false;
                    if (!totalSafeRowsSPrice.IsSimilar(totaleMRows.TotalPriceNetAfterDiscount.Value, Config.SumTolerance))
                        return false;
                    if (!totalSafeRowsSMPrice.IsSimilar(totalCostAmountUncheckedRow, Config.SumTolerance))
                        return false;

                    // The "601" and non-"601" work rows do not overlap, so each work row gets
                    // exactly one new category.
                    foreach (var c in totalSafeRows)
                    {
                        c.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        c.Category.Validity = ValidityContainer.SafeByCalculation;
                        c.Category.Value = totaleMRows.Category.Value;
                        c.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    foreach (var c in totalNotSafeRows)
                    {
                        c.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        c.Category.Validity = ValidityContainer.SafeByCalculation;
                        c.Category.Value = blockRowNotM.Category.Value;
                        c.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    totaleMRows.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Category.Validity = ValidityContainer.SafeByCalculation;
                    totaleMRows.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    totaleMRows.Count.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Count.Validity = ValidityContainer.SafeByCalculation;

                    if (overallCategories != null)
                    {
                        foreach (var c in overallCategories)
                        {
                            c.Count.Validity = ValidityContainer.SafeByCalculation;
                            c.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            c.Category.Validity = ValidityContainer.SafeByCalculation;
                        }
                    }

                    return true;
                }

                return false;
            }
            finally { }
        }
    }
}
