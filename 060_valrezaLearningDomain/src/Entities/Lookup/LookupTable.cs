/*
 * Defines a serializable lookup table that groups rule fields, virtual fields and custom condition
 * types, with a priority, activity and auto-training flags, translated display names and execution
 * areas. The display name is read from the translation container for the current culture.
 * CompareTo decides whether two tables are the same by internal name and, optionally, by id.
 */
using System;
using valreza.AF.Common;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Domain;

namespace valreza.Learning.Domain.Entities.Lookup
{
    /// <summary>
    /// The table of lookup rules that a rule belongs to.
    /// </summary>
    [Serializable]
    public class LookupTable : EntityBase, IEntitiy<int>
    {
        public virtual string Name { get; set; }

        /// <summary>
        /// Because the priority is a decimal, it can fall between whole numbers.
        /// </summary>
        public virtual decimal Prio { get; set; }

        public virtual bool UseForAutoTraining { get; set; }

        public virtual bool CanUseMultipleOutputGroups { get; set; }

        public virtual List<FieldForLookup> Fields { get; set; } = new List<FieldForLookup>();

        public virtual List<FieldForLookup> VirtualFields { get; set; } = new List<FieldForLookup>();

        public virtual List<CustomConditionType> CustomConditionTypes { get; set; } = new List<CustomConditionType>();

        /// <summary>
        /// The container is created empty so that DisplayName can be read on a new table without a
        /// null check.
        /// </summary>
        public virtual DisplayNameTranslationContainer DisplayNameTranslationContainer { get; set; } = new DisplayNameTranslationContainer();

        public virtual string InternalName { get; set; }

        /// <summary>
        /// New tables start out active.
        /// </summary>
        public virtual bool IsActive { get; set; } = true;

        /// <summary>
        /// The execution areas (<c>ExecutionArea</c> names) in which the table's rules run; none means the default area.
        /// </summary>
        public virtual List<string> ExecutionAreas { get; set; } = new List<string>();

        public virtual string DisplayName => DisplayNameTranslationContainer.TextForCurrentCulture;

        /// <summary>
        /// A null argument gives false. With withId true, both Id and InternalName must match; with
        /// withId false, only InternalName must match. For example, ids 3 and 4 that both have the
        /// internal name "X" give false by default and true with withId false; two null internal
        /// names also count as equal.
        /// </summary>
        public virtual bool CompareTo(LookupTable other, bool withId = true)
        {
            if (other == null) return false;
            if (withId && Id != other.Id) return false;
            return InternalName == other.InternalName;
        }
    }
}
