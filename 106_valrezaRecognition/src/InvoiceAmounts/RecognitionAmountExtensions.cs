using System;
using System.Globalization;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition
{
    /// <summary>
    /// Amounts and distances as the recognition steps compare them
    /// </summary>
    public static class RecognitionAmountExtensions
    {
        /// <summary>
        /// The amount of the result's text in the given culture; null when the text holds none
        /// </summary>
        public static decimal? ConvertAmount(this RecognitionResult result, CultureInfo ci)
        {
            if (result == null)
                return null;
            return result.Text.ConvertAmount(ci);
        }

        public static int Abs(this int value)
        {
            return Math.Abs(value);
        }
    }
}
