/*
 * Wraps one rule for display. It holds the admin dummy set by the constructor, an optional full
 * LookupRule assigned later, the rule's conflicts and several view flags. Prio takes the full
 * rule's value first, then the dummy's, and falls back to 0 when neither is set.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Lookup
{
    public class LookupRuleView : ICloneable
    {
        private LookupRuleDummyForAdmin _lookupRuleForAdmin;

        public LookupRuleDummyForAdmin LookupRuleForAdmin
        {
            get { return _lookupRuleForAdmin; }
            set { _lookupRuleForAdmin = value; }
        }

        private LookupRule _lookupRule;

        public LookupRule LookupRule
        {
            get { return _lookupRule; }
            set { _lookupRule = value; }
        }

        private List<LookupRuleConflict> _conflicts;

        public List<LookupRuleConflict> Conflicts
        {
            get { return _conflicts; }
            set { _conflicts = value; }
        }

        public decimal Prio => LookupRule?.Prio ?? LookupRuleForAdmin?.Prio ?? 0m;

        public bool ShowEditable { get; set; }

        public bool RuleForRecognitionConflictMode { get; set; }
        public bool HasConflict { get; set; }

        public LookupRuleView(LookupRuleDummyForAdmin rule, List<LookupRuleConflict> conflicts, bool showEditable,
            bool ruleForRecognitionConflictMode, bool hasConflict)
        {
            _lookupRuleForAdmin = rule;
            ShowEditable = showEditable;
            RuleForRecognitionConflictMode = ruleForRecognitionConflictMode;
            HasConflict = hasConflict;
            _conflicts = conflicts;
        }

        public object Clone()
        {
            // Only the dummy is cloned. The conflicts list is shared with the source, and
            // LookupRule is not carried over, so it is null on the copy. LookupRuleForAdmin must
            // be non-null here.
            LookupRuleDummyForAdmin ruleClone = (LookupRuleDummyForAdmin)this.LookupRuleForAdmin.Clone();
            return new LookupRuleView(ruleClone, Conflicts, ShowEditable, RuleForRecognitionConflictMode, HasConflict);
        }

        /// <summary>
        /// LookupRuleForAdmin ist die in den Daten persistente Wahrheit
        /// </summary>
        public override string ToString()
        {
            // The full rule prints as empty when it has not been assigned.
            return string.Format("LookupRuleForAdmin: {0}, LookupRule: {1}", LookupRuleForAdmin, LookupRule);
        }
    }
}
