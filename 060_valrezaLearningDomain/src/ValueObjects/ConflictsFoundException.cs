/*
 * Exception carrying a list of lookup rule conflicts and one ConflictType derived from their
 * descriptions in the constructor.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Domain.ValueObjects
{
    public class ConflictsFoundException : Exception
    {
        public List<LookupRuleConflict> LookupRuleConflicts { get; set; }
        public ConflictType ConflictType { get; set; }

        /// <summary>
        /// Delegates with an empty list, so the list starts empty rather than null.
        /// </summary>
        public ConflictsFoundException() : this(new List<LookupRuleConflict>())
        {
        }

        public ConflictsFoundException(List<LookupRuleConflict> conflicts)
        {
            LookupRuleConflicts = conflicts;

            // An equal-rules description sets Equal and stops the scan; an output-differs
            // description sets OutputDiffers but the scan goes on, so a later equal-rules entry
            // still wins; with neither, ConflictType keeps its enum default.
            foreach (var conflict in conflicts)
            {
                if (conflict.Description == "Regeln sind komplett gleich")
                {
                    ConflictType = ConflictType.Equal;
                    break;
                }
                if (conflict.Description == "Ausgabe unterscheidet sich")
                {
                    ConflictType = ConflictType.OutputDiffers;
                }
            }
        }
    }
}
