/*
 * Collects processed lookup rule table names and a map of changes; both start empty rather than
 * null.
 */
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Lookup
{
    public class RecognizeLookupRulesResult
    {
        public List<string> ProcessedLookupRuleTableNames { get; set; } = new List<string>();
        public IDictionary<string,string> Changes { get; set; } = new Dictionary<string,string>();
    }
}
