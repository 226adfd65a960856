namespace valreza.Validation.Core.Helper
{
    public static class DiscountRateHelper
    {
        /// <summary>
        /// Scales a discount rate into the range from -maxFactor to maxFactor. A rate read without
        /// its decimal separator, like 1950, is divided by 100 until it fits: 1950 becomes 19.5,
        /// then 0.195.
        /// </summary>
        public static decimal? GetPercentRateFactor(decimal? percentRate, bool solveMissingDecimalSeparator = true, int maxFactor = 1)
        {
            int noDecimalFactorLimit;
            noDecimalFactorLimit = -1 * maxFactor;
            if (percentRate.HasValue)
            {
                while (percentRate > maxFactor || percentRate < noDecimalFactorLimit)
                {
                    // divide by 100, because factor given without decimal separator
                    percentRate = percentRate / 100.0M;
                    // Without separator repair only one division by 100 is done, and the clamp
                    // below limits whatever is still out of range.
                    if (!solveMissingDecimalSeparator)
                    {
                        break;
                    }
                }
            }

            // A null rate fails both comparisons and is returned as null.
            if (percentRate > maxFactor)
            {
                percentRate = maxFactor;
            }
            else if (percentRate < noDecimalFactorLimit)
            {
                // Even with divide by 100 it is not a valid discount rate. So restrict to maxima
                percentRate = noDecimalFactorLimit;
            }
            return percentRate;
        }
    }
}
