/*
 * Imports and exports CSV files for value lists and lookup tables. Import reads a file into a
 * DataTable, renames its headers to internal column names, resolves each header to a value-list
 * column index, and adds each row through the value-list service from the IoC kernel; Export
 * writes a header plus the active rows back out. ImportLookups and ExportLookups use a semicolon
 * layout in which each condition field column is followed by Bedingung and Aktiv columns and each
 * output (virtual) field column by an Aktiv column. All four paths get their encoding, separator
 * and quote settings from CreateCsvConfig, which reads the file encoding from the default profile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using valreza.AF.Common.CSV;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using IValueListService = valreza.Learning.Core.IServices.IValueListService;
using System.Text;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;
using Ninject;

namespace valreza.Learning.Core.Services.Lookups
{
    /// <summary>
    /// Has no instance state, so the methods depend only on their arguments and on services taken
    /// from the IoC kernel.
    /// </summary>
    public class LookupCsvImportExport : ILookupCsvImportExport
    {
        #region Fields

        /// <summary>
        /// Used by the per-line and per-rule catch blocks of the lookup import and export, which
        /// log failures instead of stopping.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(LookupCsvImportExport));

        #endregion

        #region Implementation of ILookupCsvImportExport

        /// <summary>
        /// Returns the same valueList instance that was passed in; the rows are added through the
        /// service, and each row is stamped with clientId. A file that yields no table, no columns
        /// or no rows throws OperationCanceledException before any row is added.
        /// </summary>
        public IValueList Import(string path, char seperator, IValueList valueList, int clientId)
        {
            CSVConfig csvConfig = CreateCsvConfig(seperator);

            CSVtoDataTableConverter csvConverter = new CSVtoDataTableConverter();
            DataTable dt = csvConverter.ReadFromFile(path, csvConfig, null);

            if (dt == null) throw new OperationCanceledException("DataTable is empty from " + path);
            if (dt.Columns.Count == 0) throw new OperationCanceledException("No Columns in " + path);
            if (dt.Rows.Count == 0) throw new OperationCanceledException("No Rows in " + path);

            // Headers are renamed in place so that the row lookups below, which go by ColumnName,
            // use the mapped names; for example "Konto" in a Sachkonto list becomes "Value".
            foreach (DataColumn columnNameInImportFile in dt.Columns)
            {
                string mappedName = GetMappedColumnName(columnNameInImportFile.ColumnName, valueList.Name);
                if (columnNameInImportFile.ColumnName != mappedName)
                {
                    columnNameInImportFile.ColumnName = mappedName;
                }
            }

            // Resolved once and reused for every row.
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ValueListRow valueListRow = new ValueListRow();
                valueListRow.ClientId = clientId;
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    DataColumn dtColumn = dt.Columns[j];
                    // The raw column name is tried first; the second argument is false only for
                    // the first data row.
                    int dtColumnIndex = valueList.GetColumnIndex(dtColumn.ColumnName, i != 0);
                    if (dtColumnIndex < 0)
                    {
                        // If the name is not a column name, it is matched against the display
                        // names of the list's column descriptions and looked up again by the real
                        // column name.
                        var columnDescription = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(x => x.Displayname == dtColumn.ColumnName);
                        if (columnDescription != null)
                        {
                            dtColumnIndex = valueList.GetColumnIndex(columnDescription.ColumnName, i != 0);
                        }
                    }
                    // File columns that match neither a column name nor a display name are dropped
                    // without error.
                    if (dtColumnIndex < 0) continue;
                    // An empty cell comes back as DBNull, whose ToString gives an empty string.
                    string value = row[dtColumn.ColumnName]?.ToString() ?? "";
                    // Removes one pair of surrounding quotes left in the cell; for example
                    // "\"A;B\"" becomes A;B.
                    if (value.StartsWith("\"") && value.EndsWith("\""))
                    {
                        value = value.Substring(1, value.Length - 2);
                    }
                    // Synonym cells, under either the English or the German header, are normalised
                    // through GetSynonyms and GetTextFromSynonyms before they are stored.
                    if (dtColumn.ColumnName == "Synonyms" || dtColumn.ColumnName == "Synonyme")
                    {
                        value = value.GetSynonyms().GetTextFromSynonyms();
                    }
                    valueListRow.Values.Add(dtColumnIndex, value);
                }
                valueListService.AddValue(valueListRow, valueList);
            }
            return valueList;
        }

        /// <summary>
        /// Reads the encoding from the default profile's MasterDataSync file-encoding setting, with
        /// Encoding.Default as the fallback. Separator and quote are fixed, and auto-detection of
        /// both is switched off, so a file must use the separator the caller passes in.
        /// </summary>
        private static CSVConfig CreateCsvConfig(char seperator)
        {
            var csvConfig = CSVConfig.DEFAULT;
            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();
            var encoding = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_FileEncoding, Encoding.Default);
            csvConfig.Encoding = encoding;
            csvConfig.DetectEncoding = true;
            csvConfig.AutoDetectColumnSeparator = false;
            csvConfig.ColumnSeparator = seperator;
            csvConfig.AutoDetectQuoteChar = false;
            csvConfig.QuoteChar = '\"';
            return csvConfig;
        }

        /// <summary>
        /// Only the Sachkonto, Kostenstelle and Steuerschlüssel lists map German headers, after
        /// trimming spaces and quotes; every other list only loses quotes. For example, " \"Konto\"
        /// " becomes "Value" in a Kostenstelle list, while "\"Konto\"" becomes "Konto" in any other
        /// list.
        /// </summary>
        private string GetMappedColumnName(string input, string valueListName)
        {
            if (valueListName == "Sachkonto" || valueListName == "Kostenstelle"
                ||
                valueListName == "Steuerschlüssel")
            {
                input = input.Trim(' ', '\"');
                if (input == "Beschriftung")
                {
                    return "Description";
                }
                if (input == "Konto")
                {
                    return "Value";
                }
                // A Kostenstelle header is renamed only in the Sachkonto list; in the Kostenstelle
                // list it falls through and is returned trimmed.
                if (input == "Kostenstelle" && valueListName == "Sachkonto")
                {
                    return "CostCenter";
                }
                if (input == "Steuerschlüssel")
                {
                    return "TaxCode";
                }
                if (input == "Schlüssel")
                {
                    return "Key";
                }
            }

            return input.Trim('\"');
        }

        /// <summary>
        /// Drops the last character, which is the trailing separator that the export loops append
        /// to the final field; an empty string stays empty.
        /// </summary>
        private string Trimm(string line)
        {
            if (line.Length > 0)
                return line.Remove(line.Length - 1);
            return string.Empty;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file. The header holds the column names,
        /// optionally replaced, and one line follows for each active row.
        /// </summary>
        public void Export(string path, char seperator, IValueList valueList, IDictionary<string, string> columnNameReplacements = null)
        {
            CSVConfig csvConfig = CreateCsvConfig(seperator);
            using (FileStream file = new FileStream(path, FileMode.Create))
            {
                using (var writer = new StreamWriter(file, csvConfig.Encoding))
                {
                    for (int i = 0; i < valueList.Columns.Count; i++)
                    {
                        var col = valueList.Columns[i];
                        // A replacement is used only when its key is present and its value is not
                        // blank.
                        var colColumnName = GetColumnNameReplacemnt(col.ColumnName, columnNameReplacements);
                        // Every field is written with a separator after it, and the last one is
                        // trimmed; for columns A and B with ';', "A;" and then "B" give "A;B".
                        // Header names are never quoted.
                        string comma = string.Format("{0}{1}", colColumnName, seperator);
                        if (i == valueList.Columns.Count - 1)
                            writer.Write(Trimm(comma));
                        else
                            writer.Write(comma);
                    }
                    writer.WriteLine();

                   var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();
                    // Only rows of the ActiveRows load type are exported.
                    List<ValueListRow> valuelist = valueListService.LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.ActiveRows);
                    foreach (var valueListRow in valuelist)
                    {
                        for (int i = 0; i < valueList.Columns.Count; i++)
                        {
                            var col = valueList.Columns[i];
                            string value;
                            // A row with no value for a column still writes an empty field, so
                            // every line has the same number of fields as the header.
                            if (valueListRow.Values.ContainsKey(col.ColumnIndex))
                            {
                                value = valueListRow.Values[col.ColumnIndex]?.ToString() ?? "";

                                // A value is quoted only when it contains the separator, a quote
                                // or a newline, and inner quotes are doubled; for example a"b
                                // becomes "a""b". Whitespace-only values are written as they are.
                                if (!String.IsNullOrWhiteSpace(value)
                                    && (value.Contains(seperator) || value.Contains("\"") || value.Contains(System.Environment.NewLine)))
                                {
                                    value = value.Replace("\"", "\"\"");
                                    value = "\"" + value + "\"";
                                }
                            }
                            else
                            {
                                value = string.Empty;
                            }

                            string comma = string.Format("{0}{1}", value, seperator);
                            if (i == valueList.Columns.Count - 1)
                                writer.Write(Trimm(comma));
                            else
                                writer.Write(comma);
                        }
                        writer.WriteLine();
                    }
                }
            }
        }

        /// <summary>
        /// With a null dictionary, every column keeps its own name.
        /// </summary>
        private string GetColumnNameReplacemnt(string colColumnName, IDictionary<string, string> columnNameReplacements)
        {
            if (columnNameReplacements == null)
            {
                return colColumnName;
            }

            if (columnNameReplacements.ContainsKey(colColumnName)
                  && !string.IsNullOrWhiteSpace(columnNameReplacements[colColumnName]))
            {
                return columnNameReplacements[colColumnName];
            }
            return colColumnName;
        }

        /// <summary>
        /// Reads one LookupRule per data line. Lines that fail to parse or validate are logged and
        /// skipped, so the list can hold fewer rules than the file has lines.
        /// </summary>
        public List<LookupRule> ImportLookups(string path, LookupTable lookupTable)
        {
            var lookupList = new List<LookupRule>();

            char seperator = ';';
            CSVConfig csvConfig = CreateCsvConfig(seperator);
            // The profile encoding is replaced by the result of EncodingHelper.Detect for this
            // file, given the profile encoding.
            csvConfig.Encoding = EncodingHelper.Detect(path, csvConfig.Encoding);
            // The StreamReader below takes this stream and disposes of it when the using block
            // ends.
            FileStream file = new FileStream(path, FileMode.Open);

            int lineNumber = 0;
            using (var reader = new StreamReader(file, csvConfig.Encoding))
            {
                string line = reader.ReadLine();
                // A missing or blank header line yields an empty list without reading further.
                if (string.IsNullOrWhiteSpace(line))
                {
                    return lookupList;
                }
                // A plain split with no quote handling: a separator inside a quoted value adds a
                // field, and that line then fails the length check.
                string[] headlineArray = line.Split(new[] { seperator });

                while ((line = reader.ReadLine()) != null)
                {
                    // Counts data lines from 1, not counting the header, for the error message
                    // below.
                    lineNumber++;

                    try
                    {
                        string[] contentLineArray = line.Split(new[] { seperator });
                        // Every data line must have exactly as many fields as the header.
                        if (contentLineArray.Length != headlineArray.Length)
                            throw new Exception("Fehler in Zeile " + lineNumber +
                                                "! Länge der Überschrift passt nicht zur angegebenen Anzahl Spalten");

                        List<RuleCondition> ruleConditions;
                        List<OutputMapping> outputMappings;
                        ParseRuleConditionsAndOutput(lookupTable, headlineArray, contentLineArray, out ruleConditions, out outputMappings);

                        var rule = CreateLookupRule(lookupTable, ruleConditions, outputMappings);

                        lookupList.Add(rule);
                    }
                    catch (Exception ex)
                    {
                        // Infos werden noch benötigt um zu sehen warum etwas nicht importiert wird
                        Log.Error(ex);
                    }
                }
            }


            return lookupList;


        }

        /// <summary>
        /// Walks the header from left to right. A field column starts a pending condition if its
        /// name is in Fields, and a pending output if its name is in VirtualFields. Bedingung and
        /// Aktiv columns change the pending items, which are flushed when the next field column
        /// starts and at the end. For example, with Kunde in Fields and Konto in VirtualFields, the
        /// header "Kunde;Bedingung;Aktiv;Konto;Aktiv" and the row "\"A\";;True;\"B\";False" give an
        /// active Equal condition Kunde=A and an inactive output Konto=B.
        /// </summary>
        private static void ParseRuleConditionsAndOutput(LookupTable lookupTable, string[] headlineArray, string[] strArray,
            out List<RuleCondition> ruleConditions,
            out List<OutputMapping> outputMappings)
        {
            ruleConditions = new List<RuleCondition>();
            outputMappings = new List<OutputMapping>();
            OutputMapping outputMapping = null;
            RuleCondition ruleCondition = null;
            for (int j = 0; j < headlineArray.Length; j++)
            {
                var headLineEntry = headlineArray.ElementAt(j);
                var rowEntry = strArray.ElementAt(j);

                if (headLineEntry != "Bedingung" && headLineEntry != "Aktiv")
                {
                    // Stores the items of the previous field before a new field column replaces
                    // them.
                    if (ruleCondition != null || outputMapping != null)
                    {
                        AddConditionOrOutput(ruleCondition, ruleConditions, outputMapping, outputMappings);
                        ruleCondition = null;
                        outputMapping = null;
                    }
                }

                if (headLineEntry != "Bedingung" && headLineEntry != "Aktiv") // das wird die Feldspalte
                {
                    // Conditions default to active with Equal; the following Bedingung and Aktiv
                    // columns can override these defaults.
                    var fieldForLookup = lookupTable.Fields.FirstOrDefault(c => c.Name == headLineEntry);
                    if (fieldForLookup != null)
                    {
                        ruleCondition = new RuleCondition();
                        ruleCondition.FieldId = fieldForLookup.Id;
                        ruleCondition.IsActive = true;
                        ruleCondition.CheckType = CheckType.Equal;
                        ruleCondition.CheckValue = rowEntry.Trim('\"');
                    }

                    // A name found in both Fields and VirtualFields produces both a condition and
                    // an output for the same column.
                    fieldForLookup = lookupTable.VirtualFields.FirstOrDefault(c => c.Name == headLineEntry);
                    if (fieldForLookup != null)
                    {
                        outputMapping = new OutputMapping();
                        outputMapping.IsActive = true;
                        outputMapping.FieldId = fieldForLookup.Id;
                        outputMapping.OutputValue = rowEntry.Trim('\"');
                    }

                    // An unknown field name throws, so the caller skips the whole line.
                    if (ruleCondition is null && outputMapping is null)
                        throw new Exception("Ein Feld mit dem Namen " + headLineEntry +
                                            " wurde auf der Lookuptabelle nicht gefunden");
                }
                else if (ruleCondition is null && outputMapping is null)
                {
                    // A Bedingung or Aktiv column with no field column before it makes the line
                    // fail.
                    throw new Exception("Vor einer Bedingung oder Aktiv Spalte muss immer ein Feld stehen.");
                }
                else if (headLineEntry == "Bedingung")
                {
                    if (ruleCondition != null)
                    {
                        // A Bedingung column discards the pending output, so a name in both lists
                        // keeps only its condition. When only an output is pending, Bedingung is
                        // ignored.
                        outputMapping = null;
                        // An empty cell means Equal; any other text must be an exact CheckType
                        // name, or Enum.Parse throws and the line is skipped.
                        var cType = string.IsNullOrEmpty(rowEntry) ? CheckType.Equal : (CheckType)Enum.Parse(typeof(CheckType), rowEntry);
                        ruleCondition.CheckType = cType;
                    }
                }
                else if (headLineEntry == "Aktiv")
                {
                    // An empty cell means inactive; bool.Parse accepts true or false in any letter
                    // case and throws on other text.
                    var val = !string.IsNullOrEmpty(rowEntry) && bool.Parse(rowEntry);
                    if (ruleCondition != null)
                    {
                        ruleCondition.IsActive = val;
                    }
                    if (outputMapping != null)
                    {
                        outputMapping.IsActive = val;
                    }
                }


            }

            // Flushes the items of the last field column.
            AddConditionOrOutput(ruleCondition, ruleConditions, outputMapping, outputMappings);

        }

        /// <summary>
        /// Needs at least one condition and one output that are active or carry a value, otherwise
        /// it throws OperationCanceledException. Inactive, blank items are dropped before the rule
        /// is built.
        /// </summary>
        private static LookupRule CreateLookupRule(LookupTable lookupTable, List<RuleCondition> ruleConditions, List<OutputMapping> outputMappings)
        {
            if (!ruleConditions.Any())
            {
                throw new OperationCanceledException("No Conditions");
            }
            ruleConditions = ruleConditions.Where(x => x.IsActive || !string.IsNullOrWhiteSpace(x.CheckValue) || !string.IsNullOrWhiteSpace(x.CustomSettingImpl)).ToList();
            if (!ruleConditions.Any())
            {
                throw new OperationCanceledException("No active Conditions");
            }
            if (!outputMappings.Any())
            {
                throw new OperationCanceledException("No Output");
            }
            outputMappings = outputMappings.Where(x => x.IsActive || !string.IsNullOrWhiteSpace(x.OutputValue)).ToList();
            if (!outputMappings.Any())
            {
                throw new OperationCanceledException("No active Output");
            }

            var lookupRule = new LookupRule();
            lookupRule.Name = "Importierte Regel";
            lookupRule.LookupTable = lookupTable;

            // Conditions are added in the table's field order, and only the first condition for
            // each FieldId is kept.
            foreach (var fieldForLookup in lookupTable.Fields)
            {
                var ruleCondition = ruleConditions.FirstOrDefault(c => c.FieldId == fieldForLookup.Id);
                if (ruleCondition != null)
                {
                    lookupRule.RuleConditions.Add(ruleCondition);
                }
            }

            // Throws if any remaining condition's FieldId is not among the conditions just added
            // to the rule.
            foreach (var ruleCondition in ruleConditions)
            {
                if (!lookupRule.RuleConditions.Any(c => c.FieldId == ruleCondition.FieldId))
                {
                    throw new OperationCanceledException(String.Format("FieldId: {0} is Missing in Table as Condition", ruleCondition.FieldId));
                }
            }

            // Every imported rule gets exactly one output group, which holds its outputs in the
            // table's virtual-field order.
            var outputMappingGroup = new OutputMappingGroup();
            lookupRule.OutputMappingGroups.Add(outputMappingGroup);

            foreach (var fieldForLookup in lookupTable.VirtualFields)
            {
                var outputMapping = outputMappings.FirstOrDefault(c => c.FieldId == fieldForLookup.Id);
                if (outputMapping != null)
                {
                    outputMappingGroup.OutputMappings.Add(outputMapping);
                }
            }

            foreach (var outputMapping in outputMappings)
            {
                if (!outputMappingGroup.OutputMappings.Any(c => c.FieldId == outputMapping.FieldId))
                {
                    throw new OperationCanceledException(string.Format("FieldId: {0} is Missing in Table as Output", outputMapping.FieldId));
                }
            }

            return lookupRule;
        }

        private static void AddConditionOrOutput(RuleCondition condition, List<RuleCondition> conds, OutputMapping mapping, List<OutputMapping> outputs)
        {
            if (condition != null)
            {
                conds.Add(condition);
            }
            if (mapping != null)
            {
                outputs.Add(mapping);
            }
        }

        /// <summary>
        /// Writes the header and rule lines in the layout that ImportLookups reads back; a table
        /// with field A and virtual field V gives "A;Bedingung;Aktiv;V;Aktiv". FileMode.Create
        /// overwrites an existing file, and the StreamWriter disposes of the stream.
        /// </summary>
        public void ExportLookups(string path, List<LookupRule> lookupList, LookupTable lookupTable)
        {
            FileStream file = new FileStream(path, FileMode.Create);
            char seperator = ';';
            CSVConfig csvConfig = CreateCsvConfig(seperator);

            using (var writer = new StreamWriter(file, csvConfig.Encoding))
            {
                var columnHeader = "";

                foreach (var lookupField in lookupTable.Fields)
                {
                    if (!string.IsNullOrEmpty(columnHeader))
                        columnHeader += seperator.ToString();
                    columnHeader += lookupField.Name;
                    columnHeader += seperator.ToString();
                    columnHeader += "Bedingung";
                    columnHeader += seperator.ToString();
                    columnHeader += "Aktiv";
                }
                foreach (var lookupField in lookupTable.VirtualFields)
                {
                    if (!string.IsNullOrEmpty(columnHeader))
                        columnHeader += seperator.ToString();
                    columnHeader += lookupField.Name;
                    columnHeader += seperator.ToString();
                    columnHeader += "Aktiv";
                }

                writer.WriteLine(columnHeader);


                foreach (var lookupRule in lookupList)
                {
                    try
                    {
                        var rowWrite = "";
                        foreach (var conditionField in lookupTable.Fields)
                        {
                            if (!string.IsNullOrEmpty(rowWrite))
                                rowWrite += seperator.ToString();

                            var ruleCondition = lookupRule.RuleConditions.FirstOrDefault(c => c.FieldId == conditionField.Id);
                            if (ruleCondition != null)
                            {
                                // Values are wrapped in quotes without escaping. CheckType is
                                // written as its enum name and IsActive as True or False, so
                                // Enum.Parse and bool.Parse can read them back.
                                rowWrite += "\"" + ruleCondition.CheckValue + "\"";
                                rowWrite += seperator.ToString();
                                rowWrite += ruleCondition.CheckType;
                                rowWrite += seperator.ToString();
                                rowWrite += ruleCondition.IsActive.ToString();
                            }
                            else
                            {
                                // With the separator added before it, this gives three empty
                                // cells, matching the field, Bedingung and Aktiv columns.
                                rowWrite += ";;";
                            }
                        }
                        foreach (var outputField in lookupTable.VirtualFields)
                        {
                            if (!string.IsNullOrEmpty(rowWrite))
                                rowWrite += seperator.ToString();
                            // Single throws unless the rule has exactly one output group; that
                            // rule is then logged and left out of the file.
                            var outputMappingGroup = lookupRule.OutputMappingGroups.Single();
                            var outputMapping =
                                outputMappingGroup.OutputMappings.FirstOrDefault(c => c.FieldId == outputField.Id);
                            if (outputMapping != null)
                            {
                                rowWrite += "\"" + outputMapping.OutputValue + "\"";
                                rowWrite += seperator.ToString();
                                rowWrite += outputMapping.IsActive.ToString();
                            }
                            else
                            {
                                // With the separator added before it, this gives two empty cells,
                                // matching the field and Aktiv columns.
                                rowWrite += ";";
                            }
                        }

                        writer.WriteLine(rowWrite);
                    }
                    catch (Exception ex)
                    {
                        // A rule that fails is logged and omitted, and the export continues with
                        // the next rule.
                        Log.Error(ex);
                    }
                }

                // Writes out the buffered text before the writer and the file are disposed.
                writer.Flush();

            }
        }
        #endregion

    }
}
