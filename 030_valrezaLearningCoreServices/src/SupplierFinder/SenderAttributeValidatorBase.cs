/*
 * Base for validators of candidate sender attributes. IsMatch rejects a null attribute and passes
 * its NormalizedText to the subclass's string check.
 */
using System;

namespace valreza.Learning.Core.Services.SupplierFinder
{
    public abstract class SenderAttributeValidatorBase
    {
        internal SenderAttributeValidatorBase()
        {
        }

        public bool IsMatch(PossibleSenderAttribute input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            var result = IsMatch(input.NormalizedText);
            return result;
        }

        public abstract bool IsMatch(string input);
    }
}
