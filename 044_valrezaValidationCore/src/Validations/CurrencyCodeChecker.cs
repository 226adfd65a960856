using valreza.Learning.Domain.Validation;
using System;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Handles currency code checks
    /// </summary>
    public static class CurrencyCodeChecker
    {
        /// <summary>
        /// Returns if the currency code from the document and ERP will match, can be null if not checkable 
        /// </summary>
        public static bool? IsEqual(string currencyCodeFromDocument, string currencyCodeFromReferenceSystem)
        {
            // Returns null rather than false when either side is blank, so callers can tell "not
            // checkable" from a real mismatch.
            if (string.IsNullOrWhiteSpace(currencyCodeFromDocument))
                return null;
            if (string.IsNullOrWhiteSpace(currencyCodeFromReferenceSystem))
                return null;

            // Comparison ignores case, so "eur" matches "EUR".
            return String.Equals(currencyCodeFromDocument, currencyCodeFromReferenceSystem, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
