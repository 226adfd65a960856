using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Domain.ValueObjects.Lookup
{
    /// <summary>
    /// No dictionary is initialized here, so any of them may be null until the producer assigns it.
    /// </summary>
    public class LookupRuleConflictSolveResult
    {
        /// <summary>
        /// A dictionary giving with the existing primary Prefix (key) the secondary conflicts (values) of this Rule.
        /// </summary>
        public Dictionary<LookupRule,List<LookupRuleConflict>> PrimaryConflicts { get; set; }

        /// <summary>
        /// A dictionary giving with the existing primary Prefix (key) the secondary conflicts (values) of this Rule which were created newly by the process itself.
        /// </summary>
        public Dictionary<LookupRule,List<LookupRuleConflict>> NewPrimaryConflicts { get; set; }

        /// <summary>
        /// The exceptions, which occurred during the UpdateAndCreateConflicts-call
        /// </summary>
        public Dictionary<LookupRule, ConflictsFoundException> UpdateExceptions { get; set; }

        /// <summary>
        /// Keyed by rule like PrimaryConflicts, but holds the conflicts on the secondary side.
        /// </summary>
        public Dictionary<LookupRule, List<LookupRuleConflict>> SecondaryConflicts { get; set; }

        public SolveResult SolveResult { get; set; }
    }
}
