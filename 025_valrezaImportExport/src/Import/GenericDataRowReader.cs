using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.ImportExport.Import.ValueListHelper;

namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Provides methods to get values from DataRow columns with type conversion.
    /// </summary>
    public static class GenericDataRowReader
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GenericDataRowReader));
        /// <summary>
        /// Shared by all threads and tables for the life of the process, with no locking or size
        /// limit. It deduplicates warnings, so each missing column per table name is reported only
        /// once.
        /// </summary>
        private static readonly List<string> _nonExistingColumnMessages = new List<string>();

        /// <summary>
        /// Gets the value from the first existing column searching through column names array.
        /// </summary>
        public static T GetValueFromRow<T>(this DataRow dataRow, params string[] columnNames)
        {
            return GetValueFromRow<T>(dataRow, false, columnNames);
        }

        /// <summary>
        /// This overload never throws for missing columns. It passes false for
        /// throwExOnMissingColumn.
        /// </summary>
        public static T GetFirstNotNullValueFromRow<T>(this DataRow dataRow, bool handleEmptyStringAsNull, params string[] columnNames)
        {
            return GetFirstNotNullValueFromRow<T>(dataRow, false, handleEmptyStringAsNull, columnNames);
        }

        /// <summary>
        /// Walks the names in order and returns the first parsed value that is non-null, and also
        /// non-blank for strings when handleEmptyStringAsNull is set. If every candidate is
        /// skipped, the last parsed value is returned, which may be a blank string rather than
        /// default(T).
        /// </summary>
        public static T GetFirstNotNullValueFromRow<T>(this DataRow dataRow, bool throwExOnMissingColumn, bool handleEmptyStringAsNull,
            params string[] columnNames)
        {
            T value = default(T);

            var table = dataRow.Table;

            foreach (var columnName in columnNames)
            {
                string foundColumnName = null;
                // This lookup uses DataColumnCollection.Contains, which is case-insensitive, and
                // then falls back to the umlaut-free spelling.
                if (table.Columns.Contains(columnName))
                {
                    foundColumnName = columnName;
                }

                if (foundColumnName == null)
                {
                    var columnNameWithoutUmlaut = columnName.ReplaceUmlaut().Replace("ß", "ss");
                    if (table.Columns.Contains(columnNameWithoutUmlaut))
                    {
                        foundColumnName = columnNameWithoutUmlaut;
                    }
                }

                if(foundColumnName == null)
                {
                    var msg = $"Column '{columnName}' does not exist in Source '{table.TableName}'";
                    if (!_nonExistingColumnMessages.Contains(msg))
                    {
                        _nonExistingColumnMessages.Add(msg);
                        if (_log.IsWarnEnabled)
                        {
                            _log.Warn(msg);
                        }
                    }
                    // The warning is logged only on the first occurrence of a given message.
                    if (throwExOnMissingColumn)
                    {
                        throw new OperationCanceledException(msg);
                    }
                }
                else
                {
                    object internalValue = dataRow[foundColumnName];
                    value = Parse<T>(internalValue);

                    // Blank strings are skipped only when T is string. For other types, only null
                    // skips to the next column.
                    if(handleEmptyStringAsNull && typeof(T) == typeof(string) && string.IsNullOrWhiteSpace(value?.ToString()))
                    {
                        continue;
                    }

                    if (value == null)
                    {
                        continue;
                    }
                    return value;
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the value from the first existing column searching through column names array.
        /// </summary>
        /// <typeparam name="T">the target type for the field to cast to</typeparam>
        /// <param name="dataRow">the data row</param>
        /// <param name="throwExOnMissingColumn">set to true to throw exception if neighter of the column exist</param>
        /// <param name="columnNames">The column name to search a value for in the datarow, if more than one is provided is it the column name to search for</param>
        /// <returns></returns>
        public static T GetValueFromRow<T>(this DataRow dataRow, bool throwExOnMissingColumn, params string[] columnNames)
        {
            // Every failure, except the OperationCanceledException raised for a missing column when
            // throwExOnMissingColumn is set, is caught and logged here, and callers get
            // default(T) instead.
            try
            {
                T valueFromRow;
                bool columnNameFound = dataRow.TryGetColumnName(columnNames, out var foundColumnName, throwExOnMissingColumn);
                if (columnNameFound)
                {
                    object internalValue = dataRow[foundColumnName];
                    valueFromRow = Parse<T>(internalValue);
                }
                else
                {
                    valueFromRow = default(T);
                }

                // For strings the result is never null: a missing column, a null cell or a
                // non-string parse result all become "".
                if (typeof(T) == typeof(string))
                    return (T)((valueFromRow as string ?? "").Trim() as object);
                return valueFromRow;
            }
            catch (OperationCanceledException) when (throwExOnMissingColumn)
            {
                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return default(T);
            }
        }

        /// <summary>
        /// Gets the value from the first existing column searching through column names array.
        /// </summary>
        /// <param name="dataRow">the data row</param>
        /// <param name="columnNames">The column name to search a value for in the datarow, if more than one is provided is it the column name to search for</param>
        /// <returns></returns>
        public static object GetValueFromRowAndConvert(this DataRow dataRow, Type targetType, params string[] columnNames)
        {
            // For string targets this always returns a string, "" when the column is missing. For
            // other targets a missing column gives null.
            try
            {
                object valueFromRow;
                bool columnNameFound = dataRow.TryGetColumnName(columnNames, out var foundColumnName, false);
                if (columnNameFound)
                {
                    object internalValue = dataRow[foundColumnName];
                    valueFromRow = ParseToType(internalValue, targetType);
                }
                else
                {
                    valueFromRow = null;
                }

                if (targetType == typeof(string))
                    return ((valueFromRow as string ?? "").Trim());
                return valueFromRow;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the first existing column searching through column names array.
        /// </summary>
        public static string GetMatchingColumnName(this DataRow dataRow, params string[] possibleColumnNames)
        {
            var columnNameFound = dataRow.TryGetColumnName(possibleColumnNames, out var foundColumnName);
            return foundColumnName;
        }

        public static bool TryGetColumnName(this DataRow dataRow, string[] columnNamesToTry, out string foundColumnName, bool throwExOnMissingColumn = false)
        {
            return dataRow.Table.TryGetColumnName(columnNamesToTry, out foundColumnName, throwExOnMissingColumn);
        }

        /// <summary>
        /// Names are compared ignoring case with the invariant culture. Each name is tried as
        /// written and then with umlauts replaced and ß turned into ss, e.g. "Straße" also matches
        /// a "Strasse" column.
        /// </summary>
        public static bool TryGetColumnName(this DataTable dataTable, string[] columnNamesToTry, out string foundColumnName, bool throwExOnMissingColumn)
        {
            foundColumnName = null;
            bool columnNameFound = false;
            List<string> columnNames = dataTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToList();

            foreach (string possibleColumnName in columnNamesToTry)
            {
                // If nothing matches, foundColumnName ends up as the last name tried. The warning
                // text and GetMatchingColumnName's return value both reflect that name, not null.
                foundColumnName = possibleColumnName;
                columnNameFound = columnNames.Any(x => string.Equals(x, possibleColumnName, StringComparison.InvariantCultureIgnoreCase));
                if (!columnNameFound)
                {
                    var columnNameWithUmlaut = foundColumnName.ReplaceUmlaut().Replace("ß", "ss");
                    if(columnNameWithUmlaut != foundColumnName)
                    {
                        columnNameFound = columnNames.Any(x => string.Equals(x, columnNameWithUmlaut, StringComparison.InvariantCultureIgnoreCase));
                        if (columnNameFound)
                            foundColumnName = columnNameWithUmlaut;
                    }
                }
                if (columnNameFound)
                {
                    if (columnNamesToTry.Length > 1)
                    {
                        _log.DebugFormat("Found {0}", foundColumnName);
                    }
                    break;
                }
            }

            if (!columnNameFound)
            {
                // The warning is gated on the warn level being enabled; the optional throw is
                // not.
                var msg = string.Format("Column '{0}' does not exist in Source '{1}'", foundColumnName, dataTable.TableName);
                if (_log.IsWarnEnabled)
                {
                    if (!_nonExistingColumnMessages.Contains(msg))
                    {
                        _nonExistingColumnMessages.Add(msg);
                        // Missing columns whose message mentions "Suchtexte" or "Export" are
                        // recorded but produce no warning. The check applies to the whole message,
                        // including the table name.
                        if (msg.Contains("Suchtexte") || msg.Contains("Export"))
                        {
                        }
                        else
                        {
                            _log.WarnFormat(msg);
                            var columnsText = string.Join(",", columnNames);
                            var columnsMsg = string.Format("Existing Columns: '{0}' in {1}", columnsText, dataTable.TableName);
                            if (!_nonExistingColumnMessages.Contains(columnsMsg))
                            {
                                _nonExistingColumnMessages.Add(columnsMsg);
                                _log.Warn(columnsMsg);
                            }
                        }
                    }
                }
                if (throwExOnMissingColumn)
                {
                    throw new OperationCanceledException(msg);
                }
            }

            return columnNameFound;
        }
        public static T Parse<T>(object internalValue)
        {
            // Every parse uses the culture set for masterdata import, so decimal and date text
            // must match that culture, not the thread culture.
            var culture = ValueListRowAdapterFactory.GetCultureForMasterdataImport;
            return GenericParser.InternalValueParser<T>(internalValue, culture);
        }

        private static object ParseToType(object internalValue, Type targetType)
        {
            // Handle simple type mappings
            if (targetType == typeof(TimeSpan?))
            {
                return Parse<TimeSpan?>(internalValue);
            }
            if (targetType == typeof(TimeSpan))
            {
                return Parse<TimeSpan>(internalValue);
            }
            if (targetType == typeof(DateTime?))
            {
                return Parse<DateTime?>(internalValue);
            }
            if (targetType == typeof(DateTime))
            {
                return Parse<DateTime>(internalValue);
            }
            if (targetType == typeof(decimal?))
            {
                return Parse<decimal?>(internalValue);
            }
            if (targetType == typeof(decimal))
            {
                return Parse<decimal>(internalValue);
            }
            if (targetType == typeof(double?))
            {
                return Parse<double?>(internalValue);
            }
            if (targetType == typeof(double))
            {
                return Parse<double>(internalValue);
            }
            // Any target type not listed above is parsed as string, so callers asking for, e.g.,
            // int receive a string.
            return Parse<string>(internalValue);
        }
    }
}
