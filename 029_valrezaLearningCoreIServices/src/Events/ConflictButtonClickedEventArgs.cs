/*
 * Event data holding a lookup rule together with the list of its conflicts; the constructor sets
 * both, and both can be replaced through public setters.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Lookup;


namespace valreza.Learning.Core.IServices.Events
{
    public class ConflictButtonClickedEventArgs : EventArgs
    {
        public ConflictButtonClickedEventArgs(LookupRule rule, List<LookupRuleConflict> conflicts)
        {
            Rule = rule;
            Conflicts = conflicts;
        }

        public LookupRule Rule { get; set; }
        public List<LookupRuleConflict> Conflicts { get; set; }
    }
}
