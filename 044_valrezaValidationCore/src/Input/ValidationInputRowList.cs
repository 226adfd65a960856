using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Language;
using valreza.Learning.Domain.LearningTemplateFormat;
using valreza.Translation;

namespace valreza.Validation.Core.Input
{
    /// <summary>
    /// Represents a collection with validation input rows.
    /// </summary>
    public class ValidationInputRowList : List<ValidationInputRow>
    {
        #region interface: public

        /// <summary>
        /// Gets the values of all totalprice<see cref="ValidationInputField{T}"/> inside the current validation structure.
        /// </summary>
        /// <returns>The values of all totalprice<see cref="ValidationInputField{T}"/></returns>
        public IList<decimal?> GetTotalPricesBeforeDiscount()
        {
            // One entry per row, in row order, nulls included, so indexes match the rows.
            return this.Select(v => v.TotalPriceNetBeforeDiscount.Value).ToList();
        }

        /// <summary>
        /// Gets the values of all totalpriceAfterDisc<see cref="ValidationInputField{T}"/> inside the current validation structure.
        /// </summary>
        /// <returns>The values of all totalpriceAfterDisc<see cref="ValidationInputField{T}"/></returns>
        public IList<decimal?> GetTotalPrices()
        {
            // Keeps nulls so the result stays aligned with the rows.
            return this.Select(v => v.TotalPriceNetAfterDiscount.Value).ToList();
        }

        /// <summary>
        /// Unlike the price getters, rows without a count are dropped, so the result can be shorter
        /// than the list and indexes may not match the rows.
        /// </summary>
        public IList<decimal?> GetQuantities()
        {
            return this.Where(c=>c.Count.Value.HasValue).Select(v => v.Count.Value).ToList();
        }

        /// <summary>
        /// Gets the gross totalprice values of all rows
        /// </summary>
        /// <returns>The gross totalprice values of all rows</returns>
        public IList<decimal?> GetTotalPricesGross()
        {
            // Nulls are kept, giving one value per row.
            return this.Select(v => v.TotalPriceGrossAfterDiscount.Value).ToList();
        }

        #endregion
    }
}
