/*
 * Cross-checks the paint line items ("Lackierung") against the paint block table
 * ("LackierungESK"), using only block rows in the "Lackierlohn" category. PreValidationCheck
 * stores both tables for Validate. Validate groups the block rows by category and sums their
 * totals and counts for "Lackierlohn". It compares the total sum with the line items' prices, and
 * the count sum with their quantities, using IsSum within Config.SumTolerance. Each match marks
 * the corresponding line-item fields as SafeByCalculation, and either match alone makes the
 * validation pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    public class PaintAwSumEqualsPaintLineItems : ValidationBase
    {
        private ValidationInputTable _paintTable;
        private ValidationInputTable _paintBlockTable;

        public PaintAwSumEqualsPaintLineItems()
        {
            this.Name = "PaintAwSumEqualsPaintLineItems";
        }

        /// <summary>
        /// Requires both tables to exist and differ from ValidationInputTable.Empty, and requires
        /// the line-item table to have at least one row.
        /// </summary>
        [PreConditionDescription( "[_workTable] [_workBockTable] [_additionalCostBockTable]" )]
        protected override bool PreValidationCheck(Learning.Domain.Validation.ValidationInputContainer container)
        {
            _paintTable = container.GetLineItemTable( "Lackierung" );
            _paintBlockTable = container.GetLineItemTable( "LackierungESK" );

            if( _paintBlockTable == null
                || _paintTable == null
                || _paintBlockTable.Equals( Learning.Domain.Validation.ValidationInputTable.Empty )
                || _paintTable.Equals( Learning.Domain.Validation.ValidationInputTable.Empty )
                || !( _paintTable.Rows.Count > 0 ) )
            {
                return false;
            }

            return true;
        }

        [ValidationDescription( "[_workTable] + [_workTable] = [sumWages] [THEN] [_workTable] = [TotalPrice]" )]
        [CellExampleHeadlineDescription( "[_workTable] [_workTable] [sumWages] [_workTable] [TotalPrice]" )]
        [CellExampleDescription( "[SAFE] 5 +5 =10 5 =5; [WRONG] 5 +10 =20 5 =0" )]
        protected override bool Validate(Learning.Domain.Validation.ValidationInputContainer container)
        {
            var successful = false;

            // Rows with a null category value are left out. Grouping is on the category field
            // object itself, so keys are compared by that field type's equality.
            var wageClasses = _paintBlockTable.Rows.Where(v => v.Category.Value != null).GroupBy(v => v.Category).ToList();
            
            var innerResult = Validate( wageClasses, successful);

            if( innerResult )
                return true;
            
            return false;
        }

        /// <summary>
        /// The successful flag starts false and is set by either of the two independent checks
        /// below. A failed price check does not stop the quantity check.
        /// </summary>
        private bool Validate(List<IGrouping<ValidationInputField<string>, ValidationInputRow>> wageClasses, bool successful)
        {
            // The dictionaries are keyed by the category text, so groups whose field objects
            // differ but carry the same text are added into one entry.
            var wageClassDict = new Dictionary<string, decimal?>();
            var wageClassDictAw = new Dictionary<string, decimal?>();
            foreach ( var wageClass in wageClasses )
            {
                SumUp( wageClassDict, wageClass );

            }

            foreach (var wageClass in wageClasses)
            {
                SumUpAw(wageClassDictAw, wageClass);
            }

            // With no "Lackierlohn" group both dictionaries stay empty, and these sums are 0.
            var sum = wageClassDict.Sum( x => x.Value );
            var prices = _paintTable.Rows.GetTotalPriceNetAfterDiscount();

            var awSum = wageClassDictAw.Sum(x => x.Value);

            if( sum.IsSum( prices, Config.SumTolerance ) )
            {
                foreach ( var row in _paintTable.Rows )
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }
                successful = true;
            }

            
            // The quantity check runs only when the line items yield any quantities.
            var quantities = _paintTable.Rows.GetQuantities();

            if( quantities.Any() )
            {
                if( awSum.IsSum( quantities, Config.SumTolerance ) )
                {
                    foreach( var row in _paintTable.Rows )
                    {
                        // Rows whose count field is null are left unmarked.
                        if( row.Count != null )
                        {
                            {
                                row.Count.Validity = ValidityContainer.SafeByCalculation;
                            }
                        }
                    }

                    successful = true;
                }
            }


            return successful;
        }

        private void SumUpAw(Dictionary<string, decimal?> wageClassDict, IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass)
        {
            // Counts are summed only over rows that have a count field, and null values within it
            // are skipped by Sum.
            decimal? sum = wageClass.Where( c => c.Count != null).Sum( v => v.Count.Value );

            var key = wageClass.Key.Value;


            if (key == "Lackierlohn")
            {
                if (!wageClassDict.ContainsKey(key))
                    wageClassDict.Add(key, sum.Value);
                else
                {
                    wageClassDict[key] += sum.Value;
                }
            }
        }

        /// <summary>
        /// Sums the group's row totals, skipping null values, and adds them under the key only when
        /// it is "Lackierlohn"; groups of other categories are ignored.
        /// </summary>
        private static void SumUp(Dictionary<string, decimal?> wageClassDict, IGrouping<ValidationInputField<string>, ValidationInputRow> wageClass)
        {
            decimal? sum = wageClass.Sum( v => v.TotalPriceNetAfterDiscount.Value );

            var key = wageClass.Key.Value;


            if (key == "Lackierlohn")
            {
                if (!wageClassDict.ContainsKey(key))
                    wageClassDict.Add(key, sum.Value);
                else
                {
                    wageClassDict[key] += sum.Value;
                }
            }
        }
    }
}
