/*
 * Cleans and maintains the "Steuersatz" tax-rate column of a tax-rate key table.
 * FormatTaxRateValue trims keys and rescales rates written as fractions or hundredfold values.
 * UpdateTaxRates and UpdateTaxRate write the rates held in a TaxRateContainer onto rows whose key
 * is listed for that rate, over six rate slots in a fixed order. CreateTableWithExpectedTaxRates
 * copies out only the rows whose rate is in a given set. Most failures are logged and swallowed,
 * so callers can get a partly processed table rather than an exception.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.ValueObjects;

namespace valreza.ImportExport.Import
{
    public class TaxRateHelper
    {
        /// <summary>
        /// Entries from this class go to the logger of MasterDataSyncFromDataTableRepositoryBase,
        /// not one named after TaxRateHelper.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(MasterDataSyncFromDataTableRepositoryBase));

        /// <summary>
        /// A null table is left alone. Without a key column the method logs and returns before any
        /// row is touched.
        /// </summary>
        public void FormatTaxRateValue(DataTable taxRateKeys)
        {
            if (taxRateKeys != null)
            {
                // LCID 1031 is German (Germany): comma as decimal separator and dot as group
                // separator. The parsing and N1 formatting below depend on this.
                var cultureInfo = new CultureInfo(1031); //  in EDV angewendet
                try
                {
                    var keyColumnName = GetColumnName(taxRateKeys, TableColumnNames.Schlüssel, "Schluessel", "Key");
                    if (string.IsNullOrWhiteSpace(keyColumnName))
                    {
                        Log.ErrorFormat("Key Column not found!");
                        return;
                    }

                    var keyColumn = taxRateKeys.Columns[keyColumnName];
                    // Both columns are made writable so the trimmed key and the rescaled rate can
                    // be stored back.
                    keyColumn.ReadOnly = false;

                    // Indexed directly, not through GetColumnName. If the table has no
                    // "Steuersatz" column, the ReadOnly access throws and the outer catch ends the
                    // whole pass.
                    var taxRateColumn = taxRateKeys.Columns["Steuersatz"];
                    taxRateColumn.ReadOnly = false;
                    foreach (DataRow taxRateRow in taxRateKeys.Rows)
                    {
                        // Only surrounding whitespace is removed, e.g. " 19 " becomes "19". Exact
                        // key comparisons in UpdateTaxRate depend on this.
                        var key = taxRateRow[keyColumnName]?.ToString() ?? "";
                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            var normalizedKey = key.Trim();
                            if (key != normalizedKey)
                            {
                                Log.Warn($"Normalize KeyColumn: '{key}' to '{normalizedKey}'");
                                taxRateRow[keyColumnName] = normalizedKey;
                            }
                        }

                        var taxRateText = taxRateRow["Steuersatz"]?.ToString() ?? "";

                        // DBNull gives "" from ToString, so empty cells are skipped as well.
                        if (string.IsNullOrWhiteSpace(taxRateText))
                        {
                            continue;
                        }

                        if (Log.IsDebugEnabled)
                        {
                            Log.Info($"Check Row: {DataTablePrinter.Print(taxRateRow, false)}");
                        }

                        // Under the German culture a dot is a group separator, so "19.0" would
                        // read as 190. After the swap it reads "19,0", which is 19.0.
                        if (taxRateText.Contains("."))
                        {
                            Log.WarnFormat("Replace . with , for {0}", taxRateText);

                            taxRateText = taxRateText.Replace(".", ",");
                        }

                        if (decimal.TryParse(taxRateText, NumberStyles.Any, cultureInfo, out decimal taxRate))
                        {
                            decimal csvTaxRate;
                            // Example: "0,19" → 0.19 → 19, "0,07" → 7, "1900" → 19. Exactly 0, 1
                            // and 100 are kept as they are, and negatives also pass through
                            // unchanged.
                            if (taxRate > 0 && taxRate < 1)
                            {
                                csvTaxRate = taxRate * 100;
                                Log.WarnFormat("Adjusted {0} to {1:N1}", taxRate, csvTaxRate);
                            }
                            else if (taxRate > 100)
                            {
                                csvTaxRate = taxRate / 100;
                                Log.WarnFormat("Adjusted {0} to {1:N1}", taxRate, csvTaxRate);
                            }
                            else
                            {
                                csvTaxRate = taxRate;
                                Log.InfoFormat("All OK: {0:N1}", csvTaxRate);
                            }

                            try
                            {
                                // A string column gets one-decimal German text such as "19,0".
                                // Other column types get the decimal itself. A failing store is
                                // only logged.
                                if (taxRateColumn.DataType == typeof(string))
                                {
                                    var formattedTaxRate = csvTaxRate.ToString("N1", cultureInfo);
                                    Log.InfoFormat("Write TaxRate '{0:N1}'", formattedTaxRate);
                                    taxRateRow["Steuersatz"] = formattedTaxRate;
                                }
                                else
                                {
                                    taxRateRow["Steuersatz"] = csvTaxRate;
                                }

                            }
                            catch (Exception)
                            {
                                Log.WarnFormat("{0} konnte für die Spalte {1} nicht formatiert werden (Datentyp sehr wahrscheinlich nicht korrekt!)", csvTaxRate, "Steuersatz");
                            }
                        }
                        else
                        {
                            Log.WarnFormat("{0} konnte nicht umgewandelt werden!", taxRateText);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Applies every slot that has a value to this one row, in the order 1, 2, 3, then 1, 2, 3
        /// alternative. When a key is listed in several slots, the last one with a different rate
        /// wins. A null key array ends the remaining slots through the catch.
        /// </summary>
        public void UpdateTaxRate(TaxRateContainer taxRateContainer, DataRow taxRateRow, string keyColumnName, string taxRateColumnName)
        {
            try
            {
                if (taxRateContainer.TaxRate1.HasValue)
                {
                    UpdateTaxRate(taxRateContainer.TaxRateKeysForTaxRate1, taxRateContainer.TaxRate1, taxRateRow, keyColumnName, taxRateColumnName);
                }

                if (taxRateContainer.TaxRate2.HasValue)
                {
                    UpdateTaxRate(taxRateContainer.TaxRateKeysForTaxRate2, taxRateContainer.TaxRate2, taxRateRow, keyColumnName, taxRateColumnName);
                }

                if (taxRateContainer.TaxRate3.HasValue)
                {
                    UpdateTaxRate(taxRateContainer.TaxRateKeysForTaxRate3, taxRateContainer.TaxRate3, taxRateRow, keyColumnName, taxRateColumnName);
                }

                if (taxRateContainer.TaxRate1Alternative.HasValue)
                {
                    UpdateTaxRate(taxRateContainer.TaxRateKeysForTaxRate1Alternative, taxRateContainer.TaxRate1Alternative, taxRateRow, keyColumnName, taxRateColumnName);
                }

                if (taxRateContainer.TaxRate2Alternative.HasValue)
                {
                    UpdateTaxRate(taxRateContainer.TaxRateKeysForTaxRate2Alternative, taxRateContainer.TaxRate2Alternative, taxRateRow, keyColumnName, taxRateColumnName);
                }

                if (taxRateContainer.TaxRate3Alternative.HasValue)
                {
                    UpdateTaxRate(taxRateContainer.TaxRateKeysForTaxRate3Alternative, taxRateContainer.TaxRate3Alternative, taxRateRow, keyColumnName, taxRateColumnName);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Same slot order as the row-wise overload, applied to every row of the table. A slot with
        /// an empty key list is logged and skipped.
        /// </summary>
        public void UpdateTaxRates(TaxRateContainer taxRateContainer, DataTable taxRateKeysTable)
        {
            try
            {
                if (taxRateContainer.TaxRate1.HasValue)
                {
                    UpdateTaxRates(taxRateKeysTable, taxRateContainer.TaxRateKeysForTaxRate1, taxRateContainer.TaxRate1);
                }

                if (taxRateContainer.TaxRate2.HasValue)
                {
                    UpdateTaxRates(taxRateKeysTable, taxRateContainer.TaxRateKeysForTaxRate2, taxRateContainer.TaxRate2);
                }

                if (taxRateContainer.TaxRate3.HasValue)
                {
                    UpdateTaxRates(taxRateKeysTable, taxRateContainer.TaxRateKeysForTaxRate3, taxRateContainer.TaxRate3);
                }

                if (taxRateContainer.TaxRate1Alternative.HasValue)
                {
                    UpdateTaxRates(taxRateKeysTable, taxRateContainer.TaxRateKeysForTaxRate1Alternative, taxRateContainer.TaxRate1Alternative);
                }

                if (taxRateContainer.TaxRate2Alternative.HasValue)
                {
                    UpdateTaxRates(taxRateKeysTable, taxRateContainer.TaxRateKeysForTaxRate2Alternative, taxRateContainer.TaxRate2Alternative);
                }

                if (taxRateContainer.TaxRate3Alternative.HasValue)
                {
                    UpdateTaxRates(taxRateKeysTable, taxRateContainer.TaxRateKeysForTaxRate3Alternative, taxRateContainer.TaxRate3Alternative);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// A missing rate becomes 0 here. The method stops, only logging, when there are no keys to
        /// set, when the table has no rows, or when the key or Steuersatz column cannot be found.
        /// </summary>
        private void UpdateTaxRates(DataTable taxRateKeys, string[] taxRateKeysToSet, decimal? taxRateToSet)
        {
            if (!taxRateToSet.HasValue)
                taxRateToSet = 0;

            if (taxRateKeysToSet.Length == 0)
            {
                Log.Info($"No TaxRateKeys to Update to {taxRateToSet}%");
                return;
            }

            if (taxRateKeys.Rows.Count <= 0)
            {
                Log.Error($"No TaxRateKeyRows to Update to {taxRateToSet}%");
                return;
            }

            Log.Info($"Update TaxRateKeys: '{string.Join("','", taxRateKeysToSet)}' to {taxRateToSet}%");

            if (GetKeyColumnName(taxRateKeys, out string keyColumnName) == false)
            {
                Log.Error("Key Column not found!");
            }
            else
            {
                Log.Info($"Found KeyColumn: {keyColumnName}");

                if (GetTaxRateColumnName(taxRateKeys, out string taxRateColumn) == false)
                {
                    Log.Error("TaxRate Column not found!");
                    return;
                }

                foreach (DataRow row in taxRateKeys.Rows)
                {
                    UpdateTaxRate(taxRateKeysToSet, taxRateToSet, row, keyColumnName, taxRateColumn);
                }
            }
        }

        /// <summary>
        /// Every key is compared with an exact, case-sensitive string match against the cell text.
        /// The inner try means a failure on one key does not stop the rest.
        /// </summary>
        private static void UpdateTaxRate(string[] taxRateKeysToSet, decimal? taxRateToSet, DataRow dataRow, string keyColumnName, string taxRateColumn)
        {
            if (!taxRateToSet.HasValue)
                taxRateToSet = 0;

            foreach (var taxRateKeyToSet in taxRateKeysToSet)
            {
                try
                {
                    var key = dataRow[keyColumnName]?.ToString() ?? "";
                    if (key == taxRateKeyToSet)
                    {
                        var originalTaxRate = dataRow[taxRateColumn]?.ToString() ?? "";
                        // The check compares text, not numbers. A cell holding "19,0" compared
                        // with 19m gives "19" and is rewritten, while 19,0m formats as "19,0"
                        // under a German current culture and is left alone.
                        if (originalTaxRate == (taxRateToSet.ToString() ?? "")) //  HACK: wieso ist es nicht gleich mit Nullable<decimal>?
                        {
                            Log.WarnFormat("Do not change TaxRate for {0}: {1} to {2} (Value is Equal)", key, originalTaxRate, taxRateToSet);
                            continue;
                        }

                        var info = $"Change TaxRate for {key}: {originalTaxRate} to {taxRateToSet}";

                        if (Environment.UserInteractive == true)
                        {
                            Console.WriteLine(info);
                        }

                        Log.Info(info);
                        dataRow[taxRateColumn] = taxRateToSet;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }


        /// <summary>
        /// Returns false, with keyColumnName set to null, when neither Schlüssel, "Schluessel" nor
        /// "Key" matches, ignoring case.
        /// </summary>
        public bool GetKeyColumnName(DataTable taxRateKeys, out string keyColumnName)
        {
            keyColumnName = GetColumnName(taxRateKeys, TableColumnNames.Schlüssel, "Schluessel", "Key");
            if (string.IsNullOrWhiteSpace(keyColumnName))
            {
                Log.ErrorFormat("Key Column not found!");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Only the spelling "Steuersatz" is accepted, ignoring case.
        /// </summary>
        public bool GetTaxRateColumnName(DataTable taxRateKeys, out string taxRateColumn)
        {
            taxRateColumn = GetColumnName(taxRateKeys, "Steuersatz");
            if (string.IsNullOrWhiteSpace(taxRateColumn))
            {
                Log.ErrorFormat("TaxRate Column not found!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clone copies the schema but no rows, so the result starts empty and receives only the
        /// matching rows. It returns null when there is no table or no expected rate.
        /// </summary>
        public DataTable CreateTableWithExpectedTaxRates(DataTable taxRateKeys, params decimal?[] expectedTaxRates)
        {
            if (taxRateKeys == null)
            {
                return null;
            }

            if (expectedTaxRates == null || !expectedTaxRates.Any())
                return null;

            var filteredTaxRatesTable = taxRateKeys.Clone();
            var cultureInfo = new CultureInfo(1031);

            foreach (DataRow dataRow in taxRateKeys.Rows)
            {
                AddExpectedTaxRatesToTable(filteredTaxRatesTable, dataRow, cultureInfo, expectedTaxRates);
            }

            return filteredTaxRatesTable;
        }

        public void AddExpectedTaxRatesToTable(DataTable filteredTaxRatesTable, DataRow dataRow, CultureInfo cultureInfo,
            params decimal?[] expectedTaxRates)
        {
            try
            {
                var taxRateValue = dataRow["Steuersatz"];
                // Rows whose rate cannot be read as a decimal give null and are skipped without a
                // log entry.
                decimal? taxRateDecimal = DecimalNullParser.Parse(taxRateValue);

                Log.DebugFormat("{0} {1}", taxRateValue, taxRateDecimal);

                if (taxRateDecimal.HasValue)
                {
                    // The value is written to German text and parsed back with the same culture,
                    // so it comes back as the same number.
                    string taxRateText = taxRateDecimal.Value.ToString(cultureInfo);
                    if (string.IsNullOrWhiteSpace(taxRateText))
                        return;

                    if (decimal.TryParse(taxRateText, NumberStyles.Any, cultureInfo, out decimal taxRate))
                    {
                        // Yes. Decimal equality ignores trailing zeros, so 21.0m matches an
                        // expected 21m. A null entry in expectedTaxRates never matches.
                        if (expectedTaxRates.Contains(taxRate))  //  ist 21.0 gleich 21?
                        {
                            // ImportRow copies the row's values and row state into the filtered
                            // table, leaving the source table unchanged.
                            filteredTaxRatesTable.ImportRow(dataRow);
                        }
                    }
                    else
                    {
                        Log.ErrorFormat("'{0}' konnte nicht umgewandelt werden!", taxRateText);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Walks the table's columns in order and returns the first one equal to any candidate,
        /// ignoring case. It returns the table's own spelling, e.g. "SCHLÜSSEL". With no candidates
        /// or no match it logs a warning and returns null.
        /// </summary>
        private static string GetColumnName(DataTable dataTable, params string[] possibleColumnNames)
        {
            if (possibleColumnNames.Any())
            {
                foreach (DataColumn column in dataTable.Columns)
                {
                    if (possibleColumnNames.Any(x => x.Equals(column.ColumnName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return column.ColumnName;
                    }
                }
            }

            Log.WarnFormat("Column: " + string.Join(";", possibleColumnNames) + " not found");
            return null;
        }
    }
}
