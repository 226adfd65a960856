/*
 * Pairs a comment with a list of value-row adapters as one candidate result. The list reference is
 * stored as passed, with no copy or null check.
 */
using System.Collections.Generic;

namespace valreza.ZendeNix
{
    public class PossibleResult
    {
        public PossibleResult(string comment, List<JobPositionAdapterForValueRow> values)
        {
            Comment = comment;
            Values = values;
        }

        public string Comment { get; set; }

        public List<JobPositionAdapterForValueRow> Values { get; set; }

        /// <summary>
        /// Reports only the comment, not the rows.
        /// </summary>
        public override string ToString()
        {
            return $"Comment: {Comment}";
        }
    }
}
