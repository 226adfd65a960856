/*
 * Turns the rows of a DataTable into ValueListRowAdapter entries of a ValueListRowAdapterList and
 * serves as the shared base for the table-specific converters. A subclass passes its per-row
 * convert delegate to ExecuteConvertionCore. That method walks the rows in order and lets the
 * delegate build an adapter. It then adds organisational-level values, optionally auto-fills
 * columns, drops rows whose key was already seen, and records per-row exceptions in the report.
 * Subclasses can register column mappings from a sample row with the CheckAndAddMapping helpers,
 * then call FillByMapping per row to copy the mapped source values in under their internal names.
 * The mapping set belongs to the instance, while the duplicate-key dictionary is static and shared
 * by every converter instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition.ValueLists;

namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public abstract class DataTableToValueListRowConverterBase
    {
        /// <summary>
        /// Links one internal column name to the source column found in the table, plus the type
        /// the value is converted to; two mappings count as the same only by internal name, through
        /// InternalNameComparer.
        /// </summary>
        private class InternalToExternalColumnMapping
        {
            public string InternalName           { get; set; }
            public string ExternalName           { get; set; }
            public System.Type InternalType      { get; set; }



            public InternalToExternalColumnMapping(string internalName, string externalName, System.Type internalType = null)
            {
                this.InternalName = internalName;
                this.ExternalName = externalName;
                this.InternalType = internalType;
            }

            public static IEqualityComparer<InternalToExternalColumnMapping> InternalNameComparer { get; } = new InternalNameEqualityComparer();

            private sealed class InternalNameEqualityComparer : IEqualityComparer<InternalToExternalColumnMapping>
            {
                /// <summary>
                /// Two mappings are equal only when both are non-null and their internal names
                /// match by ordinal comparison, so names differing only in case are different
                /// mappings.
                /// </summary>
                public bool Equals(InternalToExternalColumnMapping x, InternalToExternalColumnMapping y)
                {
                    if (ReferenceEquals(x, null)) return false;
                    if (ReferenceEquals(y, null)) return false;

                    return x.InternalName == y.InternalName;
                }
                public int GetHashCode(InternalToExternalColumnMapping obj)
                {
                    // A null internal name hashes to 0, which stays consistent with Equals
                    // treating two null names as equal.
                    return (obj.InternalName != null ? obj.InternalName.GetHashCode() : 0);
                }
            }
        }

        private static readonly ILog                 _log                = LogManager.GetLogger(typeof(DataTableToValueListRowConverterBase));
        /// <summary>
        /// Keyed by internal name, so when a second mapping for the same target column is added,
        /// HashSet.Add ignores it and the first source column registered wins.
        /// </summary>
        private readonly        HashSet<InternalToExternalColumnMapping> _mappingInternalToExternalColumnName = new HashSet<InternalToExternalColumnMapping>(InternalToExternalColumnMapping.InternalNameComparer);
        /// <summary>
        /// Static, so one dictionary serves all converter instances; ExecuteConvertionCore clears
        /// it at the start of each run and then maps each key to the first row that used it.
        /// </summary>
        private static readonly Dictionary<string, DataRow>              _duplicateKeyCheck  = new Dictionary<string, DataRow>();



        /// <summary>
        /// Registers a mapping whose source value is read and converted as string.
        /// </summary>
        protected void CheckAndAddMapping(DataRow dataRow, string targetColumn, params string[] possibleColumnNames)
            => this.CheckAndAddMapping<string>(dataRow, targetColumn, possibleColumnNames);



        /// <summary>
        /// Asks GenericDataRowReader which of the candidate names exists as a column of the row's
        /// table, and records a mapping from targetColumn to that column with conversion type T.
        /// Example: "Kostentraeger" with candidates "Kostentraeger" and "Kostenträger" maps to
        /// whichever of the two the reader returns.
        /// </summary>
        protected void CheckAndAddMapping<T>(DataRow dataRow, string targetColumn, params string[] possibleColumnNames)
        {
            string matchingColumnName = GenericDataRowReader.GetMatchingColumnName(dataRow, possibleColumnNames);
            
            // When no candidate matches, nothing is registered, and FillByMapping later leaves
            // that internal name out of the row.
            if (!string.IsNullOrWhiteSpace(matchingColumnName))
            {
                this._mappingInternalToExternalColumnName.Add(new InternalToExternalColumnMapping(targetColumn, matchingColumnName, typeof(T)));
            }
        }
        
        
        
        /// <summary>
        /// Must run after the mappings were registered, because it only copies values for mappings
        /// already in the set.
        /// </summary>
        protected void FillByMapping(DataRow dataRow, ValueListRowAdapter valueListRowAdapter)
        {
            foreach (InternalToExternalColumnMapping mapping in this._mappingInternalToExternalColumnName)
            {
                string externalName       = mapping.ExternalName;
                object columnValue = null;

                // Mappings created by CheckAndAddMapping always carry a type, so their value is
                // converted to it; the string read below covers a mapping without a type.
                if (mapping.InternalType != null)
                {
                    columnValue = GenericDataRowReader.GetValueFromRowAndConvert(dataRow, mapping.InternalType, externalName);
                }
                else
                {
                    columnValue = this.GetValueFromRow<string>(dataRow, false, externalName);
                }

                string internalName = mapping.InternalName;
                valueListRowAdapter.ColumnValuePairs.Add(internalName, columnValue);
            }
        }



        protected T GetValueFromRow<T>(DataRow dataRow, params string[] columnNames)
            => GenericDataRowReader.GetValueFromRow<T>(dataRow, false, columnNames);



        protected T GetValueFromRow<T>(DataRow dataRow, bool throwExOnMissingColumn, params string[] columnNames)
            => GenericDataRowReader.GetValueFromRow<T>(dataRow, throwExOnMissingColumn, columnNames);


        /// <summary>
        /// Joins all cell values of the row with '|' for log output; null and DBNull cells come out
        /// as empty text.
        /// </summary>
        protected string GetRowDataForLogging(DataRow dataRow)
            => string.Join("|", dataRow.ItemArray);


        /// <summary>
        /// Runs convert for every row and returns the same list it was given, now extended. Convert
        /// may return null to skip a row without a message, or throw to have that row reported as
        /// an error; neither case stops the loop.
        /// </summary>
        protected ValueListRowAdapterList ExecuteConvertionCore(ValueListRowAdapterList valueListRowAdapterList
                                                              , CommonDataExchangeReport report
                                                              , string internalNameOfField
                                                              , DataTable dataTable
                                                              , Func<ValueListRowAdapterList, DataRow, ValueListRowAdapter> convert
                                                              , bool autoMatchAndFillColumns = true)
        {
            // Special characters are stripped only from the name used in progress and error
            // messages.
            var tableName = dataTable.TableName.RemoveSqlSpecialChars();
            valueListRowAdapterList.ColumnNames = new string[0];
            var autoFillColumns = new AutoFillColumns();
            // Resets the shared key check so keys from an earlier run are not counted as
            // duplicates in this table.
            _duplicateKeyCheck.Clear();
            _log.InfoFormatOrConsole($"AutoMatchAndFillColumns={autoMatchAndFillColumns} for {dataTable.TableName} ({internalNameOfField})");
            

            for (int r = 0; r < dataTable.Rows.Count; r++)
            {
                var dataRow = dataTable.Rows[r];
                {
                    try
                    {
                        // Progress text is built only when it will be shown: it goes to the debug
                        // log when debug is enabled, otherwise to the console when running
                        // interactively.
                        if (Environment.UserInteractive || _log.IsDebugEnabled)
                        {
                            var text = $"Convert DataRow {r + 1:n0}/{dataTable.Rows.Count:n0} of {tableName} to ValueRow for {internalNameOfField}";

                            if (_log.IsDebugEnabled)
                            {
                                _log.DebugFormat(text);
                            }
                            else if (Environment.UserInteractive)
                            {
                                Console.WriteLine(text);
                            }
                        }

                        ValueListRowAdapter valueListRowAdapter = convert(valueListRowAdapterList, dataRow);

                        if (valueListRowAdapter != null)
                        {
                            // Organisational-level values are assigned after convert has filled
                            // the adapter, so for the same key they are the values that remain.
                            this.SetCompanyOrganisationLevelOnRow(dataRow, valueListRowAdapter);

                            if (autoMatchAndFillColumns)
                            {
                                // The last argument tells the auto-fill whether this is the
                                // table's first row (r == 0).
                                autoFillColumns.AutoFillColumnsFromSource(dataRow, valueListRowAdapterList, valueListRowAdapter,null, r == 0);
                            }

                            string key = valueListRowAdapter.KeyValue;
                            
                            // Keys are compared case-sensitively, and the first row with a key is
                            // kept. A null key makes TryGetValue throw, and the catch below
                            // reports that as a row error.
                            if (!_duplicateKeyCheck.TryGetValue(key, out var otherDataRow))
                            {
                                _duplicateKeyCheck.Add(key, dataRow);
                            }
                            else
                            {
                                // A later row with the same key is logged with both rows printed,
                                // then skipped by continue. It is not added to the list and not
                                // written to the report.
                                string text = $"{key} wird mehrfach verwendet: {Environment.NewLine}{DataTablePrinter.Print(otherDataRow).TrimEnd(' ','\r','\n')} vs {DataTablePrinter.Print(dataRow).TrimEnd(' ','\r','\n')}";
                                CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(text);
                                _log.ErrorFormat(text);
                                
                                continue;
                            }


                            // Only tables that carry a ClientObject column attach a client to the
                            // row.
                            if (dataTable.Columns.Contains("ClientObject"))
                            {
                                // setzen wir dann in der Behandlung für den DataTable
                                valueListRowAdapter.Client = dataRow.Field<Learning.Domain.Entities.Addresses.Clients.Client>("ClientObject");
                            }
                                
                            valueListRowAdapterList.Add(valueListRowAdapter);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Example: an exception in the fourth row (r = 3) is logged and reported
                        // as "<table> ROW 4: …" with the full exception text, and processing goes
                        // on with the next row.
                        var text = $"{tableName} ROW {r + 1}: {exception}";
                        _log.ErrorFormat(text);
                        report.ReportEntries.Add(new ReportEntry("", text, ReportEntryType.Error, exception));
                    }
                }
            }

            return valueListRowAdapterList;
        }
        
        
        /// <summary>
        /// For each level from 3 to 7, every alias column present in the table is read and stored
        /// under the level's first alias. When several aliases are present, the last one in the
        /// list overwrites the others.
        /// </summary>
        private void SetCompanyOrganisationLevelOnRow(DataRow dataRow, ValueListRowAdapter valueListRowAdapter)
        {
            for (int levelFilterWert = 3; levelFilterWert <= 7; levelFilterWert++)
            {
                string[] columnNames = TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(levelFilterWert);

                foreach (string filterColumnName in columnNames)
                {
                    bool filterColumnInRowAvailable = dataRow.Table.Columns.Contains(filterColumnName);

                    if (filterColumnInRowAvailable)
                    {
                        string filterColumnValue = this.GetValueFromRow<string>(dataRow, filterColumnName);
                        string internalFilterFieldName = columnNames.First();
                        valueListRowAdapter.ColumnValuePairs[internalFilterFieldName] = filterColumnValue;
                    }
                }
            }
        }


        /// <summary>
        /// Registers the account fields, each with its own name as the internal name; for
        /// Kostentraeger, the spelling with umlaut is accepted as well.
        /// </summary>
        protected void AddAccountFields(DataRow dataRow)
        {
            this.CheckAndAddMapping(dataRow, "Steuerschlüssel", new[] { "Steuerschlüssel" });
            this.CheckAndAddMapping(dataRow, "Sachkonto", new[] { "Sachkonto" });
            this.CheckAndAddMapping(dataRow, "Kostenstelle", new[] { "Kostenstelle" });
            this.CheckAndAddMapping(dataRow, "Kostentraeger", new[] { "Kostentraeger", "Kostenträger" });
            this.CheckAndAddMapping(dataRow, "Projekt", new[] { "Projekt" });
            this.CheckAndAddMapping(dataRow, "Buchungstext", new[] { "Buchungstext" });
        }

        /// <summary>
        /// Registers the workflow user columns 1 to 5, taking internal names and candidate source
        /// columns from the shared name helpers.
        /// </summary>
        protected void AddWorkflowUserColumnMapping(DataRow dataRow)
        {
            for (int worlflowOrdering = 1; worlflowOrdering <= 5; worlflowOrdering++)
            {
                this.CheckAndAddMapping(dataRow, InternalNameValueListColumnMapper.GetWorkflowschrittXBenutzer(worlflowOrdering), TableColumnNames.GetWorkflowUserColumnName(worlflowOrdering));
            }
        }

        /// <summary>
        /// Registers organisational-unit columns from level 2 up to upToLevel; the default of 3
        /// gives levels 2 and 3, and an upToLevel below 2 registers none.
        /// </summary>
        protected void AddCompanyOEColumnMapping(DataRow dataRow, int upToLevel = 3)
        {
            for (int levelFilterWert = 2; levelFilterWert <= upToLevel; levelFilterWert++)
            {
                var columnName = InternalNameValueListColumnMapper.GetCompanyOrganizationalUnit(levelFilterWert);
                this.CheckAndAddMapping(dataRow, columnName, TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(levelFilterWert));
            }
        }
        protected void AddUserDefinedFieldsColumnMapping(DataRow dataRow)
        {
            for (int userDefinedColumNumber = 1; userDefinedColumNumber <= 10; userDefinedColumNumber++)
            {
                // Of the internal names returned for each of the ten user-defined fields, only the
                // first is used as the target.
                this.CheckAndAddMapping(dataRow, InternalNameValueListColumnMapper.GetBenutzerdefiniert(userDefinedColumNumber).First(), TableColumnNames.GetBenutzerdefiniertColumnNames(userDefinedColumNumber));
            }
        }
        
        /// <summary>
        /// Registers the three accounting-attribute columns.
        /// </summary>
        protected void AddAccountingAttributeFieldsColumnMapping(DataRow dataRow)
        {
            for (int userDefinedColumNumber = 1; userDefinedColumNumber <= 3; userDefinedColumNumber++)
            {
                this.CheckAndAddMapping(dataRow, InternalNameValueListColumnMapper.GetAccountingAttribute(userDefinedColumNumber), TableColumnNames.GetAccountingAttributeColumnNames(userDefinedColumNumber));
            }
        }


    }
}
