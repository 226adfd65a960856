/*
 * Builds value-list entries for one job-reference or main-job-number field, using its own row loop
 * instead of ExecuteConvertionCore. Execute maps internalNameOfField to the source column. For
 * each row it calls CreateJobReference, stamps client data, drops rows whose key was already seen
 * and adds the rest. The static _duplicateKeyCheck holds the seen keys and is emptied at the start
 * of each Execute. Each key combines the reference value with the Auftragsnummer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import.DataTableToValueListRowConverter
{
    public class DataTableToValueListRowConverterForJobReferences : DataTableToValueListRowConverterBase, IDataTableToValueListRowConverter
    {
        #region fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableToValueListRowConverterForJobReferences));


        /// <summary>
        /// Static, so every instance shares one dictionary; it maps each accepted key to the first
        /// row that produced it.
        /// </summary>
        private static readonly Dictionary<string, DataRow> _duplicateKeyCheck = new Dictionary<string, DataRow>();

        #endregion

        #region methods

        public ValueListRowAdapterList Execute(ValueListRowAdapterList valueListRowAdapterList, Client client,
            CommonDataExchangeReport report, string internalNameOfField, DataTable dataTable, bool? ignoreText = null, bool? ignoreValue = null, bool? ignoreSynonyms = null)
        {
            var sender = dataTable.TableName.RemoveSqlSpecialChars();
            // Starts empty; CreateJobReference overwrites it for each row that has a reference, so
            // it stays empty if no row has one.
            valueListRowAdapterList.ColumnNames = new string[] { };

            _duplicateKeyCheck.Clear();
            string referenceColumnName;
            // Only these six field names are supported; any other throws NotSupportedException
            // before a single row is read.
            if (internalNameOfField == "JobReference1")
                referenceColumnName = "Auftragsreferenz 1";
            else if (internalNameOfField == "JobReference2")
                referenceColumnName = "Auftragsreferenz 2";
            else if (internalNameOfField == "JobReference3")
                referenceColumnName = "Auftragsreferenz 3";
            else if (internalNameOfField == "MainJobNumber1")
                referenceColumnName = "Hauptauftragsnummer 1";
            else if (internalNameOfField == "MainJobNumber2")
                referenceColumnName = "Hauptauftragsnummer 2";
            else if (internalNameOfField == "MainJobNumber3")
                referenceColumnName = "Hauptauftragsnummer 3";
            else
                throw new NotSupportedException(internalNameOfField);

            DataRow dataRow;
            ValueListRowAdapter newRow;

            for (var f = 0; f < dataTable.Rows.Count; f++)
            {
                // An exception in a row is logged with the table name and 1-based row number, then
                // added to the report as an error entry; the loop goes on with the next row.
                try
                {
                    dataRow = dataTable.Rows[f];

                    // Progress goes to the debug log when that is enabled, otherwise to the
                    // console in an interactive session. n0 prints counts with the current
                    // culture's group separators, e.g. 1,234 in an English culture.
                    if (Environment.UserInteractive || _log.IsDebugEnabled)
                    {
                        var message = $@"Convert DataRow {f + 1:n0}/{dataTable.Rows.Count:n0} of {sender} to ValueRow for {internalNameOfField}";
                        if (_log.IsDebugEnabled)
                            _log.DebugFormat(message);
                        else if (Environment.UserInteractive)
                            Console.WriteLine(message);
                    }

                    newRow = CreateJobReference(dataRow, referenceColumnName, valueListRowAdapterList);

                    // A blank reference yields null and the row is skipped without an error.
                    if (newRow == null)
                        continue;


                    if (client != null)
                        newRow.ClientId = client.Id;

                    // gefundene Nummer merken wegen doppelter DL zu Rg Zuordnung
                    var strNumber = newRow.KeyValue;


                    // Only the first row for a key is kept; later rows with the same KeyValue are
                    // skipped silently, before ClientObject and mappings are applied.
                    if (!_duplicateKeyCheck.ContainsKey(strNumber))
                        _duplicateKeyCheck.Add(strNumber, dataRow);
                    else
                        continue;


                    if (dataTable.Columns.Contains("ClientObject"))
                        newRow.Client = dataRow.Field<Client>("ClientObject");
                    FillByMapping(dataRow, newRow);
                    valueListRowAdapterList.Add(newRow);
                }
                catch (Exception exc)
                {
                    var msg = string.Format("{0} ROW {1}: {2}", sender, f + 1, exc);
                    _log.ErrorFormat(msg);
                    report.ReportEntries.Add(new ReportEntry("", msg, ReportEntryType.Error, exc));
                }
            }

            return valueListRowAdapterList;
        }

        private ValueListRowAdapter CreateJobReference(DataRow dataRow, string columnName, ValueListRowAdapterList valueListRowAdapterList)
        {
            // A blank reference means the row contributes nothing, but a present reference without
            // an Auftragsnummer is an error.
            var jobRef = GetValueFromRow<string>(dataRow, true, columnName);
            if (string.IsNullOrWhiteSpace(jobRef))
                return null;
            var orderno = GetValueFromRow<string>(dataRow, true, "Auftragsnummer");
            if (string.IsNullOrWhiteSpace(orderno))
                throw new DataException($"Auftragsnummer in {GetRowDataForLogging(dataRow)} ist nicht definiert!");

            // Example: Auftragsreferenz 1 "R-9" and order "A100" give a MultipleKey holding those
            // two pairs; its WriteToString result is the entry's key.
            var key = new MultipleKey();
            key.SetKeyValue(columnName, jobRef);
            key.SetKeyValue("Auftragsnummer", orderno);

            var keyString = key.WriteToString();
            if (string.IsNullOrWhiteSpace(keyString))
                throw new DataException("Key ist nicht definiert!");


            var Leistungsdatum = GetValueFromRow<DateTime?>(dataRow, "Leistungsdatum (Start)");
            var LeistungsdatumBis = GetValueFromRow<DateTime?>(dataRow, "Leistungsdatum (Ende)");

            var Client = GetValueFromRow<string>(dataRow, "Mandant");
            var abs1 = GetValueFromRow<string>(dataRow, "Absender");
            var abs2 = GetValueFromRow<string>(dataRow, "Absender2");
            var orderNoRef = GetValueFromRow<string>(dataRow, "Bestellnummer");
            var deliveryNo = GetValueFromRow<string>(dataRow, "Lieferscheinnummer");
            // The nine values after key, null and null follow the ColumnNames order set just
            // below.
            var newRow = new ValueListRowAdapter(keyString, null, null, jobRef, orderno, Client, abs1, abs2, Leistungsdatum, LeistungsdatumBis, orderNoRef, deliveryNo);
            valueListRowAdapterList.ColumnNames = new[] {
                    columnName,
                    "Auftragsnummer",
                    "Mandant",
                    "Absender",
                    "Absender2",
                    "Leistungsdatum (Start)",
                    "Leistungsdatum (Ende)",
                    "Bestellnummer",
                    "Lieferscheinnummer"
            };
            valueListRowAdapterList.IgnoreText = true;
            valueListRowAdapterList.IgnoreValue = true;
            valueListRowAdapterList.IgnoreSynonyms = true;
            return newRow;
        }

        #endregion
    }
}
