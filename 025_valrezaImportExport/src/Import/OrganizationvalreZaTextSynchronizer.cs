/*
 * Rebuilds the display texts that organization-level value lists keep for the units they
 * reference. Run loads each organization-level field's value list with its active rows. It also
 * builds a column-index map and the display columns of the list's text column, and hands these
 * dictionaries to SynchronizeTexts. That method walks levels 7 down to 3, finds each referenced
 * unit's row, joins its display columns with '|' and writes the result into the unit's text
 * column. The value list service is kept in a static field set by Run, so SynchronizeTexts only
 * saves when Run was called before.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.ImportExport.Import
{
    public class OrganizationvalreZaTextSynchronizer
    {
        public static readonly ILog Log = LogManager.GetLogger(typeof(OrganizationvalreZaTextSynchronizer));
        private Dictionary<string, IDatabaseSearchCache> _databaseSearchCaches;
        private Dictionary<string, IValueList> _fieldValueList;
        private static IValueListService _valueListService;
        /// <summary>
        /// Used only in Run, to load the active rows of each list.
        /// </summary>
        private static IValueListServiceTemp _valueListServiceTemp;

        public static void Run(Profile profile, ImportMasterDataConfig importMasterDataConfig)
        {
            // Nothing is done unless at least one configured sync field is an organization-level
            // field.
            var foundOrgaLevel = importMasterDataConfig.DataToSync.Any(InternalNameFieldMapper.IsCompanyOrganizationvalreZaField);
            if (!foundOrgaLevel)
                return;

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            // Prüfen ob die Felder überhaupt vorhanden sind
            var foundFields = fieldService.GetFields(InternalNameFieldMapper.GetCompanyOrganizationvalreZaFieldNames());
            _valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            _valueListServiceTemp = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();
            var fieldValueLists = new Dictionary<string, IValueList>();
            var fieldColumnIndexes = new Dictionary<string, Dictionary<string, int>>();
            var displayColumnsForField = new Dictionary<string, List<string>>();
            // Fields run in internal-name order, and each uses only the first of its value-list
            // ids.
            foreach (var valueListField in foundFields.OrderBy(f => f.InternalName))
            {
                var valueList = _valueListService.GetValueList(valueListField.ValueListIds.First());

                var valueListDescription = valueList.ValueListDescription;
                // Only rows of the Active group are loaded. A list without such rows is left out
                // of every dictionary, so SynchronizeTexts skips that level as a target and finds
                // no row when it is referenced.
                var rows = _valueListServiceTemp.LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.Active);
                if (rows == null || !rows.Any())
                    continue; // Liste leer

                // The rows are kept on the list object itself; SynchronizeTexts reads and changes
                // them there before passing the list to Update.
                valueList.RowsForDb = rows;
                fieldValueLists.Add(valueListField.InternalName, valueList);

                // SynchronizeTexts looks display columns up by names like
                // CompanyOrganizationalUnit4. A level's display columns are found only when its
                // first Text-type column carries that name.
                var displayColumnDescription = valueListDescription.ValueListColumnDescriptions
                    .FirstOrDefault(d => d.ValueListColumnType == ValueListColumnType.Text);
                if (displayColumnDescription != null)
                {
                    var displayColumnName = displayColumnDescription.ColumnName;
                    if (!String.IsNullOrEmpty(displayColumnName))
                    {
                        displayColumnsForField.Add(displayColumnName, valueListDescription.DisplayColumns);
                    }
                }

                // SynchronizeTexts expects this map to hold every CompanyOrganizationalUnitN and
                // CompanyOrganizationalUnitNText name it looks up; a missing one throws later.
                var columnIndexes = new Dictionary<string, int>();
                foreach (var valueListColumnDescription in valueListDescription.ValueListColumnDescriptions)
                {
                    var columnIndex = valueList.GetColumnIndex(valueListColumnDescription.ColumnName, true);
                    columnIndexes.Add(valueListColumnDescription.ColumnName, columnIndex);
                }
                fieldColumnIndexes.Add(valueListField.InternalName, columnIndexes);
            }

            SynchronizeTexts(fieldValueLists, displayColumnsForField, fieldColumnIndexes);
        }

        public static void SynchronizeTexts(Dictionary<string, IValueList> fieldValueLists, Dictionary<string, List<string>> displayColumnsForField, Dictionary<string, Dictionary<string, int>> fieldColumnIndexes)
        {
            // A row of level n references units 3 to n-1, so level 3 rows get no new texts, though
            // the level 3 list is still passed to Update.
            for (var orgaLevel = 7; orgaLevel >= 3; orgaLevel--)
            {
                // Example: level 5 gives the field name CompanyOrganizationvalreZa5, whose rows
                // get texts for units 3 and 4.
                var currentReceiverOrganizationvalreZa = "CompanyOrganizationvalreZa" + orgaLevel;
                if (!fieldValueLists.TryGetValue(currentReceiverOrganizationvalreZa, out var currentValueList))
                    continue;

                if (currentValueList.RowsForDb == null || !currentValueList.RowsForDb.Any())
                    continue;

                Log.Info($"Synchronisiere Anzeigetexte für {currentValueList.RowsForDb.Count().ToString()} Stammdatensätze der {currentReceiverOrganizationvalreZa}");
                var currentLevelColumnIndexes = fieldColumnIndexes[currentReceiverOrganizationvalreZa];
                foreach (var row in currentValueList.RowsForDb)
                {
                    for (var currentUnit = 3; currentUnit < orgaLevel; currentUnit++)
                    {
                        // Each unit has its own try block, so an error such as a missing column
                        // key is logged and the next unit still runs.
                        try
                        {
                            var currentUnitValue = "";
                            var currentUnitColumnName = "";
                            var currentUnitFieldName = "";
                            // Yields the unit value stored in this row plus the column and field
                            // names for that unit; for a unit outside 3 to 7 the outputs stay
                            // empty and the unit is skipped below.
                            GetCurrentUnitFieldAndValue(currentLevelColumnIndexes, currentUnit, row, ref currentUnitValue, ref currentUnitColumnName, ref currentUnitFieldName);
                            if (String.IsNullOrEmpty(currentUnitValue))
                                continue;
                            if (String.IsNullOrEmpty(currentUnitColumnName))
                                continue;
                            // Units whose list has no registered display columns are skipped
                            // without a warning.
                            if (!displayColumnsForField.TryGetValue(currentUnitColumnName, out var columnsForText))
                                continue;

                            // Eintrag der referenzierten Tabelle laden
                            var currentUnitValueListRow = LoadCurrentOexEntry(fieldColumnIndexes, fieldValueLists, currentReceiverOrganizationvalreZa, currentUnitFieldName, currentUnitColumnName, currentUnitValue);
                            // columnsForText is null when the list description has no
                            // DisplayColumns, and that case is logged the same way as a missing
                            // reference.
                            if (currentUnitValueListRow == null || columnsForText == null)
                            {
                                Log.Warn($"Bei {row.Id} in der Tabelle {currentValueList.InternalName} existiert die Referenz auf Einheit {currentUnitValue} in Organisationsebene {currentUnit} nicht.");
                                continue;
                            }

                            // Zusammengesetzten Text erzeugen
                            var fieldTextValue = CreateNewDisplayText(fieldColumnIndexes[currentUnitFieldName], columnsForText, currentUnitValueListRow, currentReceiverOrganizationvalreZa);

                            // Setze den zusammengesetzten Anzeigetext in die Endtabelle
                            SetNewDisplayTextToColumn(currentLevelColumnIndexes, currentUnit, row, fieldTextValue);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex);
                        }
                    }
                }

                // Update runs once per level after all its rows, whatever states the rows were
                // given.
                if (_valueListService != null)
                {
                    _valueListService.Update(currentValueList);
                    Log.Info($"Synchronisation der Anzeigetexte für {currentReceiverOrganizationvalreZa} abgeschlossen.");
                }
            }
        }

        /// <summary>
        /// Scans the referenced unit's rows for the first one whose value in the unit column equals
        /// the given value by ordinal string comparison. A null cell counts as an empty string.
        /// Returns null when the list, its rows or a match are missing.
        /// </summary>
        private static ValueListRow LoadCurrentOexEntry(Dictionary<string, Dictionary<string, int>> fieldColumnIndexes, Dictionary<string, IValueList> fieldValueLists, string currentReceiverOrganizationvalreZa, string currentUnitFieldName, string currentUnitColumnName, string currentUnitValue)
        {
            ValueListRow foundRow = null;
            if (fieldValueLists.TryGetValue(currentUnitFieldName, out var currentUnitValueList))
            {
                // The column index comes from the referenced level's own indexes.
                var currentUnitColumnIndexes = fieldColumnIndexes[currentUnitFieldName];
                // Throws when the referenced list has no such column; the caller's try block logs
                // it.
                var currentUnitColIdx = currentUnitColumnIndexes[currentUnitColumnName];
                if (currentUnitValueList.RowsForDb != null)
                {

                    foreach (var currentUnitValueListRow in currentUnitValueList.RowsForDb)
                    {

                        if (currentUnitValueListRow.Values.TryGetValue(currentUnitColIdx, out var valueObj))
                        {

                            var valueString = valueObj?.ToString() ?? "";
                            if (Equals(valueString, currentUnitValue))
                            {
                                foundRow = currentUnitValueListRow;
                                break;
                            }
                        }
                    }
                }
            }
            return foundRow;
        }

        /// <summary>
        /// Writes the text into CompanyOrganizationalUnitNText. A missing map key throws. A row
        /// with no cell at that index is left untouched.
        /// </summary>
        private static void SetNewDisplayTextToColumn(Dictionary<string, int> fieldColumnIndexes, int organizationalUnitToSetInRow, ValueListRow row, string newDisplayText)
        {
            var textColumnName = $"CompanyOrganizationalUnit{organizationalUnitToSetInRow}Text";
            var idx = fieldColumnIndexes[textColumnName];
            if (row.Values.TryGetValue(idx, out var value))
            {

                var oldText = value?.ToString();
                // An empty old value always counts as changed, even when the new text is empty
                // too.
                if (String.IsNullOrEmpty(oldText) || !(oldText.Equals(newDisplayText)))
                {
                    // Ergebnis wurde geändert
                    row.Values[idx] = newDisplayText;
                    row.State = ValueListElementDataState.Modified;
                }
                else
                {
                    // Kein Ergebnis geändert
                    row.State = ValueListElementDataState.NotModified;
                }
            }
        }

        /// <summary>
        /// Joins the non-empty cell values of the display columns, in DisplayColumns order, with
        /// '|'. Columns missing from the index map are skipped silently, while missing or empty
        /// cells are logged. Example: columns Name and City holding Sales and an empty cell give
        /// Sales.
        /// </summary>
        private static string CreateNewDisplayText(Dictionary<string, int> currentLevelColumnIndexes, List<string> columnsForText, ValueListRow valueRow, string valueRowInternalNameOfValueList)
        {
            var textParts = new List<string>();
            foreach (var column in columnsForText)
            {
                // Indexes come from the list of valueRow.
                if (!currentLevelColumnIndexes.TryGetValue(column, out var columnIdx))
                    continue;

                var columnValueText = "";
                if (valueRow.Values.TryGetValue(columnIdx, out var value))
                {

                    var valueString = value?.ToString() ?? "";
                    columnValueText = valueString;
                }

                if (!String.IsNullOrEmpty(columnValueText))
                {
                    if (!String.IsNullOrEmpty(columnValueText))
                    {
                        textParts.Add(columnValueText);
                    }
                    else
                    {
                        Log.Warn($"Für Ebene {valueRowInternalNameOfValueList} Eintrag {valueRow.Id} konnte für Spalte {column} kein Wert geladen werden");
                    }
                }
                else
                {
                    Log.Warn($"Für Ebene {valueRowInternalNameOfValueList} Eintrag {valueRow.Id} konnte für Spalte {column}  kein Wert geladen werden");
                }
            }


            // If no column yields a value, the result is an empty string.
            var fieldTextValue = String.Join("|", textParts);
            return fieldTextValue;
        }

        /// <summary>
        /// Maps a unit number to its column name CompanyOrganizationalUnitN and field name
        /// CompanyOrganizationvalreZaN, then reads the row's cell in that column. A null cell gives
        /// a null value, which the caller treats as empty.
        /// </summary>
        private static void GetCurrentUnitFieldAndValue(Dictionary<string, int> fieldColumnIndexes, int currentUnit, ValueListRow row, ref string currentUnitValue, ref string currentUnitColumnName, ref string currentUnitFieldName)
        {
            int unit = -1;
            switch (currentUnit)
            {
                case 3:
                    unit = fieldColumnIndexes["CompanyOrganizationalUnit3"];
                    currentUnitValue = row.Values[unit]?.ToString();
                    currentUnitColumnName = "CompanyOrganizationalUnit3";
                    currentUnitFieldName = "CompanyOrganizationvalreZa3";
                    break;
                case 4:
                    unit = fieldColumnIndexes["CompanyOrganizationalUnit4"];
                    currentUnitValue = row.Values[unit]?.ToString();
                    currentUnitColumnName = "CompanyOrganizationalUnit4";
                    currentUnitFieldName = "CompanyOrganizationvalreZa4";
                    break;
                case 5:
                    unit = fieldColumnIndexes["CompanyOrganizationalUnit5"];
                    currentUnitValue = row.Values[unit]?.ToString();
                    currentUnitColumnName = "CompanyOrganizationalUnit5";
                    currentUnitFieldName = "CompanyOrganizationvalreZa5";
                    break;
                case 6:
                    unit = fieldColumnIndexes["CompanyOrganizationalUnit6"];
                    currentUnitValue = row.Values[unit]?.ToString();
                    currentUnitColumnName = "CompanyOrganizationalUnit6";
                    currentUnitFieldName = "CompanyOrganizationvalreZa6";
                    break;
                case 7:
                    unit = fieldColumnIndexes["CompanyOrganizationalUnit7"];
                    currentUnitValue = row.Values[unit]?.ToString();
                    currentUnitColumnName = "CompanyOrganizationalUnit7";
                    currentUnitFieldName = "CompanyOrganizationvalreZa7";
                    break;
            }
        }
    }
}
