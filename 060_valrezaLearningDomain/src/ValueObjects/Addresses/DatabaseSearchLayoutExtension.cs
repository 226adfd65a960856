/*
 * Looks up a search layout's ColumnDisplaySettings for a name. It tries the name as a dictionary
 * key first, then as LinkedInternalNameOfField, then as ColumnNameInValueListTable, and returns
 * null when none of the three matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    public static class DatabaseSearchLayoutExtension
    {
        public static ColumnDisplaySettings GetColumnDisplaySetting(this IDatabaseSearchLayout databaseSearch,
                                                                    string columnNameOrInternalNameOfField)
        {
            ColumnDisplaySettings colSettings = null;
            Dictionary<string, ColumnDisplaySettings> contextSettings = databaseSearch.ColumnDisplaySettings;

            // 1) is internalnameoffield
            if (!contextSettings.TryGetValue(columnNameOrInternalNameOfField, out colSettings))
            {
                // 2) is linkedinternalcolumnname
                colSettings =
                    contextSettings.Values.FirstOrDefault(
                        x => x.LinkedInternalNameOfField == columnNameOrInternalNameOfField);
                // Each fallback takes the first value in dictionary enumeration order, so if
                // several entries share a linked name or table column name, only one of them is
                // found.
                if (colSettings == null)
                {
                    // 3) is displayname
                    colSettings =
                        contextSettings.Values.FirstOrDefault(
                            x => x.ColumnNameInValueListTable == columnNameOrInternalNameOfField);
                }
            }
            return colSettings;
        }
    }
}
