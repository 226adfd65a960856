/*
 * Pairs a lookup rule with a counted number of inputs and the number expected, and reports whether
 * the two match.
 */
namespace valreza.Learning.Domain.Entities.Lookup
{
    public class LookupCheckResultWrapper
    {
        public LookupRule LookupRule;
        public int InputsCount;
        public int ExpectedCount;

        public LookupCheckResultWrapper(LookupRule lookupRule, int count, int expectedCount)
        {
            LookupRule = lookupRule;
            InputsCount = count;
            ExpectedCount = expectedCount;
        }

        /// <summary>
        /// True only on exact equality: 3 inputs against 3 expected gives true, and 2 against 3
        /// gives false.
        /// </summary>
        public bool IsOkay => InputsCount == ExpectedCount;

        public override string ToString()
        {
            return $"#{LookupRule.Id}={IsOkay} ({LookupRule.FullNameForDisplay})";
        }
    }
}
