/*
 * Holds three nullable tax rates, filled by TaxRateHelper from profile settings, and hands them
 * out either as a list or as one readable string.
 */
#region Imports

using System.Collections.Generic;

#endregion

namespace valreza.Learning.Core.Services.Booking
{
    public class TaxRateContainer
    {
        #region Constructors


        #endregion

        #region Methods

        public IList<decimal?> GetList()
        {
            // A new list is built on each call, in the fixed order 1, 2, 3. Unset rates stay in it
            // as null, so it always has three entries.
            return new List<decimal?>() {TaxRate1, TaxRate2, TaxRate3};
        }

        #endregion

        #region ToString-Method

        public override string ToString()
        {
            return string.Format("TaxRate1: {0}, TaxRate2: {1}, TaxRate3: {2}",
                TaxRate1, TaxRate2, TaxRate3);
        }

        #endregion

        #region Properties

        public decimal? TaxRate1 { get; set; }
        public decimal? TaxRate2 { get; set; }
        public decimal? TaxRate3 { get; set; }

        #endregion
    }
}
