/*
 * Removes fields and field definitions whose task category belongs to a task the profile has
 * switched off. Each of the four tasks is tied to a profile custom setting key and to a category
 * string held in the constants below, and a false setting means fields of that category are
 * dropped. FilterFieldDefinitionsBySelectedTasks removes entries from the given list in place.
 * FilterFieldsBySelectedTasks looks up each recognised field's definition by internal name, asks
 * FilterField once per task, and copies the kept fields into a new list. Category matching ignores
 * letter case.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Profiles
{
    public static class FieldDefinitionProfileExtension
    {
        /// <summary>
        /// Category strings compared against FieldDefinition.TaskCategory. Each one pairs with a
        /// single task setting key in the filters below, so editing one here changes which fields
        /// that task removes.
        /// </summary>
        private const string FormalCheckTaskCategory = "Formal freigeben oder ablehnen";
        private const string FactualCheckTaskCategory = "Sachlich freigeben oder ablehnen";
        private const string AccountingTaskCategory = "Buchen";
        private const string DistributionTaskCategory = "Verteilen";

        /// <summary>
        /// Mutates the caller's list with RemoveAll and returns that same instance, so anyone else
        /// holding the list sees the removals too. Example: with Task_Accounting false and the
        /// other three true, a definition whose TaskCategory differs from AccountingTaskCategory
        /// only in letter case is still removed, and all others stay.
        /// </summary>
        public static List<FieldDefinitions.FieldDefinition> FilterFieldDefinitionsBySelectedTasks(
            this List<FieldDefinitions.FieldDefinition> fieldDefinitions, Profile profile)
        {
            // Only the profile is checked here; the list is read on the next line.
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            // Counts are taken before and after filtering so the summary line is logged only when
            // at least one entry was removed.
            int beforeFilter = fieldDefinitions.Count;
            if (!profile.GetCustomSettingValue<bool>(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_FormalCheck))
            {
                CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug($"FilterFieldDefinitionsBySelectedTasks: {CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_FormalCheck}-Fields");
                fieldDefinitions.RemoveAll(fieldDefinition => fieldDefinition.TaskCategory.Equals(FormalCheckTaskCategory, StringComparison.OrdinalIgnoreCase));
            }
            if (!profile.GetCustomSettingValue<bool>(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_FactualCheck))
            {
                CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug($"FilterFieldDefinitionsBySelectedTasks: {CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_FactualCheck}-Fields");
                fieldDefinitions.RemoveAll(fieldDefinition => fieldDefinition.TaskCategory.Equals(FactualCheckTaskCategory, StringComparison.OrdinalIgnoreCase));
            }
            if (!profile.GetCustomSettingValue<bool>(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_Accounting))
            {
                CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug($"FilterFieldDefinitionsBySelectedTasks: {CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_Accounting}-Fields");
                fieldDefinitions.RemoveAll(fieldDefinition => fieldDefinition.TaskCategory.Equals(AccountingTaskCategory, StringComparison.OrdinalIgnoreCase));
            }
            if (!profile.GetCustomSettingValue<bool>(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_Distribution))
            {
                CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug($"FilterFieldDefinitionsBySelectedTasks: {CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_Distribution}-Fields");
                fieldDefinitions.RemoveAll(fieldDefinition => fieldDefinition.TaskCategory.Equals(DistributionTaskCategory, StringComparison.OrdinalIgnoreCase));
            }
            int afterFilter = fieldDefinitions.Count;
            if (beforeFilter != afterFilter)
            {
                CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug($"FilterFieldDefinitionsBySelectedTasks: Before Filter={beforeFilter} After Filter={afterFilter}");
            }
            return fieldDefinitions;
        }

        /// <summary>
        /// Leaves the input list untouched and returns a new list holding the kept fields in their
        /// original order.
        /// </summary>
        public static List<Recognition.Field> FilterFieldsBySelectedTasks(this List<Recognition.Field> fields, Profile profile)
        {
            CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("FilterFieldsBySelectedTasks start");
            List<Recognition.Field> fieldsFiltered = new List<Recognition.Field>();
            foreach (var field in fields)
            {
                try
                {
                    // The definition is found by the field's internal name, not taken from the
                    // profile.
                    var fieldDefinition = FieldDefinitions.FieldDefinitionHelper.GetFieldDefinition(field.InternalName);
                    // A field with no definition is kept unfiltered. The error is logged only when
                    // IsValrezaPC returns true.
                    if (fieldDefinition == null)
                    {
                        if (AF.Common.Tools.DebugTools.IsValrezaPC())
                        {
                            _log.Error($"FilterFieldsBySelectedTasks: Keine FieldDefinition für '{field.InternalName}' vorhanden - Feld wird nicht gefiltert");
                        }
                        fieldsFiltered.Add(field);
                        continue;
                    }
                    string fieldTaskCategory = fieldDefinition.TaskCategory;
                    bool addField = true;
                    // Tasks are tried in the same order as in
                    // FilterFieldDefinitionsBySelectedTasks. The first match decides removal, and
                    // the remaining checks are skipped.
                    if (FilterField(profile, CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_FormalCheck, FormalCheckTaskCategory, fieldTaskCategory))
                    {
                        addField = false;
                    }
                    else if (FilterField(profile, CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_FactualCheck, FactualCheckTaskCategory, fieldTaskCategory))
                    {
                        addField = false;
                    }
                    else if (FilterField(profile, CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_Accounting, AccountingTaskCategory, fieldTaskCategory))
                    {
                        addField = false;
                    }
                    else if (FilterField(profile, CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Task_Distribution, DistributionTaskCategory, fieldTaskCategory))
                    {
                        addField = false;
                    }
                    if (addField)
                    {
                        fieldsFiltered.Add(field);
                    }
                    else if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Remove " + field.InternalName + " by " + fieldTaskCategory);
                    }
                }
                catch (Exception fe)
                {
                    // Any exception while handling one field is logged, that field is left out of
                    // the result, and the loop continues with the next field.
                    _log.Error(fe);
                }
            }
            CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("FilterFieldsBySelectedTasks finished");
            return fieldsFiltered;
        }

        /// <summary>
        /// Returns true only when the task's setting is false and the field's category equals the
        /// task's category ignoring case, so an enabled task never removes anything. The debug line
        /// is written for every disabled task checked, whether or not the field matches.
        /// </summary>
        private static bool FilterField(Profile profile, string taskKeyInProfile, string taskCategoryToCheck, string fieldTaskCategory)
        {
            if (!profile.GetCustomSettingValue<bool>(taskKeyInProfile))
            {
                CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug("Filter " + taskKeyInProfile + "-Fields");
                if (fieldTaskCategory.Equals(taskCategoryToCheck, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Logger shared by both filter methods for missing definitions, removals and caught
        /// exceptions.
        /// </summary>
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(FieldDefinitionProfileExtension));
    }
}
