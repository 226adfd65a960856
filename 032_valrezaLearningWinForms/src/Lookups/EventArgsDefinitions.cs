/*
 * Defines delegate signatures and event-argument classes for change and conflict events. Four of
 * the argument classes carry no data, so their handlers learn only that an event happened and who
 * raised it. Conflict clicks pass a rule with its conflict list, and conflict resolution passes a
 * flag saying whether controls should be reloaded.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.WinForms.Lookups
{
    public delegate void RuleConditionChangedEventHandler(object sender, RuleConditionChangedEventArgs e);

    public delegate void OutputMappingChangedEventHandler(object sender, OutputMappingChangedEventArgs e);

    public delegate void ConflictButtonClickedEventHandler(object sender, ConflictButtonClickedEventArgs e);

    public class LookupRuleChangedEventArgs : EventArgs
    {
    }

    public class OutputMappingChangedEventArgs : EventArgs
    {
    }

    public class OutputMappingGroupChangedEventArgs : EventArgs
    {
    }

    public class RuleConditionChangedEventArgs : EventArgs
    {
    }

    public class ConflictButtonClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores both arguments as given, without null checks or copying, so handlers share the
        /// caller's list.
        /// </summary>
        public ConflictButtonClickedEventArgs(LookupRule rule, List<LookupRuleConflict> conflicts)
        {
            Rule = rule;
            Conflicts = conflicts;
        }

        public LookupRule Rule { get; set; }

        public List<LookupRuleConflict> Conflicts { get; set; }
    }

    public class ConflictsSolvedEventArgs : EventArgs
    {
        public bool ReloadControls { get; set; }

        public ConflictsSolvedEventArgs(bool reloadControls)
        {
            ReloadControls = reloadControls;
        }
    }
}
