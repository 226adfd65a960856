/*
 * Event data naming the lookup table whose rule changed, plus a nullable rule id, so null is a
 * valid RuleId.
 */
using System;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Core.IServices.Events
{
    public class LookupRuleChangedEventArgs : EventArgs
    {
        public LookupRuleChangedEventArgs(LookupTable table, int? ruleId)
        {
            Table = table;
            RuleId = ruleId;
        }
        
        public LookupTable Table { get; set; }
        public int? RuleId { get; set; }
    }
}
