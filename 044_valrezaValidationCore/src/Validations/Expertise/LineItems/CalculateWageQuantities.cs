/*
 * Recomputes wage line item quantities from each row's net total and one unit price from the wage
 * block table, and writes the new counts back only when they are consistent. PreValidationCheck
 * loads the three tables into fields that Validate reads, so it must run first. Validate fails
 * unless the time base is set, enough rows have counts, and every block row is complete and safe
 * with one shared unit price. It also fails if too many counts change, or if the recomputed
 * quantities do not add up to the block quantities plus wage-related additional cost counts.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

// ReSharper disable once CheckNamespace
namespace valreza.Validation.Core.Validations.Expertise.LineItems
{
    class CalculateWageQuantities : ValidationBase
    {
        private ValidationInputTable _wageTable;
        private ValidationInputTable _wageBlockTable;
        private ValidationInputTable _additionalCostBlockTable;
        public CalculateWageQuantities()
        {
            Name = "CalculateWageQuantities";
        }

        [PreConditionDescription("[_partTable] [_partBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Unlike the other two tables, the additional cost table only has to be non-null; it
            // may equal ValidationInputTable.Empty.
            _wageTable = container.GetLineItemTable("Arbeitslohn");
            _wageBlockTable = container.GetLineItemTable("ArbeitslohnESK");
            _additionalCostBlockTable = container.GetLineItemTable("NebenkostenESK");
            if (!(_wageTable != null &&
                       !_wageTable.Equals(ValidationInputTable.Empty) &&
                       _wageBlockTable != null &&
                       !_wageBlockTable.Equals(ValidationInputTable.Empty) &&
                       _additionalCostBlockTable != null &&
                       _wageTable.Rows.Count > 0))
            {
                return false;
            }


            return true;
        }

        [ValidationDescription("[_partTable] + [_partTable] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[_paintTable] [_paintTable] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 +10 =15; [WRONG] 5 +10 =20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            return ValidateWithAllColumnsSimilar(container);
        }

        private bool ValidateWithAllColumnsSimilar(ValidationInputContainer container)
        {
            if (container.TimeBase.IsEmpty)
                return false;
            // At least six wage rows must already carry a count before recomputation is attempted.
            if (_wageTable.Rows.Count(c => !c.Count.IsEmpty) < 6)
            {
                return false; //MinCount
            }
            if (_wageBlockTable.Rows.Count == 0)
            {
                return false; //MinCount
            }
            // A single block row with an empty cell, or one not flagged IsSafe, in count, unit
            // price or total fails the whole check.
            if (_wageBlockTable.Rows.All(c => !c.Count.IsEmpty && 
                                                        c.Count.IsSafe &&
                                                        !c.SinglePriceNetAfterDiscount.IsEmpty && 
                                                        c.SinglePriceNetAfterDiscount.IsSafe && 
                                                        !c.TotalPriceNetAfterDiscount.IsEmpty && 
                                                        c.TotalPriceNetAfterDiscount.IsSafe)
                                                        == false)
            {
                return false;
            }

            // All block rows must share one distinct unit price, because that price is the divisor
            // for every row. The block table is known to be non-empty here, so the list holds
            // exactly one value.
            var singlePricesEKN = _wageBlockTable.Rows.Select(c => c.SinglePriceNetAfterDiscount.Value).Distinct().ToList();
            if (singlePricesEKN.Count() > 1) return false;
            var singlePrice = singlePricesEKN.FirstOrDefault().Value;

            var quantities = new List<decimal?>();
            var updateQuantity = new Dictionary<ValidationInputRow, decimal?>();
            var countToUpdate = 0;
            // Rows whose quantity cannot be computed are skipped. Rows whose rounded quantity
            // differs from the stored count are queued but not changed yet.
            foreach (var row in _wageTable.Rows)
            {     
                //calculate quantities roundet
                var quantity = CalculateQuantity(row, container.TimeBase.Value, singlePrice);
                var count = row.Count.Value; //original count
                if (!quantity.HasValue)
                    continue;

                quantities.Add(quantity);
                if (quantity != count)
                { 
                    updateQuantity.Add(row, quantity); //update to new counts
                    countToUpdate++;
                }
                
            }

            // More than four corrected counts, or fewer than eight computed quantities, fails the
            // check before anything is written.
            if(countToUpdate > 4)
            {
                return false; //max count updates
            }
            if(quantities.Count < 8)
            {
                return false;
            }
            //calculate sum of calculated quantities
            var sumQuantities = quantities.Sum();
            //calculate sum of EK/N quantities plus wage related additional costs
            var sumQuantitiesEKN = _wageBlockTable.Rows.GetQuantities().Sum() + GetCountSumNk();

            // The two totals are compared within Config.SumTolerance. Queued counts are written
            // only after this last check, so a failed check leaves every row unchanged.
            if (sumQuantities.IsSimilar(sumQuantitiesEKN, Config.SumTolerance) == false)
                return false;

            foreach (var q in updateQuantity)
            {
                q.Key.Count.Value = q.Value.Round(2);
            }

            return true;
        }

        /// <summary>
        /// Divides the row's net total by the unit price, and first divides a unit price above 40
        /// by the time base. With price 120, time base 10 and total 60, the divisor is 12 and the
        /// quantity is 5.000. With price 30, the divisor stays 30 and the quantity is 2.000. Only
        /// time bases 10, 100 and 12 produce a value; any other returns null.
        /// </summary>
        private decimal? CalculateQuantity(ValidationInputRow row, int? timebase, decimal singlePrice)
        {
            decimal? discountedSinglePriceWithSurcharge = singlePrice;
            decimal? rowDiscountedSinglePrice = row.TotalPriceNetAfterDiscount.Value;
            if (rowDiscountedSinglePrice == null)
                return null;

            if (singlePrice > 40)
                discountedSinglePriceWithSurcharge = discountedSinglePriceWithSurcharge / timebase;

            if (timebase == 10) 
                return (rowDiscountedSinglePrice / discountedSinglePriceWithSurcharge).Round(3);
            if (timebase == 100) 
                return (rowDiscountedSinglePrice / discountedSinglePriceWithSurcharge).Round(3);
            if (timebase == 12) 
                return (rowDiscountedSinglePrice / discountedSinglePriceWithSurcharge).Round(3);

            return null;
        }

        private decimal? GetCountSumNk()
        {
            // Counts only rows that have a count and whose description contains "lohn" in any
            // letter case; with no such rows the result is 0.
            var rows = _additionalCostBlockTable.Rows.Where(v => v.Count.Value.HasValue && v.DescriptionESK.Value != null && v.DescriptionESK.Value.ToLower().Contains("lohn")).ToList();
            if (rows.Count == 0)
                return 0;

            return rows.Sum(c => c.Count.Value);
        }
    }
}
