/*
 * Fills in unreliable single prices of wage block rows by borrowing the single price of a row
 * whose prices are already safe. PreValidationCheck stores the "ArbeitslohnESK" table for Validate
 * and requires it to have at least two rows. Validate picks the first row with a safe, non-empty
 * single price and a safe total. It then recalculates each remaining row's total from that price,
 * the row's count and the container time base. Where the result matches the row's safe total
 * within Config.SumTolerance, the price is copied into that row.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    class CalculateWageUnitPriceEsk : ValidationBase
    {
        private Learning.Domain.Validation.ValidationInputTable _wageBlockTable;

        public CalculateWageUnitPriceEsk()
        {
            this.Name = "CalculateWageUnitPriceEsk";
        }

        [PreConditionDescription( "[_partTable] [_partBlockTable]" )]
        protected override bool PreValidationCheck(Learning.Domain.Validation.ValidationInputContainer container)
        {
            _wageBlockTable = container.GetLineItemTable( "ArbeitslohnESK" );

            if(
                _wageBlockTable == null
                || _wageBlockTable.Equals( Learning.Domain.Validation.ValidationInputTable.Empty )
                || !( _wageBlockTable.Rows.Count > 1 ) )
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
            var successful = false;

            if( container.TimeBase.IsEmpty )
                return false;

            if( _wageBlockTable.Rows.Count < 2 )
                return false;

            // Only a mix of safe and unsafe single prices is handled: if all are safe there is
            // nothing to fill in, and if none is safe there is no price to borrow.
            if( _wageBlockTable.Rows.All( c => c.SinglePriceNetAfterDiscount.IsSafe ) )
                return false;

            if( !_wageBlockTable.Rows.Any( c => c.SinglePriceNetAfterDiscount.IsSafe ) )
                return false;

            // The donor must also have a safe total, and its single price must be non-empty so
            // that the .Value.Value read below has a value.
            var safeRow = _wageBlockTable.Rows.FirstOrDefault( c =>
                c.SinglePriceNetAfterDiscount.IsSafe
                && c.TotalPriceNetAfterDiscount.IsSafe
                && !c.SinglePriceNetAfterDiscount.IsEmpty );

            if( safeRow == null )
                return false;

            // A candidate needs a safe total and a safe count to compare against, and an unsafe
            // single price to replace.
            var rowsToCheck = _wageBlockTable.Rows
                .Where( c =>
                    c.TotalPriceNetAfterDiscount.IsSafe
                    && c.Count.IsSafe
                    && !c.SinglePriceNetAfterDiscount.IsSafe ).ToList();

            var safeSinglePrice = safeRow.SinglePriceNetAfterDiscount.Value.Value;

            foreach ( var row in rowsToCheck )
            {
                // Example with time base 10 and borrowed price 8: a row with count 20 recalculates
                // to 160 and takes price 8 if its total reads 160. With a borrowed price of 50 the
                // count is first divided by the time base, giving 100.
                var totalPrice = CalculateTotalPrice( row, container.TimeBase.Value, safeSinglePrice );

                if( MathExtensions.IsSimilar( totalPrice, row.TotalPriceNetAfterDiscount.Value, Config.SumTolerance ) )
                {
                    row.SinglePriceNetAfterDiscount.Value = safeSinglePrice;
                    // Marks the borrowed price as derived by calculation rather than recognised.
                    row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }
            }

            return successful;
        }

        /// <summary>
        /// Uses the same recalculation as the total-price check. It returns null for time bases
        /// other than 10, 100 and 12, and divides the count by the time base when the price exceeds
        /// 40.
        /// </summary>
        private decimal? CalculateTotalPrice(Learning.Domain.Validation.ValidationInputRow row,
            int? timebase, decimal singlePrice)
        {
            decimal? count = row.Count.Value;
            decimal? countForTimebase = count;

            // sonderfälle: bei > 40 DM pauschal hunderter
            if( singlePrice > 40 )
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
