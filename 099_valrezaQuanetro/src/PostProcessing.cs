/*
 * A post-processing step that resolves posting-account and activity values on a recognised
 * document by searching the target value list with the group value from the current selection. The
 * search is filtered by the organisation-level keys read from the document's header fields
 * (mandantOe3 through mieterOe7). Process runs up to two reverse searches, each switched on by a
 * profile setting. Each search first handles the header result and then the rows of two line-item
 * tables, sharing one search cache and the lists of values already found valid or invalid. A
 * unique hit is written back as safe by database. Zero or several hits clear the target and are
 * reported through a handler that logs document issues. Afterwards the default activity and
 * activity level are cleared when an activity number is set.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Data;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Quanetro
{
    /// <summary>
    /// Registered as a programmability plug-in through the attribute. It implements the
    /// post-processing contract by changing the recognition document in place and returns nothing.
    /// </summary>
    [Programmability("QUANETRO - Rückwärtssuche für Sachkonten und Aktivitäten", 999999)]
    public class PostProcessing : ProgrammabilityBase, IPostProcessing
    {
        /// <summary>
        /// Technical errors and diagnostics go to this static logger. Messages tied to a document
        /// go to _logService with the document's archive id, barcode, user and station.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(PostProcessing));

        /// <summary>
        /// Each reverse search runs only when its profile setting is on; a setting the profile does
        /// not hold counts as on, because the default passed is true. All steps share one try
        /// block, so an exception in the posting-account search skips the activity search and the
        /// clean-up, and is only logged.
        /// </summary>
        public void Process(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument recognitionDocument, Profile profile)
        {
            try
            {
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.PostProcessingQuanetro_PostingAccountReverseSearch_Active, true))
                {
                    // Group and target are the same field here, so the search replaces a group row
                    // of PostingAccount with a concrete row that shares the group row's "Value"
                    // column.
                    this.ReverseSearch(recognitionDocument, "PostingAccount", "PostingAccount", "Value", HandleInvalidPostingAccountSearchResult);
                }
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.PostProcessingQuanetro_ActivityReverseSearch_Active, true))
                {
                    // Here the group field differs from the target. The "Beschriftung" column of
                    // the selected ActivityTitle row is used to find an ActivityNumber row.
                    this.ReverseSearch(recognitionDocument, "ActivityTitle", "ActivityNumber", "Beschriftung", HandleInvalidActivityNumberSearchResult);
                }
                // This runs whatever the settings are, and after both searches, so it sees any
                // activity number they have just set.
                this.RemoveDefaultActivityAndActivityLevel(recognitionDocument);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Returns true when at least one header or table value was resolved to a unique row, or
        /// was skipped because it is not a group row. It returns false early, after logging, when a
        /// field or value list cannot be found, or when a same-field search has no grouped list or
        /// no group rows. handleSearchResult is called once for each distinct group value that is
        /// searched, with the candidate list after rows sharing one export value have been
        /// collapsed.
        /// </summary>
        private bool ReverseSearch(
            RecognitionDocument document,
            string groupFieldInternalName,
            string targetFieldIntarnalName,
            string groupColumnName,
            Action<RecognitionDocument, IRecognitionResult, IValueRow, List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow>>
            handleSearchResult)
        {
            var returnValue = false;
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var groupField = fieldService.GetFieldByInternalName(groupFieldInternalName);
            if (groupField == null)
            {
                _log.ErrorFormatOrConsole("GroupField={0} not found", groupFieldInternalName);
                return returnValue;
            }
            // When both names are equal, the group field object is reused, and that equality later
            // selects the same-field mode throughout.
            var targetField = groupFieldInternalName == targetFieldIntarnalName ? groupField : fieldService.GetFieldByInternalName(targetFieldIntarnalName);
            if (targetField == null)
            {
                _log.ErrorFormatOrConsole("TargetField={0} not found", targetFieldIntarnalName);
                return returnValue;
            }
            var valueListService = Kernel.Instance.Get<IValueListService>();
            // Only the first value list id of the field is used; any further ids are ignored.
            var groupValueList = valueListService.GetValueList(groupField.ValueListIds.FirstOrDefault());
            if (groupValueList == null)
            {
                _log.ErrorFormatOrConsole("GroupValueList for {0} not found", groupFieldInternalName);
                return returnValue;
            }
            var targetValueList = groupFieldInternalName == targetFieldIntarnalName ? groupValueList : valueListService.GetValueList(targetField.ValueListIds.FirstOrDefault());
            if (targetValueList == null)
            {
                _log.ErrorFormatOrConsole("TargetValueList for {0} not found", targetFieldIntarnalName);
                return returnValue;
            }

            var valueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
            List<ValueListRow> groupListRows = null;
            // Only in same-field mode are the group rows loaded. They are used to tell a selected
            // group row apart from an ordinary row of the same list. In the other mode
            // groupListRows stays null and is never read.
            if (groupFieldInternalName == targetFieldIntarnalName)
            {
                if (!groupValueList.IsGroupedValueList)
                {
                    _log.WarnFormatOrConsole("GroupListRows is not grouped");
                    return returnValue;
                }
                groupListRows = valueListServiceTemp.LoadRows(groupValueList, ValueListRow.ValueListRowGroupLoadType.Self);
                if (groupListRows == null || groupListRows.Count == 0)
                {
                    _log.WarnFormatOrConsole("GroupListRows is empty");
                    return returnValue;
                }
            }

            // These three values only feed the document log entries written below.
            var barcode = document.GetBarcode();
            var station = LogServiceStationNames.GetStationNameByManagerMode(document.Mode);
            var userName = EnvironmentTools.UserName;

            // Each value is the Key of the row selected in that header field, or null.
            // SearchForValueCandidates refuses to search when all five are blank.
            var mandantOe3 = GetOrganisationLevelValue(fieldService, document, "CompanyOrganizationvalreZa3");
            var kreisOe4 = GetOrganisationLevelValue(fieldService, document, "CompanyOrganizationvalreZa4");
            var objektOe5 = GetOrganisationLevelValue(fieldService, document, "CompanyOrganizationvalreZa5");
            var mieteinheitOe6 = GetOrganisationLevelValue(fieldService, document, "CompanyOrganizationvalreZa6");
            var mieterOe7 = GetOrganisationLevelValue(fieldService, document, "CompanyOrganizationvalreZa7");

            // These collections are shared with both table passes, so each distinct group value
            // text is searched only once per call. For example, if the header and three table rows
            // carry the same value, there is one search and three cells are filled from
            // validGroupValues.
            Dictionary<string, IValueRow> validGroupValues = new Dictionary<string, IValueRow>();
            List<string> invalidGroupValues = new List<string>();
            // One cache for the target list serves every search in this call.
            // SearchForValueCandidates changes two of its settings temporarily and restores them
            // afterwards.
            var targetDatabaseSearchCache = valueListService.CreateDatabaseSearchCache(targetValueList, false);

            var result = document.GetOrCreateFinalResult(groupField);
            var groupRow = result?.InternalValue as IValueRow;
            if (groupRow != null)
            {
                RecognitionResult groupValue = null;
                string groupValueRowColumnValue = null;
                if (groupFieldInternalName == targetFieldIntarnalName)
                {
                    groupValue = result;
                    // In same-field mode, a header value that is not one of the group rows is left
                    // untouched and still counts as success. Because the column value stays null
                    // in that case, the empty-value log entry below is also written.
                    var row = groupListRows.FirstOrDefault(x => x.Id.ToString() == groupRow.Id);
                    if (row != null)
                    {
                        groupValueRowColumnValue = groupRow.TryGetRowData<string>(groupColumnName);
                    }
                    else
                    {
                        returnValue = true;
                    }
                }
                else
                {
                    // In different-field mode the header result of the target field is the one
                    // overwritten, while the group field keeps its selection.
                    groupValue = document.GetOrCreateFinalResult(targetField);
                    groupValueRowColumnValue = groupRow.TryGetRowData<string>(groupColumnName);
                }
                if (!string.IsNullOrEmpty(groupValueRowColumnValue))
                {
                    // The candidates are collapsed by export value twice, once inside the search
                    // and once here, before the handler sees them. A list of three rows with the
                    // same export value therefore arrives at the handler as one row.
                    var searchResults = this.SearchForValueCandidates(targetDatabaseSearchCache, groupColumnName, groupValueRowColumnValue, mandantOe3, kreisOe4, objektOe5, mieteinheitOe6, mieterOe7);
                    this.HandleSearchResultWithSameExportValue(searchResults);
                    handleSearchResult.Invoke(document, groupValue, groupRow, searchResults);

                    IValueRow groupValueRow = null;
                    // When the hit is not unique the target is set to null with WrongByDatabase,
                    // so a previous value is cleared instead of kept.
                    var groupValueValidity = ValidityContainer.WrongByDatabase;
                    if (searchResults.Count == 1)
                    {
                        groupValueRow = searchResults[0];
                        groupValueValidity = ValidityContainer.SafeByDatabase;
                        validGroupValues.Add(groupValueRowColumnValue, groupValueRow);
                        returnValue = true;
                        // Only a unique hit is written to the document log as a success; failures
                        // are logged by handleSearchResult.
                        _logService.Insert(document.ArchiveId, "{0} gefunden: {1}, ExportWert: {2}", barcode, "Success", userName, station, new[] { targetField.DisplayName, groupValueRow.DisplayValue, groupValueRow.ExportValue });
                    }
                    else
                    {
                        // Both the zero-hit case and the many-hit case land here. The table passes
                        // then skip cells carrying this value.
                        invalidGroupValues.Add(groupValueRowColumnValue);
                    }
                    // The target takes over the recognition source of the group result it was
                    // derived from.
                    groupValue.RecognitionSource = result.RecognitionSource;
                    groupValue.Validity = groupValueValidity;
                    groupValue.Set(groupValueRow);
                }
                else
                {
                    _logService.Insert(document.ArchiveId, "GroupValue {0} in {1} für {2} ist leer", barcode, "Debug", userName, station, new[] { groupColumnName, groupRow.DisplayValue, groupField.DisplayName });
                }
            }
            else
            {
                _logService.Insert(document.ArchiveId, "Kein {0} auf dem Dokument auf Kopfebene.", barcode, "Debug", userName, station, new[] { groupField.DisplayName });
            }

            // The two tables are handled in this order and both always run; the |= operator keeps
            // success from either one without short-circuiting.
            returnValue |= ReverseSearchInTable(document, groupField, targetField, "AccountingTable", targetDatabaseSearchCache, groupColumnName, groupListRows, validGroupValues, invalidGroupValues, mandantOe3, kreisOe4, objektOe5, mieteinheitOe6, mieterOe7, handleSearchResult);
            returnValue |= ReverseSearchInTable(document, groupField, targetField, "Invoice Line Items", targetDatabaseSearchCache, groupColumnName, groupListRows, validGroupValues, invalidGroupValues, mandantOe3, kreisOe4, objektOe5, mieteinheitOe6, mieterOe7, handleSearchResult);
            return returnValue;
        }

        /// <summary>
        /// Repeats the header logic for every row of the named line-item table and shares the valid
        /// and invalid caches with the header pass and the other table. It returns true if any row
        /// was resolved or skipped as not being a group row. A failing row is logged and the loop
        /// continues; a failure outside the loop is logged and returns what was gathered so far.
        /// </summary>
        private bool ReverseSearchInTable(
            RecognitionDocument document,
            Field groupField,
            Field targetField,
            string tableInternalName,
            IDatabaseSearchCache targetDatabaseSearchCache,
            string groupValueRowColumnName,
            List<ValueListRow> groupListRows,
            Dictionary<string, IValueRow> validGroupValues,
            List<string> invalidGroupValues,
            string mandantOe3,
            string kreisOe4,
            string objektOe5,
            string mieteinheitOe6,
            string mieterOe7,
            Action<RecognitionDocument, IRecognitionResult, IValueRow, List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow>> handleSearchResult)
        {
            var returnValue = false;
            try
            {
                // The table is matched by exact, case-sensitive name; a missing or empty table is
                // simply skipped.
                var table = document.DataTables.FirstOrDefault(x => tableInternalName.Equals(x.TableName));
                if (table != null && table.Rows.Any())
                {
                    // The table must have a column bound to the group field. Without one, no row
                    // is touched and false is returned.
                    var groupValueColumn = table.Columns.GetColumnByInternalNameOfField(groupField.InternalName);
                    if (groupValueColumn != null)
                    {
                        foreach (var row in table.Rows)
                        {
                            try
                            {
                                var groupValueCell = row.GetCellByColumnName(groupValueColumn.ColumnName);
                                var groupRow = groupValueCell?.InternalValue as IValueRow;
                                if (groupRow == null)
                                {
                                    // Rows with no value row in the group column are left alone.
                                    continue;
                                }
                                LineItemDataCell groupValue = null;
                                string groupValueRowColumnValue = null;
                                if (groupField.InternalName == targetField.InternalName)
                                {
                                    groupValue = groupValueCell;
                                    // This is the same group-row test as in the header pass: a
                                    // value that is not a group row is kept and counted as
                                    // success.
                                    var groupListRow = groupListRows.FirstOrDefault(x => x.Id.ToString() == groupRow.Id);
                                    if (groupListRow != null)
                                    {
                                        groupValueRowColumnValue = groupRow.TryGetRowData<string>(groupValueRowColumnName);
                                    }
                                    else
                                    {
                                        returnValue = true;
                                    }
                                }
                                else
                                {
                                    // The target column is looked up again for each row; its cell
                                    // in the same row receives the result.
                                    var targetValueColumn = table.Columns.GetColumnByInternalNameOfField(targetField.InternalName);
                                    groupValue = row.GetCellByColumnName(targetValueColumn.ColumnName);
                                    groupValueRowColumnValue = groupRow.TryGetRowData<string>(groupValueRowColumnName);
                                }
                                // Cells whose value already failed are skipped entirely, so they
                                // keep their current content, and the handler does not run again
                                // for that value. Only the first occurrence is cleared and
                                // reported.
                                if (string.IsNullOrEmpty(groupValueRowColumnValue) || invalidGroupValues.Contains(groupValueRowColumnValue))
                                {
                                    continue;
                                }
                                IValueRow groupValueRow = null;
                                var groupValueValidity = ValidityContainer.WrongByDatabase;
                                // A value resolved earlier, in the header or in an earlier row or
                                // table, is reused without a new database search.
                                if (validGroupValues.ContainsKey(groupValueRowColumnValue))
                                {
                                    groupValueRow = validGroupValues[groupValueRowColumnValue];
                                    groupValueValidity = ValidityContainer.SafeByDatabase;
                                    returnValue = true;
                                    logSuccessFound(document, targetField, table, groupValueRow);
                                }
                                else
                                {
                                    var searchResults = this.SearchForValueCandidates(targetDatabaseSearchCache, groupValueRowColumnName, groupValueRowColumnValue, mandantOe3, kreisOe4, objektOe5, mieteinheitOe6, mieterOe7);
                                    this.HandleSearchResultWithSameExportValue(searchResults);
                                    handleSearchResult.Invoke(document, groupValue, groupRow, searchResults);

                                    if (searchResults.Count == 1)
                                    {
                                        groupValueRow = searchResults[0];
                                        groupValueValidity = ValidityContainer.SafeByDatabase;
                                        // The key is new here because ContainsKey was false, so
                                        // Add cannot hit a duplicate.
                                        validGroupValues.Add(groupValueRowColumnValue, groupValueRow);
                                        returnValue = true;
                                        logSuccessFound(document, targetField, table, groupValueRow);
                                    }
                                    else
                                    {
                                        invalidGroupValues.Add(groupValueRowColumnValue);
                                    }
                                }
                                // The recognition source is copied from the group cell, which is
                                // the same cell in same-field mode.
                                groupValue.RecognitionSource = groupValueCell.RecognitionSource;
                                groupValue.Validity = groupValueValidity;
                                groupValue.Set(groupValueRow);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return returnValue;

            // This local helper builds its own log context from the document because the table
            // method does not receive the one computed in ReverseSearch.
            void logSuccessFound(RecognitionDocument foundDocument, Field foundField, LineItemDataTable foundTable, IValueRow foundRow)
            {
                var foundBarcode = foundDocument.GetBarcode();
                var foundStation = LogServiceStationNames.GetStationNameByManagerMode(foundDocument.Mode);
                var foundUserName = EnvironmentTools.UserName;
                _logService.Insert(foundDocument.ArchiveId, "{0} in Tabelle {1} gefunden: {2}, ExportWert: {3}", foundBarcode, "Success", foundUserName, foundStation, new[] { foundField.DisplayName, foundTable.InternalName, foundRow.DisplayValue, foundRow.ExportValue });
            }
        }

        /// <summary>
        /// Returns the Key of the value row selected in the named header field. It returns null
        /// when the field is unknown or its result holds no value row, and a null value adds no
        /// filter column.
        /// </summary>
        private string GetOrganisationLevelValue(IFieldService fieldService, RecognitionDocument document, string fieldInternalName)
        {
            var field = fieldService.GetFieldByInternalName(fieldInternalName);
            if (field == null)
            {
                return null;
            }
            var result = document.GetOrCreateFinalResult(field);
            var row = result?.InternalValue as IValueRow;
            if (row != null)
            {
                return row.Key;
            }
            return null;
        }

        /// <summary>
        /// Searches in two passes and stops at the first one that yields exactly one row after rows
        /// sharing an export value are collapsed. The first pass requires an exact match on every
        /// organisation level that is set. The second allows null columns wherever the cache's
        /// column display setting says so, which can widen the match. If neither pass is unique,
        /// the second pass's list is returned, possibly empty; on an exception, whatever was last
        /// assigned is returned, or an empty list.
        /// </summary>
        private List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow> SearchForValueCandidates(IDatabaseSearchCache databaseSearchCache, string groupColumnName, string groupValue, string mandantOe3, string kreisOe4, string objektOe5, string mieteinheitOe6, string mieterOe7)
        {
            List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow> queryResult = new List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow>();
            if (string.IsNullOrEmpty(groupValue))
            {
                _log.Info("GroupValue not set");
                return queryResult;
            }
            // With no organisation level set at all, no search is made and the empty list leads
            // the handlers to report "found none".
            if (string.IsNullOrWhiteSpace(mandantOe3) && string.IsNullOrWhiteSpace(kreisOe4) && string.IsNullOrWhiteSpace(objektOe5) && string.IsNullOrWhiteSpace(mieteinheitOe6) && string.IsNullOrWhiteSpace(mieterOe7))
            {
                _log.Info("OE3-OE7 is empty");
                return queryResult;
            }

            // Both settings are saved here and restored in finally, because the same cache object
            // is reused for every later search in the calling ReverseSearch.
            var ignoreClientFilterOld = databaseSearchCache.IgnoreClientFilter;
            var valueListRowGroupLoadTypeOld = databaseSearchCache.ValueListRowGroupLoadType;
            try
            {
                // The client filter is turned off and an empty client-id list is passed, so only
                // the organisation-level filter columns narrow the search.
                databaseSearchCache.IgnoreClientFilter = true;
                databaseSearchCache.ValueListRowGroupLoadType = ValueListRow.ValueListRowGroupLoadType.GroupSelfRows;
                var noClientIds = new List<int>();
                // This is the strict pass: every false argument turns off null matching for its
                // level.
                var filter = CreateDatabaseSearchCacheFilter(databaseSearchCache, mandantOe3, false, kreisOe4, false, objektOe5, false, mieteinheitOe6, false, mieterOe7, false, noClientIds);
                queryResult = databaseSearchCache.GetByColumnValue(groupColumnName, groupValue, noClientIds, filter);
                if (queryResult?.Count >= 1)
                {
                    this.HandleSearchResultWithSameExportValue(queryResult);
                    if (queryResult?.Count == 1)
                    {
                        return queryResult;
                    }
                }
                // This overload reads the per-column IncludeNullValueInSearch settings from the
                // cache, so rows with an empty level column can match too.
                filter = this.CreateDatabaseSearchCacheFilter(databaseSearchCache, mandantOe3, kreisOe4, objektOe5, mieteinheitOe6, mieterOe7, noClientIds);
                queryResult = databaseSearchCache.GetByColumnValue(groupColumnName, groupValue, noClientIds, filter);
                if (queryResult?.Count >= 1)
                {
                    this.HandleSearchResultWithSameExportValue(queryResult);
                    if (queryResult?.Count == 1)
                    {
                        return queryResult;
                    }
                }
                // This point is reached only when the second pass returned zero rows or several
                // distinct export values; CheckResults just logs the outcome.
                CheckResults(filter, queryResult);

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            finally
            {
                databaseSearchCache.IgnoreClientFilter = ignoreClientFilterOld;
                databaseSearchCache.ValueListRowGroupLoadType = valueListRowGroupLoadTypeOld;
            }

            // The null-coalescing operator guarantees callers a list, since they read Count
            // without a null check.
            return queryResult ?? new List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow>();
        }

        /// <summary>
        /// A column with no display setting counts as not including null values.
        /// </summary>
        private DatabaseSearchCacheFilter CreateDatabaseSearchCacheFilter(IDatabaseSearchCache databaseSearchCache, string mandantOe3, string kreisOe4, string objektOe5, string mieteinheitOe6, string mieterOe7, List<int> noClientIds)
        {
            bool includeNullForOe3 = databaseSearchCache.GetColumnDisplaySetting("CompanyOrganizationalUnit3")?.IncludeNullValueInSearch ?? false;
            bool includeNullForOe4 = databaseSearchCache.GetColumnDisplaySetting("CompanyOrganizationalUnit4")?.IncludeNullValueInSearch ?? false;
            bool includeNullForOe5 = databaseSearchCache.GetColumnDisplaySetting("CompanyOrganizationalUnit5")?.IncludeNullValueInSearch ?? false;
            bool includeNullForOe6 = databaseSearchCache.GetColumnDisplaySetting("CompanyOrganizationalUnit6")?.IncludeNullValueInSearch ?? false;
            bool includeNullForOe7 = databaseSearchCache.GetColumnDisplaySetting("CompanyOrganizationalUnit7")?.IncludeNullValueInSearch ?? false;

            return CreateDatabaseSearchCacheFilter(databaseSearchCache, mandantOe3, includeNullForOe3, kreisOe4, includeNullForOe4, objektOe5, includeNullForOe5, mieteinheitOe6, includeNullForOe6, mieterOe7, includeNullForOe7, noClientIds);
        }

        /// <summary>
        /// Adds one filter column for each organisation level that has a non-empty value and whose
        /// column exists in the cache. A level with no value, or with no such column, is left out
        /// and so does not restrict the search. If all levels are left out, the returned filter has
        /// no columns.
        /// </summary>
        private static DatabaseSearchCacheFilter CreateDatabaseSearchCacheFilter(IDatabaseSearchCache databaseSearchCache, string mandantOe3, bool allowNullForOe3, string kreisOe4, bool allowNullForOe4, string objektOe5, bool allowNullForOe5, string mieteinheitOe6, bool allowNullForOe6, string mieterOe7, bool allowNullForOe7, List<int> noClientIds)
        {
            var querySegments = new valreza.Learning.Domain.ValueObjects.Addresses.DatabaseSearchCacheFilter();
            if (!string.IsNullOrEmpty(mandantOe3) && databaseSearchCache.ContainsColumn("CompanyOrganizationalUnit3", noClientIds))
            {
                // where Company_Organizational_Unit_3 = Mandant
                querySegments.FilterColumns.Add(new DatabaseSearchCacheFilterColumn()
                {
                    ColumnName = "CompanyOrganizationalUnit3",
                    Value = mandantOe3,
                    IncludeNullValueInSearch = allowNullForOe3
                });
            }
            if (!string.IsNullOrEmpty(kreisOe4) && databaseSearchCache.ContainsColumn("CompanyOrganizationalUnit4", noClientIds))
            {
                // and Company_Organizational_Unit_4 = Kreis
                querySegments.FilterColumns.Add(new DatabaseSearchCacheFilterColumn()
                {
                    ColumnName = "CompanyOrganizationalUnit4",
                    Value = kreisOe4,
                    IncludeNullValueInSearch = allowNullForOe4
                });
            }
            if (!string.IsNullOrEmpty(objektOe5) && databaseSearchCache.ContainsColumn("CompanyOrganizationalUnit5", noClientIds))
            {
                // and Company_Organizational_Unit_5 = Objekt
                querySegments.FilterColumns.Add(new DatabaseSearchCacheFilterColumn()
                {
                    ColumnName = "CompanyOrganizationalUnit5",
                    Value = objektOe5,
                    IncludeNullValueInSearch = allowNullForOe5
                });
            }
            if (!string.IsNullOrEmpty(mieteinheitOe6) && databaseSearchCache.ContainsColumn("CompanyOrganizationalUnit6", noClientIds))
            {
                // and Company_Organizational_Unit_6 = Mieteinheit
                querySegments.FilterColumns.Add(new DatabaseSearchCacheFilterColumn()
                {
                    ColumnName = "CompanyOrganizationalUnit6",
                    Value = mieteinheitOe6,
                    IncludeNullValueInSearch = allowNullForOe6
                });
            }
            if (!string.IsNullOrEmpty(mieterOe7) && databaseSearchCache.ContainsColumn("CompanyOrganizationalUnit7", noClientIds))
            {
                // and Company_Organizational_Unit_7 = Mieter
                querySegments.FilterColumns.Add(new DatabaseSearchCacheFilterColumn()
                {
                    ColumnName = "CompanyOrganizationalUnit7",
                    Value = mieterOe7,
                    IncludeNullValueInSearch = allowNullForOe7
                });
            }
            return querySegments;
        }

        /// <summary>
        /// Logs a summary of a search that was not unique, using the filter text and the last SQL
        /// text held by Statics. Over 100 rows is logged as an error only on a developer PC. Over
        /// 10 rows, including over 100 elsewhere, is a warning, and 2 to 10 rows is info. A single
        /// row logs nothing. An empty result logs the SQL at info level, plus a warning when the
        /// filter had columns.
        /// </summary>
        private static void CheckResults(valreza.Learning.Domain.ValueObjects.Addresses.DatabaseSearchCacheFilter filter, List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow> queryResult)
        {
            var filterValuesString = filter.ToString();
            var lastSqlQuery = Statics.LastSqlQuery;
            if (queryResult != null && queryResult.Any())
            {
                if (queryResult.Count > 100 && DebugTools.IsDeveloperPC())
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.ErrorFormatOrConsole($"{queryResult.Count} Results for {filterValuesString} SQL: {lastSqlQuery}");
                    }
                }
                else if (queryResult.Count > 10)
                {
                    if (_log.IsWarnEnabled)
                    {
                        _log.WarnFormatOrConsole($"{queryResult.Count} Results for {filterValuesString} SQL: {lastSqlQuery}");
                    }
                }
                else if (queryResult.Count > 1)
                {
                    if (_log.IsInfoEnabled)
                    {
                        _log.InfoFormatOrConsole($"{queryResult.Count} Results for {filterValuesString} SQL: {lastSqlQuery}");
                    }
                }
            }
            else
            {
                if (_log.IsInfoEnabled)
                {
                    _log.InfoFormatOrConsole($"No Result for {lastSqlQuery}");
                }
                if (filter.FilterColumns.Any())
                {
                    _log.Warn($"No Result for {filterValuesString}");
                }
            }
        }

        /// <summary>
        /// Changes the list in place. When several rows all share one export value, only the first
        /// row is kept. For example, export values [A, A, A] become one row, while [A, B] or [A, A,
        /// B] stay as they are. Lists of zero or one row are never changed.
        /// </summary>
        private void HandleSearchResultWithSameExportValue(List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow> searchResults)
        {
            if (searchResults.Count > 1)
            {
                // handle identical multiple exportValues as one result
                var exportValueCount = searchResults.Select(x => x.ExportValue).Distinct().Count();
                if (exportValueCount == 1)
                {
                    searchResults.RemoveRange(1, searchResults.Count - 1);
                }
            }
        }

        /// <summary>
        /// This handler is called after every posting-account search but acts only on zero or
        /// several candidates; a unique hit needs nothing. Zero hits log a "found none" issue.
        /// Several hits add each candidate as an alternative result, so the user can choose one,
        /// and log a "found many" issue with the count.
        /// </summary>
        private void HandleInvalidPostingAccountSearchResult(RecognitionDocument document, IRecognitionResult fieldResult, IValueRow postingAccountGroup, List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow> searchResults)
        {
            var barcode = document.GetBarcode();
            var station = LogServiceStationNames.GetStationNameByManagerMode(document.Mode);
            var userName = EnvironmentTools.UserName;

            if (searchResults.Count == 0)
            {
                _logService.Insert(document.ArchiveId, DocumentIssueConstants.SK_PostingAccountReverseSearch_FoundNone, barcode, "Error", userName, station, new string[] { postingAccountGroup.DisplayValue },
                    "SK", ResolveAction.SK_PostingAccountReverseSearch);
            }
            if (searchResults.Count > 1)
            {
                // Alternatives are added only when the passed result is a RecognitionResult;
                // otherwise only the issue is logged.
                if ((fieldResult as RecognitionResult) is RecognitionResult recognitionResult)
                {
                    foreach (var searchResult in searchResults)
                    {
                        var alternativeResult = new RecognitionResult();
                        alternativeResult.Set(searchResult);

                        recognitionResult.AlternativeResults.Add(alternativeResult);
                    }
                }
                _logService.Insert(document.ArchiveId, DocumentIssueConstants.SK_PostingAccountReverseSearch_FoundMany, barcode, "Error", userName, station, new string[] { postingAccountGroup.DisplayValue, Environment.NewLine, searchResults.Count.ToString() },
                    "SK", ResolveAction.SK_PostingAccountReverseSearch);
            }
        }

        /// <summary>
        /// Activity failures are logged as issues in the same way, but no alternatives are offered.
        /// For several hits a debug entry also lists up to 20 distinct display values.
        /// </summary>
        private void HandleInvalidActivityNumberSearchResult(RecognitionDocument document, IRecognitionResult fieldResult, IValueRow activityNumberGroup, List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow> searchResults)
        {
            var barcode = document.GetBarcode();
            var station = LogServiceStationNames.GetStationNameByManagerMode(document.Mode);
            var userName = EnvironmentTools.UserName;

            if (searchResults.Count == 0)
            {
                _logService.Insert(document.ArchiveId, DocumentIssueConstants.AN_ActivityReverseSearch_FoundNone, barcode, "Error", userName, station, new string[] { activityNumberGroup.DisplayValue },
                    "AN", ResolveAction.AN_ActivityReverseSearch);
            }
            else if (searchResults.Count > 1)
            {
                _logService.Insert(document.ArchiveId, DocumentIssueConstants.AN_ActivityReverseSearch_FoundMany, barcode, "Error", userName, station, new string[] { activityNumberGroup.DisplayValue, Environment.NewLine, searchResults.Count.ToString() },
                    "AN", ResolveAction.AN_ActivityReverseSearch);
                // For example, 35 hits with 25 distinct names log "Found 25 Activities (20 of 35)"
                // followed by the first 20 names, one per line.
                var searchResultNames = searchResults.Select(x => x.DisplayValue).Distinct().ToArray();
                var length1 = Math.Min(20, searchResultNames.Length);
                var contentString1 = string.Join(Environment.NewLine, searchResultNames.Take(length1));
                var text1 = $"Found {searchResultNames.Length} Activities ({length1} of {searchResults.Count}){Environment.NewLine}{contentString1}";
                _logService.Insert(document.ArchiveId, text1, barcode, "Debug", userName, station);

                // On a developer PC the same summary is repeated using the full row text of each
                // candidate.
                if (DebugTools.IsDeveloperPC())
                {
                    searchResultNames = searchResults.Select(x => x.FullRowText).Distinct().ToArray();
                    var length2 = Math.Min(20, searchResultNames.Length);
                    var contentString2 = string.Join(Environment.NewLine, searchResultNames.Take(length2));
                    var text2 = $"Found {searchResultNames.Length} Activities ({length2} of {searchResults.Count}) FullRowText:{Environment.NewLine}{contentString2}";
                    _logService.Insert(document.ArchiveId, text2, barcode, "Debug", userName, station);
                }
            }
        }

        /// <summary>
        /// Runs only when the final ActivityNumber result holds a value row. In that case the
        /// DefaultActivity and ActivityLevel results are emptied and marked as safe from the
        /// database. GetFinalResult is used instead of GetOrCreateFinalResult, so a field with no
        /// existing result is skipped and no result is created for it.
        /// </summary>
        private void RemoveDefaultActivityAndActivityLevel(RecognitionDocument recognitionDocument)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var activityNumberField = fieldService.GetFieldByInternalName("ActivityNumber");
            if (activityNumberField != null)
            {
                var activityNumberResult = recognitionDocument.GetFinalResult(activityNumberField);
                if (activityNumberResult != null && activityNumberResult.InternalValue is IValueRow)
                {
                    var defaultActivityField = fieldService.GetFieldByInternalName("DefaultActivity");
                    if (defaultActivityField != null)
                    {
                        var defaultActivityResult = recognitionDocument.GetFinalResult(defaultActivityField);
                        if (defaultActivityResult != null)
                        {
                            defaultActivityResult.Set(null); // remove value
                            defaultActivityResult.RecognitionSource = RecognitionSource.Database;
                            defaultActivityResult.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }
                    var activityLevelField = fieldService.GetFieldByInternalName("ActivityLevel");
                    if (activityLevelField != null)
                    {
                        var activityLevelResult = recognitionDocument.GetFinalResult(activityLevelField);
                        if (activityLevelResult != null)
                        {
                            activityLevelResult.Set(null); // remove value
                            activityLevelResult.RecognitionSource = RecognitionSource.Database;
                            activityLevelResult.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }
                }
            }
        }
    }
}
