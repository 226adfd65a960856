/*
 * Narrows a database search cache to the rows that match values already entered in linked
 * completion fields, but only when the chosen profile turns this on. Columns that name a reference
 * source field are matched to field controls in the current layout, and each field's internal
 * value becomes the filter text. Rows whose cell differs are removed from every cache. The input
 * is cloned before any removal, so when nothing is filtered the original object comes back.
 */
using System.Linq;
using valreza.AF.Presentation;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    /// <summary>
    /// Copy of the last database cache based filter-list with unique values per column.
    /// </summary>
    public class DatabaseSearchCacheFilter
    {
        /// <summary>
        /// Filter the cache list where the columns and row-filter is defined to filter the returned value.
        /// </summary>
        public IDatabaseSearchCacheList Filter(IDatabaseSearchCacheList databaseSearchCache)
        {
            // The setting defaults to false, so a profile without it gets its input back
            // unchanged.
            if (CompletionSession.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.COMPLETION_ACTIVATE_SEARCH_FILTER_BY_FIELD_VALUES, false))
            {
                var columnsForFilter = databaseSearchCache.ColumnDisplaySettings.Where(x => !string.IsNullOrWhiteSpace(x.Value.ReferenceSourceFieldName)).ToList();
                if (columnsForFilter.Any()) //there must be one field for add search filter
                {
                    //Clone for not change the global store received value.
                    databaseSearchCache = (IDatabaseSearchCacheList)databaseSearchCache.Clone();

                    var completionControls = CompletionSession.Instance.CurrentLayout.GetListOfControls<IFieldCompletionControl>();

                    bool changed = false;
                    foreach (var columnForFilter in columnsForFilter)
                    {
                        // A column can match a control by either its internal name or its field
                        // name; the first match wins, and columns with no matching control are
                        // skipped.
                        var fieldControl = completionControls.FirstOrDefault(x => x.InternalNameOfField == columnForFilter.Value.ReferenceSourceFieldName || x.FieldName == columnForFilter.Value.ReferenceSourceFieldName);
                        if (fieldControl != null)
                        {
                            string text = fieldControl.GetText();
                            // The filter text is a value-list row's key, otherwise the internal
                            // value's string form; a null value formats to an empty string, which
                            // leaves this column unfiltered.
                            var intValue = fieldControl.CompletionInternalValue as IValueRow;
                            if (intValue != null)
                            {
                                text = intValue.Key;
                            }
                            else
                            {
                                text = string.Format("{0}", fieldControl.CompletionInternalValue);
                            }
                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                //filter with text
                                foreach (var cache in databaseSearchCache.DatabaseSearchCaches)
                                {
                                    var entries = cache.GetAllEntries();
                                    var columnValues = entries[columnForFilter.Key];
                                    // Walking backwards keeps the indices not yet visited valid
                                    // while rows are removed; for values A, B, A and text A, index
                                    // 1 is dropped and A, A remain.
                                    for (var i = columnValues.Count - 1; i >= 0; i--)
                                    {
                                        string value = columnValues[i];
                                        // The comparison is exact and case-sensitive, and each
                                        // later column narrows the rows left by earlier ones.
                                        if (value != text)
                                        {
                                            entries.RemoveRowAtIndex(i);
                                            changed = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Indices are rebuilt once, after all removals, and only if a row was actually
                    // dropped.
                    if (changed)
                        databaseSearchCache.RefreshIndices();
                }
            }

            return databaseSearchCache;
        }
    }
}
