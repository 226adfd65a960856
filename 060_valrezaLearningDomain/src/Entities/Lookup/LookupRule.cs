/*
 * Models a lookup rule belonging to one LookupTable, with a set of rule conditions, a set of
 * output mapping groups, a status, a priority, a match counter and display and search names. Both
 * collections are created lazily as empty hashed sets on first read, so callers can add to them
 * without null checks. Clone builds a copy that has cloned conditions and groups but shares the
 * same LookupTable. CompareTo and CompareToRuleConditions test structural equality, with optional
 * checks of IDs and names. The default-output-group helpers expect at most one group and throw
 * when more exist, and ResetIds zeroes the IDs throughout the rule's own tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Lookup;
using valreza.Translation;
using Iesi.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Lookup
{
    [Serializable]
    public class LookupRule : EntityBase, ICloneable, IEntitiy<int>, IPriorizationObject
    {
        public LookupRule()
        {
            // New rules start Active; CreateLookupRule sets the same status again alongside the
            // name and the table.
            Status = RuleStatus.Active;
        }

        /// <summary>
        /// Factory that gives a new rule the translation key Regel as its Name and points it at the
        /// given table; the table's own collections are not touched here.
        /// </summary>
        public static LookupRule CreateLookupRule(LookupTable lookupTable)
        {
            LookupRule lookupRule = new LookupRule();
            lookupRule.Name = TranslationKeys.Regel;
            lookupRule.Status = RuleStatus.Active;
            lookupRule.LookupTable = lookupTable;
            return lookupRule;
        }

        public virtual LookupTable LookupTable { get; set; }

        [Obsolete("Use FullNameForDisplay or ShortNameForDisplay")]
        public virtual string Name { get; set; }

        public virtual int MatchCounter { get; set; }

        public virtual decimal Prio { get; set; }

        public virtual bool IsActive
        {
            // Any status other than Inactive counts as active, so every other RuleStatus value
            // reads as active here.
            get { return Status != RuleStatus.Inactive; }
        }

        private ISet<RuleCondition> _ruleConditions;
        private bool _mustSave;
        private ISet<OutputMappingGroup> _outputMappingGroups;

        /// <summary>
        /// The status is stored as a short in _statusValue and cast both ways; StatusValue exposes
        /// the same raw short, so the two properties always agree.
        /// </summary>
        public virtual RuleStatus Status
        {
            get { return (RuleStatus)_statusValue; }
            set { _statusValue = (short) value; }
        }

        private short _statusValue;

        protected internal virtual short StatusValue
        {
            get { return _statusValue; }
            set { _statusValue = value; }
        }

        public virtual string FullNameForSearch { get; set; }

        public virtual string FullNameForDisplay { get; set; }

        public virtual string ShortNameForDisplay { get; set; }

        public virtual object Clone()
        {
            // Copies scalar fields, including Id and the audit fields, then deep-copies each
            // condition and output group through their own Clone. MustSave is not copied, so the
            // copy starts with false.
            LookupRule lookupCopy = new LookupRule();
            lookupCopy.Id = Id;
            lookupCopy.Name = Name;
            lookupCopy.MatchCounter = MatchCounter;
            lookupCopy.Prio = Prio;
            
            lookupCopy.StatusValue = StatusValue;
            lookupCopy.FullNameForSearch = FullNameForSearch;
            lookupCopy.FullNameForDisplay = FullNameForDisplay;
            lookupCopy.ShortNameForDisplay = ShortNameForDisplay;
            lookupCopy.LastChangeOn = LastChangeOn;
            lookupCopy.ChangedBy = ChangedBy;
            lookupCopy.CreatedBy = CreatedBy;

            foreach (RuleCondition condition in RuleConditions)
            {
                RuleCondition conditionClone = (RuleCondition)condition.Clone();
                // Adding through lookupCopy.RuleConditions goes through the lazy getter, which
                // creates the copy's empty set on first use.
                lookupCopy.RuleConditions.Add(conditionClone);
            }

            foreach (OutputMappingGroup mappingGroup in OutputMappingGroups)
            {
                OutputMappingGroup mappingGroupClone = (OutputMappingGroup)mappingGroup.Clone();
                lookupCopy.OutputMappingGroups.Add(mappingGroupClone);
            }

            if (LookupTable != null)
            {
                // The copy points to the same LookupTable instance, not to a clone of it.
                lookupCopy.LookupTable = LookupTable;
            }

            return lookupCopy;
        }

        /// <summary>
        /// Compares only conditions and output groups and passes withId false to every nested
        /// comparison, so two rules with different IDs, names, priorities or tables can still
        /// match.
        /// </summary>
        public virtual bool CompareConditionsAndOutput(LookupRule other)
        {
            if (!CompareToRuleConditions(other, false))
            {
                return false;
            }
            
            if (OutputMappingGroups != null && other.OutputMappingGroups == null)
            {
                return false;
            }
            else if (OutputMappingGroups == null && other.OutputMappingGroups != null)
            {
                return false;
            }
            if (OutputMappingGroups != null)
            {
                // Matching uses equal counts plus a search in which each group here must find some
                // group in other that compares equal, regardless of order. Example: {A,B} against
                // {B,A} matches; {A,B} against {A,C} fails because B finds no partner.
                if (other.OutputMappingGroups == null || OutputMappingGroups.Count != other.OutputMappingGroups.Count)
                { 
                    return false;
                }
                else
                {
                    foreach (OutputMappingGroup mappingGroup in OutputMappingGroups)
                    {
                        bool found = false;
                        foreach (OutputMappingGroup otherMappingGroup in other.OutputMappingGroups)
                        {
                            if (mappingGroup.CompareTo(otherMappingGroup, false))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Field-by-field equality in which each flag drops part of the check. withId skips Id and
        /// is also passed to the table, condition and group comparisons, withName skips Name,
        /// withSearchName skips FullNameForSearch, and withDisplayName skips both display names.
        /// MatchCounter, Prio and Status are always compared, and a null other returns false.
        /// </summary>
        public virtual bool CompareTo(LookupRule other, bool withId = true, bool withSearchName = true,
            bool withDisplayName = true, bool withName = true)
        {
            if (other == null)
            {
                return false;
            }
            if (withId)
            {
                if (Id != other.Id) return false;
            }
            if (withName)
            {
                if (Name != other.Name) return false;
            }
            if (MatchCounter != other.MatchCounter) return false;

            // Tables must both be null or both be present, and tables that are present must agree
            // under LookupTable.CompareTo.
            if (LookupTable == null && other.LookupTable != null)
            {
                return false;
            }
            else if (LookupTable != null && other.LookupTable == null)
            {
                return false;
            }
            else if (LookupTable != null)
            {
                if (!LookupTable.CompareTo(other.LookupTable, withId)) return false;
            }
            
            if (!CompareToRuleConditions(other, withId)) return false;

            if (Prio != other.Prio) return false;

            if (OutputMappingGroups != null && other.OutputMappingGroups == null)
            {
                return false;
            }
            else if (OutputMappingGroups == null && other.OutputMappingGroups != null)
            {
                return false;
            }
            if (OutputMappingGroups != null)
            {
                if (other.OutputMappingGroups == null || OutputMappingGroups.Count != other.OutputMappingGroups.Count) return false;
                else
                {
                    foreach (OutputMappingGroup mappingGroup in OutputMappingGroups)
                    {
                        bool found = false;
                        foreach (OutputMappingGroup otherMappingGroup in other.OutputMappingGroups)
                        {
                            if (mappingGroup.CompareTo(otherMappingGroup, withId))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            return false;
                        }
                    }
                }
            }

            if (IsActive != other.IsActive) return false;
            if (Status != other.Status) return false;
            if (withSearchName)
            {
                if (FullNameForSearch != other.FullNameForSearch) return false;
            }
            if (withDisplayName)
            {
                if (FullNameForDisplay != other.FullNameForDisplay) return false;
                if (ShortNameForDisplay != other.ShortNameForDisplay) return false;
            }

            return true;
        }

        /// <summary>
        /// Set comparison used by both CompareTo and CompareConditionsAndOutput. Counts must be
        /// equal, and each condition here must match some condition in other through
        /// RuleCondition.CompareTo with the given withId. Two empty sets compare equal.
        /// </summary>
        public virtual bool CompareToRuleConditions(LookupRule other, bool withId = true)
        {
            if (other == null)
            {
                return false;
            }

            if (RuleConditions != null && other.RuleConditions == null)
            {
                return false;
            }
            else if (RuleConditions == null && other.RuleConditions != null)
            {
                return false;
            }
            if (RuleConditions != null)
            {
                if (other.RuleConditions == null || RuleConditions.Count != other.RuleConditions.Count)
                {
                    return false;
                }
                else
                {
                    foreach (RuleCondition condition in RuleConditions)
                    {
                        bool found = false;
                        foreach (RuleCondition otherCondition in other.RuleConditions)
                        {
                            if (condition.CompareTo(otherCondition, withId))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public virtual ISet<RuleCondition> RuleConditions
        {
            // The setter can replace the set, even with null; after a null, the next read creates
            // a fresh empty set.
            get { return _ruleConditions ?? (_ruleConditions = new HashedSet<RuleCondition>()); }
            set { _ruleConditions = value; }
        }

        public virtual ISet<OutputMappingGroup> OutputMappingGroups
        {
            get
            {
                var ret = _outputMappingGroups ?? (_outputMappingGroups = new HashedSet<OutputMappingGroup>());
                return ret;
            }
            set { _outputMappingGroups = value; }
        }

        public virtual bool HasMultipleOutputGroups
        {
            // Reads the field directly, so asking does not create the empty set; the result is
            // true only when there are two or more groups.
            get { return _outputMappingGroups != null && _outputMappingGroups.Count > 1; }
        }

        public virtual bool MustSave
        {
            get { return _mustSave; }
            set { _mustSave = value; }
        }

        public override string ToString()
        {
            // Produces a single-line label; for example, Id 4 with the display name "A", NewLine,
            // "B" gives "#4 Name: 'A B'". Only Environment.NewLine sequences are replaced.
            string ret = string.Format("#{0} Name: '{1}'", Id, FullNameForDisplay).Replace(Environment.NewLine, " ");
            return ret;
        }

        /// <summary>
        /// es geht in der MVP nur um 0 oder 1 Gruppen
        /// </summary>
        public virtual OutputMappingGroup GetOrCreateDefaultOutputgroup()
        {
            // Behaves the same as CreateAndGetDefaultOutputgroup, to which it delegates.
            return CreateAndGetDefaultOutputgroup();
        }

        /// <summary>
        /// es geht in der MVP nur um 0 oder 1 Gruppen
        /// </summary>
        public virtual OutputMappingGroup CreateAndGetDefaultOutputgroup()
        {
            // With one group, that group is returned as it is. With none, a new group with Id 0 is
            // added and returned, so the rule has exactly one afterwards. With two or more, an
            // OperationCanceledException carrying the count is thrown.
            if (OutputMappingGroups.Count == 1)
            {
                return OutputMappingGroups.First();
            }
            else if (OutputMappingGroups.Count == 0)
            {
                var mg = new OutputMappingGroup {Id = 0};
                OutputMappingGroups.Add(mg);
                return mg;
            }
            throw new OperationCanceledException(string.Format("Es ist mehr als eine Gruppe vorhanden {0}!", OutputMappingGroups.Count));
        }

        public virtual System.Collections.Generic.ICollection<int> GetAffectedFieldIdsInOutput()
        {
            // Collects distinct field IDs across all groups, taken from active mappings whose
            // FieldId is set and positive. Example: active mappings with FieldId 5 in two groups,
            // one mapping with a null FieldId and an inactive one with 7 give {5}.
            var ret = new HashSet<int>();
            foreach (OutputMappingGroup group in OutputMappingGroups)
            {
                foreach (OutputMapping mapping in group.OutputMappings)
                {
                    if (mapping.FieldId.HasValue && mapping.FieldId.Value > 0 && mapping.IsActive)
                    {
                        ret.Add(mapping.FieldId.Value);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// nur um die Ids zu korrigieren, falls diese bei einem Create falsch gesetzt sind (z.B. bei AutoClone)
        /// </summary>
        public virtual void ResetIds()
        {
            // Sets Id to 0 on the rule, on each condition, on each output group and on each
            // mapping inside the groups; the LookupTable keeps its Id.
            Id = 0;

            foreach (RuleCondition condition in RuleConditions)
            {
                condition.Id = 0;
            }
            foreach (OutputMappingGroup mappingGroup in OutputMappingGroups)
            {
                mappingGroup.Id = 0;
                foreach (OutputMapping mapping in mappingGroup.OutputMappings)
                {
                    mapping.Id = 0;
                }
            }
        }
    }
}
