/*
 * Adds missing fields to a lookup table from lists of internal names built up in a fluent builder.
 * Callers chain AddCondition and AddOutput on LookupTableFieldFactory, then pass it with a field
 * service to AdjustLookupTable. For each internal name, AdjustLookupTable gets the field from the
 * service and appends it unless a field with the same Id is already in the list. Condition names
 * fill Fields, output names fill VirtualFields, and the boolean result says whether the table was
 * changed.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.VersionUpdater.VersionUpdates
{
    public static class CreateLookupHelper
    {
        /// <summary>
        /// Each name is checked only against its own list, so a field already in VirtualFields is
        /// still added to Fields as a condition, and the reverse. Example: if Fields holds Id 1 and
        /// the conditions give Ids 1 and 2, only Id 2 is added and the method returns true.
        /// </summary>
        public static bool AdjustLookupTable(LookupTable lookupTable, IFieldService fieldService, LookupTableFieldFactory lookupTableFieldFactory)
        {
            var hasChanged = false;

            foreach (var internalNameOfCondition in lookupTableFieldFactory.InternalNamesOfConditions)
            {
                var outputField = fieldService.GetFieldByInternalName(internalNameOfCondition);
                if (lookupTable.Fields.All(x => x.Id != outputField.Id))
                {
                    lookupTable.Fields.Add(FieldForLookup.Convert(outputField, ""));
                    hasChanged = true;
                }
            }

            foreach (var internalNameOfOutput in lookupTableFieldFactory.InternalNamesOfOutputs)
            {
                var outputField = fieldService.GetFieldByInternalName(internalNameOfOutput);
                if (lookupTable.VirtualFields.All(x => x.Id != outputField.Id))
                {
                    lookupTable.VirtualFields.Add(FieldForLookup.Convert(outputField, ""));
                    hasChanged = true;
                }
            }

            return hasChanged;
        }

        public class LookupTableFieldFactory
        {
            public LookupTableFieldFactory AddCondition(params string[] values)
            {
                foreach (var internalName in values)
                {
                    // Each name is stored once, in the order first added, and compared
                    // case-sensitively, so adding the same name again has no effect.
                    if (!_internalNamesOfConditions.Contains(internalName))
                    {
                        _internalNamesOfConditions.Add(internalName);
                    }
                }

                return this;
            }

            public LookupTableFieldFactory AddOutput(params string[] values)
            {
                foreach (var internalName in values)
                {
                    if (!_internalNamesOfOutputs.Contains(internalName))
                    {
                        _internalNamesOfOutputs.Add(internalName);
                    }
                }

                return this;
            }

            private readonly List<string> _internalNamesOfConditions = new List<string>();
            private readonly List<string> _internalNamesOfOutputs = new List<string>();

            public List<string> InternalNamesOfConditions => _internalNamesOfConditions;

            public List<string> InternalNamesOfOutputs => _internalNamesOfOutputs;
        }
    }
}
