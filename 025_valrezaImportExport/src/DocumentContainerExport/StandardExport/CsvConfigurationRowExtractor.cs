/*
 * Turns semicolon-separated configuration rows into CSVImportExportField objects. The constructor
 * reads the header line once and records the column position of each recognised heading.
 * ExtractField then splits every data row the same way and looks up each value by heading through
 * that shared index. It fills the names, table, fixed value, length and decimals, type, padding,
 * format and sign flags in turn. Columns that are absent leave the defaults in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    /// <summary>
    /// Apart from the header index built once in the constructor, it keeps no state, so one
    /// instance can serve every row that shares the header it was built from.
    /// </summary>
    internal class CsvConfigurationRowExtractor
    {
        /// <summary>
        /// These heading texts must match the configuration file's headings exactly.
        /// BuildHeaderIndex compares them ordinally and case-sensitively after trimming, so
        /// "spaltenname" would not be recognised.
        /// </summary>
        private const string H_ColumnName = "Spaltenname";
        private const string H_FieldType = "Feldtyp";
        private const string H_Length = "Länge";
        private const string H_InternalName = "InternalName";
        private const string H_Table = "Tabelle";
        private const string H_FromHeaderIfTableEmpty = "Aus Kopfdaten ziehen";
        private const string H_DefaultValue = "Fixwert";
        private const string H_FillLeft = "Linksauffüllen";
        private const string H_FillRight = "Rechtsauffüllen";
        private const string H_Format = "Format";
        private const string H_WriteSignForNumbers = "Vorzeichen schreiben";
        private const string H_WriteSignForNumbersAtStart = "Vorzeichen links";
        // Mapping von Spaltenüberschrift -> Index im Header
        private readonly Dictionary<string, int> _headerIndex;

        /// <summary>
        /// A null or blank header throws ArgumentException. A header containing none of the known
        /// headings is accepted with an empty index, and every later lookup then yields null.
        /// </summary>
        public CsvConfigurationRowExtractor(string headerLine)
        {
            if (string.IsNullOrWhiteSpace(headerLine))
                throw new ArgumentException("Header line cannot be null or empty", nameof(headerLine));

            var headerSplit = SplitCsvLine(headerLine);
            _headerIndex = BuildHeaderIndex(headerSplit);
        }

        /// <summary>
        /// Returns null for a blank row. Headings missing from the header, or columns beyond the
        /// end of a short row, read as null, so the field keeps its defaults instead of throwing.
        /// fieldIndex is stored exactly as the caller passes it.
        /// </summary>
        public CSVImportExportField ExtractField(string csvLine, int fieldIndex)
        {
            if (string.IsNullOrWhiteSpace(csvLine))
                return null;

            var split = SplitCsvLine(csvLine);

            var field = new CSVImportExportField();

            SetBasicProperties(field, split);
            SetLengthAndDecimalDigits(field, split);
            SetFieldType(field, split);
            SetFormattingProperties(field, split);
            SetSignProperties(field, split);

            field.FieldIndex = fieldIndex;
            return field;
        }

        private void SetBasicProperties(CSVImportExportField field, string[] split)
        {
            field.SourceFieldname = GetValue(split, H_InternalName);
            field.DestinationFieldname = GetValue(split, H_ColumnName);
            field.TableName = GetValue(split, H_Table);
            field.TryFieldAfterTable = ExtractBoolean(split, H_FromHeaderIfTableEmpty);
            field.DefaultValue = GetValue(split, H_DefaultValue);
        }

        private void SetLengthAndDecimalDigits(CSVImportExportField field, string[] split)
        {
            try
            {
                var lenghtWithDigits = GetValue(split, H_Length);
                // The defaults are set inside the try before parsing, so a parse failure still
                // leaves usable values.
                field.Length = 255;
                field.DecimalDigits = 2;
                if (!string.IsNullOrEmpty(lenghtWithDigits))
                {
                    // Trenner können . oder , sein
                    var unformatedParts = lenghtWithDigits.Split(new string[] { ".", "," }, StringSplitOptions.RemoveEmptyEntries);

                    // If the text holds only separators, such as "..", the array is empty and
                    // First throws. The catch below then logs the error and keeps 255 and 2.
                    var lengthUnformated = unformatedParts.First();
                    if (!string.IsNullOrWhiteSpace(lengthUnformated))
                    {
                        field.Length = int.Parse(lengthUnformated);
                    }

                    if (unformatedParts.Length > 1)
                    {
                        var decimalDigits = unformatedParts.ElementAt(1);
                        // Non-numeric text makes int.Parse throw. Whatever was assigned before the
                        // throw stays: "12,x" leaves Length 12 and DecimalDigits 2.
                        field.DecimalDigits = int.Parse(decimalDigits);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormatOrConsole($"Error {ex} on Line {string.Join(",", split)}");
            }
        }

        private void SetFieldType(CSVImportExportField field, string[] split)
        {
            var fieldType = GetValue(split, H_FieldType);
            field.FieldType = typeof(string); // Default
            if (!string.IsNullOrEmpty(fieldType))
            {
                // The comparison is case-insensitive because the text is lower-cased, so "Datum"
                // maps to DateTime. Any unrecognised text, such as "text", stays string.
                var lowerFieldType = fieldType.ToLower();
                if (lowerFieldType == "n" || lowerFieldType == "decimal" || lowerFieldType == "number" || lowerFieldType == "betrag")
                {
                    field.FieldType = typeof(decimal);
                }
                else if (lowerFieldType == "date" || lowerFieldType == "datetime" || lowerFieldType == "d" || lowerFieldType == "datum")
                {
                    field.FieldType = typeof(DateTime);
                }
                else if (lowerFieldType == "valuerow")
                {
                    field.FieldType = typeof(ValueRow);
                }
            }
        }

        private void SetFormattingProperties(CSVImportExportField field, string[] split)
        {
            field.FillRightValue = GetValue(split, H_FillRight);
            field.FillLeftValue = GetValue(split, H_FillLeft);
            field.Format = GetValue(split, H_Format);
        }

        private void SetSignProperties(CSVImportExportField field, string[] split)
        {
            field.WriteSignForNumbers = ExtractBoolean(split, H_WriteSignForNumbers);
            field.WriteSignForNumbersAtStart = ExtractBoolean(split, H_WriteSignForNumbersAtStart);
        }

        /// <summary>
        /// ElementAtOrDefault returns null for an index past the end of a short row, so rows with
        /// fewer columns than the header do not throw.
        /// </summary>
        private string GetValue(string[] split, string headerName)
        {
            return _headerIndex.TryGetValue(headerName, out var idx) ? split.ElementAtOrDefault(idx) : null;
        }

        private bool ExtractBoolean(string[] split, string headerName)
        {
            var value = GetValue(split, headerName);
            // Only "x" or "X" counts as true, since surrounding spaces are already trimmed by
            // SplitCsvLine. Values such as "ja", "1" or an empty cell give false.
            return !string.IsNullOrWhiteSpace(value) && value.ToLower() == "x";
        }

        /// <summary>
        /// Splits on every semicolon without quote handling, so a value cannot itself contain a
        /// semicolon. Each part is trimmed.
        /// </summary>
        private static string[] SplitCsvLine(string csv)
        {
            var split = csv.Split(';');
            for (var i = 0; i < split.Length; i++) split[i] = split[i]?.Trim();
            return split;
        }

        private static Dictionary<string, int> BuildHeaderIndex(string[] headers)
        {
            var dict = new Dictionary<string, int>(StringComparer.Ordinal);
            for (var i = 0; i < headers.Length; i++)
            {
                var name = headers[i]?.Trim();
                // Skipped empty headings still use up their position i, so the stored indexes stay
                // aligned with the columns of the data rows.
                if (string.IsNullOrEmpty(name)) continue;
                // Nur bekannte primäre Werte indexieren; falls Duplikate, erste behalten.
                switch (name)
                {
                    case H_ColumnName:
                    case H_FieldType:
                    case H_Length:
                    case H_InternalName:
                    case H_Table:
                    case H_FromHeaderIfTableEmpty:
                    case H_DefaultValue:
                    case H_FillLeft:
                    case H_FillRight:
                    case H_Format:
                    case H_WriteSignForNumbers:
                    case H_WriteSignForNumbersAtStart:
                        // Headings not listed above are ignored. When a heading repeats, the first
                        // column wins, because later ones are not written.
                        if (!dict.ContainsKey(name)) dict[name] = i;
                        break;
                }
            }
            return dict;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(CsvConfigurationRowExtractor));
    }
}
