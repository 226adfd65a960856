/*
 * Checks that wage amounts in the line-item tables agree with the totals in the matching block
 * tables. On success it marks the rows involved as SafeByCalculation and can write a category onto
 * line items that lacked one or carried another. PreValidationCheck loads four tables into fields,
 * and Validate relies on them: it groups rows by category and tries a fixed sequence of
 * strategies, returning true at the first that succeeds. Seven special-case checks, each for one
 * shape of block classes, come before a generic per-category comparison that runs over four
 * groupings of the same rows. Special checks write nothing when they fail, apart from counts that
 * ValidateMSpecial borrows and then clears, but the generic comparison can rewrite a row's
 * category while matching one category even when that pass then fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    public class WageLineItemsEqualWageClass : ValidationBase
    {
        /// <summary>
        /// Line-item wage table "Arbeitslohn". Its rows are summed against the block classes and,
        /// on success, take a block category. Like the other three fields it is overwritten by
        /// every PreValidationCheck call.
        /// </summary>
        private ValidationInputTable _workTable;
        /// <summary>
        /// Block wage table "ArbeitslohnESK". Its rows, grouped by category, are the target classes
        /// every strategy matches against.
        /// </summary>
        private ValidationInputTable _workBlockTable;
        /// <summary>
        /// Block additional-cost table "NebenkostenESK". In the special checks, its first row whose
        /// category equals a block wage class, with count and price, adds to that class's targets.
        /// In the generic pass its groups add to the per-category block totals.
        /// </summary>
        private ValidationInputTable _additionalCostBockTable;
        /// <summary>
        /// Line-item additional-cost table "Nebenkosten". Only the generic pass uses it, adding its
        /// prices and counts to the wage line items that have the same category key.
        /// </summary>
        private ValidationInputTable _additionalCostTable;

        /// <summary>
        /// Sets the Name of this validation; the tables stay unset until PreValidationCheck runs.
        /// </summary>
        public WageLineItemsEqualWageClass()
        {
            Name = "WageLineItemsEqualWageClass";
        }

        /// <summary>
        /// Loads the four tables into fields and returns false unless both wage tables exist,
        /// differ from ValidationInputTable.Empty and have rows. The two additional-cost tables are
        /// stored without being checked here. Validate and all its helpers read these fields, so
        /// this method has to run before Validate on the same container.
        /// </summary>
        [PreConditionDescription("[_workTable] [_workBockTable] [_additionalCostBockTable] [_additionalCostTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _workTable = container.GetLineItemTable("Arbeitslohn");
            _workBlockTable = container.GetLineItemTable("ArbeitslohnESK");
            _additionalCostBockTable = container.GetLineItemTable("NebenkostenESK");
            _additionalCostTable = container.GetLineItemTable("Nebenkosten");

            // The null tests come first so that a missing table returns false before Equals or
            // Rows is called on it.
            if (_workBlockTable == null ||
                _workTable == null ||
                _workBlockTable.Equals(ValidationInputTable.Empty) ||
                _workTable.Equals(ValidationInputTable.Empty) ||
                _workTable.Rows.Count <= 0 ||
                _workBlockTable.Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries the strategies in this order and returns true at the first that succeeds:
        /// ValidateMSpecial, ValidateMSpecialFixlohn, ValidateMSpecial2, ValidateESpecial2,
        /// ValidateKSpecial, ValidateKSpecial2, ValidateKSpecial3, then the generic Validate
        /// overload four times with different groupings. Because the first success ends the run,
        /// the order decides which strategy marks and relabels the rows when more than one could
        /// match.
        /// </summary>
        [ValidationDescription("[_workBockTable] + [_workBockTable] = [wageClasses] [AND] [_additionalCostBockTable] + [_additionalCostBockTable] = [validationInputRow]")]
        [CellExampleHeadlineDescription("[_workBockTable] [_workBockTable] [wageClasses] [_additionalCostBockTable] [_additionalCostBockTable] [validationInputRow]")]
        [CellExampleDescription("[SAFE] ?; [WRONG] ?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Each table's rows are grouped by raw category value, and rows whose value is null
            // are dropped, so every group key is non-null. The block groups are the target
            // classes, and each special check uses the first row of a group as its block row.
            var wageBlockClasses = _workBlockTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value).ToList();
            var additionalCostBlockClasses = _additionalCostBockTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value).ToList();
            var lineItemAdditionalCostsClasses = _additionalCostTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value).ToList();
            var lineItemWageClasses = _workTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value).ToList();
            // Uncategorised work rows: Category missing, empty string or null. This list is built
            // once and shared by every later step, so a row whose category a failed generic pass
            // rewrote is still offered to the passes after it.
            var lineItemWageClassesWithNoCategory = _workTable.Rows.Where(c => c.Category == null || c.Category.Value == "" || c.Category.Value == null).ToList();

            // The first two special checks look only at the uncategorised rows; the later ones
            // receive all work rows.
            bool success = ValidateMSpecial(lineItemWageClassesWithNoCategory, wageBlockClasses);
            if (success)
            {
                return true;
            }

            success = ValidateMSpecialFixlohn(lineItemWageClassesWithNoCategory, wageBlockClasses);
            if (success)
            {
                return true;
            }

            // From here on the special checks get every work row and also read _workTable
            // directly, so categorised rows take part in their sums.
            success = ValidateMSpecial2(_workTable.Rows, wageBlockClasses);
            if (success)
            {
                return true;
            }

            success = ValidateESpecial2(_workTable.Rows, wageBlockClasses);
            if (success)
            {
                return true;
            }

            success = ValidateKSpecial(_workTable.Rows, wageBlockClasses);
            if (success)
            {
                return true;
            }

            // ValidateKSpecial2 also needs the container, for its SumWages comparison.
            success = ValidateKSpecial2(_workTable.Rows, wageBlockClasses, container);
            if (success)
            {
                return true;
            }

            // ValidateKSpecial3 is the last special check and the only one that compares no counts
            // at all.
            success = ValidateKSpecial3(_workTable.Rows, wageBlockClasses);
            if (success)
            {
                return true;
            }

            // Generic pass 1 uses exact category keys. It gets the same groups the special checks
            // saw, because those were built once at the top and no special check rewrites anything
            // when it fails.
            success = Validate(wageBlockClasses, additionalCostBlockClasses, lineItemAdditionalCostsClasses, lineItemWageClasses, lineItemWageClassesWithNoCategory);
            if (success)
            {
                return true;
            }

            // Generic pass 2 passes every key through RemoveNonNumberChars, so groups whose keys
            // reduce to the same value merge. simple is true, so ValidateTotalPriceByGroup applies
            // the same reduction to each category it looks up. Regrouping reads the rows' current
            // Category values, including any written during pass 1.
            wageBlockClasses = _workBlockTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value.RemoveNonNumberChars()).ToList();
            additionalCostBlockClasses = _additionalCostBockTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value.RemoveNonNumberChars()).ToList();
            var lineItemAdditionalCostsClasses2 = _additionalCostTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value.RemoveNonNumberChars()).ToList();
            var lineItemWageClasses2 = _workTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value.RemoveNonNumberChars()).ToList();

            success = Validate(wageBlockClasses, additionalCostBlockClasses, lineItemAdditionalCostsClasses2, lineItemWageClasses2, lineItemWageClassesWithNoCategory, true);
            if (success)
            {
                return true;
            }


            // Generic pass 3 uses exact keys again, but only additional-cost block rows whose
            // DescriptionESK contains "lohn" in any letter case, since it is compared after
            // ToLower, add to the block totals. Rows with a null description are left out.
            wageBlockClasses = _workBlockTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value).ToList();
            additionalCostBlockClasses = _additionalCostBockTable.Rows.Where(v => v.Category.Value != null && v.DescriptionESK.Value != null && v.DescriptionESK.Value.ToLower().Contains("lohn")).GroupBy(v => v.Category.Value).ToList();
            lineItemAdditionalCostsClasses2 = _additionalCostTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value).ToList();
            lineItemWageClasses2 = _workTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value).ToList();


            success = Validate(wageBlockClasses, additionalCostBlockClasses, lineItemAdditionalCostsClasses2, lineItemWageClasses2, lineItemWageClassesWithNoCategory);
            if (success)
            {
                return true;
            }
            // Generic pass 4 combines the "lohn" filter with RemoveNonNumberChars keys and simple
            // mode, as in pass 2.
            wageBlockClasses = _workBlockTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value.RemoveNonNumberChars()).ToList();
            additionalCostBlockClasses = _additionalCostBockTable.Rows.Where(v => v.Category.Value != null && v.DescriptionESK.Value != null && v.DescriptionESK.Value.ToLower().Contains("lohn")).GroupBy(v => v.Category.Value.RemoveNonNumberChars()).ToList();
            lineItemAdditionalCostsClasses2 = _additionalCostTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value.RemoveNonNumberChars()).ToList();
            lineItemWageClasses2 = _workTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category.Value.RemoveNonNumberChars()).ToList();

            success = Validate(wageBlockClasses, additionalCostBlockClasses, lineItemAdditionalCostsClasses2, lineItemWageClasses2, lineItemWageClassesWithNoCategory, true);
            if (success)
            {
                return true;
            }

            // Every strategy has failed by this point, so success is false.
            return success;
        }


        /// <summary>
        /// Handles exactly two block classes, one whose key starts with "M" and one whose key does
        /// not, by splitting the uncategorised rows on booking code "601". Those rows must match
        /// the "M" block row in count and price. The rest must match the other block row plus one
        /// additional-cost block row of the same category. All four comparisons use
        /// MathExtensions.IsSimilar with Config.SumTolerance. On success every row involved becomes
        /// SafeByCalculation and the line items take the block categories.
        /// </summary>
        private bool ValidateMSpecial(List<ValidationInputRow> list, List<IGrouping<string, ValidationInputRow>> wageClasses)
        {
            // Rows with no count borrow one from the first row in the list that has a count and
            // the same net price. The finally block clears each borrowed count again unless
            // success set its Count.Validity to SafeByCalculation.
            var listWithEmptyCategory = list.Where(c => !c.Count.Value.HasValue).ToList();
            try
            {
                foreach (var workTableRow in listWithEmptyCategory)
                {
                    // Example: row A with count 4 and price 200 and row B with no count and price
                    // 200 give B the count 4. A row whose price is null finds no donor, because
                    // the donor must have a price and a null price never equals it. A row cannot
                    // donate to itself, since it has no count.
                    var mRow = list.FirstOrDefault(c => c.Count.Value.HasValue && c.TotalPriceNetAfterDiscount.Value.HasValue && c.TotalPriceNetAfterDiscount.Value == workTableRow.TotalPriceNetAfterDiscount.Value);
                    if (mRow != null)
                        workTableRow.Count.Value = mRow.Count.Value;
                }

                var newlist = list.Where(c => c.Count.Value.HasValue).ToList();
                // newlist includes the rows whose count was borrowed above. It needs more than two
                // of them, and the block side needs exactly two classes.
                if (newlist.Count() > 2 && wageClasses.Count == 2 && wageClasses.Any(c => c.Key.StartsWith("M")) && wageClasses.Any(x => !x.Key.StartsWith("M")))
                {
                    // The split uses booking code "601" rather than category, because every row in
                    // this list is uncategorised.
                    var rowsWithM = newlist.Where(c => c.BookingCode.Value == "601").ToList();
                    var rowsWithoutM = newlist.Where(c => c.BookingCode.Value != "601").ToList();
                    // Each block class is represented by the first row of its group; further rows
                    // of the same group are neither summed nor marked.
                    var blockRowM = wageClasses.FirstOrDefault(c => c.Key.StartsWith("M")).FirstOrDefault();

                    var blockRowNotM = wageClasses.FirstOrDefault(c => !c.Key.StartsWith("M")).FirstOrDefault();

                    if (blockRowM == null || blockRowNotM == null)
                        return false;

                    // Only the first additional-cost block row with the non-"M" class's category
                    // and with both count and price is used; its values raise that class's targets
                    // below.
                    var row = _additionalCostBockTable.Rows.FirstOrDefault(c => c.Category.Value == blockRowNotM.Category.Value && c.Count.Value.HasValue && c.TotalPriceNetAfterDiscount.Value.HasValue);
                    // A block row without count or price fails the check instead of being treated
                    // as zero.
                    if (!blockRowM.Count.Value.HasValue ||
                        !blockRowNotM.Count.Value.HasValue ||
                        !blockRowM.TotalPriceNetAfterDiscount.Value.HasValue ||
                        !blockRowNotM.TotalPriceNetAfterDiscount.Value.HasValue)
                        return false;

                    // rowsWithM and rowsWithoutM come from newlist, so every Count here has a
                    // value and .Value cannot throw. Prices may be null and are filtered out
                    // before summing.
                    decimal sumRows1 = rowsWithM.Sum(c => c.Count.Value.Value);
                    decimal sumRows2 = rowsWithoutM.Sum(c => c.Count.Value.Value);
                    decimal sumRows3 = rowsWithM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);
                    decimal sumRows4 = rowsWithoutM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);

                    var sumPriceRow2 = blockRowNotM.TotalPriceNetAfterDiscount.Value;
                    var divRow2 = blockRowNotM.Count.Value;

                    // Example: block "M" has count 10 and price 500; the other block has count 6
                    // and price 300, and an additional-cost row has count 2 and price 100, giving
                    // targets of 8 and 400. Line items with booking code "601" at counts 4+6 and
                    // prices 200+300, and the others at counts 5+3 and prices 250+150, pass all
                    // four checks.
                    if (row != null)
                    {
                        sumPriceRow2 = sumPriceRow2 + row.TotalPriceNetAfterDiscount.Value;
                        divRow2 = divRow2 + row.Count.Value;
                    }

                    // The checks run as count then price for each side, and the first mismatch
                    // returns false; the finally block still runs.
                    if (!MathExtensions.IsSimilar(sumRows1, blockRowM.Count.Value, Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows2, divRow2, Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows3, blockRowM.TotalPriceNetAfterDiscount.Value,
                        Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows4, sumPriceRow2, Config.SumTolerance))
                        return false;

                    // Categories are written and validity raised only after all four checks pass,
                    // so a failed attempt changes nothing but the borrowed counts, which the
                    // finally block then clears.
                    foreach (var row1 in rowsWithM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRowM.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    foreach (var row1 in rowsWithoutM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRowNotM.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // Unlike the generic pass's SetToValid, these checks also raise Count validity
                    // on the block rows, the additional-cost row and the line items.
                    blockRowM.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRowM.Count.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Count.Validity = ValidityContainer.SafeByCalculation;
                    if (row != null)
                    {
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                    }
                    return true;
                }
                return false;
            }
            finally
            {
                // Runs on every exit, the true return included. A borrowed count survives only
                // where Count.Validity is SafeByCalculation, so a failed attempt leaves no
                // borrowed counts for the strategies after it.
                foreach (var workTableRow in listWithEmptyCategory)
                {
                    if (workTableRow.Count.Validity != ValidityContainer.SafeByCalculation)
                        workTableRow.Count.Value = null;
                }
            }
        }

        /// <summary>
        /// Variant of ValidateMSpecial for exactly three block classes: one starting with "M", one
        /// starting with "Fixlohn", and one starting with neither "M" nor "Fix". Uncategorised rows
        /// without booking code "601" whose Count.IsEmpty is set form the Fixlohn group and are
        /// matched on price only. The "M" side and the remaining side are checked as in
        /// ValidateMSpecial. No counts are borrowed here, and those ValidateMSpecial borrowed have
        /// already been cleared by its finally block.
        /// </summary>
        private bool ValidateMSpecialFixlohn(List<ValidationInputRow> list, List<IGrouping<string, ValidationInputRow>> wageClasses)
        {

            try
            {
                var newlist = list.Where(c => c.Count.Value.HasValue).ToList();
                // The test for a key not starting with "M" is also met by the Fixlohn class
                // itself, so a third class that starts with neither prefix is confirmed only by
                // the null check on blockRowNotM below.
                if (newlist.Count() > 2 &&
                    wageClasses.Count == 3 &&
                    wageClasses.Any(c => c.Key.StartsWith("M")) &&
                    wageClasses.Any(x => !x.Key.StartsWith("M")) &&
                    wageClasses.Any(c => c.Key.StartsWith("Fixlohn"))
                    )
                {
                    var rowsWithM = newlist.Where(c => c.BookingCode.Value == "601").ToList();
                    // Rows here have a count, are not booking code "601" and do not have
                    // Count.IsEmpty. rowsFixlohn takes the Count.IsEmpty rows from the full list,
                    // so no row lands in both groups.
                    var rowsWithoutM = newlist.Where(c => c.BookingCode.Value != "601" && !c.Count.IsEmpty).ToList();
                    var blockRowM = wageClasses.FirstOrDefault(c => c.Key.StartsWith("M")).FirstOrDefault();

                    var blockRowNotM = wageClasses.FirstOrDefault(c => !c.Key.StartsWith("M") && !c.Key.StartsWith("Fix")).FirstOrDefault();

                    var blockRowFix = wageClasses.FirstOrDefault(c => c.Key.StartsWith("Fix")).FirstOrDefault();
                    var rowsFixlohn = list.Where(c => c.BookingCode.Value != "601" && c.Count.IsEmpty).ToList();

                    if (blockRowM == null || blockRowNotM == null || blockRowFix == null)
                        return false;

                    var row = _additionalCostBockTable.Rows.FirstOrDefault(c =>
                        c.Category.Value == blockRowNotM.Category.Value && c.Count.Value.HasValue && c.TotalPriceNetAfterDiscount.Value.HasValue);
                    // The Fixlohn block row needs only a price; its count is neither required nor
                    // compared.
                    if (!blockRowM.Count.Value.HasValue ||
                        !blockRowNotM.Count.Value.HasValue ||
                        !blockRowM.TotalPriceNetAfterDiscount.Value.HasValue ||
                        !blockRowNotM.TotalPriceNetAfterDiscount.Value.HasValue ||
                        !blockRowFix.TotalPriceNetAfterDiscount.Value.HasValue)
                        return false;

                    decimal sumRows1 = rowsWithM.Sum(c => c.Count.Value.Value);
                    decimal sumRows2 = rowsWithoutM.Sum(c => c.Count.Value.Value);
                    decimal sumRows3 = rowsWithM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);
                    decimal sumRows4 = rowsWithoutM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);
                    // sumRows6 is the Fixlohn line items' price total; rows with a null price add
                    // nothing to it.
                    decimal sumRows6 = rowsFixlohn.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);

                    var sumPriceRow2 = blockRowNotM.TotalPriceNetAfterDiscount.Value;
                    var divRow2 = blockRowNotM.Count.Value;

                    if (row != null)
                    {
                        sumPriceRow2 = sumPriceRow2 + row.TotalPriceNetAfterDiscount.Value;
                        divRow2 = divRow2 + row.Count.Value;
                    }

                    if (!MathExtensions.IsSimilar(sumRows1, blockRowM.Count.Value, Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows2, divRow2, Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows3, blockRowM.TotalPriceNetAfterDiscount.Value,
                        Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows4, sumPriceRow2, Config.SumTolerance))
                        return false;

                    // The fifth check compares the Fixlohn line items with the Fixlohn block
                    // price, without any additional-cost row. For example, rows priced 120 and 80
                    // pass against a block price of 200.
                    if (!MathExtensions.IsSimilar(sumRows6, blockRowFix.TotalPriceNetAfterDiscount.Value, Config.SumTolerance))
                        return false;

                    // Fixlohn rows get only a category and Category validity; their price and
                    // count validity are left as they were.
                    foreach (var row1 in rowsFixlohn)
                    {
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRowFix.Category.Value;
                    }


                    foreach (var row1 in rowsWithM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRowM.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    foreach (var row1 in rowsWithoutM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRowNotM.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    blockRowM.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRowM.Count.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Count.Validity = ValidityContainer.SafeByCalculation;
                    blockRowFix.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowFix.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    if (row != null)
                    {
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                    }
                    return true;
                }
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Handles a work table that is fully or almost fully categorised, with two block classes:
        /// one starting with "M" and one exactly "K1". Line items with category exactly "M" are
        /// matched to the first class. Those with exactly "K" are matched to the second plus a
        /// same-category additional-cost block row. At most one uncategorised row is allowed; it
        /// may complete whichever side's count it fits, and its price must then complete the same
        /// side.
        /// </summary>
        private bool ValidateMSpecial2(List<ValidationInputRow> list, List<IGrouping<string, ValidationInputRow>> wageClasses)
        {
            try
            {
                var listNotEmptyCategory = list.Where(c => !c.Category.IsEmpty).ToList();
                var listEmptyCategory = list.Where(c => c.Category.IsEmpty).ToList();
                // More than one uncategorised row is rejected, and a single one is accepted only
                // with at least four categorised rows.
                if (listEmptyCategory.Count() > 1)
                    return false;

                if (listEmptyCategory.Count == 1 && listNotEmptyCategory.Count < 4)
                    return false;

                // Validate passes _workTable.Rows as list, and at most one row is uncategorised
                // here, so the row-count test holds and the class layout decides.
                if (listNotEmptyCategory.Count() + 1 >= _workTable.Rows.Count && wageClasses.Count == 2 &&
                    wageClasses.Any(c => c.Key.StartsWith("M")) && wageClasses.Any(x => x.Key == "K1"))
                {
                    // Rows are chosen by exact category "M" and "K", not by the block keys, so
                    // line items labelled "M1" or "K1" are not summed here.
                    var rowsWithM = _workTable.Rows.Where(c => c.Category.Value == "M").ToList();
                    var rowsWithoutM = _workTable.Rows.Where(c => c.Category.Value == "K").ToList();
                    var blockRowM = wageClasses.FirstOrDefault(c => c.Key.StartsWith("M")).FirstOrDefault();

                    var blockRowNotM = wageClasses.FirstOrDefault(c => !c.Key.StartsWith("M")).FirstOrDefault();

                    if (blockRowM == null || blockRowNotM == null)
                        return false;

                    var row = _additionalCostBockTable.Rows.FirstOrDefault(c => c.Category.Value == blockRowNotM.Category.Value && c.Count.Value.HasValue && c.TotalPriceNetAfterDiscount.Value.HasValue);
                    if (!blockRowM.Count.Value.HasValue ||
                        !blockRowNotM.Count.Value.HasValue ||
                        !blockRowM.TotalPriceNetAfterDiscount.Value.HasValue ||
                        !blockRowNotM.TotalPriceNetAfterDiscount.Value.HasValue)
                        return false;

                    // Summing decimal? values skips nulls and gives 0 for an empty sequence. With
                    // no uncategorised row, sumRows5 and sumRows6 are therefore 0 and the
                    // fallbacks below retest the same totals.
                    decimal? sumRows1 = rowsWithM.Sum(c => c.Count.Value);
                    decimal? sumRows2 = rowsWithoutM.Sum(c => c.Count.Value);
                    decimal? sumRows5 = listEmptyCategory.Sum(c => c.Count.Value);

                    decimal? sumRows3 = rowsWithM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value);
                    decimal? sumRows4 = rowsWithoutM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value);
                    decimal? sumRows6 = listEmptyCategory.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value);

                    var sumPriceRow2 = blockRowNotM.TotalPriceNetAfterDiscount.Value;
                    var divRow2 = blockRowNotM.Count.Value;

                    if (row != null)
                    {
                        sumPriceRow2 = sumPriceRow2 + row.TotalPriceNetAfterDiscount.Value;
                        divRow2 = divRow2 + row.Count.Value;
                    }

                    var emptyRowBelongsToM = false;
                    var emptyRowBelongsToNotM = false;

                    // Example: block "M" has count 10 and price 500, and "K1" has count 8 and
                    // price 400. The "M" rows total count 7 and price 350, the "K" rows count 8
                    // and price 400, and the uncategorised row has count 3 and price 150. Count 7
                    // fails, 7+3=10 passes and sets emptyRowBelongsToM, the "K" count matches
                    // directly, and price 350 fails but 350+150=500 passes because the row belongs
                    // to "M".
                    if (!MathExtensions.IsSimilar(sumRows1, blockRowM.Count.Value, Config.SumTolerance))
                    {
                        if (!MathExtensions.IsSimilar(sumRows1 + sumRows5, blockRowM.Count.Value, Config.SumTolerance))
                            return false;
                        emptyRowBelongsToM = true;
                    }

                    if (!MathExtensions.IsSimilar(sumRows2, divRow2, Config.SumTolerance))
                    {
                        // The uncategorised row can fill only one side. If it already completed
                        // the "M" count, a mismatched non-"M" count fails outright.
                        if (emptyRowBelongsToM || !MathExtensions.IsSimilar(sumRows2 + sumRows5, divRow2, Config.SumTolerance))
                            return false;
                        emptyRowBelongsToNotM = true;
                    }

                    if (!MathExtensions.IsSimilar(sumRows3, blockRowM.TotalPriceNetAfterDiscount.Value,
                        Config.SumTolerance))
                    {
                        // A price mismatch is forgiven only on the side the row was given by
                        // count, so count and price must point to the same side.
                        if (!emptyRowBelongsToM ||
                            !MathExtensions.IsSimilar(sumRows3 + sumRows6, blockRowM.TotalPriceNetAfterDiscount.Value, Config.SumTolerance))
                            return false;
                    }

                    if (!MathExtensions.IsSimilar(sumRows4, sumPriceRow2, Config.SumTolerance))
                    {
                        if (!emptyRowBelongsToNotM ||
                            !MathExtensions.IsSimilar(sumRows4 + sumRows6, sumPriceRow2, Config.SumTolerance))
                            return false;
                    }

                    foreach (var row1 in rowsWithM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRowM.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    foreach (var row1 in rowsWithoutM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRowNotM.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    blockRowM.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRowM.Count.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Count.Validity = ValidityContainer.SafeByCalculation;
                    if (row != null)
                    {
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // When both counts matched without it, neither flag is set and the
                    // uncategorised row keeps its empty category and its validity.
                    foreach (var workTableRow in listEmptyCategory)
                    {
                        // The empty row goes to the one side whose count it filled.
                        if (emptyRowBelongsToM)
                        {
                            workTableRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            workTableRow.Category.Validity = ValidityContainer.SafeByCalculation;
                            workTableRow.Category.Value = blockRowM.Category.Value;
                            workTableRow.Count.Validity = ValidityContainer.SafeByCalculation;
                        }
                        else if (emptyRowBelongsToNotM)
                        {
                            workTableRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            workTableRow.Category.Validity = ValidityContainer.SafeByCalculation;
                            workTableRow.Category.Value = blockRowNotM.Category.Value;
                            workTableRow.Count.Validity = ValidityContainer.SafeByCalculation;
                        }
                    }

                    return true;
                }
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Same scheme as ValidateMSpecial for a fully categorised table with two block classes,
        /// one starting with "E" and one exactly "K1". Line items with category exactly "E" go
        /// against the first class, held in the variables named rowsWithM and blockRowM. Those with
        /// exactly "K" go against the second plus a same-category additional-cost block row. No
        /// uncategorised row is allowed.
        /// </summary>
        private bool ValidateESpecial2(List<ValidationInputRow> list, List<IGrouping<string, ValidationInputRow>> wageClasses)
        {
            try
            {
                var listNotEmptyCategory = list.Where(c => !c.Category.IsEmpty).ToList();

                // Every work row must have a category. Since there are exactly two classes, the
                // non-"E" block row is the "K1" class.
                if (listNotEmptyCategory.Count() == _workTable.Rows.Count && wageClasses.Count == 2 &&
                    wageClasses.Any(c => c.Key.StartsWith("E")) && wageClasses.Any(x => x.Key == "K1"))
                {
                    var rowsWithM = _workTable.Rows.Where(c => c.Category.Value == "E").ToList();
                    var rowsWithoutM = _workTable.Rows.Where(c => c.Category.Value == "K").ToList();
                    var blockRowM = wageClasses.FirstOrDefault(c => c.Key.StartsWith("E")).FirstOrDefault();

                    var blockRowNotM = wageClasses.FirstOrDefault(c => !c.Key.StartsWith("E")).FirstOrDefault();

                    if (blockRowM == null || blockRowNotM == null)
                        return false;

                    var row = _additionalCostBockTable.Rows.FirstOrDefault(c =>
                        c.Category.Value == blockRowNotM.Category.Value && c.Count.Value.HasValue && c.TotalPriceNetAfterDiscount.Value.HasValue);
                    if (!blockRowM.Count.Value.HasValue ||
                        !blockRowNotM.Count.Value.HasValue ||
                        !blockRowM.TotalPriceNetAfterDiscount.Value.HasValue ||
                        !blockRowNotM.TotalPriceNetAfterDiscount.Value.HasValue)
                        return false;

                    // Count sums stay decimal? and skip null counts; price sums drop null prices
                    // before adding.
                    decimal? sumRows1 = rowsWithM.Sum(c => c.Count.Value);
                    decimal? sumRows2 = rowsWithoutM.Sum(c => c.Count.Value);
                    decimal sumRows3 = rowsWithM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);
                    decimal sumRows4 = rowsWithoutM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);


                    var sumPriceRow2 = blockRowNotM.TotalPriceNetAfterDiscount.Value;
                    var divRow2 = blockRowNotM.Count.Value;

                    if (row != null)
                    {
                        sumPriceRow2 = sumPriceRow2 + row.TotalPriceNetAfterDiscount.Value;
                        divRow2 = divRow2 + row.Count.Value;
                    }

                    // Example: block "E" has count 4 and price 200, against "E" rows at counts 1+3
                    // and prices 80+120. Block "K1" has count 5 and price 250, and with an
                    // additional-cost row of count 1 and price 50 it is matched against "K" rows
                    // at counts 2+4 and prices 100+200.
                    if (!MathExtensions.IsSimilar(sumRows1, blockRowM.Count.Value, Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows2, divRow2, Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows3, blockRowM.TotalPriceNetAfterDiscount.Value,
                        Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows4, sumPriceRow2, Config.SumTolerance))
                        return false;

                    foreach (var row1 in rowsWithM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRowM.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    foreach (var row1 in rowsWithoutM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRowNotM.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    blockRowM.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRowM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRowM.Count.Validity = ValidityContainer.SafeByCalculation;
                    blockRowNotM.Count.Validity = ValidityContainer.SafeByCalculation;
                    if (row != null)
                    {
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                    }
                    return true;
                }
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// For a single block class "K1" with every work row categorised. Line items with category
        /// exactly "K" must match the block row's count and price, each raised by the first
        /// additional-cost block row of category "K1" that has both values. Rows with any other
        /// category are neither summed nor marked.
        /// </summary>
        private bool ValidateKSpecial(List<ValidationInputRow> list, List<IGrouping<string, ValidationInputRow>> wageClasses)
        {
            try
            {
                var listNotEmptyCategory = list.Where(c => !c.Category.IsEmpty).ToList();

                if (listNotEmptyCategory.Count() == _workTable.Rows.Count && wageClasses.Count == 1 &&
                     wageClasses.Any(x => x.Key == "K1"))
                {
                    var rowsWithoutM = _workTable.Rows.Where(c => c.Category.Value == "K").ToList();
                    var blockRow = wageClasses.FirstOrDefault(c => c.Key == "K1").FirstOrDefault();

                    if (blockRow == null)
                        return false;

                    var row = _additionalCostBockTable.Rows.FirstOrDefault(c =>
                        c.Category.Value == blockRow.Category.Value && c.Count.Value.HasValue && c.TotalPriceNetAfterDiscount.Value.HasValue);
                    if (!blockRow.Count.Value.HasValue ||
                        !blockRow.TotalPriceNetAfterDiscount.Value.HasValue)
                        return false;

                    // Example: block count 6 and price 300 plus an additional-cost row with count
                    // 2 and price 100 mean the "K" rows must total count 8 and price 400 within
                    // Config.SumTolerance.
                    decimal? sumRows2 = rowsWithoutM.Sum(c => c.Count.Value);
                    decimal sumRows4 = rowsWithoutM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);


                    var sumPriceRow2 = blockRow.TotalPriceNetAfterDiscount.Value;
                    var divRow2 = blockRow.Count.Value;

                    if (row != null)
                    {
                        sumPriceRow2 = sumPriceRow2 + row.TotalPriceNetAfterDiscount.Value;
                        divRow2 = divRow2 + row.Count.Value;
                    }

                    if (!MathExtensions.IsSimilar(sumRows2, divRow2, Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows4, sumPriceRow2, Config.SumTolerance))
                        return false;

                    // Each "K" line item takes the block row's category, which is the group key
                    // "K1".
                    foreach (var row1 in rowsWithoutM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRow.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    blockRow.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRow.Count.Validity = ValidityContainer.SafeByCalculation;
                    if (row != null)
                    {
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                    }
                    return true;
                }
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// For one block class named "K" plus a single digit, matched by ^K\d$, whose price must
        /// first agree with container.SumWages. Then the line items matching the block category,
        /// together with all uncategorised rows, must match the block count and price plus the
        /// matching additional-cost block row. On success they all take the block category.
        /// </summary>
        private bool ValidateKSpecial2(List<ValidationInputRow> list, List<IGrouping<string, ValidationInputRow>> wageClasses,
            ValidationInputContainer container)
        {
            try
            {
                var listNotEmptyCategory = list.Where(c => !c.Category.IsEmpty).ToList();
                // Without a SumWages value the block price has nothing to be compared with, so the
                // check stops here.
                if (container.SumWages.IsEmpty)
                    return false;

                // Only tables with at least one uncategorised row qualify; those rows are assigned
                // to the block class below.
                if (listNotEmptyCategory.Count() < _workTable.Rows.Count && wageClasses.Count == 1 &&
                    wageClasses.Any(x => Regex.IsMatch(x.Key, @"^K\d$")))
                {
                    var blockRow = wageClasses.FirstOrDefault(c => Regex.IsMatch(c.Key, @"^K\d$")).FirstOrDefault();
                    if (blockRow == null)
                        return false;


                    // The block price is compared with SumWages before any line item is summed,
                    // and a mismatch ends the check.
                    if (blockRow.TotalPriceNetAfterDiscount.IsEmpty)
                        return false;

                    if (!MathExtensions.IsSimilar(blockRow.TotalPriceNetAfterDiscount.Value, container.SumWages.Value,Config.SumTolerance))
                        return false;

                    // A line item's category is compared as stored, while the block category goes
                    // through RemoveNonNumberChars first. Rows with an empty category are included
                    // regardless.
                    var rowsWithoutM = _workTable.Rows.Where(c => c.Category.Value == blockRow.Category.Value.RemoveNonNumberChars() || c.Category.IsEmpty).ToList();


                    // At least two categorised rows and one uncategorised row are required. The
                    // categorised rows need not belong to the block class to count toward the two.
                    var emptyRows = _workTable.Rows.Count(c => c.Category.IsEmpty);
                    var notEmptyrows = _workTable.Rows.Count(c => !c.Category.IsEmpty);

                    if (notEmptyrows < 2)
                        return false;

                    if (emptyRows < 1)
                        return false;

                    var row = _additionalCostBockTable.Rows.FirstOrDefault(c =>
                        c.Category.Value == blockRow.Category.Value && c.Count.Value.HasValue && c.TotalPriceNetAfterDiscount.Value.HasValue);
                    if (!blockRow.Count.Value.HasValue ||
                        !blockRow.TotalPriceNetAfterDiscount.Value.HasValue)
                        return false;

                    // Example: block "K1" with count 8, price 400 and no additional-cost row means
                    // the matched rows, uncategorised ones included, must total count 8 and price
                    // 400.
                    decimal? sumRows2 = rowsWithoutM.Sum(c => c.Count.Value);
                    decimal sumRows4 = rowsWithoutM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);


                    var sumPriceRow2 = blockRow.TotalPriceNetAfterDiscount.Value;
                    var divRow2 = blockRow.Count.Value;

                    if (row != null)
                    {
                        sumPriceRow2 = sumPriceRow2 + row.TotalPriceNetAfterDiscount.Value;
                        divRow2 = divRow2 + row.Count.Value;
                    }

                    if (!MathExtensions.IsSimilar(sumRows2, divRow2, Config.SumTolerance))
                        return false;

                    if (!MathExtensions.IsSimilar(sumRows4, sumPriceRow2, Config.SumTolerance))
                        return false;

                    // Uncategorised rows gain the block category here, and the rows already
                    // matched have their value rewritten to the block category as stored.
                    foreach (var row1 in rowsWithoutM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRow.Category.Value;
                        row1.Count.Validity = ValidityContainer.SafeByCalculation;
                    }

                    blockRow.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    blockRow.Count.Validity = ValidityContainer.SafeByCalculation;
                    if (row != null)
                    {
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                    }
                    return true;
                }
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// For a work table in which no row has a category, with a single block class "K1". At
        /// least three rows are needed, and only prices are compared, so neither the block row nor
        /// the line items need counts.
        /// </summary>
        private bool ValidateKSpecial3(List<ValidationInputRow> list, List<IGrouping<string, ValidationInputRow>> wageClasses)
        {
            try
            {
                var listEmptyCategory = list.Where(c => c.Category.IsEmpty).ToList();

                if (listEmptyCategory.Count() == _workTable.Rows.Count && wageClasses.Count == 1 &&
                    wageClasses.Any(x => x.Key == "K1"))
                {
                    var rowsWithoutM = _workTable.Rows.Where(c => c.Category.IsEmpty).ToList();
                    if (rowsWithoutM.Count < 3)
                        return false;

                    var blockRow = wageClasses.FirstOrDefault(c => c.Key == "K1").FirstOrDefault();
                    if (blockRow == null)
                        return false;

                    // The additional-cost row still needs a count to be picked, although only its
                    // price is used.
                    var row = _additionalCostBockTable.Rows.FirstOrDefault(c =>
                        c.Category.Value == blockRow.Category.Value && c.Count.Value.HasValue && c.TotalPriceNetAfterDiscount.Value.HasValue);
                    if (!blockRow.TotalPriceNetAfterDiscount.Value.HasValue)
                        return false;

                    // Example: rows priced 100, 150 and 150 pass against block price 300 plus an
                    // additional-cost price of 100, since both totals are 400.
                    decimal sumRows4 = rowsWithoutM.Where(c => c.TotalPriceNetAfterDiscount.Value != null)
                        .Sum(c => c.TotalPriceNetAfterDiscount.Value.Value);


                    var sumPriceRow2 = blockRow.TotalPriceNetAfterDiscount.Value;

                    if (row != null)
                    {
                        sumPriceRow2 = sumPriceRow2 + row.TotalPriceNetAfterDiscount.Value;
                    }

                    if (!MathExtensions.IsSimilar(sumRows4, sumPriceRow2, Config.SumTolerance))
                        return false;

                    // Only price and category validity are raised; Count validity is left alone
                    // because counts were not checked.
                    foreach (var row1 in rowsWithoutM)
                    {
                        row1.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Validity = ValidityContainer.SafeByCalculation;
                        row1.Category.Value = blockRow.Category.Value;
                    }

                    blockRow.Category.Validity = ValidityContainer.SafeByCalculation;
                    blockRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    if (row != null)
                    {
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Category.Validity = ValidityContainer.SafeByCalculation;
                    }
                    return true;
                }
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Builds two per-category totals from the block side: prices in wageClassDict and counts
        /// in wageClassDictWithAw. Wage block groups and additional-cost block groups that share a
        /// key add into the same entry. ValidateTotalPriceByGroup then compares these totals with
        /// the line items. simple makes key lookups go through RemoveNonNumberChars, and Validate
        /// sets it in the second and fourth passes.
        /// </summary>
        private bool Validate(List<IGrouping<string, ValidationInputRow>> wageBlockClasses,
            List<IGrouping<string, ValidationInputRow>> additionalCostBlockClasses,
            List<IGrouping<string, ValidationInputRow>> lineItemAdditionalCostsClasses,
            List<IGrouping<string, ValidationInputRow>> lineItemWageClasses,
            List<ValidationInputRow> lineItemWageClassesWithNoCategory, bool simple = false)
        {

            var wageClassDict = new Dictionary<string, decimal?>();
            var wageClassDictWithAw = new Dictionary<string, decimal?>();

            var success = true;

            // Example: wage block "K1" price 300 and additional-cost block "K1" price 100 give
            // wageClassDict["K1"] = 400; their counts 6 and 2 give wageClassDictWithAw["K1"] = 8.
            foreach (var wageClass in wageBlockClasses)
            {
                // total wages for each block group
                this.SumUp(wageClassDict, wageClass);
                this.SumUpAw(wageClassDictWithAw, wageClass);
            }

            foreach (var wageClass in additionalCostBlockClasses)
            {
                // total wages for each block group
                this.SumUp(wageClassDict, wageClass);
                this.SumUpAw(wageClassDictWithAw, wageClass);
            }




            // check for each category if the sum of wages in the block and wages in the line items are the same
            success = this.ValidateTotalPriceByGroup(wageClassDict, wageClassDictWithAw, simple, wageBlockClasses, additionalCostBlockClasses, lineItemAdditionalCostsClasses, lineItemWageClasses, lineItemWageClassesWithNoCategory);

            return success;
        }

        /// <summary>
        /// Adds a group's counts to the category's entry, creating the entry on first sight.
        /// Summing decimal? skips null counts and yields 0 when none exist, so sum.Value does not
        /// throw and a group without counts still adds an entry of 0. Keys that are null, empty or
        /// longer than two characters are ignored, so a class such as "Fixlohn" never enters the
        /// generic comparison.
        /// </summary>
        private void SumUpAw(Dictionary<string, decimal?> wageClassDict, IGrouping<string, ValidationInputRow> wageClass)
        {
            var sum = wageClass.Where(c => c.Count != null).Sum(v => v.Count.Value);
            var category = wageClass.Key;

            if (string.IsNullOrEmpty(category))
                return;
            if (category.Length > 2)
                return;
            if (!wageClassDict.ContainsKey(category))
                wageClassDict.Add(category, sum.Value);
            else
                wageClassDict[category] = wageClassDict[category] + sum.Value;
        }

        /// <summary>
        /// Checks each block category in turn; any category left unmatched makes the result false,
        /// except that one leftover category can be rescued by the uncategorised rows at the end. A
        /// category matches in one of three ways. Its block total passes IsSum against the prices
        /// of the same-key line-item wage and additional-cost groups. Failing that, one
        /// uncategorised row added to those prices and counts lets both totals pass. Or, when the
        /// block table has a single row, the first line-item wage group matches whatever its key.
        /// </summary>
        private bool ValidateTotalPriceByGroup(Dictionary<string, decimal?> wageClassDict, Dictionary<string, decimal?> wageClassDictForAw,
            bool searchForSimple123Categories, List<IGrouping<string, ValidationInputRow>> wageBlockClasses, List<IGrouping<string, ValidationInputRow>> additionalCostBlockClasses,
            List<IGrouping<string, ValidationInputRow>> lineItemAdditionalCostsClasses,
            List<IGrouping<string, ValidationInputRow>> lineItemWageClasses,
            List<ValidationInputRow> lineItemWageClassesWithNoCategory)
        {
            // An empty dictionary gives false, so a block side with no usable category never
            // succeeds.
            var retVal = wageClassDict.Count > 0;
            int validatedCategories = 0;
            var validatedCat = new List<string>();
            var notValidatedCategories = new List<string>();

            foreach (var wageClass in wageClassDict)
            {
                var category = wageClass.Key;
                if (string.IsNullOrEmpty(category))
                    continue;

                if (category.Length > 2)
                    continue;

                // The four lookups find the line-item wage, line-item additional-cost, block wage
                // and block additional-cost groups for this category. In simple mode the category
                // goes through RemoveNonNumberChars before it is compared with the group keys.
                var relatedClass = lineItemWageClasses.FirstOrDefault(v =>
                    searchForSimple123Categories == false && v.Key.Equals(category)
                    || searchForSimple123Categories == true && v.Key.Equals(category.RemoveNonNumberChars()));

                var relatedClass2 = lineItemAdditionalCostsClasses.FirstOrDefault(v =>
                     searchForSimple123Categories == false && v.Key.Equals(category)
                     || searchForSimple123Categories == true && v.Key.Equals(category.RemoveNonNumberChars()));

                var relatedClass3 = wageBlockClasses.FirstOrDefault(v =>
                     searchForSimple123Categories == false && v.Key.Equals(category)
                    || searchForSimple123Categories == true && v.Key.Equals(category.RemoveNonNumberChars()));

                var relatedClass4 = additionalCostBlockClasses.FirstOrDefault(v =>
                     searchForSimple123Categories == false && v.Key.Equals(category)
                     || searchForSimple123Categories == true && v.Key.Equals(category.RemoveNonNumberChars()));


                // The price list keeps nulls from rows without a price, while the count list keeps
                // only rows that have a count. Line-item wage values come before additional-cost
                // values in both.
                var relatedTotalPrices = CollectTotalWagePrices(relatedClass2, relatedClass);
                var relatedTotalAw = CollectTotalWageAws(relatedClass2, relatedClass);

                

                ValidationInputRow emptyRow = null;

                var categoryValidated = false;
                // The direct match compares only prices; counts are checked only in the fallbacks
                // below.
                if (wageClass.Value.IsSum(relatedTotalPrices, Config.SumTolerance))
                {
                    categoryValidated = true;

                }

                else
                {


                    // Tries each uncategorised row in list order as the missing line item: its
                    // price and count are appended, and both the price total and the count total
                    // must pass IsSum. The first row that fits is taken and its category written
                    // at once, before the outcome of the whole call is known.
                    if (wageClassDictForAw.ContainsKey(category))
                    {
                        var sum2 = wageClassDictForAw[category];
                        foreach (var elem in lineItemWageClassesWithNoCategory)
                        {
                            // Rows whose Category.IsSafe is set are not offered as candidates, and
                            // rows without a price are skipped too.
                            if (elem.Category.IsSafe)
                                continue;
                            if (elem.TotalPriceNetAfterDiscount.Value.HasValue)
                            {
                                var waverage = new List<decimal?>();
                                waverage.AddRange(relatedTotalPrices);
                                waverage.Add(elem.TotalPriceNetAfterDiscount.Value);
                                var aw = new List<decimal?>();
                                aw.AddRange(relatedTotalAw);
                                aw.Add(elem.Count.Value);
                                // A candidate is tried only when the count list then holds more
                                // than three values, for example three line items with counts plus
                                // the candidate.
                                if (aw.Count > 3)
                                {
                                    if (wageClass.Value.IsSum(waverage, Config.SumTolerance) && sum2.IsSum(aw, Config.SumTolerance))
                                    {

                                        emptyRow = elem;
                                        emptyRow.Category.Value = category;
                                        categoryValidated = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }


                if (!categoryValidated)
                {
                    // special case
                    if (_workBlockTable.Rows.Count == 1)
                    {
                        // With a single block wage row, the first line-item wage group is compared
                        // whatever its key. On a match all its rows are relabelled with the block
                        // category, and the additional-cost group is dropped from marking.
                        var blockClass = lineItemWageClasses.FirstOrDefault();
                        if (wageClassDictForAw.ContainsKey(category))
                        {
                            var sumAw = wageClassDictForAw[category];

                            relatedTotalPrices = CollectTotalWagePrices(blockClass, null);
                            relatedTotalAw = CollectTotalWageAws(blockClass, null);
                            // Both the price total and the count total must pass here.
                            if (wageClass.Value.IsSum(relatedTotalPrices, Config.SumTolerance)
                                && sumAw.IsSum(relatedTotalAw, Config.SumTolerance))
                            {
                                categoryValidated = true;
                                relatedClass = blockClass;
                                foreach (var row in blockClass)
                                {
                                    row.Category.Value = category;
                                }
                                relatedClass2 = null;
                            }
                        }
                    }
                }


                if (categoryValidated)
                {
                    validatedCat.Add(category);

                    // Raises price and category validity on the four related groups and on the
                    // claimed row; counts are not marked in the generic pass.
                    SetToValid(relatedClass, relatedClass2, relatedClass3, relatedClass4, emptyRow);

                    validatedCategories++;
                }
                else
                {
                    notValidatedCategories.Add(category);
                    retVal = false;
                }
            }

            // Rescue for exactly one unmatched category when uncategorised rows exist. If that
            // category's block total passes IsSum against the prices of the uncategorised rows
            // alone, the block wage group is marked and every uncategorised row takes that
            // category. Example: with "M1" matched and block "K1" at 400 unmatched, uncategorised
            // rows priced 250 and 150 rescue "K1".
            if (!retVal && validatedCategories > 0 &&
                validatedCategories == wageClassDict.Count - 1 && lineItemWageClassesWithNoCategory.Any())
            {

                var notValidCategory = notValidatedCategories.FirstOrDefault();
                if (!string.IsNullOrEmpty(notValidCategory))
                {


                    var relatedTotalPrices = CollectTotalWagePrices(lineItemWageClassesWithNoCategory);
                    if (wageClassDict[notValidCategory].IsSum(relatedTotalPrices, Config.SumTolerance))
                    {


                        var relatedClass3 = wageBlockClasses.FirstOrDefault(v =>
                            searchForSimple123Categories == false && v.Key.Equals(notValidCategory)
                            || searchForSimple123Categories == true && v.Key.Equals(notValidCategory.RemoveNonNumberChars()));
                        // Only the block wage group is marked here; the additional-cost groups and
                        // categorised line items for this category keep their validity.
                        if (relatedClass3 != null)
                        {
                            foreach (var elem in relatedClass3)
                            {
                                elem.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                                elem.Category.Validity = ValidityContainer.SafeByCalculation;
                            }
                        }
                        retVal = true;

                        // Every uncategorised row is assigned, including one that another category
                        // may have claimed in the candidate loop above.
                        foreach (var elem in lineItemWageClassesWithNoCategory)
                        {
                            elem.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            elem.Category.Validity = ValidityContainer.SafeByCalculation;
                            elem.Category.Value = notValidCategory;

                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Sets TotalPriceNetAfterDiscount and Category validity to SafeByCalculation on the
        /// claimed row and on every row of each non-null group. Count validity is not touched, and
        /// null groups are skipped.
        /// </summary>
        private static void SetToValid(
            IGrouping<string, ValidationInputRow> relatedClass,
            IGrouping<string, ValidationInputRow> relatedClass2,
            IGrouping<string, ValidationInputRow> relatedClass3,
            IGrouping<string, ValidationInputRow> relatedClass4,
            ValidationInputRow emptyRow)
        {
            if (emptyRow != null)
            {
                emptyRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                emptyRow.Category.Validity = ValidityContainer.SafeByCalculation;
            }
            if (relatedClass != null)
            {
                foreach (var elem in relatedClass)
                {
                    elem.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    elem.Category.Validity = ValidityContainer.SafeByCalculation;
                }
            }
            if (relatedClass2 != null)
            {
                foreach (var elem in relatedClass2)
                {
                    elem.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    elem.Category.Validity = ValidityContainer.SafeByCalculation;
                }
            }
            if (relatedClass3 != null)
            {
                foreach (var elem in relatedClass3)
                {
                    elem.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    elem.Category.Validity = ValidityContainer.SafeByCalculation;
                }
            }
            if (relatedClass4 != null)
            {
                foreach (var elem in relatedClass4)
                {
                    elem.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    elem.Category.Validity = ValidityContainer.SafeByCalculation;
                }
            }
        }

        /// <summary>
        /// Returns the prices of all given rows, nulls included, or an empty list for null; the
        /// rescue step uses it on the uncategorised rows.
        /// </summary>
        private static List<decimal?> CollectTotalWagePrices(List<ValidationInputRow> relatedClass2)
        {
            // check if there is a wageClass
            var wageClass = new List<decimal?>();
            if (relatedClass2 != null)
            {
                wageClass.AddRange(relatedClass2.Select(v => v.TotalPriceNetAfterDiscount.Value));
            }
            return wageClass;
        }

        /// <summary>
        /// Callers pass the additional-cost group as relatedClass2 and the wage group as
        /// relatedClass, and the wage prices are added first. Null entries for missing prices stay
        /// in the list passed on to IsSum.
        /// </summary>
        private static List<decimal?> CollectTotalWagePrices(IGrouping<string, ValidationInputRow> relatedClass2,
            IGrouping<string, ValidationInputRow> relatedClass)
        {
            // check if there is a wageClass
            var wageClass = new List<decimal?>();
            if (relatedClass != null)
            {
                wageClass.AddRange(relatedClass.Select(v => v.TotalPriceNetAfterDiscount.Value));
            }

            if (relatedClass2 != null)
            {
                wageClass.AddRange(relatedClass2.Select(v => v.TotalPriceNetAfterDiscount.Value));
            }

            return wageClass;
        }

        /// <summary>
        /// Takes counts only from rows that have one, so rows without a count shorten this list;
        /// that length is what the more-than-three test in ValidateTotalPriceByGroup sees.
        /// </summary>
        private static List<decimal?> CollectTotalWageAws(IGrouping<string, ValidationInputRow> relatedClass2, IGrouping<string, ValidationInputRow> relatedClass)
        {
            // check if there is a wageClass
            var wageClass = new List<decimal?>();
            if (relatedClass != null)
            {
                wageClass.AddRange(relatedClass.Where(c => c.Count.Value.HasValue).Select(v => v.Count.Value));
            }

            if (relatedClass2 != null)
            {
                wageClass.AddRange(relatedClass2.Where(c => c.Count.Value.HasValue).Select(v => v.Count.Value));
            }

            return wageClass;
        }

        /// <summary>
        /// Adds a group's net prices to its category entry; null prices are skipped by the nullable
        /// Sum, and an all-null or empty group adds 0. It uses the same key filter as SumUpAw and
        /// runs on the same groups, so both dictionaries end up with the same keys.
        /// </summary>
        private void SumUp(Dictionary<string, decimal?> wageClassDict, IGrouping<string, ValidationInputRow> wageClass)
        {
            var sum = wageClass.Sum(v => v.TotalPriceNetAfterDiscount.Value);
            var category = wageClass.Key;

            if (string.IsNullOrEmpty(category))
                return;
            if (category.Length > 2)
                return;
            if (!wageClassDict.ContainsKey(category))
                wageClassDict.Add(category, sum.Value);
            else
                wageClassDict[category] = wageClassDict[category] + sum.Value;
        }
    }
}
