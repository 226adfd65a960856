/*
 * Defines string constants that name profile custom settings, plus static helpers that build
 * cached name lists and use reflection to find the ProfileCustomSettingAttribute on a named public
 * static field. The list helpers fill shared static lists on first use and return those same
 * lists.
 */
using System.Collections.Generic;
using System.Reflection;

namespace valreza.CaptureThis.Common.Profiles
{
    public partial class ProfileCustomSettingConstants : Recognition.InternalNameBase
    {
        #region consts

        //Additional non-property-settings
        public const string CompanyOrganizationvalreZaFieldsWereMigrated = "CompanyOrganizationvalreZaFieldsWereMigrated";
        public const string StatisticMonitorResultsAreMigrated = "StatisticMonitorResultsAreMigrated";

        #region ExportTo

        /// <summary>
        /// Common start of the three names below; appending "XML" gives SkipExportToXML.
        /// </summary>
        public const string SkipExportToPrefix = "SkipExportTo";

        public const string SkipExportToXML = "SkipExportToXML";
        public const string SkipExportToCSV = "SkipExportToCSV";
        public const string SkipExportToSQL = "SkipExportToSQL";

        #endregion

        #endregion

        public static List<string> GetAllInternalNames()
        {
            // The list is filled only while it is empty, so an empty result from the reflection
            // call is retried on the next call; callers get the shared list, and any changes they
            // make to it persist.
            if (_allInternalNames.Count == 0)
            {
                var internalNames = GetAllInternalNames(typeof(ProfileCustomSettingConstants));
                _allInternalNames.AddRange(internalNames);
            }

            return _allInternalNames;
        }

        public static List<string> GetAllInternalNamesForTasks()
        {
            // Adds the seven task names once, in this fixed order.
            if (_allTasks.Count == 0)
            {
                _allTasks.Add(Task_OnlyDetermineDocumentFields);
                _allTasks.Add(Task_Tagging);
                _allTasks.Add(Task_FormalCheck);
                _allTasks.Add(Task_FactualCheck);
                _allTasks.Add(Task_MasterDataCreation);
                _allTasks.Add(Task_Accounting);
                _allTasks.Add(Task_Distribution);
            }

            return _allTasks;
        }

        public static ProfileCustomSettingAttribute GetProfileCustomSettingAttribute(string name)
        {
            var prof = typeof(ProfileCustomSettingConstants);
            FieldInfo[] pubFields = prof.GetFields(BindingFlags.Static | BindingFlags.Public);
            // Matches on the field name, case-sensitively, not on the constant's value.
            foreach (FieldInfo field in pubFields)
            {
                if (field.Name == name)
                {
                    var att = field.GetCustomAttributes(typeof(ProfileCustomSettingAttribute), false);
                    if (att.Length == 0)
                    {
                        // Because field names are unique, a matching field without the attribute
                        // ends in a null result.
                        continue;
                    }
                    ProfileCustomSettingAttribute pfcsa = att[0] as ProfileCustomSettingAttribute;
                    if (pfcsa != null)
                    {
                        return pfcsa;
                    }
                }
            }

            return null;
        }
    }
}
