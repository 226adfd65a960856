/*
 * Checks the wage block table ("ArbeitslohnESK") against the overall wage sum, and repairs printed
 * row totals that differ from a recalculation by a single character. PreValidationCheck stores
 * both wage tables in fields that Validate then reads, so it must run first. For each block row,
 * Validate recalculates the total with CalculateTotalPrice from the row count, the container time
 * base and the row's single price, and collects every result. The rule accepts when the sum of
 * those results is similar to SumWages within Config.SumTolerance. Corrected totals are written
 * back to rows only after that sum test passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    class CalculateWageTotalPriceEsk : ValidationBase
    {
        private Learning.Domain.Validation.ValidationInputTable _wageTable;
        private Learning.Domain.Validation.ValidationInputTable _wageBlockTable;

        public CalculateWageTotalPriceEsk()
        {
            this.Name = "CalculateWageTotalPriceEsk";
        }

        /// <summary>
        /// Fails when SumWages is empty, when either table is missing or equal to
        /// ValidationInputTable.Empty, or when the "Arbeitslohn" table has no rows. A block table
        /// without rows still passes and later sums to 0.
        /// </summary>
        [PreConditionDescription( "[_partTable] [_partBlockTable]" )]
        protected override bool PreValidationCheck(Learning.Domain.Validation.ValidationInputContainer container)
        {
            if( container.SumWages.IsEmpty )
            {
                return false;
            }

            _wageTable = container.GetLineItemTable( "Arbeitslohn" );
            _wageBlockTable = container.GetLineItemTable( "ArbeitslohnESK" );

            if( _wageTable == null
                || _wageTable.Equals( Learning.Domain.Validation.ValidationInputTable.Empty )
                || _wageBlockTable == null
                || _wageBlockTable.Equals( Learning.Domain.Validation.ValidationInputTable.Empty )
                || !( _wageTable.Rows.Count > 0 ) )
            {
                return false;
            }

            return true;
        }

        [ValidationDescription( "[_partTable] + [_partTable] = [TotalPrice]" )]
        [CellExampleHeadlineDescription( "[_paintTable] [_paintTable] [TotalPrice]" )]
        [CellExampleDescription( "[SAFE] 5 +10 =15; [WRONG] 5 +10 =20" )]
        protected override bool Validate(Learning.Domain.Validation.ValidationInputContainer container)
        {
            if( container.SumWages.IsEmpty )
                return false;

            if( !container.SumWages.IsSafe )
                return false;

            if( container.TimeBase.IsEmpty )
                return false;

            // Holds the rows whose printed total is at most one character edit away from the
            // recalculation, each with its recalculated value, so they can be overwritten once the
            // overall sum agrees.
            var calculatedPrices = new Dictionary<Learning.Domain.Validation.ValidationInputRow, decimal?>();
            // Collects every recalculated total, including nulls for unsupported time bases; Sum
            // over decimal? ignores those nulls.
            var valueCollection = new List<decimal?>();

            // A block row that lacks a single price or a total, or has an unsafe or empty count,
            // fails the whole validation, not just that row.
            foreach ( Learning.Domain.Validation.ValidationInputRow block in _wageBlockTable.Rows )
            {
                if( block.SinglePriceNetAfterDiscount.IsEmpty )
                    return false;

                if( block.TotalPriceNetAfterDiscount.IsEmpty )
                    return false;

                if( !block.Count.IsSafe )
                    return false;

                if (block.Count.IsEmpty)
                    return false;

                var calc = CalculateTotalPrice( block, container.TimeBase.Value, block.SinglePriceNetAfterDiscount.Value.Value );
                valueCollection.Add( calc );

                // A null recalculation skips the comparison, so such a row is neither rejected nor
                // corrected.
                if( calc != null && calc != block.TotalPriceNetAfterDiscount.Value )
                {
                    if( calc != block.TotalPriceNetAfterDiscount.Value )
                    {
                        // Both values are formatted with two decimals in the German culture (LCID
                        // 1031), for example "1.250,00", so the edit distance compares the strings
                        // as they would be printed.
                        var stringCalc = calc.Value.ToString( "n2", new System.Globalization.CultureInfo( 1031 ) );
                        var stringEsk = block.TotalPriceNetAfterDiscount.Value.Value.ToString( "n2", new System.Globalization.CultureInfo( 1031 ) );
                        calculatedPrices.Add( block, calc );

                        var levensthein = AF.Common.Levensthein.LevenstheinFunctions.DefaultLevenshtein( stringEsk, stringCalc );
                        // One edit is tolerated as a recognition slip. A recalculated 12,50
                        // against a printed 12,60 gives distance 1, and the row is kept for
                        // correction. 21,50 against 12,50 gives distance 2, and Validate returns
                        // false.
                        if (levensthein > 1)
                        {
                            return false;
                        }
                    }
                }
            }

            // Example: two rows recalculated as 100 and 160 sum to 260. If SumWages is 260 within
            // tolerance, the stored recalculations replace the printed totals and the rule passes.
            if (valueCollection.Sum().IsSimilar(container.SumWages.Value, Config.SumTolerance))
            {
                foreach (var item in calculatedPrices)
                {
                    item.Key.TotalPriceNetAfterDiscount.Value = item.Value;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns singlePrice times count, rounded to three places, for time bases 10, 100 and 12,
        /// and null for any other or a null time base. Above a single price of 40 the count is
        /// first divided by the time base: count 20, time base 10 and price 50 give 20 / 10 * 50 =
        /// 100, while price 8 gives 8 * 20 = 160.
        /// </summary>
        private decimal? CalculateTotalPrice(Learning.Domain.Validation.ValidationInputRow row,
            int? timebase, decimal singlePrice)
        {
            decimal? count = row.Count.Value;
            decimal? countForTimebase = count;

            // sonderfälle: bei > 40 DM pauschal hunderter
            if ( singlePrice > 40 )
            {
                countForTimebase = count / (decimal?) timebase;

                if( timebase == 10 )
                {
                    return ( singlePrice * countForTimebase ).Round( 3 );
                }

                if (timebase == 100)
                {
                    return (singlePrice * countForTimebase).Round(3);
                }

                if (timebase == 12)
                {
                    return (singlePrice * countForTimebase).Round(3);
                }

                return null;
            }

            if( timebase == 10 )
            {
                return ( singlePrice * countForTimebase ).Round( 3 );
            }

            if( timebase == 100 )
            {
                return ( singlePrice * countForTimebase ).Round( 3 );
            }

            if( timebase == 12 )
            {
                return ( singlePrice * countForTimebase ).Round( 3 );
            }

            return null;
        }
    }
}
