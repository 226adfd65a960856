/*
 * Checks a repair estimate's labour lines ("Arbeitslohn") against the sum of the wage block
 * ("ArbeitslohnESK") plus the additional cost block ("NebenkostenESK"), both by net price after
 * discount and by count. PreValidationCheck must run first, because it stores the three tables in
 * fields that Validate and its helpers read. Validate groups the block rows by category and hands
 * them to the private Validate, which sums each category into dictionaries via SumUp and SumUpAw
 * and compares the totals with the labour rows within Config.SumTolerance. Matching fields are
 * marked SafeByCalculation; nothing is marked wrong on a mismatch.
 */
namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    using System.Collections.Generic;
    using System.Linq;
    using valreza.AF.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Domain.Validation;
    using valreza.Validation.Core.Input;

    /// <summary>
    /// Validation ID: 3400
    /// Rule ID: 3403
    /// </summary>
    public class WageSumEqualsWageLineItems : ValidationBase
    {
        /// <summary>
        /// Set by PreValidationCheck and read in the later steps, so these hold the tables of the
        /// most recently checked container.
        /// </summary>
        private ValidationInputTable _workTable;
        private ValidationInputTable _workBockTable;
        private ValidationInputTable _additionalCostBockTable;

        public WageSumEqualsWageLineItems()
        {
            this.Name = nameof(WageSumEqualsWageLineItems);
        }

        [PreConditionDescription("[_workTable] [_workBockTable] [_additionalCostBockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            this._workTable = container.GetLineItemTable("Arbeitslohn");
            this._workBockTable = container.GetLineItemTable("ArbeitslohnESK");
            this._additionalCostBockTable = container.GetLineItemTable("NebenkostenESK");

            // Both wage tables must exist and differ from the ValidationInputTable.Empty sentinel,
            // and the labour table needs at least one row; the additional cost table only has to
            // be non-null, so an empty one is allowed and adds nothing to the sums.
            return (this._workBockTable != null) &&
                   (this._workTable != null) &&
                   !this._workBockTable.Equals(ValidationInputTable.Empty) && !this._workTable.Equals(ValidationInputTable.Empty) &&
                   (this._additionalCostBockTable != null) && this._workTable.Rows.Count > 0;
        }

        [ValidationDescription("[_workTable] + [_workTable] = [sumWages] [THEN] [_workTable] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[_workTable] [_workTable] [sumWages] [_workTable] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 +5 =10 5 =5; [WRONG] 5 +10 =20 5 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Passed as false into each pass, so each private Validate call starts without a prior
            // success.
            bool successful = false;

            // find all different wage classes
            List<IGrouping<ValidationInputField<string>, ValidationInputRow>> wageClasses =
                this._workBockTable.Rows
                    .Where(v => v.Category.Value != null)
                    .GroupBy(v => v.Category)
                    .ToList();

            // only additional cost rows whose description mentions wages
            List<IGrouping<ValidationInputField<string>, ValidationInputRow>> additionalCostBlockClasses =
                this._additionalCostBockTable.Rows
                    .Where(v => v.Category.Value != null && v.DescriptionESK.Value != null && v.DescriptionESK.Value.ToLower().Contains("lohn"))
                    .GroupBy(v => v.Category)
                    .ToList();

            // First pass counts only additional cost rows whose description contains "lohn" in any
            // letter case. A false result means neither the price nor the count check matched, so
            // no validity was set and the unfiltered retry starts from clean fields.
            bool filteredValidation = this.Validate(wageClasses, additionalCostBlockClasses, successful);
            if (filteredValidation)
            {
                return true;
            }

            // no filter
            additionalCostBlockClasses = this._additionalCostBockTable.Rows
                .Where(v => v.Category.Value != null)
                .GroupBy(v => v.Category)
                .ToList();
            // Second pass reuses the same wage groups but counts every categorized additional cost
            // row.
            return this.Validate(wageClasses, additionalCostBlockClasses, successful);
        }

        private bool Validate(List<IGrouping<ValidationInputField<string>, ValidationInputRow>> wageClasses, List<IGrouping<ValidationInputField<string>, ValidationInputRow>> additionalCostBlockClasses, bool successful)
        {
            // Both dictionaries are keyed by the category text, so groups whose key fields carry
            // the same string add into one entry even if GroupBy kept them apart.
            Dictionary<string, decimal?> dictTotalPriceBlockByWageclass = new Dictionary<string, decimal?>();
            Dictionary<string, decimal?> dictCountBlockByWageclass = new Dictionary<string, decimal?>();

            foreach (IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass in wageClasses)
            {
                SumUp(dictTotalPriceBlockByWageclass, wageClass);
            }

            foreach (IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass in additionalCostBlockClasses)
            {
                SumUp(dictTotalPriceBlockByWageclass, wageClass);
            }

            foreach (IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass in wageClasses)
            {
                SumUpAw(dictCountBlockByWageclass, wageClass);
            }

            foreach (IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass in additionalCostBlockClasses)
            {
                SumUpAw(dictCountBlockByWageclass, wageClass);
            }

            // Sum over nullable decimals skips null entries, so this total is 0 when no category
            // qualified.
            decimal? sumTotalPriceBlock = dictTotalPriceBlockByWageclass.Sum(x => x.Value);
            IList<decimal?> sumTotalPricesELogwork = this._workTable.Rows.GetTotalPriceNetAfterDiscount();
            decimal? sumCountBlock = dictCountBlockByWageclass.Sum(x => x.Value);

            // On a match every labour row's net price is marked safe; on a mismatch the rows are
            // left as they are.
            if (sumTotalPriceBlock.IsSum(sumTotalPricesELogwork, Config.SumTolerance))
            {
                foreach (ValidationInputRow row in this._workTable.Rows)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }

                successful = true;
            }

            // When the labour table yields no quantities the count check is skipped and only the
            // price result decides the return value.
            IList<decimal?> sumCountsELogwork = this._workTable.Rows.GetQuantities();
            if (sumCountsELogwork.Any())
            {
                // Example: block counts "AB" 2 + 3 and additional "AB" 4 give 9, which matches
                // labour quantities 5 and 4.
                if (sumCountBlock.IsSum(sumCountsELogwork, Config.SumTolerance))
                {
                    foreach (ValidationInputRow row in this._workTable.Rows)
                    {
                        if (row.Count != null)
                        {
                            row.Count.Validity = ValidityContainer.SafeByCalculation;
                        }
                    }

                    foreach (IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass in wageClasses)
                    {
                        foreach (ValidationInputRow row in wageClass)
                        {
                            row.Count.Validity = ValidityContainer.SafeByCalculation;
                        }
                    }

                    if (additionalCostBlockClasses != null)
                    {
                        foreach (IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass in additionalCostBlockClasses)
                        {
                            foreach (ValidationInputRow row in wageClass)
                            {
                                row.Count.Validity = ValidityContainer.SafeByCalculation;
                            }
                        }
                    }

                    successful = true;
                }
            }

            // True if either the price check or the count check matched.
            return successful;
        }

        /// <summary>
        /// Adds the Count values of a group's rows into the entry for its category; rows with a
        /// null Count field are left out.
        /// </summary>
        private void SumUpAw(Dictionary<string, decimal?> wageClassDict, IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass)
        {
            // Nullable Sum ignores null values and returns 0 for an empty sequence, so .Value
            // below has a value to read.
            decimal? totalPriceForWageClassSum = wageClass
                .Where(c => c.Count != null)
                .Sum(v => v.Count.Value);

            string wageClassName = wageClass.Key.Value;

            // Only two-character category names are counted: "A1" is summed, while null, "A" or
            // "ABC" are dropped from both the count and price totals.
            if (wageClassName?.Length == 2)
            {
                if (!wageClassDict.ContainsKey(wageClassName))
                {
                    wageClassDict.Add(wageClassName, totalPriceForWageClassSum.Value);
                }
                else
                {
                    wageClassDict[wageClassName] = wageClassDict[wageClassName] + totalPriceForWageClassSum.Value;
                }
            }
        }

        /// <summary>
        /// Same accumulation as SumUpAw, but over TotalPriceNetAfterDiscount; for example "AB" rows
        /// priced 10 and 15 add 25 to any existing "AB" total.
        /// </summary>
        private static void SumUp(Dictionary<string, decimal?> wageClassDict, IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass)
        {
            decimal? totalPriceForWageClassSum = wageClass
                .Sum(v => v.TotalPriceNetAfterDiscount.Value);

            string wageClassName = wageClass.Key.Value;

            if (wageClassName?.Length == 2)
            {
                if (!wageClassDict.ContainsKey(wageClassName))
                {
                    wageClassDict.Add(wageClassName, totalPriceForWageClassSum.Value);
                }
                else
                {
                    wageClassDict[wageClassName] = wageClassDict[wageClassName] + totalPriceForWageClassSum.Value;
                }
            }
        }
    }
}
